using UnityEngine;
using System;
using System.Collections;

public class Game : MonoBehaviour {

	// Vars
	private const float distFletxa = 9f;			// distància de la fletxa del centre de la canica
	private const float fletxaMarge = 0.1f;			// distàncioa entre la fletxa i el radi de la canica
	private const float fletxaPuntaLlarg = 0.3f;	// el llarg de la punta de la fletxa
	private const float ample = 120f;				// mida de la física del joc
	private const float alti = 20f;					//
	private const float powerParam = 180f;			// potencia de la canica
	private const float powerParamAngle = 110f;		// potencia de la canica amb angle
	private const float powerMagnitudeMax = 3f;		// longitud màxima de la fletxa que estableix la potència 
	private const float powerMagnitudeAngle = 1.5f;	// longitud de sota de la qual establim angle 0
	private const int marginScreen = 20;				// margin de proximitat amb els bordes de la pantalla per interactuar
	private const float impulsEnergy = 0.8f;		// energia del impuls vermell
	private const float impulsVel = 7f;				// velocitat bàsica de la partícula del impuls
	private const float impulsVelRand = 3f;			// velocitat random de la partícula del impuls
	private const float impulsEmission = 200f;		// emissió de partícules del impuls
	private const float canicaSummaryFrom = 160f;	// tamany inicial de la canica del summary
	private const float canicaSummaryTime = 0.75f;	// temps inicial de la canica del sumary
	private const float desplFletxaDavant = 1f;		// desplaçament de la fletxa final de la visual del angle
	private const float toastFriccioSlerp = 2f;		// velocitat de desplaçament entre posició inicial i final
	private const float cToastTime = 3f;			// temps que dura desplegat el toast

	// Estats
	public const uint C_PROCES			= 0;
	public const uint C_TORN			= 1;
	public const uint C_SELECCIONADA	= 2;
	public const uint C_PAUSE			= 3;
	public const uint C_FI				= 4;
	public const uint C_FI_PROCES		= 5;
	public const uint C_FADE_OUT		= 6;
	public const uint C_FADE_OUT_PROCES	= 7;

	// Estats del GUI
	public const uint C_G_NORMAL		= 0;	// No es mostren controls
	public const uint C_G_MENU			= 1;	// Es mostra el Menu
	public const uint C_G_FADE_IN		= 2;	// Es fa un fade in i no es pot interactuar
	public const uint C_G_FADE_OUT		= 3;	// Es fa un fade out i no es pot interactuar
	public const uint C_G_KILL			= 4;	// Ha caigut i es posa en fade+muere, s'ha de tornar a carregar la fase
	public const uint C_G_CANICA_STOP	= 5;	// Es mostra el timer de la canica
	public const uint C_G_SUMMARY		= 6;	// Es mostra amb l'etiqueta de Summary
	public const uint C_G_PLUS			= 7;	// Es mostra l'stat+
	public const uint C_G_PLUS_ALREADY	= 8;	// Es mostra l'stat+ ja utilitzat

	private GameObject camGo;		// El gameObject de la camera
	private Camera cam;				// La camera
	private MouseOrbitKeyboard camScript;	//
	private GameObject canica;			// El gameObject de la canica
	private CanicaScript canicaScript;	// El script de la canica
	private Vector3 posCanica;			// cache de la posicio
	private GameObject goFi;			// cache quan arriba la canica a la posició final

	private GameObject gmObj;
	private GameObject canicaGlow;		//
	private GameObject esc;			// L'escenari
	private GameObject fletxa;		// Fletxa normal
	private GameObject fletxaPunta;		// 
	private GameObject fletxaCua;		// 

	private GameObject fletxaAngle;		// Fletxa angulada
	private GameObject fletxaAngleCua;	//
	private GameObject fletxaAnglePunta;//

	private GameObject fletxaDavant;	// Fletxa amb la direccio que agafará la canica 1 unatat de temps despres de del var: desplFletxaDavant
	private GameObject fletxaDavantCua;		// 
	private GameObject fletxaDavantPunta;	// 

	private GameObject fletxaAnt;		// Fletxa últim shot
	private GameObject fletxaAntCua;	// 
	private GameObject fletxaAntPunta;	// 
	private Vector3 vFletxaAntOffset;			// 

	private GameObject impulsGo;	// Impulc 
	private GameObject explo;		// Efecte de explosió
	private impuls impulsScript;	// Canvi de color del impulc

	// Textures per Camera Fade
	private Texture2D txFade;
	private Texture2D txClose;			// el boto de tancar el missatge

	// GUI stats
	private Texture2D circleSelect;		// Tantejador del moviment de la canica seleccionada
	private float circleAlpha;
	private float circleAlphaEnd;
	// el missatge!
	private string summaryMissatge = string.Empty;

	// estats
	private uint estatGui = C_G_FADE_IN;
	private uint estatGuiAnt = C_G_FADE_IN;
	private Vector3 vTweeen = new Vector3();		// Per el vector del tween

	// Vars de control de estats
	private float timeFiFase;		// contador del temps en acabar la fase

	// Vars de tiro de canica
	private int shots;			// contador dels trets

	private float timeSelected;					// temps que es manté seleccionat abans de fer el shoot
	private float timeSelectedMin = 0.15f;		// temps que es manté seleccionat abans de fer el shoot

	private Vector3 posMouseTouch;
	private Vector3 mousePos3D;
	private Vector3 powerPosIni;
	private Vector3 powerPosFi;
	private Vector3 powerVect;
	private float porc;				// index que va de 0 a 1 de la magnitud de la powerVect amb respecte les posicions limit
	private float powerQty;

	// Flag de l'angle
	private bool flagAngle;
	// Flag si ja l'ha utilitzat
	private bool flagPlusUsed;

	private uint estat;
	private uint estatAnt;

	private bool flagStopped;
	private bool flagMessageInitShowed;

	protected Vector3 vHelp;
		protected Vector3 pHelp;
	private Quaternion qHelp;
	private Rect rHelp;
	private string sHelp;
	private string sHelp2;
	private float fHelp;
	private int iHelp;
	private Color colHelp;
private int i;

	// per el guiamb GroupOp
	private bool bHelp;

	private Vector2 posCanicaScreen;
	private Vector3 posFletxa;

	private Game game;
	private GUISkin guiSkin;

	// Missatges
	private bool flagMissatge;
	private string missatge;
	private Texture2D missatgeTx;
	private float missatgeAlt;

	// Colors de les fletxes
	private Color fletxaBlau = new Color(0f, 0.5f, 1f);
	private Color fletxaBlauOmbra = new Color(0f, 0.26f, 0.6f);
	private Color fletxaVermella = new Color(1f, 0f, 0f);
	private Color fletxaVermellaOmbra = new Color(0.5f, 0f, 0f);
	private Color fletxaGris = new Color(0.753f, 0.62f, 0.62f);
	private Color fletxaGrisOmbra = new Color(0.447f, 0.35f, 0.35f);

