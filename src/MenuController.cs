/*
 * Runs the main menu scene. On start it sets the global time steps and works out, from saved
 * progress and `Shared.version`, which message panel or camera mode to open. After that, `estat`
 * acts as a state value: it chooses what `Update` advances each frame and what `OnGUI` draws. The
 * option and message panels slide vertically through an iTween value tween whose current offset
 * lives in `vTweeen`, while camera fades dim the 3D scene behind them. Exits go through `BotoExit`
 * and `MenuExit`, which restore 3D input and return to `C_NORMAL`. Level selection ends in
 * `FasePreLoad`, a fade to black whose completion calls `FaseLoad`.
 */
using UnityEngine;
using System.Collections;

public class MenuController : MonoBehaviour 
{
	/// <summary>
	/// Cleared whenever a 2D panel, the level grid or the factory takes over input, and set back to
	/// true by `MenuExit`, `SelectFases` and `GoToHomeOrLevels`.
	/// </summary>
	bool mFlagActiu3D = true;
	public bool FlagActiu3D{get{return mFlagActiu3D;} set{mFlagActiu3D = value;}}
	
	GUISkin guiSkin;
	
	float dist = 8.0f;
	int num = 15;
	Vector3 vIni = new Vector3(-50.0f, 0.0f, -10.0f);
	
	/// <summary>
	/// Menu button remembered by `BotoPreSelect`; `MenuExit` calls its `fOnMouseExit` when leaving
	/// a panel, and a null value skips that call.
	/// </summary>
	botoMenu bActiu;
	
    /// <summary>
    /// Black texture for the full-screen camera fade layer added in `Start`; `FadeIn`, `FoscIn` and
    /// `FoscOut` only change that layer's opacity.
    /// </summary>
    Texture2D txFade;
    Texture2D txIco;
	
	/// <summary>
	/// Current menu state, one of the `C_` constants. `Update` and `OnGUI` read the field directly,
	/// but state changes go through `Estat` so that `C_NORMAL` also resets the slide offset.
	/// </summary>
	uint estat;
    float timeWait, timeAct;
	
	Factory factory;
	
	/// <summary>
	/// Current panel offset. Only its y is used: it is the top of the panel group drawn in `OnGUI`
	/// and the value passed to `Fases.Updatee`, written by `TweeenUpdate` on every tween step.
	/// </summary>
	Vector3 vTweeen;
	/// <summary>
	/// Entering `C_NORMAL` parks the offset at the screen height. GUI y grows downward, so that
	/// position is just below the visible area.
	/// </summary>
	uint Estat{get{return estat;} set{estat = value; if(estat == C_NORMAL) vTweeen = new Vector3(0, Shared.screenH, 0);}}
	
	/// <summary>
	/// Scratch rectangle that the credits, stats and message panels move down line by line while
	/// laying out their labels.
	/// </summary>
	Rect rHelp;
	
	CameraMenu camScript;
	
	GameObject icoCanica;
	
	/// <summary>
	/// The first eleven states are GUI screens. `C_OPTIONS_RESET_MESSAGE_OK_OUT` is also used as a
	/// tween completion key in `TweeenComplete`.
	/// </summary>
	private const uint C_NORMAL = 0x00;
	private const uint C_FASE = 0x01;
	private const uint C_FACTORY = 0x02;
	private const uint C_OPTIONS = 0x03;
	private const uint C_OPTIONS_RESET_CONFIRM = 0x04;
	private const uint C_OPTIONS_RESET_MESSAGE_OK = 0x05;
	private const uint C_OPTIONS_RESET_MESSAGE_OK_OUT = 0x06;
	private const uint C_CREDITS = 0x07;
	private const uint C_STATS = 0x08;
	private const uint C_FINISHED = 0x09;
	private const uint C_COMPLETED = 0x0A;
    private const uint C_ANDROID_FREE_NORMAL = 0x0B;
    private const uint C_ANDROID_FREE_LEVELS = 0x0C;
    private const uint C_ANDROID_FULL_NORMAL = 0x0D;
    private const uint C_ANDROID_FULL_LEVELS = 0x0E;
    
