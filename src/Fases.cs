/*
 * Keeps a static table of levels keyed by string id and a table of decoration sets, tracks which
 * level and decoration are current, and draws the paged level-select grid. Init must run before
 * any other member: it builds both tables once, loads each level's saved progress, restores the
 * last highlighted grid cell from preferences, and rebuilds the grid and slide on every call. The
 * current level is held both as a string key and as an index, and the two property setters keep
 * these and idDeco in step. Most queries read arFases[idStrFase] through the shared scratch field
 * f. The total of canicas is recomputed by summing every level whenever a result or the save data
 * changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Fases {

	/// <summary>
	/// Gate for FaseLoad: cleared once a level load starts, so further taps are ignored until
	/// something sets FlagActiu again. The setter also passes the value to the slide.
	/// </summary>
	static bool flagActiu 				= true;
	/// <summary>
	/// Makes the table-building part of Init run only once per process, even though Init itself may
	/// be called again.
	/// </summary>
	static bool flagInit 				= false;
	static MenuController menuController;

	/// <summary>
	/// Only stored and returned by SetEstatMenuOnStart and GetEstatMenuOnStart; nothing in this
	/// class reads it otherwise.
	/// </summary>
	static uint estatMenuOnStart 		= 0;

	/// <summary>
	/// Level index values used in this class, including the persisted idFaseInit, are positions in
	/// this dictionary's enumeration as read through ElementAt.
	/// </summary>
	static Dictionary<string, Fase> arFases;
	static int idFase 					= 1;
	/// <summary>
	/// Index of the level drawn with the txFaseNow highlight. It is also converted to the slide
	/// page shown when the grid is rebuilt.
	/// </summary>
	static int idFaseFoliShow			= 0;
	static string idStrFase				= "wake_up";

	/// <summary>
	/// Shared scratch reference reused by Draw and most queries. GetNumCanicasFase reads it without
	/// reassigning it, so it returns whatever level was last stored here.
	/// </summary>
	static Fase f;

	/// <summary>
	/// Used both as a key of arDeco and as the decoration id of many levels. It differs from the
	/// startup idDeco, which is "Default".
	/// </summary>
	const string idDecoDefault			= "Green";
	public static string idDeco;
	public static Dictionary<string, Decoracio> arDeco;

	static Texture2D txFaseNow;

	/// <summary>
	/// Reused for every cell in Draw, where only x and y change, so its size is the grid cell size.
	/// </summary>
	static Rect rHelp 					= new Rect(0,0,Shared.gridCellW, Shared.gridCellH);
	static Rect rHelp2;

	static GUISkin guiSkin;

	/// <summary>
	/// Static loop and scratch variables shared across calls rather than locals.
	/// </summary>
	static int i;
	static int iHelp;
	static float fHelp;
	
	static GridGroup grid;
	static Slide sli;

	public static void Init(){
		// Any exception from the lookup is swallowed, so menuController stays null when no
		// MenuController object exists. FaseLoad then fails when it calls FasePreLoad.
		try{menuController = GameObject.Find ("MenuController").GetComponent<MenuController>();}catch(System.Exception e){}
		guiSkin 			= Resources.Load("skCanicas") as GUISkin;
		if(!flagInit){
			flagInit = true;

			// Decorations are built only if no one has assigned arDeco already. When the table is
			// created here, idDeco starts at "Default".
			if(arDeco == null){
				idDeco			= "Default";

				arDeco 			= new Dictionary<string, Decoracio>();
				float alMargin 	= 0.5f;

				arDeco.Add("Default"	, new Decoracio("Default"		, "Default"	, "skyDia"		, 	alMargin, alMargin, alMargin, 186, 255, 000) );
				arDeco.Add("Dia"		, new Decoracio("Dia"			, "Dia"		, "skyDia"		, 	alMargin, alMargin, alMargin, 255, 061, 168) );
				arDeco.Add(idDecoDefault , new Decoracio(idDecoDefault	, idDecoDefault		, "skyGreen"	,	alMargin, alMargin, alMargin, 000, 255, 104) );
				arDeco.Add("City"		, new Decoracio("City"			, "City"	, "skyCity"		, 	alMargin, alMargin, alMargin, 255, 061, 168) );
				arDeco.Add("Desert"		, new Decoracio("Desert"		, "Desert"	, "skyDesert"	, 	alMargin, alMargin, alMargin, 000, 255, 142) );
				arDeco.Add("Jungle"		, new Decoracio("Jungle"		, "Jungle"	, "skyJungle"	, 	alMargin, alMargin, alMargin, 255, 061, 168) );
				arDeco.Add("Egipte"		, new Decoracio("Egipte"		, "Egipte"	, "skyEgipte"	, 	alMargin, alMargin, alMargin, 000, 255, 142) );
				arDeco.Add("Fish"		, new Decoracio("Fish"			, "Fish"	, "skyFish"		, 	alMargin, alMargin, alMargin, 255, 061, 168) );
				arDeco.Add("School"		, new Decoracio("School"		, "School"	, "skySchool"	, 	alMargin, alMargin, alMargin, 255, 061, 168) );
				arDeco.Add("Star"		, new Decoracio("Star"			, "Star"	, "skyStar"		, 	alMargin, alMargin, alMargin, 065, 255, 255) );
			}

			// Every key must be unique, because Dictionary.Add throws ArgumentException on a
			// duplicate. Adding, removing or moving an entry changes the position-based indices
			// that IdFase, Draw, isNextFasePosible and the saved idFaseInit rely on.
			arFases = new Dictionary<string, Fase>();

			arFases.Add("straight_on"					,new Fase("Dia"			,1,3	,"straight_on"			,"Straight On"				,"GOAL: get the HOLE\nindicated by a shiny beam.\nTAP inside the White CIRCLE,\nand DRAG in the opposite\ndirection you want to go.\nThe WIDER you DRAG,\nthe further you will get.\nRelease to SHOOT.","grafic de ma i UriHostNameType fletxa endavant"));
			arFases.Add("wake_up"						,new Fase("Dia"			,1,3	,"wake_up"				,"Wake Up"					,"POWER: Calibrate the Strength\nCarefully to get straight\nto the target.\nThe NARROW you DRAG,\nthe closer you will get.","grafic del percentatge"));
			arFases.Add("avoid"							,new Fase("Dia"			,1,3	,"avoid"				,"Avoid"					,"Fewer SHOTS, MORE CANICAS:\nTake advantage of the\nWALLS to reach the\ndestination with fewer shots."));
			arFases.Add("corner"						,new Fase("Dia"			,1,3	,"corner"				,"Corner"					,"CAMERA TURN:\nTap & Drag Outside\nthe White Circle to\nTURN the Camera"));
			arFases.Add("soft_curves"					,new Fase("Dia"			,2,5	,"soft_curves"			,"Soft Curves"				,"SLIDE your CANICA\nalong the walls\ninstead of BOUNCE it\nto go further"));
			arFases.Add("bump"							,new Fase("Dia"			,1,3	,"bump"					,"Bump"						,"ZOOM: Use two fingers\nOUTSIDE the White Circle.\nUsefull to have a\nbetter prespective"));
			arFases.Add("double_bounce"					,new Fase("Dia"			,1,3	,"double_bounce"		,"Double Bounce"			,"the LESS SHOTS you do\nto FINISH the level,\nwill achieve more CANICAS"));
			arFases.Add("hop"							,new Fase(idDecoDefault	,1,3	,"hop"					,"Hop"						,"Use the ramp\nto JUMP"));
			arFases.Add("loop"							,new Fase("Dia"			,1,3	,"loop"					,"Loop"						,"Remember to ROLL & ZOOM\nthe Camera to see BEYOND"));
			arFases.Add("precipitate" 					,new Fase(idDecoDefault	,2,4	,"precipitate"			,"Precipitate"				,"Measure your STRENGHT"));
			arFases.Add("which_side"					,new Fase("Dia"			,1,3	,"which_side"			,"Which side?"));
			arFases.Add("mud"							,new Fase(idDecoDefault	,1,3	,"mud"					,"Mud"						,"Beware the MUD,\nit SLOWS down\nyour CANICA speed"	, null));
			arFases.Add("newbie"						,new Fase("Dia"			,2,4	,"newbie"				,"Newbie"					,"To CANCEL a Shot while\nyou are AIMING,\nTAP with SECOND finger"));
			arFases.Add("fire" 							,new Fase(idDecoDefault	,1,3	,"fire"					,"Fire"						,"Ouch!"));
			arFases.Add("straight_curves" 				,new Fase(idDecoDefault	,5,9	,"straight_curves"		,"Straight Curves"			,"FACTORY: You can improve\n& tune your Canica\nat FACTORY.\nGo to Main Menu."));
			arFases.Add("crispy_loop" 					,new Fase(idDecoDefault	,3,6	,"crispy_loop"			,"Crispy Loop"				,"Use corners wisely\nto SAVE SHOTS"));
			arFases.Add("bolet" 						,new Fase(idDecoDefault	,1,3	,"bolet"				,"Bolet"					,"Try the Mushrooms"));
			arFases.Add("scorch" 						,new Fase(idDecoDefault	,4,7	,"scorch"				,"Scorch"));
			arFases.Add("seto"							,new Fase(idDecoDefault	,1,3	,"seto"					,"Seto"						,"Bounce!"));
			arFases.Add("square_rebound"				,new Fase("City"		,4,6	,"square_rebound"		,"Square Rebound"));
			arFases.Add("stomach"						,new Fase(idDecoDefault	,2,5	,"stomach"				,"Stomach"					,"When you've won a few coins,\nyou can spend them in\ndecorating your CANICA\nwith cooler features.\nGo to MENU > FACTORY"));
			arFases.Add("psicodelia" 					,new Fase(idDecoDefault	,2,4	,"psicodelia"			,"Psicodelia"				,"Seldom LUCK\nplays a major role"));
			arFases.Add("tallarine" 					,new Fase("City"		,1,3	,"tallarine"			,"Tallarine"				,"Use BOOSTERS to go further"));
			arFases.Add("throw_up"						,new Fase("City"		,1,3	,"throw_up"				,"Throw Up"					,"PARABOLIC Shot: Is\nenabled in certain levels.\nSWITCH it to launch\nthe CANICA up or the\ncommon horizontal way."					,"botoAngleDiagonalNormal"	,true));
			arFases.Add("firesnake" 					,new Fase("City"		,2,5	,"firesnake"			,"Firesnake"));
			arFases.Add("ghost_tail" 					,new Fase("City"		,7,10	,"ghost_tail"			,"Ghost Tail"				,"SECOND CHANCE: When you\nget that item (present\nonly in some levels)\nyou keep it FOREVER.\nIt gives you the CHANCE to\nrepeat 1 bad shot each game."));
			arFases.Add("ray"							,new Fase("City"		,1,2	,"ray"					,"Ray"						,"Beware of the electric RAYS"));
			arFases.Add("compact"						,new Fase("City"		,2,4	,"compact"				,"Compact"					,"Sometimes it's better\nto progress in LITTLE steps"));
			arFases.Add("run_jump"						,new Fase("City"		,8,13	,"run_jump"				,"Run Jump"					,"The SECOND CHANCE Item\nis often really hard\nto get, but is WORTH IT!"));			
			arFases.Add("light_beams"					,new Fase("Desert"		,1,3	,"light_beams"			,"Light Beams"));
			arFases.Add("drilled_lash"					,new Fase("City"		,5,8	,"drilled_lash"			,"Drilled Lash"));
			arFases.Add("medallion"						,new Fase("Desert"		,2,4	,"medallion"			,"Medallion"));
			arFases.Add("parking"						,new Fase("City"		,3,7	,"parking"				,"Parking"));          
			arFases.Add("first_teleport" 				,new Fase("Desert"		,1,3	,"first_teleport"		,"First Teleport"			,"TELEPORT Igloo:\nQuantum physicists say\nit is not possible.\nBut the wildest dreams\ncome true in CANICA world"));
			arFases.Add("teleport_plus" 				,new Fase("Desert"		,2,5	,"teleport_plus"		,"Teleport Plus"			,"To ACCESS a TELEPORT Igloo\nyou need to place the\nball properly.\nThe CANICA EXITS with\nthe SPEED it ENTERED"));
			arFases.Add("fall_down_down"				,new Fase("Desert"		,2,5	,"fall_down_down"		,"Fall Down Down" ));
			arFases.Add("paths" 						,new Fase("Desert"		,3,7	,"paths"				,"Paths"					,"Choose your way"));
			arFases.Add("off" 							,new Fase("Desert"		,3,6	,"off"					,"Off"						,"BUTTON: PRESS it to SWITCH\nthings like electric rays,\nfires, gates, teleports..."));  
			arFases.Add("walk_return"					,new Fase("Desert"		,7,11	,"walk_return"			,"Walk & Return"			,"GATES: They lasts a while\nto OPEN or CLOSE.\nThe SWITCHED element\nby the BUTTON can be\nanywhere in the LEVEL"));
			arFases.Add("threephasic"					,new Fase("Desert"		,2,5	,"threecube"			,"Three Phasic"				,"The GATES may open\nand close intermittently"));
			arFases.Add("round_round" 					,new Fase("Jungle"		,6,9	,"round_round"			,"Round Round"));
			arFases.Add("one_shot_arena"				,new Fase("Jungle"		,1,4	,"one_shot_arena"		,"One Shot Arena"			,"Seldom the LONGEST way\nis the BEST way"));
			arFases.Add("rise_fall"						,new Fase("Jungle"		,5,9	,"rise_fall"			,"Rise & Fall"));
			arFases.Add("around"						,new Fase("Desert"		,6,10	,"around"				,"Around"));
			arFases.Add("first_pipe"					,new Fase("Jungle"		,2,4	,"first_pipe"			,"First Pipe"				,"The PIPE is a more sliding\nand fast surface.\nFull of new possibilities"));
			arFases.Add("hombre_bala"					,new Fase("Jungle"		,4,8	,"hombre_bala" 			,"Hombre Bala"				,"if you shoot TOO HARD\nyou can hit the roof\nand therefore LOSE speed"));	
			arFases.Add("tubular"						,new Fase("Jungle"		,1,3	,"tubular"				,"Tubular"					,"You can overcome obstacles\nby taking advantage\nof the pipe WALLS"));
			arFases.Add("collapse"						,new Fase("Jungle"		,4,7	,"collapse"				,"Collapse"					,"Keep in mind you can use\na PIPE to jump from side\nto side as SKATERS do.\nTo achieve this, first\nyou have put the CANICA\nclose to the obstacle"));	
			arFases.Add("curse_fire"					,new Fase("Jungle"		,11,15	,"curse_fire" 			,"Curse Of Fire"));
			arFases.Add("pipe_hole_in_one"				,new Fase("Jungle"		,1,3	,"pipe_hole_in_one" 	,"Pipe Hole In One"));
			arFases.Add("pinball" 						,new Fase("Egipte"		,5,10	,"pinball"				,"Pinball"));
			arFases.Add("brave_heart" 					,new Fase("Jungle"		,2,5	,"brave_heart"			,"Brave Rat Heart"			,"The CLASSIC VIDEOGAME\nCRATE is your friend when you\nneed to keep a button pressed.\nYou have to hit the CRATE in\nthe right point to PUSH it"));
			arFases.Add("threecubic" 					,new Fase("Egipte"		,5,11	,"threecubic"			,"Threecubic"));
			arFases.Add("fronton" 						,new Fase("Egipte"		,5,10	,"fronton"				,"Fronton"));
			arFases.Add("flying_visit" 					,new Fase("Jungle"		,4,7	,"flying_visit"			,"Flying Visit"));
			arFases.Add("cross" 						,new Fase("Egipte"		,2,5	,"cross"				,"Cross"					,"When there is a COUNTDOWN\nafter switch any button,\nyou have to play QUICK\nand efficiently."));
            arFases.Add("fall_time" 					,new Fase("Egipte"		,7,11	,"fall_time"			,"Fall Time"));
            arFases.Add("pin_pon" 						,new Fase("Egipte"		,8,12	,"pin_pon"				,"Pin Pon"));          
            arFases.Add("push_off" 						,new Fase("Egipte"		,4,7	,"push_off"				,"Push Off"					,"GRAVITATIONAL FIELDS:\nWhen you get close to them\nthey attract or repel\nthe CANICA. Sometimes you\ncan SWITCH them OFF so\nthey don't influence"));
			arFases.Add("hoax_dot" 						,new Fase("Egipte"		,10,15	,"hoax_dot"				,"Hoax Dot"					,"Remember to Switch between\nNORMAL and PARABOLIC Mode\nwhen more appropiate"	, "botoAngleDiagonalNormal"	,true));
			arFases.Add("attraction" 					,new Fase("Egipte"		,1,3	,"attraction" 			,"Attraction" 				,"Don't Fall into\ngravitational FIELDS...\nor maybe you can\nTAKE ADVANTAGE of them"));
			arFases.Add("base_cub" 						,new Fase("Egipte"		,7,11	,"base_cub" 			,"Base Cube"));
			arFases.Add("wicked_street" 				,new Fase("Egipte"		,10,14	,"wicked_street" 		,"Wicked Street"));
			arFases.Add("diana" 						,new Fase("Egipte"		,5,9	,"diana" 				,"Diana"					,"It's a good idea to REMEMBER\nthe right POWER to face\nthe next ATTEMPTS"));
			arFases.Add("electric_field"	 			,new Fase("Fish"		,5,9	,"electric_field" 		,"Electric Field"));
			arFases.Add("mountain_green" 				,new Fase("Egipte"		,11,16	,"mountain_green" 		,"Mountain Green"));
			arFases.Add("restriction_relief" 			,new Fase("Egipte"		,5,10	,"restriction_relief" 	,"Restriction & Relief"));
			arFases.Add("pipe_rails" 					,new Fase("Fish"		,6,10	,"pipe_rails" 			,"Pipe Rails"));
			arFases.Add("donut" 						,new Fase("Fish"		,2,5	,"donut" 				,"Donut"					,"It's important to\nlook with a slightly\nwider perspective"));
			arFases.Add("pedal" 						,new Fase("Egipte"		,5,9	,"pedal"				,"Pedal"));
			arFases.Add("towards_mushrooms"				,new Fase("Egipte"		,7,12	,"towards_mushrooms" 	,"Towards Mushrooms"));
			arFases.Add("chakras" 						,new Fase("Fish"		,11,18	,"chakras" 				,"Chakras"));
			arFases.Add("few_walls" 					,new Fase("Fish"		,4,7	,"few_walls" 			,"Few Walls"));
			arFases.Add("curl_race" 					,new Fase("Fish"		,11,16	,"curl_race" 			,"Curl Race"));
			arFases.Add("transport" 					,new Fase("Fish"		,7,11	,"transport" 			,"Transport"				,"You can PUSH the CRATE\nanywhere you want"));
			arFases.Add("ramp_crates"					,new Fase("Fish"		,7,11	,"ramp_crates"			,"Ramp Crates"));
			arFases.Add("pyramid" 						,new Fase("Egipte"		,17,25	,"pyramid" 				,"Pyramid"					,"The Ancient Egypt\nkeeps a lot of secrets\n...in fact too many"));
			arFases.Add("screw_way" 					,new Fase("Fish"		,9,13	,"screw_way" 			,"Screw Way"));
			arFases.Add("panel_buttons"					,new Fase("Egipte"		,7,13	,"panel_buttons" 		,"Panel Buttons"));
			arFases.Add("intricacies" 					,new Fase("Fish"		,7,13	,"intricacies" 			,"Intricacies"));
			arFases.Add("future_hazard" 				,new Fase("Fish"		,7,12	,"future_hazard" 		,"Future Hazard"));
			arFases.Add("on_tip_toes" 					,new Fase("Fish"		,6,10	,"on_tip_toes" 			,"On Tip Toes"));
			arFases.Add("tobogan" 						,new Fase("School"		,7,11	,"tobogan" 				,"Tobogan"));
			arFases.Add("slot_machine" 					,new Fase("Fish"		,4,8	,"slot_machine" 		,"Slot Machine"));
			arFases.Add("futbol" 						,new Fase("School"		,4,8	,"futbol" 				,"Futbol"));
			arFases.Add("sawmill" 						,new Fase("Fish"		,5,9	,"sawmill" 				,"Sawmill"));
			arFases.Add("inclination" 					,new Fase("School"		,7,12	,"inclinatinon" 		,"Inclination"));
			arFases.Add("renal" 						,new Fase("School"		,9,13	,"renal" 				,"Renal"));
			arFases.Add("winding_road"					,new Fase("School"		,6,9	,"winding_road" 		,"Winding Road"));
			arFases.Add("arena_attraction"				,new Fase("School"		,6,10	,"arena_attraction" 	,"Arena Attraction"));
			arFases.Add("punch" 						,new Fase("Star"		,6,11	,"punch" 				,"Punch"));
			arFases.Add("musical_scale" 				,new Fase("School"		,7,12	,"musical_scale" 		,"Musical Scale"		, null						, null		,true));
			arFases.Add("swing_bridge"					,new Fase("School"		,10,15	,"swing_bridge" 		,"Swing Bridge"));
			arFases.Add("mayan_temple" 					,new Fase("Star"		,15,23	,"mayan_temple" 		,"Mayan Temple"));
			arFases.Add("glasses" 						,new Fase("School"		,8,13	,"glasses" 				,"Glasses"));
			arFases.Add("one_teleport_four_buttons" 	,new Fase("Star"		,18,28	,"one_teleport_four_buttons", "One Teleport & 4 Buttons"));
			arFases.Add("three_floors"					,new Fase("Star"		,19,27	,"three_floors"			,"Three Floors"));
			arFases.Add("electric_jump" 				,new Fase("Star"		,11,17	,"electric_jump" 		,"Electric Jump"		, null						, null		,true));
			arFases.Add("dragon"	 					,new Fase("Star"		,7,12	,"dragon" 				,"Dragon"));
			arFases.Add("jumping_scalds" 				,new Fase("Star"		,9,15	,"jumping_scalds" 		,"Jumping Scalds"));
			arFases.Add("portals" 						,new Fase("Star"		,26,36	,"portals" 				,"Portals"));
																					
			arFases.Add("color_forms" 					,new Fase("Star"		,8,16	,"color_forms" 			,"Color Forms"				,"You need to apply all your\nknowledge and learned skills\nto finish that damned level.\nGood luck & be BRAVE!"));
			
			// Re-applied here because Draw only ever changes rHelp's position, never its size.
			rHelp.width 										= Shared.gridCellW;
			rHelp.height 										= Shared.gridCellH;
			
			// Defaults to index 0 when no idFaseInit value has been saved, for example after
			// ResetGame deletes all preferences.
			idFaseFoliShow										= Shared.GetInt("idFaseInit",0);

			// Each level must load its saved state before CalcTotalCanicas sums canicasAchieved,
			// or the total would miss that saved progress.
			foreach (Fase fase in arFases.Values){ fase.InitPlayerPrefs(); }
			CalcTotalCanicas();

			// When the loaded scene is itself a level, that level becomes current through the
			// IdStrFase setter, which also updates idFase and idDeco. In the menu scene, or in a
			// scene not in the table, the default "wake_up" selection stays.
			if(Application.loadedLevelName != "menu" && arFases.ContainsKey(Application.loadedLevelName)) IdStrFase = Application.loadedLevelName; 

			txFaseNow		= Resources.Load("Textures/Gui/txFaseNow") as Texture2D;
		}
		// Grid and slide are rebuilt on every Init call, unlike the tables. The slide's page count
		// and size come from the grid, so the grid must be built first.
		grid											= new GridGroup(true, arFases.Count, Shared.gridLevelCols, Shared.gridLevelRows, Shared.gridCellW, Shared.gridCellH);
		sli 					 						= new Slide(true, grid.GetNumFolis(), new Rect(Shared.screenWhalf-Shared.gridLevelFoliW*.5f, Shared.gridLevelMarginTop, grid.GetFoliW(), grid.GetFoliH()+Shared.gridMargin));
		// Converts the highlighted level index to the page that contains it, so the menu opens on
		// that level's page.
		sli.IdFoliShow									= grid.GetIdFoli(idFaseFoliShow);
	}

	public static string IdStrFase{ 
		get{ return idStrFase; }
		// Throws KeyNotFoundException for an unknown key before anything changes. idFase takes the
		// Fase's own id field rather than the entry's position in the dictionary.
		set{ idStrFase = value; idFase = arFases[idStrFase].id; IdDeco = arFases[idStrFase].GetIdDeco(); }
	}
	public static int IdFase{ 
		get{ return idFase; }
		// ElementAt throws ArgumentOutOfRangeException when the value is negative or at least
		// arFases.Count. Only idFase has been assigned at that point, so idStrFase and IdDeco keep
		// their old values.
		set{ idFase = value; idStrFase = arFases.ElementAt(idFase).Key; IdDeco = arFases[idStrFase].GetIdDeco(); }
	}
	public static Decoracio GetDeco(){
		// Throws KeyNotFoundException if idDeco is not one of the keys added in Init.
		return	arDeco[idDeco];
	}
	public static Decoracio GetDeco(string _id){
		return	arDeco[_id];
	}
	public static string IdDeco{
		get{ return idDeco; }
		set { idDeco = value; }
	}
	
	/// <summary>
	/// Draws only the cells the slide reports for the current view, skips any cell outside the
	/// visible bounds, and outlines the highlighted level. Between them, the two BeginGroup calls
	/// make cell positions relative to the current page rectangle.
	/// </summary>
	public static void Draw(){
		
		sli.DrawButtons();

		GUI.skin													= guiSkin;
		GUI.BeginGroup(sli.rect);
		GUI.BeginGroup(sli.GetRectFoli());
		// The range runs from CellToDrawFirst up to, but not including, CellToDrawLast. It is
		// re-evaluated on every pass of the loop.
		i															= grid.CellToDrawFirst(sli);
		while(i<grid.CellToDrawLast(sli)){
			// Cell index i is also the level's position in arFases, so grid order follows the
			// dictionary's enumeration order.
			f														= arFases.ElementAt(i).Value;
			
			rHelp.x													= grid.GetCellPosX(i);
			rHelp.y													= grid.GetCellPosY(i);

			if(sli.IsInsideBounds(rHelp)){
				f.Draw(rHelp,sli.GetFlagAllowInteraction());
				if(i==idFaseFoliShow){
					// The highlight is the cell grown by 2 pixels on each side. For example, a
					// cell at (100,50) of size 80x80 gives a highlight at (98,48) of size 84x84,
					// drawn over the level button.
					rHelp2											= rHelp;
					rHelp2.x										-=2;
					rHelp2.y										-=2;
					rHelp2.width									+=4;
					rHelp2.height									+=4;
					GUI.DrawTexture (rHelp2, txFaseNow);
				}
			}

			i++;
		}
		// Two EndGroup calls match the two BeginGroup calls. The arrow is drawn after them, so it
		// uses outer coordinates.
		GUI.EndGroup();
		GUI.EndGroup();
		
		sli.DrawFletxa();
	}
	
	public static void Updatee(float posY){
		// Centres the page horizontally: the x position is half the screen width minus half the
		// page width.
		sli.Updatee(Shared.screenWhalf-grid.GetFoliW()*.5f, posY);
	}
	
	public static void SetGua(){
		Stats.AddGua();
		// Records the event both in the global Stats and on the current level.
		arFases[idStrFase].SetGua();
	}

	public static void ResetGame(){
		// Wipes every PlayerPrefs key, including the saved idFaseInit. The in-memory
		// idFaseFoliShow is not changed here.
		PlayerPrefs.DeleteAll();
		foreach (Fase fase in arFases.Values){ fase.Reset(); }
		// The total is recomputed after each level has reset, so it reflects the cleared progress.
		CalcTotalCanicas();
	}
	public static bool FlagActiu{
		get{ return flagActiu; }
		set{ flagActiu = value; sli.FlagActiu = value; }
	}
	public static void SetEstatMenuOnStart(uint _estat){
		estatMenuOnStart = _estat;
	}
	public static void SetIdFaseFoliShow(int _id){
		idFaseFoliShow = _id;
		// Persisted so that the next Init restores this highlight and opens on its page.
		Shared.SetInt ("idFaseInit", idFaseFoliShow);
	}
	
	public static uint GetEstatMenuOnStart(){
		return estatMenuOnStart;
	}
	
	public static bool GetFlagAngleAccepted(){
		return arFases[idStrFase].GetFlagAngleAccepted();
	}

	
	//PLUS
	public static bool FlagPlus{
		// Reads and writes the flag on whichever level is current, so callers must select the
		// level first.
		get { return arFases[idStrFase].FlagPlus; }
		set { arFases[idStrFase].FlagPlus = value; }
	}
	
	public static void FaseLoad(int id){
		// Ignored unless the menu is active and the slide currently allows interaction.
		if(flagActiu && sli.GetFlagAllowInteraction()){
			// Setting IdFase first updates idStrFase and idDeco, so FasePreLoad sees the chosen
			// level as current.
			IdFase													= id;
			SetIdFaseFoliShow(IdFase);
			// Blocks repeated loads from further taps until FlagActiu is set again.
			flagActiu												= false;
			menuController.FasePreLoad();
		}
	}
	
	public static string GetFaseIdDeco(){
		return arFases[idStrFase].GetIdDeco();
	}

	public static string GetFaseName(){
		return arFases[idStrFase].GetFullName();
	}
	
	/// <summary>
	/// Side effect: when the next level is playable, this both returns true and makes it the
	/// current level. A caller only asking the question still moves the selection.
	/// </summary>
	public static bool isNextFasePosible(){
		int next = idFase + 1;
		bool r = true;
		// At the last level (index Count-1), next equals Count, so the result is false and nothing
		// changes.
		if(next >= arFases.Count){ r=false; }
		else{
			f = arFases.ElementAt(next).Value;
			// The next level is chosen only if it is unlocked and not locked by the free
			// restriction. Otherwise the result is false and the current level stays.
			if(f.isUnlocked() && !f.isLockedByFree()){
				IdFase = next;
			}else{ r=false; }
		}
		return r;
	}
	
	public static void SetLevelCanicasAchieved(int shots){
		f = arFases[idStrFase];
		// The level updates its own achieved count, then the total is summed again over all
		// levels.
		f.SetCanicasAchieved(shots);
		CalcTotalCanicas();
	}
	
	public static bool isNumCanicasImproved(int shots){
		f = arFases[idStrFase];
		int canicas = f.NumCanicas(shots);
		// Only a strict gain counts. If the shots would earn the same number of canicas as already
		// stored, the result is false.
		if(canicas > f.canicasAchieved){ return true; }
		else{ return false; }
	}
	public static int GetNumCanicasFase(){
		// Reads f without choosing the current level, so it is only meaningful right after a call
		// that set f to it, such as SetLevelCanicasAchieved or isNumCanicasImproved.
		return f.canicasAchieved;
	}
	
	//MENU MEDALLON....
	public static string GetMissatgeInit(){
		f = arFases[idStrFase];
		return f.missatge;
	}
	public static string GetMissatgeInitTx(){
		f = arFases[idStrFase];
		return f.missatgeTx;
	}
	public static bool FlagMissatgeInit{
		get{ 
			f = arFases[idStrFase];
			// True when the current level has either a message text or a message texture name,
			// even if the other one is null.
			if(f.missatge != null || f.missatgeTx !=null) return true;
			return false;
		}
	}
	public static void CalcTotalCanicas(){
		int c = 0;
		foreach (Fase fase in arFases.Values){ c+=fase.canicasAchieved; }
		// The sum is handed to Fase as a shared value rather than kept here.
		Fase.SetCanicasTotals(c);
	}

	public static int GetCanicasMax(){
		// Assumes every level has the same per-level maximum. For example, 10 levels with a
		// maximum of 3 would give 30.
		return arFases.Count*Fase.GetCanicasMax();
	}
	
	public static string ShotsBest(){
		f = arFases[idStrFase];
		return f.shotsBest.ToString();
	}
	
	public static string ShotsMin(){
		f = arFases[idStrFase];
		// Reported as one less than the level's losing shot count. For example, a shotsLoser of 5
		// shows "4".
		return (f.shotsLoser-1).ToString();
	}
	
	public static string ShotsLose(){
		f = arFases[idStrFase];
		return f.shotsLoser.ToString();
	}
	
	public static int NumCanicas(int shots){
		f = arFases[idStrFase];
		return f.NumCanicas(shots);
	}
		
	public static bool GetAllFlagGua(){
		// Stops at the first level without the flag, so the result is true only when every level
		// has it.
		foreach (Fase fase in arFases.Values){ if (!fase.GetFlagGua()) return false; }
		return true;
	}
}