	// Guis shots
	private Texture2D guiShots;
	private Texture2D txPlusInactive;
	private Texture2D canicaPle;
	private Texture2D canicaBuit;
	private Vector2 guiShotsOffset = new Vector2(10, 10);	// offset de la imatge de les canicas
	private Vector2 posIniCanicas = new Vector2(182, 9);		// 
	private int numCanicas = 10;	// 
	private Vector2 shotsCountOffset = new Vector2(74, 2);	// offset del comptador de trets
	private Vector2 shotsBestOffset = new Vector2(154, 2);	// offset del comptador del shot best
	private Vector2 shotsMinOffset = new Vector2(532, 2);	// offset del comptador del shot min

	// Canicas summary
	private int numCanicasSummary;
	private float pxCanicaSummary;
	private Color colorCanicasSummary;

	// info scrools
	private string guiShotsTextBest;
	private string guiShotsTextMin;
	private string guiShotsTextLose;

	private bool flagTimer;

	private bool toastFlagActive;
	private float toastTime;							// moment en que s'ha obert el toast
	private string toastTipus = string.Empty;
	private static float distSel				= 60.0f;
	private static Texture2D timerTx;
	private static Texture2D toastTx;
	private static Texture2D toastTxOk;		// Assignem un png al toast o el false_interruptor o el verd
	private static Texture2D toastTxFalse;	// Assignem un png al toast o el false_interruptor o el verd
	private static Texture2D toastTxUp;		// Assignem un png al toast o el false_interruptor o el verd
	private static Texture2D toastTxDown;	// Assignem un png al toast o el false_interruptor o el verd
	private static Texture2D toastTxFoc;						// Texture del toast que s'aparta per la friccio
	private static Texture2D toastTxPortal;		// Texture del toast que es queda quiet
	private static Texture2D toastTxBolt;						// Texture del toast que es queda quiet
	private static Texture2D toastTxCamp;						// Texture del toast que s'aparta per la friccio
	private static Texture2D toastTxTeletransport;		// Texture del toast que es queda quiet
	private static Texture2D toastTxBoto;
	private static Texture2D toastTxPropulsor;
	private static float toastPosY						= toastPosYHide;						// la posició X actual
	private static float toastPosYEnd					= toastPosYHide;						// la posició X a la que s'afegeix la friccio
	private static float toastPosYHide					= -Shared.toastInterruptorBox - Shared.toastInterruptorMargin;	// posició amagada
	private static float toastPosYShow					= Shared.toastInterruptorMargin;		// posició visible
	protected string rutaXml				 			= "Assets/xml/";

	// Init
	private void Awake () {
		esc = GameObject.Find("escenari");

		// Establim la fase XML i les dades de la fase que estem jugant
		LoadFase();
	}

	private void LoadFase(){
		// Inicialitzem les dades
		Shared.Init();

		// Carreguem el XML siebre despres del Shared.Init
		Fases.Init();

		canica = GameObject.Find("pfCanicaPlayer");
		canicaScript = canica.GetComponent<CanicaScript>();

		camGo = GameObject.Find("pfCanicaCamera");
		cam = camGo.GetComponent<Camera>();
		camScript = camGo.GetComponent<MouseOrbitKeyboard>();

		foreach (Transform child in esc.transform) {
			gmObj = child.gameObject;
			if (gmObj.GetComponent("Renderer") != null) {
				Material[] ms = gmObj.renderer.materials;
				// Only direct children with a Renderer get their materials replaced by the level
				// decoration ones. The array is assigned back so the change applies.
				for(int i = 0; i < ms.Length; i ++){
					ms[i] = Fases.GetDeco().GetMaterial( ms[i] );
				}
				gmObj.renderer.materials = ms;
			}
		}

		Audio.Init(this.gameObject);	// Inicialitza l'audio

		Audio.SetCanica (camGo);		// Li asignem la canica per el movimient

		// Musiquita
		Audio.PlayMusicLoops ("street");

		// Establim el skybox
		RenderSettings.skybox = Fases.GetDeco().GetSky();
		RenderSettings.ambientLight = Fases.GetDeco().GetAmbient();

		// Inicializem la GUI
		guiSkin = (GUISkin)Resources.Load("skCanicas");

		//
		GameObject pfFletxa = (GameObject)Resources.Load("pfFletxa");

		//impulsGo
		GameObject pfImpuls = (GameObject)Resources.Load("pfImpuls");
		// vHelp is still its default here, so the impulse effect spawns at the origin until it is
		// moved during aiming.
		impulsGo = (GameObject)Instantiate(pfImpuls, vHelp, Quaternion.identity);
		impulsScript = impulsGo.GetComponent<impuls>();
		impulsScript.Init();
		impulsScript.Emitir (false);
		impulsScript.Reset ();

		// Fletxa
		if (pfFletxa != null) {
			// Arrows are spawned high above the level so they stay out of view until positioned.
			vHelp = new Vector3 (0, 1000, 0);

			// Fletxa
			fletxa = (GameObject)Instantiate (pfFletxa, vHelp, Quaternion.identity);
			fletxaCua = fletxa.transform.Find ("fletxaCua").gameObject;
			fletxaPunta = fletxa.transform.Find ("fletxaPunta").gameObject;

			// FletxaAngle
			fletxaAngle = (GameObject)Instantiate (pfFletxa, vHelp, Quaternion.identity);
			fletxaAngleCua = fletxaAngle.transform.Find ("fletxaCua").gameObject;
			fletxaAnglePunta = fletxaAngle.transform.Find ("fletxaPunta").gameObject;

			// FletxaDavant
			fletxaDavant = (GameObject)Instantiate (pfFletxa, vHelp, Quaternion.identity);
			fletxaDavantCua = fletxaDavant.transform.Find ("fletxaCua").gameObject;
			fletxaDavantPunta = fletxaDavant.transform.Find ("fletxaPunta").gameObject;

			// FletxaAnt
			fletxaAnt = (GameObject)Instantiate (pfFletxa, vHelp, Quaternion.identity);
			fletxaAntCua = fletxaAnt.transform.Find ("fletxaCua").gameObject;
			fletxaAntPunta = fletxaAnt.transform.Find ("fletxaPunta").gameObject;

			// Assignem la forma de la fletxa
			FletxaTint (fletxaAngle, fletxaBlau, fletxaBlauOmbra);
			FletxaTint (fletxaAnt, fletxaGris, fletxaGrisOmbra);

			// Establim si ja l'hem acceptat!
			if( Fases.GetFlagAngleAccepted() ){
				FlagAngle = true;
			}

			// Li traiem el renderer
			SetFletxaAntRendererEnabled(false);
		}

		//
		GameObject pfCanicaGlow = (GameObject)Resources.Load("pfCanicaGlow");

		// Canica glow
		vHelp = new Vector3(0, 1000, 0);
		canicaGlow = (GameObject)Instantiate (pfCanicaGlow, vHelp, Quaternion.identity);
		canicaGlow.renderer.material.color = Fases.GetDeco().GetGlowCanica();

		SetMirilla(false);

		// Particules de l'explosió
		explo = (GameObject)Resources.Load("pfExplo");

		// Textures del cercle per seleccionar/deseleccionar
		circleSelect = (Texture2D)Resources.Load("Textures/circleSelect");
		txClose = (Texture2D)Resources.Load("Textures/close");

		// Estat la GUI a aparèixer
		EstatGui = Game.C_G_FADE_IN;

		// Fade
		txFade = (Texture2D)Resources.Load("Textures/black");
		iTween.CameraFadeDestroy();

		// Full-screen black overlay drawn at a high depth. The fade below goes from fully black to
		// clear over 1 s.
		iTween.CameraFadeAdd(txFade, 99999);
		Hashtable hfadein = new Hashtable();
		hfadein.Add("time", 1.0f);
		hfadein.Add("amount", 1.0f);
		hfadein.Add("easeType", iTween.EaseType.linear);
		hfadein.Add("oncompletetarget", this.gameObject);
		iTween.CameraFadeFrom(hfadein);

		// Estat de la fase
		Estat = Game.C_PROCES;
		shots = 0;
		ShotAdd (0);

		// Comencem amb la fletxa invisible
		fFletxaAlpha(0.0f);

		// GUI
		game = this.GetComponent<Game>();
		guiShots = (Texture2D)Resources.Load("Textures/guiShots");
		txPlusInactive = (Texture2D)Resources.Load("Textures/Gui/botoPlusInactive");
		canicaPle = (Texture2D)Resources.Load("Textures/canicaPle");
		canicaBuit = (Texture2D)Resources.Load("Textures/canicaBuit");

		//GuiShots
		guiShotsTextBest = Fases.ShotsBest();
		guiShotsTextMin = Fases.ShotsMin();
		guiShotsTextLose = Fases.ShotsLose();

		// Valores por defecto!
		numCanicas = 10;

		// Toasts
		timerTx 				= (Texture2D)Resources.Load("Textures/Missatges/clock");
		toastTxOk 				= (Texture2D)Resources.Load("Textures/ok");
		toastTxFalse			= (Texture2D)Resources.Load("Textures/Missatges/interruptorCross"); // La textura red cruz
		toastTxUp 				= (Texture2D)Resources.Load("Textures/Missatges/interruptorUp");
		toastTxDown 			= (Texture2D)Resources.Load("Textures/Missatges/interruptorDown");
		toastTxFoc 				= (Texture2D)Resources.Load("Textures/Missatges/interruptorFoc");
		toastTxPortal 			= (Texture2D)Resources.Load("Textures/Missatges/interruptorPortal");
		toastTxBolt				= (Texture2D)Resources.Load("Textures/Missatges/interruptorBolt");
		toastTxCamp 			= (Texture2D)Resources.Load("Textures/Missatges/interruptorCamp");
		toastTxTeletransport 	= (Texture2D)Resources.Load("Textures/Missatges/interruptorTeletransport");
		toastTxBoto 			= (Texture2D)Resources.Load("Textures/Missatges/interruptorBoto");
		toastTxPropulsor 		= (Texture2D)Resources.Load("Textures/Missatges/interruptorPropulsor");
		toastPosY = toastPosYHide;
		toastPosYEnd = toastPosYHide;

		// Configurem la física
		Physics.gravity = new Vector3(0, -9.81f, 0);
		Physics.bounceThreshold = 2; 					// If the contact velocity is below this value, there will be no bounce Default is 2
		Physics.sleepVelocity = 0.15f;					// Vel de la canica abans d'aturar-se
		Physics.sleepAngularVelocity = 0.14f;			//
		Physics.maxAngularVelocity = 7f;				// 
		Physics.minPenetrationForPenalty = 0.0f;
		Physics.solverIterationCount = 6;

		// 0.005 s means 200 physics steps per second.
		Time.fixedDeltaTime = 0.005f;		// 0.02f; Better is 0.005f
		Time.maximumDeltaTime = 0.33333f;	// 0.0333333f; Better is 0.01

		// el radi del touch
		distSel = Screen.height/8;

		// Que es mostri un missatge, el primer
		if( Fases.FlagMissatgeInit && !flagMessageInitShowed){
			flagMessageInitShowed = true;
			SetMissatge(	(Texture2D)Resources.Load("Textures/Missatges/" + Fases.GetMissatgeInitTx()),
							Fases.GetMissatgeInit() );
		}
	}