    /// <summary>
    /// Static, so it keeps counting across reloads of the menu scene. It starts at 1, and each
    /// `Start` advances it and wraps it after 3: the sequence runs 2, 3, 0, 1, 2, 3, 0 and so on.
    /// The rate prompt needs the value 3, so it is due on the second menu start and every fourth
    /// one after that.
    /// </summary>
    static uint numCountTimesToRate = 0x01;
    const uint cNumCountTimesToRate = 0x03;
	void Start()
	{	
		Shared.Init();
		
		// These are global Unity settings that stay in force after this scene loads a level. A
		// 0.005 s fixed step gives 200 physics steps per second, and the maximum delta caps one
		// frame's physics catch-up at about a third of a second.
		Time.fixedDeltaTime = 0.005f;
		Time.maximumDeltaTime = 0.33333f;

		//Look to Rate
		numCountTimesToRate++;
        if(numCountTimesToRate>cNumCountTimesToRate) numCountTimesToRate = 0;
		print("numCountTimesToRate: " + numCountTimesToRate + " FLAG: " + Shared.GetInt("flagHideRate", 1000));

        // Builds with version 1 or 3 remove two scene objects found by name. If either name is
        // missing, `GameObject.Find` returns null.
        switch (Shared.version)
        {
            case 1:
            case 3:
                GameObject cFree = GameObject.Find("txtFree");
                Destroy(cFree);
                GameObject cFull = GameObject.Find("pfBotoGetFull");
                Destroy(cFull);

                break;
        }

		guiSkin = Resources.Load("skCanicas") as GUISkin;
		camScript = GameObject.Find("CameraMenu").GetComponent<CameraMenu>();
		Fases.Init();
		Audio.Init(gameObject);
		Audio.PlayMusicLoops("menu");
		
		factory = gameObject.GetComponent<Factory>();

        txFade = Resources.Load("Textures/black") as Texture2D;
        txIco = Resources.Load("Textures/Gui/icoCanicaSimple") as Texture2D;
		
        // Adds the iTween camera fade layer drawn at a very high GUI depth so it covers the GUI
        // below it. All later `CameraFadeTo` and `CameraFadeFrom` calls act on this layer, so it
        // must exist before them.
        iTween.CameraFadeAdd(txFade, 999999);
		
		Fases.FlagActiu = true;

		//Look to COMPLETE
		if (Shared.GetInt("gameCompleted",Shared.FALSE) == Shared.FALSE && Fase.GetCanicasTotals() >= Fases.GetCanicasMax())
		{
			Fases.SetEstatMenuOnStart(0x03);
			Shared.SetInt("gameCompleted", Shared.TRUE);
		}
		
		//Look to FINISH
		if(Fases.GetEstatMenuOnStart() != 0x03)
		{
			if (Shared.GetInt("gameFinished",Shared.FALSE) == Shared.FALSE && Fases.GetAllFlagGua())
			{
				Fases.SetEstatMenuOnStart(0x02);
				Shared.SetInt("gameFinished", Shared.TRUE);
			}
		}

		print("Estat on start: " + Fases.GetEstatMenuOnStart() + " VERSION: " + Shared.version);
		// Remaps the plain start states by version. Version 0 turns 0x00 and 0x01 into 0x04 and
		// 0x05; version 1 turns them into 0x06 and 0x07; any other version keeps 0x00 and 0x01.
		// The new value is written back through `Fases.SetEstatMenuOnStart`.
		switch(Fases.GetEstatMenuOnStart())
		{
			case 0x00:
				switch (Shared.version)
				{
					case 0:
						Fases.SetEstatMenuOnStart(0x04);
						break;
					case 1:
						Fases.SetEstatMenuOnStart(0x06);
						break;
				}

				break;
			case 0x01:
                switch (Shared.version)
                {
					case 0:
                        Fases.SetEstatMenuOnStart(0x05);						
						break;
					case 1:
                        Fases.SetEstatMenuOnStart(0x07);						
						break;
				}
				break;
		}
		// Dispatches the resolved start state. 0x00 starts the home camera and fades in from
		// black, 0x01 plays the camera, and 0x02 to 0x07 open the matching message panel in the
		// same order as the `C_` constants.
		switch(Fases.GetEstatMenuOnStart())
		{
			case 0x00:
				camScript.Inici();
				FadeIn();
				break;
			case 0x01:
				camScript.Play();
				break;
			case 0x02:
				SetEstatStartMessage(C_FINISHED);
				break;
			case 0x03:
				SetEstatStartMessage(C_COMPLETED);
				break;
            case 0x04:                                
				SetEstatStartMessage(C_ANDROID_FREE_NORMAL);
				break;
            case 0x05:                
				SetEstatStartMessage(C_ANDROID_FREE_LEVELS);
				break;
            case 0x06:                        
				SetEstatStartMessage(C_ANDROID_FULL_NORMAL);
				break;
            case 0x07:
				SetEstatStartMessage(C_ANDROID_FULL_LEVELS);
				break;
		}
	}
	
	/// <summary>
	/// Opens a start message panel. It blocks 3D input, switches the state, slides the panel up
	/// from the bottom edge to `boxMarginTop`, and dims the scene to 0.4 opacity over 0.3 s.
	/// </summary>
	void SetEstatStartMessage(uint _estat)
	{
		FlagActiu3D = false;
		Estat = _estat;
		TweeenValueY(Shared.screenH, Shared.boxMarginTop, "", 0.0f);
		FoscIn(0.3f, 0.4f);		
	}
	
