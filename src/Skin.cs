using UnityEngine;

/// <summary>
/// One factory item (skin, shape, inside, dust or trail). Whether it is owned is saved per tipus
/// and id, and the prices of the owned items add up to the marbles spent.
/// </summary>
public class Skin {

	const string ruta = "Factory/";			// Resources/Factory/<tipus>/<res>

	static int canicasBuyTotal = 0;			// canicas gastades: preu de tot el que tenim

	private string tipus;
	private string id;
	private string txt;
	private int canicasBuy;					// preu en canicas
	private string res;						// recurs (material o prefab)
	private bool flagFull = false;			// només a la versió full
	private int flagHave = Shared.FALSE;

	public Skin(string _tipus, string _id, string _txt, int _canicasBuy, string _res){
		Init(_tipus, _id, _txt, _canicasBuy, _res);
	}

	public Skin(string _tipus, string _id, string _txt, int _canicasBuy, string _res, bool _flagFull){
		flagFull = _flagFull;
		Init(_tipus, _id, _txt, _canicasBuy, _res);
	}

	private void Init(string _tipus, string _id, string _txt, int _canicasBuy, string _res){
		tipus = _tipus;
		id = _id;
		txt = _txt;
		canicasBuy = _canicasBuy;
		res = _res;

		// Si ja l'haviem comprat, el seu preu ja està gastat
		if( Shared.GetInt(GetStrPlayerPrefs(), Shared.FALSE) == Shared.TRUE ){
			flagHave = Shared.TRUE;
			canicasBuyTotal += canicasBuy;
		}
	}

	// Es compra una sola vegada
	public void Buy(){
		if( flagHave == Shared.TRUE ) return;
		flagHave = Shared.TRUE;
		canicasBuyTotal += canicasBuy;
		Shared.SetInt(GetStrPlayerPrefs(), Shared.TRUE);
	}

	public void ResetPlayerPref(){
		if( flagHave == Shared.TRUE ) canicasBuyTotal -= canicasBuy;
		flagHave = Shared.FALSE;
		Shared.SetInt(GetStrPlayerPrefs(), Shared.FALSE);
	}

	public bool isLockedByFree(){
		switch( Shared.version ){
		case 0:
		case 2:
			return flagFull;
		}
		return false;
	}

	public GameObject GetGameObject(){
		return Resources.Load(ruta + tipus + "/" + res) as GameObject;
	}

	public Material GetMaterial(){
		return Resources.Load(ruta + tipus + "/" + res) as Material;
	}

	public int GetFlagHave(){ return flagHave; }
	public string GetTipus(){ return tipus; }
	public string GetId(){ return id; }
	public string GetTxt(){ return txt; }
	public int GetCanicasBuy(){ return canicasBuy; }

	public static int GetCanicasBuyTotal(){
		return canicasBuyTotal;
	}

	// La clau porta el tipus: hi ha ids repetits entre tipus (diamond, sol, nothing...)
	private string GetStrPlayerPrefs(){
		return "skin_" + tipus + "_" + id;
	}
}