	public void Reload(){
		// Reloading is counted in stats before the level reloads.
		Stats.AddPartidaReload();	// Sumem una mort perquè es recarrega la fase
		Stats.EndPartidaUpdateStats();
		Application.LoadLevel (Application.loadedLevel);
	}
	public void NextFase(){
		// Ens guardem la última fase que hem jugat per quan surti el menu que l'enfoqui!
		Fases.SetIdFaseFoliShow (Fases.IdFase);

		Stats.AddPartidaNextFase();	// Sumem la fase que acabem de finalitzar
		Stats.EndPartidaUpdateStats();
		Application.LoadLevel(Fases.IdStrFase);
	}
	public void Menu(uint _estatOnStart){
		Stats.EndPartidaUpdateStats();
		Fases.SetEstatMenuOnStart(_estatOnStart);

		// Per si anem amb el menu, que toriguem el temps
		Time.timeScale = 1;

		Application.LoadLevel ("menu");
	}

	// Posa l'efecte de la canica preparada en funció dels valors: true/false
	private void SetMirilla(bool flag){
		Hashtable hTime = new Hashtable();
		hTime.Add("time", 0.25f);

		if (flag) {
			hTime.Add ("a", 1.0f);
			EstatGui = Game.C_G_CANICA_STOP;
		}
		else {
			hTime.Add ("a", 0.0f);
			EstatGui = Game.C_G_NORMAL;
		}

		iTween.ColorTo (canicaGlow, hTime);
	}

	public void SetMissatgeTxt(string sTx, string txt){
		SetMissatge ((Texture2D)Resources.Load("Textures/Missatges/" + sTx), txt);
	}

	public void SetMissatge(Texture2D tx, string txt){
		flagMissatge = true;
		missatgeTx = tx;
		missatge = txt;
		missatgeAlt = Shared.GetMissatgeHeight(missatgeTx, missatge);

		// The message slides from 0 up by its own height plus margin. DrawMissatge adds screenH,
		// so the box rises from the bottom edge.
		TweeenValueY (0, -missatgeAlt - Shared.boxMargin, string.Empty, 0);
	}

	// Execta l'explosió de la canica
	public void fExplosio(Vector3 pos){
		Instantiate (explo, pos, Quaternion.identity);
	}

	// ============= FLETXA ANT ============= //

	public void SetFletxaAntRendererEnabled(bool _flag){
		fletxaAntCua.renderer.enabled = _flag;
		fletxaAntPunta.renderer.enabled = _flag;
	}

	// ============= GET ============= //

	public GameObject getCamera(){
		return camGo;
	}
	public GameObject getCanica(){
		return canica;
	}

	// Estat
	public uint Estat{
		get { return estat;}
		set { if( value != estat ) estat = value;}
	}
	public uint EstatGui{
		get { return estatGui;}
		set { if( value != estatGui ) estatGui = value;}
	}

	public void SetEstatTorn(){
		SetMirilla(true);
		circleAlphaEnd = 1;
		Estat = C_TORN;
	}
	public void SetEstatProces(){
		SetMirilla(false);
		circleAlphaEnd = 0;
		Estat = C_PROCES;
	}