	/// <summary>
	/// `CameraFadeFrom` with amount 1 starts fully black and returns to the layer's current opacity
	/// over one second, revealing the scene.
	/// </summary>
	void FadeIn()
	{
		Hashtable args = new Hashtable();
		args.Add("time", 1.0f);
		args.Add("amount", 1.0f);
		args.Add("easeType", iTween.EaseType.linear);
		iTween.CameraFadeFrom(args);
	}
	
	/// <summary>
	/// Same steps as `SetEstatStartMessage`, with the dim started before the state switch. Both
	/// happen in the same call, so no frame is drawn in between.
	/// </summary>
	public void Options() 
	{
		FlagActiu3D = false;
		FoscIn(0.3f, 0.4f);
		Estat = C_OPTIONS;
		TweeenValueY(Shared.screenH, Shared.boxMarginTop, "", 0.0f);
	}
	
	void OptionsJa()
	{
	}
	
	/// <summary>
	/// Blocks the 3D menu, the level grid and the factory while the chosen menu button runs its
	/// action, and keeps the button so `MenuExit` can reset it later.
	/// </summary>
	public void BotoPreSelect(botoMenu bM)
	{
		bActiu = bM;
		FlagActiu3D = false;
		Fases.FlagActiu = false;
		factory.FlagActiu = false;
	}
	
	public void SelectFases()
	{
		// Starts the grid one `botRodo` below the screen and tweens it up to `gridLevelMarginTop`.
		// `Fases.Updatee` is called at once so the grid is placed at the start position before the
		// first `Update`.
		vTweeen = new Vector3(0,Shared.screenH + Shared.botRodo,0);
		TweeenValue(vTweeen, new Vector3(0, Shared.gridLevelMarginTop, 0), "", 0.0f);
		Fases.Updatee(vTweeen.y);
		Estat = C_FASE;
		Fases.FlagActiu = true;
		// pfBotoGroup's action ends here, so 3D input comes back as in MenuExit.
		FlagActiu3D = true;
	}
	
	public void SelectFactory()
	{
		// `factory.Init` runs before the state switch, because from the next frame `Update` and
		// `OnGUI` call `factory.Updatee` and `factory.Draw`.
		factory.Init();
		Estat = C_FACTORY;
	}
	
	/// <summary>
	/// Closes a panel at once. The dim starts clearing over 0.5 s while `MenuExit` switches to
	/// `C_NORMAL` immediately, so the panel disappears without sliding out.
	/// </summary>
	void BotoExit()
	{
		FoscOut(0.5f);
		MenuExit();
	}
	
	/// <summary>
	/// Slides the grid back below the screen while the dim clears. `MenuExit` runs 0.4 s later
	/// through `Invoke`, which finds it by name, so it must stay a method with that exact name.
	/// Switching to `C_NORMAL` then stops the grid from being updated or drawn.
	/// </summary>
	public void BotoExitFases()
	{
		Fases.FlagActiu = false;
		TweeenValueY(vTweeen.y, Shared.screenH + Shared.botRodo, "", 0.0f);
		FoscOut(0.5f);
		Invoke("MenuExit", 0.4f);
	}
	
	/// <summary>
	/// Same 0.4 s delayed exit as the level grid, after letting the factory run its own exit.
	/// </summary>
	public void BotoExitFactory()
	{
		factory.Exit();
		FoscOut(0.5f);
		Invoke("MenuExit", 0.4f);
	}
	
	public void MenuExit()
	{
		FlagActiu3D = true;
		Estat = C_NORMAL;
		if(bActiu != null) bActiu.fOnMouseExit();
	}
	
	/// <summary>
	/// Slides the grid out and fades to full black over one second. iTween's completion callback
	/// then calls `FaseLoad` by name on this object, so the scene changes only once the screen is
	/// black.
	/// </summary>
	public void FasePreLoad()
	{
		TweeenValueY(vTweeen.y, Shared.screenH + Shared.botRodo, "", 0.0f);
		FoscIn("FaseLoad", 1.0f, 1.0f);
	}
	
	/// <summary>
	/// `CameraFadeTo` moves the fade layer to the given opacity. Values here are 0.4 to dim behind
	/// a panel and 1.0 for full black before loading a level.
	/// </summary>
	public void FoscIn(float t, float alf)
	{
		Hashtable args = new Hashtable();
		args.Add("time", t);
		args.Add("amount", alf);
		args.Add("easeType", iTween.EaseType.linear);
		iTween.CameraFadeTo(args);
	}
	
	/// <summary>
	/// Same fade, but when it ends iTween sends `functionEnd` by name to this game object, so the
	/// named method must exist on a component here.
	/// </summary>
	public void FoscIn(string functionEnd, float t, float alf)
	{
		Hashtable args = new Hashtable();
		args.Add("time", t);
		args.Add("amount", alf);
		args.Add("easeType", iTween.EaseType.linear);
		args.Add("oncomplete", functionEnd);
		args.Add("oncompletetarget", gameObject);
		iTween.CameraFadeTo(args);
	}
	
