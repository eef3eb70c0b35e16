using UnityEngine;

/// <summary>
/// The page strip under a GridGroup. It shows one page (foli) of the grid inside rect and eases
/// toward it; its buttons or a drag inside it turn the page. The pages lie side by side (flagHor)
/// or stacked, one page size plus Shared.gridMargin apart, the same stride GridGroup uses for the
/// cells. rect is in the coordinates of whoever draws it; the pointer is read in reference units
/// with y down, so a strip inside a moved GUI group tests the pointer without that group's offset.
/// </summary>
public class Slide {

	const float dragMin			= 40f;		// arrossegament mínim per passar pàgina (unitats de referència)
	const float friccio			= 10f;		// velocitat del lerp cap a la pàgina que es mostra
	const float fletxaW			= Shared.botRodoHalf;	// mida de les fletxes

	public Rect rect;						// on es veu la pàgina

	private bool flagHor		= true;		// true -> pàgines de costat, false -> apilades
	private int numFolis		= 0;
	private int idFoliShow		= 0;		// la pàgina que es mostra
	private float posFoli		= 0f;		// posició actual, en pàgines, que va cap a idFoliShow
	private bool flagActiu		= true;
	private bool flagPress		= false;	// s'ha premut dins la tira
	private bool flagDrag		= false;	// s'està arrossegant la tira
	private float posPress;					// on s'ha premut, sobre l'eix de la tira
	private float posFoliPress;				// posFoli quan s'ha premut

	private Texture2D txFletxaPrev;
	private Texture2D txFletxaNext;

	Vector3 vHelp;
	Vector2 v2Help;
	Rect rHelp;
	float fHelp;
	float fHelp2;

	// CONSTRUCTORS
	public Slide(bool _flagHor){
		flagHor = _flagHor;
		LoadTextures();
	}

	public Slide(bool _flagHor, int _numFolis, Rect _rect){
		flagHor = _flagHor;
		numFolis = _numFolis;
		rect = _rect;
		LoadTextures();
	}

	private void LoadTextures(){
		if( flagHor ){
			txFletxaPrev = Resources.Load("Textures/Gui/fletxaEsquerra") as Texture2D;
			txFletxaNext = Resources.Load("Textures/Gui/fletxaDreta") as Texture2D;
		}else{
			txFletxaPrev = Resources.Load("Textures/Gui/fletxaAmunt") as Texture2D;
			txFletxaNext = Resources.Load("Textures/Gui/fletxaAvall") as Texture2D;
		}
	}

	// Tornem a la primera pàgina
	public void Init(){
		idFoliShow = 0;
		posFoli = 0f;
		flagPress = false;
		flagDrag = false;
	}

	// Posar la pàgina la mostra de cop, sense lliscar
	public int IdFoliShow{
		get{ return idFoliShow; }
		set{ idFoliShow = ClampFoli(value); posFoli = idFoliShow; }
	}

	public bool FlagActiu{
		get{ return flagActiu; }
		set{ flagActiu = value; if( !flagActiu ){ flagPress = false; flagDrag = false; } }
	}

	// ============= UPDATE ============= //

	public void Updatee(float x, float y){
		rect.x = x;
		rect.y = y;
		Moure();
	}

	public void Updatee(float x, float y, float w, float h, int _numFolis){
		rect = new Rect(x, y, w, h);
		numFolis = _numFolis;
		idFoliShow = ClampFoli(idFoliShow);
		Moure();
	}

	private void Moure(){
		if( flagActiu ){
			if( MouseTouch.GetPress() ){
				// Només comença si premem dins la tira
				v2Help = PosMouse();
				if( IsInside(v2Help) ){
					flagPress = true;
					flagDrag = false;
					posPress = flagHor ? v2Help.x : v2Help.y;
					posFoliPress = posFoli;
				}
			}else if( flagPress ){
				v2Help = PosMouse();
				fHelp = (flagHor ? v2Help.x : v2Help.y) - posPress;
				// Un toc no és arrossegar: els botons de les cells continuen funcionant
				if( Mathf.Abs(fHelp) > dragMin ) flagDrag = true;
				// La tira segueix el dit
				if( flagDrag ) posFoli = posFoliPress - fHelp / GetStride();

				if( MouseTouch.GetRelease() || !MouseTouch.GetPressMantain() ){
					flagPress = false;
					if( flagDrag ){
						flagDrag = false;
						if( fHelp < -dragMin ) idFoliShow = ClampFoli(idFoliShow + 1);
						else if( fHelp > dragMin ) idFoliShow = ClampFoli(idFoliShow - 1);
					}
				}
			}
		}

		// Lliscament cap a la pàgina
		if( !flagDrag ){
			posFoli = Mathf.Lerp(posFoli, idFoliShow, Time.deltaTime * friccio);
			if( Mathf.Abs(posFoli - idFoliShow) < 0.002f ) posFoli = idFoliShow;
		}
		// Mai més enllà de les veïnes, que són les que es dibuixen
		posFoli = Mathf.Clamp(posFoli, GetIdFoliPrev(), GetIdFoliNext());
	}