	// Update is called once per frame
	private void Update () {
		Audio.Update();

		// Boto per tornar enrere, mover a les preferences!
		if (Shared.flagTest && Input.GetKeyUp (KeyCode.P)){
			canicaScript.StepBack();
		}

		// Guardem la posició de la canica en un cache en cada update
		posCanica = canica.transform.position;

		// ============= FLAG MISSATGE ============= //
		if( flagMissatge ){
			// Si s'ha clicat, el tanquem!!
			if( MouseTouch.GetPress() ){
				// Slides the message off and closes it through TweeenComplete with C_MISSATGE_FI.
				TweeenValueY (vTweeen.y, 50, "C_MISSATGE_FI", 0);	// Vector per el missatge
			}
		}else{
			switch (estat) {
			case C_PROCES:
				CameraRotationZoom();
				break;
			case C_TORN:
				// El control boto del skill-mojo
				if (Input.GetKeyUp (KeyCode.B)){
					canicaScript.StepBack();
					ShotRemove(1);
				}

				CameraRotationZoom();

				// Posem la posició del cache de la posició de la canica
				canicaGlow.transform.position = posCanica;

				// Orientem el glow de cara a la camera
				canicaGlow.transform.LookAt (canicaGlow.transform.position + cam.transform.rotation * Vector3.back, cam.transform.rotation * Vector3.up);

				if( MouseTouch.GetPressPosition(ref posMouseTouch, false) ){
					posCanicaScreen = cam.WorldToScreenPoint(posCanica);
					float magnitud = Vector2.Distance( posMouseTouch, posCanicaScreen);

					// El radi de la canica segons la posició del mouse
					if( magnitud < distSel ){
						powerPosIni = posCanica;
						timeSelected = 0;

						// Treiem el cercle de la canica
						circleAlphaEnd = 0;

						// Si es seleccionada desactivem el moviment de la camera!
						camScript.FlagRotacio = false;

						// Sonido de canica
						Audio.EstatCanica = Audio.C_ENERGY;

						// Estat de la canica seleccionada!!
						Estat = C_SELECCIONADA;

						impulsScript.Reset();
						fFletxaAlpha(0.5f);

						CanicaSeleccionada();
					}
				}

				MouseTouch.EstatNormal();
			break;

			case C_SELECCIONADA:
				// Si deixem apretat per sota, fora de la canica cancel·lem el shot!
				if( MouseTouch.GetCancel() ){
					ShotCancel();
				}else{
					timeSelected += Time.deltaTime;
					CanicaSeleccionada();
				}
			break;

			case C_PAUSE:
				break;

			case C_FI:
				// Sonido desactivat
				Audio.SetFlagCanica(false);
				Audio.PlayMusicLoops("menu");
				Audio.PlayOneShot(Audio.summary, 3.0f);
				
				// Deixem el control a la camera
				camScript.Estat = MouseOrbitKeyboard.C_FI;

				// A esperar a que toqui el portal!!
				Estat = C_FI_PROCES;
				// C_FI runs only one frame and then hands over to C_FI_PROCES, so its sounds play
				// once.
				EstatGui = C_G_FADE_OUT;
				break;

			case C_FI_PROCES:
				break;

			case C_FADE_OUT:
				Hashtable hFadeOut = new Hashtable();
				hFadeOut.Add("time", 2.0f);
				hFadeOut.Add("amount", 0.3f);
				hFadeOut.Add("easeType", iTween.EaseType.easeInQuart);
				iTween.CameraFadeTo(hFadeOut);

				// Summary box slides from below the screen to 150 above the centre.
				TweeenValueY (Shared.screenH, Shared.screenH*0.5f - 150, string.Empty, 0);	// Vector per el missatge

				// Changing state here makes the fade-out and summary start run only once.
				Estat = C_FADE_OUT_PROCES;

				// El missatge! depén del resultat
				summaryMissatge = "Level finished, but too many shots.";
				// 10 marbles means best result, 1 to 9 means finished, and 0 keeps the "too many
				// shots" text.
				if( numCanicas == 10 ){
					summaryMissatge = "You get the best result!";
				}else if( numCanicas > 0 ){
					summaryMissatge = "Level finished. You haven't improved";
					if( Fases.GetNumCanicasFase() == 0 ){
						summaryMissatge = "Level finished. You win some CANICAS!";
					}else if( Fases.isNumCanicasImproved(shots) ){
						summaryMissatge = "Level finished. You have improved!";
					}
				}
				EstatGui = C_G_SUMMARY;
				StartAnimCanicas();
				break;

			case C_FADE_OUT_PROCES:
				break;
			}
		}
	}

	// ----------------SHOT CANCEL------------------ //

	public void ShotCancel(){
		// Sonido de canica
		Audio.EstatCanica = Audio.C_PAUSE;

		// El cercle de seleccio
		circleAlphaEnd = 1;

		// Que no es mogui la camera
		camScript.SetTargetPosFalse();
		fFletxaAlpha(0.0f);

		// Tornem a O tiro
		Estat = C_TORN;
	}

	// Update fletxaAnt
	public void UpdateFletxaAntPos(Vector3 _pos, float _offsetY){
		// Calculem la diraccio de la canica a la posició
		vHelp = posCanica - _pos;
		vHelp.Normalize();
		posFletxa = _pos + vHelp * distFletxa;
		posFletxa.y += _offsetY;

		fletxaAnt.transform.position = posFletxa + vFletxaAntOffset;
	}