	/// <summary>
	/// Fades the layer back to fully transparent. It is used by every exit path.
	/// </summary>
	public void FoscOut(float t)
	{
		Hashtable args = new Hashtable();
		args.Add("time", t);
		args.Add("amount", 0.0f);
		args.Add("easeType", iTween.EaseType.linear);
		iTween.CameraFadeTo(args);
	}
	
	/// <summary>
	/// Counts a game started from the menu before loading the level scene named by
	/// `Fases.IdStrFase`.
	/// </summary>
	public void FaseLoad()
	{
		Stats.AddPartidaStartFromMenu();
		Application.LoadLevel(Fases.IdStrFase);
	}
	
	/// <summary>
	/// Only the level grid and the factory need per-frame logic. The grid gets the current slide
	/// offset so its layout follows the tween.
	/// </summary>
	void Update()
	{
        switch (estat)
        { 
            case C_FASE:
			    Fases.Updatee(vTweeen.y);
			    break;
            case C_FACTORY:
			    factory.Updatee();
			    break;
        }
	}
	
	/// <summary>
	/// `OnGUI` can run more than once per frame, once for each GUI event. Any state change made
	/// here, by a button or directly, takes effect from the next event.
	/// </summary>
	public void OnGUI()
	{
		// `Shared.SetMatrix` is called before any drawing, so every rectangle below is given in
		// the coordinates it sets up.
		Shared.SetMatrix();
		GUI.skin = guiSkin;
        switch (estat)
        { 
            case C_FASE:
			    Fases.Draw();
			    break;
            case C_FACTORY:
			    factory.Draw();
			    break;
            case C_OPTIONS:
                #region "OPTIONS"
                // Group rectangles are centred horizontally with `screenWhalf` minus half the box
                // width, and their top is the tweened y. Coordinates inside the group are relative
                // to its corner.
                GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWHalf, vTweeen.y, Shared.boxW, Shared.boxHOptions));
                GUI.Box(new Rect(0, 0, Shared.boxW, Shared.boxHOptions), "");

                if (Audio.Button(new Rect(Shared.boxMargin, Shared.boxMargin, Shared.botW, Shared.botH), "Back"))
                {
                    BotoExit();
                }

                if (Audio.Button(new Rect(Shared.boxMargin, Shared.boxMargin + Shared.botDifH, Shared.botW, Shared.botH), "Credits"))
                {
                    // Switching to another panel restarts the slide from the screen bottom, so
                    // each new panel rises into place. The dim stays as it is.
                    Estat = C_CREDITS;
                    TweeenValueY(Shared.screenH, Shared.boxMarginTop, "", 0.0f);
                }

                if (Audio.Button(new Rect(Shared.boxMargin, Shared.boxMargin + Shared.botDifH * 2, Shared.botW, Shared.botH), "Stats"))
                {
                    Estat = C_STATS;
                    TweeenValueY(Shared.screenH, Shared.boxMarginTop, "", 0.0f);
                }

                if (Audio.Button(new Rect(Shared.boxMargin, Shared.boxMargin + Shared.botDifH * 3, Shared.botW, Shared.botH), "Reset Game"))
                {
                    Estat = C_OPTIONS_RESET_CONFIRM;
                    TweeenValueY(Shared.screenH, Shared.boxMarginTop, "", 0.0f);
                }

                // Audio controls are laid out below the four buttons, at the fifth button row
                // offset.
                Audio.DrawButtons(Shared.boxMargin + Shared.botDifH * 4, Shared.boxW);				
                GUI.EndGroup();
                
                #endregion