	// ============= GETTERS ============= //

	// El grup de les pàgines, dins de rect
	public Rect GetRectFoli(){
		fHelp = -posFoli * GetStride();
		if( flagHor ) return new Rect(fHelp, 0, numFolis * GetStride(), rect.height);
		return new Rect(0, fHelp, rect.width, numFolis * GetStride());
	}

	public int GetIdFoliPrev(){
		return ClampFoli(idFoliShow - 1);
	}

	public int GetIdFoliNext(){
		return ClampFoli(idFoliShow + 1);
	}

	// La cell (a coordenades de les pàgines) es veu, encara que sigui en part, dins de rect
	public bool IsInsideBounds(Rect r){
		rHelp = GetRectFoli();
		fHelp = r.x + rHelp.x;
		fHelp2 = r.y + rHelp.y;
		return fHelp < rect.width && fHelp + r.width > 0 && fHelp2 < rect.height && fHelp2 + r.height > 0;
	}

	// No es pot tocar res mentre s'arrossega o llisca
	public bool GetFlagAllowInteraction(){
		return !flagDrag && posFoli == idFoliShow;
	}

	// ============= GUI ============= //

	// Botons de pàgina anterior i següent, on hi ha pàgina
	public void DrawButtons(){
		if( idFoliShow > 0 ){
			if( Audio.ButtonNoTxt(GetRectBoto(false), "botoPrev") && flagActiu ) idFoliShow = ClampFoli(idFoliShow - 1);
		}
		if( idFoliShow < numFolis - 1 ){
			if( Audio.ButtonNoTxt(GetRectBoto(true), "botoNext") && flagActiu ) idFoliShow = ClampFoli(idFoliShow + 1);
		}
	}

	// Fletxes a les vores de la tira, on hi ha més pàgines
	public void DrawFletxa(){
		if( idFoliShow > 0 ) GUI.DrawTexture(GetRectFletxa(false), txFletxaPrev);
		if( idFoliShow < numFolis - 1 ) GUI.DrawTexture(GetRectFletxa(true), txFletxaNext);
	}

	// Horitzontal: a esquerra i dreta, a mitja alçada. Vertical: a la dreta, dalt i baix.
	private Rect GetRectBoto(bool flagNext){
		if( flagHor ){
			fHelp = rect.y + (rect.height - Shared.botRodo) * 0.5f;
			if( flagNext ) return new Rect(rect.x + rect.width, fHelp, Shared.botRodo, Shared.botRodo);
			return new Rect(rect.x - Shared.botRodo, fHelp, Shared.botRodo, Shared.botRodo);
		}
		if( flagNext ) return new Rect(rect.x + rect.width, rect.y + rect.height - Shared.botRodo, Shared.botRodo, Shared.botRodo);
		return new Rect(rect.x + rect.width, rect.y, Shared.botRodo, Shared.botRodo);
	}

	private Rect GetRectFletxa(bool flagNext){
		if( flagHor ){
			fHelp = rect.y + (rect.height - fletxaW) * 0.5f;
			if( flagNext ) return new Rect(rect.x + rect.width - fletxaW, fHelp, fletxaW, fletxaW);
			return new Rect(rect.x, fHelp, fletxaW, fletxaW);
		}
		fHelp = rect.x + (rect.width - fletxaW) * 0.5f;
		if( flagNext ) return new Rect(fHelp, rect.y + rect.height - fletxaW, fletxaW, fletxaW);
		return new Rect(fHelp, rect.y, fletxaW, fletxaW);
	}

	// ============= HELPERS ============= //

	// Distància entre pàgines: una pàgina més el marge, com a GridGroup
	private float GetStride(){
		if( flagHor ) return rect.width + Shared.gridMargin;
		return rect.height + Shared.gridMargin;
	}

	private int ClampFoli(int id){
		return Mathf.Clamp(id, 0, Mathf.Max(numFolis - 1, 0));
	}

	// El punter en unitats de referència, amb la y cap avall com el GUI
	private Vector2 PosMouse(){
		vHelp = MouseTouch.GetPosition();
		return new Vector2(vHelp.x, Shared.screenH - vHelp.y);
	}

	private bool IsInside(Vector2 p){
		return p.x >= rect.x && p.x < rect.x + rect.width && p.y >= rect.y && p.y < rect.y + rect.height;
	}
}