	// Funcio de quan es selecciona la canica
	private void CanicaSeleccionada () {
		// Calculem la posició visual un punt davant de la canica

		// Calculem la diraccio de la canica a la posició
		vHelp = posCanica - cam.transform.position;
		vHelp.Normalize();
		// The arrow is placed 9 units from the camera along the line to the marble, so it is drawn
		// at a fixed distance whatever the camera zoom.
		posFletxa = cam.transform.position + vHelp * distFletxa;

		// Posición inicial del poder
		powerPosIni = posFletxa;

		// Mouse - Touch
		Plane planeTouch = new Plane(Vector3.up, posFletxa);
		posMouseTouch = MouseTouch.GetPositionNotAdapt();

		// Creem amb la distància de la posició de la canica a la camera
		vHelp = new Vector3(posMouseTouch.x, posMouseTouch.y, 1.0f);
		Ray ray = cam.ScreenPointToRay(vHelp);

		float distRay;
		if( planeTouch.Raycast(ray, out distRay) ){
			// Establim el punt de Fi
			powerPosFi = ray.GetPoint(distRay);

			// established powerVect
			powerVect = powerPosFi - powerPosIni;
			// Si el vector es superior al límit el limitem!!
			if( powerVect.magnitude > powerMagnitudeMax ){
				powerVect.Normalize();
				powerVect *= powerMagnitudeMax;
			}

			// Si es menor al límit desactivem l'angle i l'opacitat es 0!
			if( powerVect.magnitude > powerMagnitudeAngle ){
				fFletxaAngleAlpha(0.5f);
			}
			else{
				fFletxaAngleAlpha(0.0f);
			}

			// rotem la fletxa, tota junta, cua i punta
			qHelp = new Quaternion();
			qHelp.SetLookRotation(powerVect);
			fletxa.transform.rotation = qHelp;

			// Ajustem el tamany de la cua fins la mida del powerVect - longitud fletxaPunta - marge de canica
			powerQty = powerVect.magnitude;
			// Tail length is the drag length minus the marble radius, the 0.1 gap and the 0.3 tip.
			// With radius 0.5 and a full drag of 3, the tail scales to 2.1. Short drags would go
			// negative, hence the clamp to 0 below.
			powerQty -= (canicaScript.radi + fletxaMarge + fletxaPuntaLlarg);

			// si d'aquestes operacions quedessin un valor inferior a 0 el limitarem a 0
			if( powerQty < 0 )
				powerQty = 0;

			// Solo queremos alterar el tamaño de la cola variando la escala en Z 
			fletxaCua.transform.localScale = new Vector3 (1, 1, powerQty);
			fletxaDavantCua.transform.localScale = fletxaCua.transform.localScale;
		}

		// Calculem el powerVect, que ens defineix la potència del tir
		vHelp = powerPosIni + powerVect;
	  	Vector3 mousepos = cam.WorldToScreenPoint(vHelp);
		
		// posFletxa es el centre de la canica, llueg empentem la fletxa un radi i un marge
		pHelp = fletxa.transform.forward;
		pHelp *= canicaScript.radi + fletxaMarge;
		fletxa.transform.position = posFletxa + pHelp;

		// FletxaDavant: Com se mourà la canica, es desplaça 1 entre el final de la fletxa i la visual
		fletxaDavant.transform.position = posFletxa - (fletxa.transform.forward * (powerQty + canicaScript.radi + fletxaMarge + fletxaPuntaLlarg + desplFletxaDavant));
		fletxaDavant.transform.Translate (0, camScript.GetFletxaOffsetY(), 0);

		// En principi seguira tota la rotació de la fletxa!!
		fletxaDavant.transform.rotation = fletxa.transform.rotation;

		// Si la flecha d'angle esta activa, li apliquem el angle!!
		if( FlagAngle ){
			// Tilts the preview 45 degrees around the angle arrow's right axis, pivoting on the
			// arrow point, to match the angled shot direction.
			fletxaDavant.transform.RotateAround(posFletxa, fletxaAngle.transform.right, 45);
		}

		//--*--*--*--//

		// La posem on esta la cua de la flecta principal
		// La posem rotada de la flecha principal
		fletxaAngle.transform.position = fletxa.transform.position;
		// Drops the angle arrow 0.2 below the main arrow so the two do not overlap.
		fletxaAngle.transform.Translate(0, -0.2f, 0);
		fletxaAngle.transform.rotation = fletxa.transform.rotation;

		// Girem la visual de la fletxa de l'angle
		fletxaAngle.transform.RotateAround(posFletxa, fletxaAngle.transform.right, 45);

		// ---*--*--*--* //

		// Potencia del disparo, que s'aplica al salt de la canica, es el tamany de la fletxa normalitzada
		porc = powerVect.magnitude/powerMagnitudeMax;

		// El huevo de la impulsión del bote
		impulsGo.transform.position = posCanica;
		impulsGo.transform.rotation = fletxa.transform.rotation;
		impulsScript.Porc( porc );
		Audio.CanicaPitch (porc);

		// Si el touch del mouse es va, la camera cap a la seva posició de sempre
		if( MouseTouch.GetRelease() ){
			camScript.SetTargetPosFalse();
			camScript.FlagRotacio = false;

			// A release within 0.15 s of selecting counts as a tap and cancels the shot instead of
			// firing.
			if( timeSelected > timeSelectedMin ){
				// shot
				Stats.AddShot();

				// Li sumem 1 al shots
				ShotAdd(1);

				// ANT
				// Calculem
				vFletxaAntOffset = fletxaDavant.transform.position - posFletxa;
				// The camera Y offset is stored without its contribution here, because
				// UpdateFletxaAntPos adds its own offset back later.
				vFletxaAntOffset.y -= camScript.GetFletxaOffsetY();

				// Posicionem la posició
				fletxaAnt.transform.position = fletxaDavant.transform.position;
				fletxaAnt.transform.rotation = fletxaDavant.transform.rotation;
				fletxaAntCua.transform.localScale = fletxaDavantCua.transform.localScale;

				// La mantenim amagada
				SetFletxaAntRendererEnabled(false);

				// Disparem la bola amb la fletxa principal o amb la posició de l'angle segons si FlagAngle esta activat
				if( FlagAngle ) vHelp = fletxaAngle.transform.forward * powerParamAngle;
				else vHelp = fletxa.transform.forward * powerParam;

				// The shot goes opposite to the drawn arrow, like pulling back a sling. The force
				// is the arrow's forward scaled by 180 (flat) or 110 (angled) and by porc. For
				// example, porc 0.5 on a flat shot gives a push of 90 along -forward.
				canicaScript.Dispara( vHelp * -porc );

				// ANT - end

				// La fletxa avall i la posició al estat de fer moviment
				fFletxaAlpha(0.0f);
				Estat = C_PROCES;
				SetMirilla(false);
			}else{
				ShotCancel();
			}
		}
	}

	// Control de la rotació i el zoom de la camera
	private void CameraRotationZoom(){
		// El zoom
		if( MouseTouch.GetTwoFingers() ){
			camScript.FlagRotacio = false;
			// Només es pot fer zoom si no estem fent altres conses
			if( MouseTouch.GetEstat() == "normal" ){
				camScript.FlagZoom = true;
			}
		}else{
			camScript.FlagZoom = false;
			if( MouseTouch.GetPress() ){
				camScript.FlagRotacio = true;
			}
			if( MouseTouch.GetRelease() ){
				camScript.FlagRotacio = false;
			}
		}
	}

	public void SetCamEstatFi( GameObject go ){
		// Establim que el estat del joc es final i la posició de la camera
		Estat = C_FI;
		camScript.SetEstatFi( go.transform.position );
		goFi = go.transform.parent.gameObject;
		// Expects the end object's parent to hold a child named "Particle System" with a
		// ParticleRenderer.
		goFi.transform.Find("Particle System").gameObject.GetComponent<ParticleRenderer>().particleRenderMode = ParticleRenderMode.HorizontalBillboard;
	}

	private void fFletxaAlpha( float alf ){
		// Only an exact 0 hides the arrows. Any other value shows them and the impulse effect.
		if (alf == 0.0f){
			fletxaCua.renderer.enabled = false;
			fletxaPunta.renderer.enabled = false;

			fletxaDavantCua.renderer.enabled = false;
			fletxaDavantPunta.renderer.enabled = false;

			impulsScript.Emitir(false);
		}
		else{
			fletxaCua.renderer.enabled = true;
			fletxaPunta.renderer.enabled = true;

			fletxaDavantCua.renderer.enabled = true;
			fletxaDavantPunta.renderer.enabled = true;

			impulsScript.Emitir(true);
		}

		// La visual de l'angle: està apagada o posada en funció de la powerMagnitudeAngle
		if( alf == 0.0f){
			fFletxaAngleAlpha (0.0f);
		}
	}