                break;
            case C_OPTIONS_RESET_CONFIRM:
                #region "OPTIONS_RESET_CONFIRM"
                GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWHalf, vTweeen.y, Shared.boxW, Shared.boxHResetConfirm));
                GUI.Box(new Rect(0, 0, Shared.boxW, Shared.boxHResetConfirm), "");
                GUI.Label(new Rect(Shared.boxMargin, Shared.boxMargin, Shared.botW, Shared.botDifH * 2), "You're about to reset all the saved data. Are You Sure?", "menu");
                // The confirm button sits below the two-line warning: two margins plus two
                // `boxLine` heights from the top of the box.
                if (Audio.Button(new Rect(Shared.boxMargin, Shared.boxMargin * 2 + Shared.boxLine * 2, Shared.botW, Shared.botH), "Confirm"))
                {
                    // Clears level progress and factory data. The confirmation then slides in, and
                    // its tween carries the completion key that starts the timed close.
                    Fases.ResetGame();
                    factory.ResetPlayerPrefs();
                    Estat = C_OPTIONS_RESET_MESSAGE_OK;
                    TweeenValueY(Shared.screenH, Shared.boxMarginTop, "C_OPTIONS_RESET_MESSAGE_OK", 0.0f);
                }
                if (Audio.Button(new Rect(Shared.boxMargin, Shared.boxMargin * 2 + Shared.boxLine * 2 + Shared.botDifH, Shared.botW, Shared.botH), "Cancel"))
                {
                    BotoExit();
                }
                GUI.EndGroup();

                #endregion

                break;
            case C_OPTIONS_RESET_MESSAGE_OK:
                #region "OPTIONS_RESET_MESSAGE_OK"
                // This panel has no button. It is closed only by the tween chain in
                // `TweeenComplete`.
                GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWHalf, vTweeen.y, Shared.boxW, Shared.boxHResetOk));
                GUI.Box(new Rect(0, 0, Shared.boxW, Shared.boxHResetOk), "");
                GUI.Label(new Rect(Shared.boxMargin, Shared.boxMargin, Shared.botW, Shared.botDifH * 2), "Game data erased. Now, you can start again from zero :)", "menu");
                GUI.EndGroup(); 
                #endregion
                break;
            case C_CREDITS:
                #region "CREDITS"
                GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWCredits * 0.5f, vTweeen.y, Shared.boxWCredits, Shared.boxHCredits));
                GUI.Box(new Rect(0, 0, Shared.boxWCredits, Shared.boxHCredits), "");
                // Each label uses the full inner width. Between entries, y grows by `boxInlineBig`
                // after headings and by `boxInlineSmall` between related lines.
                rHelp = new Rect(Shared.boxMargin, Shared.boxMargin, Shared.boxWCredits - Shared.boxMargin * 2, Shared.botDifH);
                GUI.Label(rHelp, "Sellenex Games", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "Idea, Design, Programmation, Test, 2D & 3D:", "creditsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Alex Sample", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "Level Design, Test, 2D & 3D:", "creditsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Jordan Example", "creditsMain");
                // Two small steps leave a blank line between the last two names.
                rHelp.y += Shared.boxInlineSmall;
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Casey Placeholder", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                // The Continue button is centred in the box: half the box width minus half the
                // button width.
                if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Continue"))
                {
                    BotoExit();
                }
                GUI.EndGroup();
                #endregion
                break;
            case C_STATS:
                #region "STATS"
                GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWStats * 0.5f, vTweeen.y, Shared.boxWStats, Shared.boxHStats));
                GUI.Box(new Rect(0, 0, Shared.boxWStats, Shared.boxHStats), "");
                // Each statistic is read from `Stats` by its key on every GUI pass, so the panel
                // always shows the stored values.
                rHelp = new Rect(Shared.boxMargin, Shared.boxMargin, Shared.boxWStats - Shared.boxMargin * 2, Shared.botDifH);
                GUI.Label(rHelp, "Stats:", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "Shots: " + Stats.GetStatInt("Shot"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Distance Traveled: " + Stats.GetStatFloat("Distance"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Bounces: " + Stats.GetStatInt("Bounces"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "In Hole: " + Stats.GetStatInt("Gua"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Teleports: " + Stats.GetStatInt("Teletransport"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Total Deads: " + Stats.GetStatInt("Die"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "  -Fall Out Deads: " + Stats.GetStatInt("DieFall"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "  -Fire Deads: " + Stats.GetStatInt("DieFire"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "  -Laser Deads: " + Stats.GetStatInt("DieBolt"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Button Pressed: " + Stats.GetStatInt("ButtonPressed"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Total Games: " + Stats.GetStatInt("Partida"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "  -Games from Menu: " + Stats.GetStatInt("PartidaStartFromMenu"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "  -Games from Next Fase: " + Stats.GetStatInt("PartidaNextFase"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "  -Games Reloaded: " + Stats.GetStatInt("PartidaReload"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Items Purchased: " + Stats.GetStatInt("Buy"), "statsTxt");
                rHelp.y += Shared.boxInlineSmall;
                GUI.Label(rHelp, "Items Selected: " + Stats.GetStatInt("SkinSelection"), "statsTxt");
                rHelp.y += Shared.boxInlineBig;
                if (Audio.Button(new Rect(Shared.boxWStats * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Continue"))
                {
                    BotoExit();
                }
                GUI.EndGroup();
                #endregion

                break;
            case C_FINISHED:
                #region "FINISHED"
                GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWCredits * 0.5f, vTweeen.y, Shared.boxWCredits, Shared.boxHFinished));
                GUI.Box(new Rect(0, 0, Shared.boxWCredits, Shared.boxHFinished), "");
                rHelp = new Rect(Shared.boxMargin, Shared.boxMargin, Shared.boxWCredits - Shared.boxMargin * 2, Shared.botDifH);
                GUI.Label(rHelp, "Congratulations!", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "You Finished All The Levels!", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "Now, try to get all the CANICAS!", "creditsTxt");
                rHelp.y += Shared.boxInlineBig;
                if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Continue"))
                {
                    // Returns the camera to its home mode before closing. Otherwise the camera
                    // would stay in the mode set for a start message.
                    camScript.Inici();
                    BotoExit();
                }
                GUI.EndGroup(); 
                #endregion

                break;
            case C_COMPLETED:
                #region "COMPLETED"
                GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWCredits * 0.5f, vTweeen.y, Shared.boxWCredits, Shared.boxHCompleted));
                GUI.Box(new Rect(0, 0, Shared.boxWCredits, Shared.boxHCompleted), "");
                rHelp = new Rect(Shared.boxMargin, Shared.boxMargin, Shared.boxWCredits - Shared.boxMargin * 2, Shared.botDifH);
                GUI.Label(rHelp, "Congratulations!", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "You Completed The Game!", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "You have all the Marbles! There will be more levels, marbles and fun soon.", "creditsTxt");
                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "Thank you to play the CANICA Game", "creditsTxt");
                rHelp.y += Shared.boxInlineBig;
                if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Continue"))
                {
                    camScript.Inici();
                    BotoExit();
                }
                GUI.EndGroup(); 
                #endregion

                break;
            case C_ANDROID_FREE_NORMAL:
                #region "C_ANDROID_FREE_NORMAL"
                GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWCredits * 0.5f, vTweeen.y, Shared.boxWCredits, Shared.boxHFree));
                GUI.Box(new Rect(0, 0, Shared.boxWCredits, Shared.boxHFree), "");
                rHelp = new Rect(Shared.boxMargin, Shared.boxMargin, Shared.boxWCredits - Shared.boxMargin * 2, Shared.botDifH);

                // In this panel the first button is at the top margin. `rHelp` then moves one
                // button row down for the comparison text.
                if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Get Canica Full"))
                {
                    Shared.LinkAndroidFull();
                }

                rHelp.y += Shared.botDifH;

                GUI.Label(rHelp, "-FREE: > " + Shared.numLevelsFree + " LEVELS and few FACTORY Items" +
                                        "\n-FULL: > Over " + Shared.numLevelsFull + " Challenging LEVELS" +
                                        "\n            > ALL the FACTORY items (Over 140)" +
                                        "\n               to tune & COOLify your CANICA", "statsTxt");
                // The comparison text has four lines. It gets two big steps plus one small step
                // before the next label.
                rHelp.y += Shared.boxInlineBig*2 + Shared.boxInlineSmall;
                GUI.Label(rHelp, "OR contribute by RATING it with 5 STARS:", "statsTxt");
                rHelp.y += Shared.boxInlineMedium;
                if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Rate 5 Stars"))
                {
                    Shared.LinkAndroidFree();
                }
                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "Thank you!", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Continue"))
                {
                    // Passes the levels state so that `GoToHomeOrLevels` compares it with the
                    // current one. From `C_ANDROID_FREE_NORMAL` the two differ, so Continue goes
                    // to the home camera.
                    GoToHomeOrLevels(C_ANDROID_FREE_LEVELS);
                }
                GUI.EndGroup();
                // Drawn after `EndGroup`, so it uses screen coordinates. The 240 px icon starts
                // 112 px left of the box's right edge and 210 px above its bottom, so it overhangs
                // the box by 128 px to the right and 30 px below.
                GUI.DrawTexture(new Rect(Shared.screenWhalf + Shared.boxWCredits*0.5f - 112, vTweeen.y + Shared.boxHFree - 210, 240, 240), txIco);
                #endregion

                break;
            case C_ANDROID_FREE_LEVELS:
                #region "C_ANDROID_FREE_LEVELS"
                GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWCredits * 0.5f, vTweeen.y, Shared.boxWCredits, Shared.boxHFree));
                GUI.Box(new Rect(0, 0, Shared.boxWCredits, Shared.boxHFree), "");
                rHelp = new Rect(Shared.boxMargin, Shared.boxMargin, Shared.boxWCredits - Shared.boxMargin * 2, Shared.botDifH);

                if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Get Canica Full"))
                {
                    Shared.LinkAndroidFull();
                }

                rHelp.y += Shared.botDifH;

                GUI.Label(rHelp, "-FREE: > " + Shared.numLevelsFree + " LEVELS and few FACTORY Items" +
                                        "\n-FULL: > Over " + Shared.numLevelsFull + " Challenging LEVELS" +
                                        "\n            > ALL the FACTORY items (Over 140)" +
                                        "\n               to tune & COOLify your CANICA", "statsTxt");
                rHelp.y += Shared.boxInlineBig * 2 + Shared.boxInlineSmall;
                GUI.Label(rHelp, "OR contribute by RATING it with 5 STARS:", "statsTxt");
                rHelp.y += Shared.boxInlineMedium;
                if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Rate 5 Stars"))
                {
                    Shared.LinkAndroidFree();
                }

                rHelp.y += Shared.boxInlineBig;
                GUI.Label(rHelp, "Thank you!", "creditsMain");
                rHelp.y += Shared.boxInlineBig;
                if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Continue"))
				{
                    // Here the current state equals the argument, so Continue plays the camera
                    // instead of returning home.
                    GoToHomeOrLevels(C_ANDROID_FREE_LEVELS);
				}
                GUI.EndGroup();
                GUI.DrawTexture(new Rect(Shared.screenWhalf + Shared.boxWCredits * 0.5f - 112, vTweeen.y + Shared.boxHFree - 210, 240, 240), txIco);

                #endregion               

                break;
            case C_ANDROID_FULL_NORMAL:
                #region "C_ANDROID_FULL_NORMAL"
                // The rate prompt shows only when it was never dismissed and the static counter is
                // on its due value 3. Otherwise `GoToHomeOrLevels` runs during the first GUI event
                // and changes the state, so the panel never appears.
                if (Shared.GetInt("flagHideRate", Shared.FALSE) == Shared.FALSE)
                {
                    if (numCountTimesToRate == cNumCountTimesToRate)
                    {
                        GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWCredits * 0.5f, vTweeen.y, Shared.boxWCredits, Shared.boxHFree));
                        GUI.Box(new Rect(0, 0, Shared.boxWCredits, Shared.boxHFree), "");
                        rHelp = new Rect(Shared.boxMargin, Shared.boxMargin, Shared.boxWCredits - Shared.boxMargin * 2, Shared.botDifH);
                        GUI.Label(rHelp, "Enjoying?", "creditsMain");
                        rHelp.y += Shared.boxInlineBig;
                        GUI.Label(rHelp, "If you like the CANICA, please\nRATE it with 5 STARS", "creditsTxt");

                        rHelp.y += Shared.boxInlineBig;

                        if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Rate 5 Stars"))
                        {
                            // Setting `flagHideRate` also closes this panel. On the next GUI event
                            // the flag check fails, and the else branch calls `GoToHomeOrLevels`.
                            Shared.LinkAndroidFull();
                            Shared.SetInt("flagHideRate", Shared.TRUE);
                        }

                        rHelp.y += Shared.botDifH;

                        GUI.Label(rHelp, "Thank you!", "creditsMain");
                        rHelp.y += Shared.boxInlineBig;
                        GUI.Label(rHelp, "If you don't want to do it now...", "creditsTxt");
                        rHelp.y += Shared.boxInlineMedium;

                        if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "not ask anymore"))
                        {
                            // Leaves the panel and stores the flag, so later menu starts skip the
                            // prompt whatever the counter value.
                            GoToHomeOrLevels(C_ANDROID_FULL_LEVELS);
                            Shared.SetInt("flagHideRate", Shared.TRUE);
                        }

                        rHelp.y += Shared.botDifH;

                        if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Continue"))
                        {
                            GoToHomeOrLevels(C_ANDROID_FULL_LEVELS);
                        }
                        GUI.EndGroup();
                        GUI.DrawTexture(new Rect(Shared.screenWhalf + Shared.boxWCredits * 0.5f - 112, vTweeen.y + Shared.boxHFree - 210, 240, 240), txIco);
                    }
                    else
                    {
                        GoToHomeOrLevels(C_ANDROID_FULL_LEVELS);
                    }
                }
                else
                {
                    GoToHomeOrLevels(C_ANDROID_FULL_LEVELS);
                }
                
                #endregion

                break;
            case C_ANDROID_FULL_LEVELS:
                #region "C_ANDROID_FULL_LEVELS"
                // Same prompt as `C_ANDROID_FULL_NORMAL`. Because the state here equals the
                // argument, every exit path plays the camera instead of returning home.
                if (Shared.GetInt("flagHideRate", Shared.FALSE) == Shared.FALSE)
                {
                    if (numCountTimesToRate == cNumCountTimesToRate)
                    {
                        GUI.BeginGroup(new Rect(Shared.screenWhalf - Shared.boxWCredits * 0.5f, vTweeen.y, Shared.boxWCredits, Shared.boxHFree));
                        GUI.Box(new Rect(0, 0, Shared.boxWCredits, Shared.boxHFree), "");
                        rHelp = new Rect(Shared.boxMargin, Shared.boxMargin, Shared.boxWCredits - Shared.boxMargin * 2, Shared.botDifH);

                        GUI.Label(rHelp, "Enjoying?", "creditsMain");
                        rHelp.y += Shared.boxInlineBig;
                        GUI.Label(rHelp, "If you like the CANICA, please\nRATE it with 5 STARS", "creditsTxt");

                        rHelp.y += Shared.boxInlineBig;

                        if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Rate 5 Stars"))
                        {
                            Shared.LinkAndroidFull();
                            Shared.SetInt("flagHideRate", Shared.TRUE);
                        }

                        rHelp.y += Shared.botDifH;

                        GUI.Label(rHelp, "Thank you!", "creditsMain");
                        rHelp.y += Shared.boxInlineBig;
                        GUI.Label(rHelp, "If you don't want to do it now...", "creditsTxt");
                        rHelp.y += Shared.boxInlineMedium;

                        if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "not ask anymore"))
                        {
                            GoToHomeOrLevels(C_ANDROID_FULL_LEVELS);
                            Shared.SetInt("flagHideRate", Shared.TRUE);
                        }

                        rHelp.y += Shared.botDifH;

                        if (Audio.Button(new Rect(Shared.boxWCredits * 0.5f - Shared.botW * 0.5f, rHelp.y, Shared.botW, Shared.botH), "Continue"))
                        {
                            GoToHomeOrLevels(C_ANDROID_FULL_LEVELS);
                        }
                        GUI.EndGroup();
                        GUI.DrawTexture(new Rect(Shared.screenWhalf + Shared.boxWCredits * 0.5f - 112, vTweeen.y + Shared.boxHFree - 210, 240, 240), txIco);
                    }
                    else
                    {
                        GoToHomeOrLevels(C_ANDROID_FULL_LEVELS);
                    }
                }
                else
                {
                    GoToHomeOrLevels(C_ANDROID_FULL_LEVELS);
                }
                                
                #endregion

                break;
        }
	}
	
	/// <summary>
	/// Closes a start message. If the current state is the given levels state, it plays the camera,
	/// clears the dim and restores 3D input directly. Otherwise it resets the camera to home and
	/// exits through `BotoExit`, which also resets the remembered menu button. This mirrors
	/// `Start`, where 0x00 calls `Inici` and 0x01 calls `Play`.
	/// </summary>
	void GoToHomeOrLevels(uint _estatLevelsToCompare)
	{
		if (Estat == _estatLevelsToCompare)
		{	
			camScript.Play();
			Estat = C_NORMAL;
			FoscOut(0.5f);
			FlagActiu3D = true;
		}else
		{
			camScript.Inici();
			BotoExit();
		}
	}
	
	void TweeenValueY(float ini, float fi, string crida, float delay)
	{
		// Every vertical slide plays the window sound once, including slides with a delay.
		Audio.PlayOneShot(Audio.window);
		TweeenValue(new Vector3(0, ini, 0), new Vector3(0, fi, 0), crida, delay);
	}
	
	/// <summary>
	/// Animates `vTweeen` from `ini` to `fi` over 0.5 s with easeOutBack, which overshoots slightly
	/// before settling. Each step is delivered by name to `TweeenUpdate`. A non-empty `crida` is
	/// passed to `TweeenComplete` as the completion key.
	/// </summary>
	void TweeenValue(Vector3 ini, Vector3 fi, string crida, float delay)
	{
		Hashtable args = new Hashtable();
        args.Add("from", ini);
        args.Add("to", fi);
		args.Add("time", 0.5f);
		if(delay > 0.0f) args.Add("delay", delay);
		args.Add("easeType", iTween.EaseType.easeOutBack);
        args.Add("onupdate", "TweeenUpdate");
		if(crida != "")
		{
			args.Add("oncomplete", "TweeenComplete");
			Hashtable hash = new Hashtable();
			hash.Add("crida", crida);
			args.Add("oncompleteparams", hash);
		}
		
        iTween.ValueTo(gameObject, args);
		// Without a delay, `vTweeen` is set to the start value at once, so the next GUI pass draws
		// the panel at its start position instead of where the last tween left it. With a delay,
		// the old value stays until the tween begins.
		if(delay <= 0.0f) vTweeen = ini;
	}
	
	/// <summary>
	/// Public, with a `Vector3` parameter, because iTween finds and calls it by name on each step
	/// of the value tween.
	/// </summary>
	public void TweeenUpdate(Vector3 value)
	{
		vTweeen = value;
	}
	
	/// <summary>
	/// Reset-message chain: the first slide ends with key `C_OPTIONS_RESET_MESSAGE_OK` and starts a
	/// second tween from `boxMarginTop` toward `Shared.screenW`. That tween waits 3 s, runs 0.5 s,
	/// and ends with the `_OUT` key, which calls `BotoExit`. The message is therefore visible for
	/// about 4 s from the click. Any other key is ignored.
	/// </summary>
	public void TweeenComplete(object value)
	{
		Hashtable hash = (Hashtable)value;
		switch((string)hash["crida"])
		{
			case "C_OPTIONS_RESET_MESSAGE_OK":
                TweeenValue(new Vector3(0, Shared.boxMarginTop, 0), new Vector3(0, Shared.screenW, 0), "C_OPTIONS_RESET_MESSAGE_OK_OUT", 3.0f);
				break;
            case "C_OPTIONS_RESET_MESSAGE_OK_OUT":
				BotoExit();
				break;
		}
	}
	
	/// <summary>
	/// Timer pair. `EstatWait` records a duration and the current fixed time; `EstatCalc` calls
	/// `BotoExit` once more than that duration has passed, for example 2 s after `EstatWait(2.0f)`.
	/// </summary>
	void EstatWait(float sec){ timeWait = sec; timeAct = Time.fixedTime; }
    void EstatCalc(){ if(Time.fixedTime - timeAct > timeWait) BotoExit(); }
}