	private void fFletxaAngleAlpha( float alf ){
		if (alf == 0.0f){
			fletxaAngleCua.renderer.enabled = false;
			fletxaAnglePunta.renderer.enabled = false;
		}
		else{
			if( FlagAngle ){
				fletxaAngleCua.renderer.enabled = true;
				fletxaAnglePunta.renderer.enabled = true;
			}
		}
	}

	// Control del Menu
	public void MenuOpen(){
		// Si estem obrint el menu deiem de mostrar el que fos
		flagMissatge = false;

		// Deixem caure el fons
		camScript.Estat = MouseOrbitKeyboard.C_PAUSE;

		// Apaguem el viewport del joc, pero no del menu!
		estatAnt = Estat;
		// The previous states are saved so MenuClose can restore exactly what was running.
		Estat = C_PAUSE;

		// Movem el gui contador
		estatGuiAnt = EstatGui;
		EstatGui = C_G_MENU;
		TweeenValueY (-Shared.screenH, Shared.menuMarginTop, string.Empty, 0);

		// 
		Time.timeScale = 0;

		Hashtable hFadeOut = new Hashtable();
		hFadeOut.Add ("time", 0.3f);
		hFadeOut.Add ("amount", 0.4f);
		hFadeOut.Add ("ignoretimescale", true);
		hFadeOut.Add ("easeType", iTween.EaseType.linear);
		iTween.CameraFadeTo(hFadeOut);
	}

	// Control del Menu
	public void MenuClose(){
		// Tornem la camera a lo de sempre!
		camScript.Estat = MouseOrbitKeyboard.C_GAME;

		// Activem la fase
		Estat = estatAnt;
		EstatGui = estatGuiAnt;

		// 
		Time.timeScale = 1;

		// tOrnem el fade a 0
		Hashtable hFadeOut = new Hashtable();
		hFadeOut.Add ("time", 0.3f);
		hFadeOut.Add ("amount", 0.0f);
		hFadeOut.Add ("ignoretimescale", true);
		hFadeOut.Add ("easeType", iTween.EaseType.linear);
		iTween.CameraFadeTo(hFadeOut);
	}

	private void OnGUI(){
		camScript.fGuiTest();

		Shared.SetMatrix();

		camScript.fGui();
		fGui();
	}

	public void fGui(){
		// Debug
		GUI.color = Color.black;
		GUI.skin = guiSkin;

		if( Shared.flagTest ){
			GUI.Label (new Rect (10, Shared.screenH - 40, Shared.screenW, 40), "BEST: " + guiShotsTextBest + " LOSE: " + guiShotsTextLose, "statsTxt" );
		}

		// El counter del numero de trets
		GUI.color = Color.black;
		GUI.Label (new Rect (7, 3, 140, 50), "Shots: " + shots.ToString() );
		GUI.Label (new Rect (140, -8, ample, 80), shots.ToString(), "big" );
		GUI.Label (new Rect(Shared.screenW*0.5f - 250 + 3, 13, 500, 50), Fases.GetFaseName(), "faseTitol" );
		GUI.color = Color.white;
		GUI.Label (new Rect (4, 0, 140, 50), "Shots: " + shots.ToString() );
		GUI.Label (new Rect (136, -12, ample, 80), shots.ToString(), "big" );
		GUI.Label (new Rect(Shared.screenW*0.5f - 250, 10, 500, 50), Fases.GetFaseName(), "faseTitol" );

		// El power de la potencia
		switch (estat) {
		case C_SELECCIONADA:
			GUI.Label (new Rect (15, 60, canicaSummaryFrom, 80), Mathf.Round( porc * 100).ToString() + "%", "potencia" );
			break;
		}

		// El toast del interruptor!
		if( toastTipus != string.Empty ){
			// Margin dels nomral, sense el scale de Matrix.TRL, per dibuixar les coses per fora
			float marge = Shared.toastInterruptorMargin;

			// Calculem el toast
			fHelp = Shared.toastInterruptorBox;
			// Lerp with a per-frame factor moves the toast a share of the remaining gap each
			// frame, at about rate 2 per second, so it eases in and out rather than moving at
			// constant speed.
			toastPosY = Mathf.Lerp(toastPosY, toastPosYEnd, Time.deltaTime*toastFriccioSlerp);
			
			GUI.BeginGroup(new Rect(Shared.screenW* 0.5f - fHelp * 0.5f, toastPosY, fHelp, fHelp));
			{
			GUI.Box(new Rect(0, 0, fHelp, fHelp), string.Empty);

			// La imatge
			fHelp = Shared.toastInterruptorW;
			GUI.DrawTexture(new Rect(marge, marge, fHelp, fHelp), toastTx);

			// Dibuixem la petita textura de OK si esta a ON i ABAJO si esta a OFF
			bHelp = false;

			// Portal and button toasts show up/down arrows. The other types show an OK mark or the
			// cross texture.
			switch( toastTipus ){
			case "portal":
			case "boto":
				bHelp = true;
				break;
			}
			
			if( toastFlagActive ){
				if( bHelp )
					GUI.DrawTexture(new Rect(marge + fHelp - toastTxUp.width, marge, toastTxUp.width, toastTxUp.height), toastTxUp);
				else
					GUI.DrawTexture(new Rect(marge + fHelp - toastTxOk.width, marge + fHelp - toastTxOk.height, toastTxOk.width, toastTxOk.height), toastTxOk);
			}else{
				if( bHelp )
					GUI.DrawTexture(new Rect(marge + fHelp - toastTxDown.width, marge + fHelp - toastTxDown.height, toastTxDown.width, toastTxDown.height), toastTxDown);
				else
					GUI.DrawTexture(new Rect(marge, marge, fHelp, fHelp), toastTxFalse);
			}
			}
			GUI.EndGroup();

			// Dibuixem les timerTx que marca que es un mov temporal
			if( flagTimer ){
				GUI.DrawTexture(new Rect(Shared.screenW * 0.5f + Shared.toastInterruptorBox * 0.5f + marge, marge, timerTx.width, timerTx.height), timerTx);
			}
		}
		// Three seconds after OpenToast the target switches to hidden, and the same Lerp slides
		// the toast back out.
		if( Time.time - toastTime >= cToastTime ){
			toastPosYEnd = toastPosYHide;
		}

		// --------------------------
		// Missatge flotant al centre
		// --------------------------
		if( flagMissatge ){
			DrawMissatge(missatgeTx, missatge, missatgeAlt);
		}

		// --------------------------
		// EL GUI A APARECER
		// --------------------------
		switch (estatGui) {
		case Game.C_G_MENU:
			GUI.BeginGroup(new Rect(Shared.screenW*0.5f - Shared.botWHalf, vTweeen.y, Shared.botW, Shared.screenH) );
			if (Audio.Button(new Rect(0, 0, Shared.botW, Shared.botH), "Continue")) MenuClose();
			if (Audio.Button(new Rect(0, Shared.botDifH, Shared.botW, Shared.botH), "Level Select")) Menu(1);
			if (Audio.Button(new Rect(0, Shared.botDifH*2, Shared.botW, Shared.botH), "Main Menu")) Menu(0);
			Audio.DrawButtons( Shared.botDifH*3, Shared.boxW );
			GUI.EndGroup();
			break;
		case Game.C_G_FADE_IN:
			break;
		case Game.C_G_FADE_OUT:
			break;
		case Game.C_G_KILL:
			break;
		case Game.C_G_CANICA_STOP:
			// The circle is drawn in raw pixels, so the GUI matrix is cleared first and restored
			// after the draw.
			Shared.CleanMatrix();
			vHelp = cam.WorldToScreenPoint(canica.transform.position);
			// Screen points have y going up while GUI y goes down, so y is flipped. Subtracting
			// distSel on both axes centres the circle, 2*distSel wide, on the marble.
			vHelp.y = Screen.height - vHelp.y - distSel;
			vHelp.x -= distSel;

			circleAlpha = Mathf.Lerp(circleAlpha, circleAlphaEnd, Time.deltaTime*2.0f);
			GUI.color = new Color(1, 1, 1, circleAlpha);

			GUI.DrawTexture(new Rect(vHelp.x, vHelp.y, distSel*2.0f, distSel*2.0f), circleSelect);
			GUI.color = new Color(1, 1, 1, 1);
			Shared.SetMatrix();
			break;
		case Game.C_G_SUMMARY:
			GUI.BeginGroup(new Rect(Shared.screenW*0.5f - Shared.summaryWHalf, vTweeen.y, Shared.summaryW, Shared.summaryH));
				GUI.Box(new Rect(0, 0, Shared.summaryW, Shared.summaryH), string.Empty);

				// The win canicas!
				sHelp = "You have not won any Canica";
				if( numCanicas > 0 ){
					sHelp2 = "CANICAS";
					// Index 0 means "1" is shown, hence the singular word.
					if( numCanicasSummary == 0 ){
						sHelp2 = "CANICA";
					}
					if( numCanicasSummary == numCanicas - 1 ){
						sHelp = "You win " + numCanicas + " " + sHelp2;
					}else{
						// numCanicasSummary is a zero-based index, so +1 shows the count being
						// animated.
						sHelp = "You win... " + (numCanicasSummary+1) + " " + sHelp2;
					}
				}
				fHelp = Shared.summaryMargin;
				GUI.Label(new Rect(0, fHelp, Shared.summaryW, 200), sHelp, "menu");
				
				// The canicas
				fHelp += Shared.summaryMargin + Shared.summaryMargin;
				// Always ten slots. Filled ones are below the current index, and the current one
				// is drawn animated on top.
				for(i = 0; i < 10; i ++){
					pHelp = new Vector2(Shared.canicaX, fHelp);
					pHelp.x += i * Shared.difCanicas;
					if( i < numCanicasSummary ){
						GUI.DrawTexture(new Rect(pHelp.x, pHelp.y, Shared.canicaW, Shared.canicaW), canicaPle);
					}else{
						GUI.DrawTexture(new Rect(pHelp.x, pHelp.y, Shared.canicaW, Shared.canicaW), canicaBuit);
					}
					if( i == numCanicasSummary ){
						GUI.color = colorCanicasSummary;
						GUI.DrawTexture(new Rect( pHelp.x + (Shared.canicaWHalf - (pxCanicaSummary*0.5f)), pHelp.y + (Shared.canicaWHalf - (pxCanicaSummary*0.5f)), pxCanicaSummary, pxCanicaSummary), canicaPle);
						GUI.color = Color.white;
					}
				}

				// Missatge
				fHelp += Shared.summaryMargin * 4;
				GUI.Label(new Rect(0, fHelp, Shared.summaryW, 100), summaryMissatge, "menu");

				// Botons Reload, Menu, Next
				fHelp += Shared.summaryMargin * 3;
				if (Audio.ButtonNoTxt(new Rect(86, fHelp, Shared.botRodo2, Shared.botRodo2), "botoReload")){
					// Each summary button records the achieved marbles from shots before leaving.
					Fases.SetLevelCanicasAchieved(shots);
					Reload();
				}
				if (Audio.ButtonNoTxt(new Rect(180, fHelp, 202, Shared.botRodo2), "botoMenu")){
					Fases.SetLevelCanicasAchieved(shots);
					Menu(1);
				}
				if (Audio.ButtonNoTxt(new Rect(396, fHelp, Shared.botRodo2, Shared.botRodo2), "botoNext")){
					Fases.SetLevelCanicasAchieved(shots);
					if( Fases.isNextFasePosible() )
						NextFase();
					else
						Menu(1);
				}
			GUI.EndGroup();
			break;
		}

		// The top buttons are hidden while the summary or the menu is shown.
		if( estatGui != Game.C_G_SUMMARY && estatGui != Game.C_G_MENU ){
			if (Audio.ButtonNoTxt(new Rect(Shared.screenW-292, 6, Shared.botRodo2, Shared.botRodo2), "botoReload")) Reload();
			if (Audio.ButtonNoTxt(new Rect(Shared.screenW-207, 6, 202, Shared.botRodo2), "botoMenu")) MenuOpen();

			// el boto d'angular: sempre ocupa el mateix temps en la UI
			rHelp = new Rect(Shared.screenW - 207, 100, 202, 120);
			if( Fases.GetFlagAngleAccepted() ){
				if( FlagAngle ){
					if (Audio.ButtonNoTxt(rHelp, "botoAngleDiagonal")) FlagAngle = false;
				}
				else{
					if (Audio.ButtonNoTxt(rHelp, "botoAngle")) FlagAngle = true;
				}

				// El doble de alt per pintar el boto PlusPower!
				rHelp.y += 120;
			}
			if( Fases.FlagPlus && !flagPlusUsed ){
				rHelp.x = Shared.screenW - 125;
				rHelp.width = 120;
				// Plus works only once per level, when at least one shot exists and the marble
				// is stopped. It undoes the last shot and its count.
				if (canicaScript.Estat == CanicaScript.C_STOPPED && shots > 0){
					if (Audio.ButtonNoTxt(rHelp, "botoPlus")){
						flagPlusUsed = true;
						canicaScript.StepBack();
						ShotRemove(1);
					}
				}else{
					GUI.DrawTexture(rHelp, txPlusInactive);
				}
			}
		}
	} // end void fGui()

	// Dibuixa un missatge al mig de la pantalla
	private void DrawMissatge(Texture2D tx, string txt, float alt){
		// Y is screenH plus the tween value, so negative values bring the box up into view.
		GUI.BeginGroup(new Rect(Shared.screenW*0.5f - Shared.missatgeWHalf, Shared.screenH + vTweeen.y, Shared.missatgeW, alt) );

		GUI.Box(new Rect(0, 0, Shared.missatgeW, alt), string.Empty);

		// La imagen y la posición
		fHelp = Shared.boxLineMargin;
		if( tx != null ){
			GUI.DrawTexture(new Rect(Shared.missatgeWHalf - tx.width*0.5f, fHelp, tx.width, tx.height), tx);
			fHelp += tx.height + Shared.boxLineMargin;
		}
		if( txt != null )
			GUI.Label(new Rect(0, fHelp, Shared.missatgeW, alt), txt, "menu");

		GUI.EndGroup();

		GUI.DrawTexture(new Rect(Shared.screenW*0.5f + Shared.missatgeWHalf - 36, Shared.screenH + vTweeen.y - 36, 48, 48), txClose);
	}

	// Angle
	// Set/Get
	private bool FlagAngle{
		get{ return flagAngle; }
		// The preview arrow is blue for the angled shot and red for the flat shot.
		set{ flagAngle = value;
			if(flagAngle)
				FletxaTint(fletxaDavant, fletxaBlau, fletxaBlauOmbra);
			else
				FletxaTint(fletxaDavant, fletxaVermella, fletxaVermellaOmbra);
		}
	}

	// Pinta el color de la fletxa segons dos inputs
	private void FletxaTint(GameObject _go, Color _col, Color _ombra){
		// FletxaCua
		GameObject goCua = _go.transform.Find("fletxaCua").gameObject;
		GameObject goPunta = _go.transform.Find("fletxaPunta").gameObject;
		
		Material[] ms = goCua.renderer.materials;
		// The tail and tip swap the main and shadow colours, and both need at least two materials.
		ms[0].color = _col;
		ms[1].color = _ombra;
		goCua.renderer.materials = ms;
		
		ms = goPunta.renderer.materials;
		ms[0].color = _ombra;
		ms[1].color = _col;
		goPunta.renderer.materials = ms;
	}

	// Mostra l'icono del timer potenciador del canvi de color
	public void SetFlagTimer(bool _flag){
		flagTimer = _flag;
	}

	// La posició del toast es posa en funció si hi ha alguna cosa seleccionada
	public void OpenToast(string _toastTipus, bool _toastFlagActive){
		toastTipus = _toastTipus;
		toastFlagActive = _toastFlagActive;
		toastTime = Time.time;
		// Every toast starts from the hidden position, so a toast opened while another shows
		// slides in again.
		toastPosY = toastPosYHide;
		toastPosYEnd = toastPosYShow;

		// Assignem la imatge depenent del tipus
		switch( _toastTipus ){
		case "portal": 				toastTx = toastTxPortal; break;
		case "foc": 				toastTx = toastTxFoc; break;
		case "bolt": 				toastTx = toastTxBolt; break;
		case "camp": 				toastTx = toastTxCamp; break;
		case "teletransport": 		toastTx = toastTxTeletransport; break;
		case "boto": 				toastTx = toastTxBoto; break;
		case "propulsor": 			toastTx = toastTxPropulsor; break;
		}
	}

	// Embieza l'animacio de les canicas del summary
	private void StartAnimCanicas(){
		// Posem a 0 el contador de canicas
		numCanicasSummary = 0;
		// When no marbles are won, no animation runs and numCanicasSummary stays 0.
		if( numCanicas > 0 ){
			Audio.PlayOneShot( Audio.arCanicas[numCanicasSummary], 5.0f );

			Hashtable h = new Hashtable();
			h.Add("position", gameObject.transform.position);
			h.Add("time", 1.0f );
			h.Add("oncomplete", "ReStartAnimCanicas");
			// Moving to its own position changes nothing. It only serves as a 1 second wait before
			// ReStartAnimCanicas.
			iTween.MoveTo(gameObject, h);
		}
	}
	private void ReStartAnimCanicas(){
		Audio.PlayOneShot( Audio.arCanicas[numCanicasSummary], 5.0f );

		// Iniciem les variables extres
		pxCanicaSummary = canicaSummaryFrom;
		colorCanicasSummary = new Color(1, 1, 1, 0);

		// Animacio de la canica que apareix
		Hashtable h = new Hashtable();
		h.Add("from", 0);
		h.Add("to", 1);
		h.Add("time", canicaSummaryTime);
		h.Add("easeType", iTween.EaseType.easeOutBounce);
		h.Add("onupdate", "AnimCanicasUpdate");
		h.Add("oncomplete", "AnimCanicasComplete");

		iTween.ValueTo (this.gameObject, h);
	}
	// Actualitza l'animació de la canica
	private void AnimCanicasUpdate(float value){
		// Controlem el color
		colorCanicasSummary = new Color(1, 1, 1, value);

		// Controlem la canica
		pxCanicaSummary = canicaSummaryFrom + value * (Shared.canicaW - canicaSummaryFrom);
	}
	private void AnimCanicasComplete(){
		pxCanicaSummary = Shared.canicaW;

		// Seguim amb les canicas
		if( numCanicasSummary < numCanicas - 1 ){
			numCanicasSummary ++;
			ReStartAnimCanicas();
		}
	}

	// Tweeen
	// ///////////////
	private void TweeenValueY(float ini, float fi, string crida, float delay){
		Audio.PlayOneShot( Audio.window );
		TweeenValue(new Vector3(0, ini, 0), new Vector3(0, fi, 0), crida, delay);
	}

	// /////////
	// Tweens
	// /////////
	private void TweeenValue(Vector3 ini, Vector3 fi, string crida, float delay){
		Hashtable hValue = new Hashtable();
		hValue.Add("from", ini);
		hValue.Add("to", fi);
		hValue.Add("time", 0.5f);
		// Needed because the menu slides in while timeScale is 0.
		hValue.Add("ignoretimescale", true);
		if( delay > 0 )
			hValue.Add("delay", delay);
		hValue.Add("easeType", iTween.EaseType.easeOutBack);
		hValue.Add("onupdate", "TweeenUpdate");
		if( crida != string.Empty ){
			hValue.Add("oncomplete", "TweeenComplete");
			Hashtable hParams = new Hashtable();
			hParams.Add("crida", crida);
			hValue.Add("oncompleteparams", hParams);
		}

		// Stops every iTween on this object before starting, so a new slide replaces a running
		// one. This includes the summary marble animation if one is active.
		iTween.Stop (this.gameObject);
		iTween.ValueTo (this.gameObject, hValue);
		// With no delay, the value jumps to the start at once so the first drawn frame is not left
		// at the old position.
		if( delay <= 0 )
			vTweeen = ini;
	}

	private void TweeenUpdate(Vector3 value){
		vTweeen = value;
	}

	// Funcions de control del valors del tween
	// -------------------------------
	public void TweeenComplete(object value){
		Hashtable param = (Hashtable)value;

		switch((string)param["crida"]){
		case "C_MISSATGE_FI":
			// Tanquem el missatge
			flagMissatge = false;
			break;
		}
	}

	public void ShotAdd(int num){
		shots += num;
		// The marble award is always recomputed from the current shot count.
		numCanicas = Fases.NumCanicas(shots);
	}
	public void ShotRemove(int num){
		shots -= num;
		if( shots < 0 )
			shots = 0;
		numCanicas = Fases.NumCanicas(shots);
	}

	// Pinta una imagen respecte del top/left
	private void DrawImageTopAligned(Vector2 pos, Texture2D image){
		GUI.Label(new Rect(pos.x, pos.y, image.width, image.height), image);
	}

	// Pinta un label respecte del top/left
	private void DrawLabelTopAligned(Vector2 pos, string text){
		GUI.Label(new Rect(pos.x, pos.y, 100, 100), text);
	}
}
