/*
 * Drives a marble customisation screen. Five catalogues (skins, shapes, insides, dusts and trails)
 * are built once into static dictionaries, shown as paged grids of IMGUI buttons, and each pick is
 * either bought or applied to a 3D marble that the user can spin by dragging. Start loads
 * resources, restores the last stored choice for each category and builds the marble. The host
 * then calls Init to slide the menu and camera in, Updatee and Draw every frame, and Exit to slide
 * them away. A menu change runs through an iTween value tween: OpenMenu hides the panel, then
 * TweeenComplete calls OpenMenu2, which swaps the state and shows the panel again. Almost all
 * state is static, so catalogues and selections are shared by every instance and can be read
 * through the static getters.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Factory : MonoBehaviour 
{
    /// <summary>
    /// Scales the per-frame mouse delta into rotation speed, in degrees per frame, inside Updatee.
    /// </summary>
    const float canicaMult = 2f; //multiplicador velocitat canica
    /// <summary>
    /// Used as a Lerp factor per second, not as a distance: each frame the spin keeps about (1 -
    /// deltaTime * 0.7) of its speed. At 60 fps that is roughly 98.8 percent per frame.
    /// </summary>
    const float canicaFriccio = 0.7f; //rang de parada de la canica despres del drag
    /// <summary>
    /// Target X scale of the trail object after a trail is picked. It is tweened from 0 to this
    /// value, so the trail ends at half its prefab length.
    /// </summary>
    const float trailLongPorc = 0.5f; //longitid del trail respecte el gross
    /// <summary>
    /// Factor per second for the Slerp that slides a toast from toastPosHide to toastPosShow in
    /// DrawToast.
    /// </summary>
    const float toastFriccioSlerp = 4f; //Lerp factor per rodar el toast;

    /// <summary>
    /// These five keys do several jobs at once: the category tag passed to each Skin, the values of
    /// estat while a list is open, the keys of arIcos, and the result of Skin.GetTipus that
    /// SkinSelect and BotoSkin switch on. They must stay identical across all of these uses.
    /// </summary>
    const string C_SKIN = "skin";
    const string C_SHAPE = "shape";
    const string C_INSIDE = "inside";
    const string C_DUST = "dust";
    const string C_TRAIL = "trail";

    //External
    static MenuController menuController;

    //Camera
    static GameObject camGo;
    /// <summary>
    /// Resting camera position, captured in Start. camGoPosHide is this same point raised 2 units,
    /// and Init and Exit tween between the two.
    /// </summary>
    static Vector3 camGoPos;
    static Vector3 camGoRot = new Vector3(0, 0, 0);
    static Vector3 camGoPosHide;
    /// <summary>
    /// Camera tilt while hidden. Start applies it at once, Init tweens back to camGoRot and Exit
    /// tweens here again.
    /// </summary>
    static Vector3 camGoRotHide = new Vector3(-20, 0, 0);

    //Canica
    static Vector3 canicaPos;
    /// <summary>
    /// Spawn point for every dust instance. It is captured once from the scene object, because
    /// AssignDust destroys and recreates canicaDust.
    /// </summary>
    static Vector3 canicaDustPos;
    static GameObject canica;
    /// <summary>
    /// Always points at the live shape instance, a child of canica. AssignShape replaces it, so any
    /// skin material has to be reapplied after each replacement.
    /// </summary>
    static GameObject canicaShape;
    static GameObject canicaInside;
    static GameObject canicaDust;
    static GameObject canicaTrail;
    /// <summary>
    /// Generic trail prefab that is instantiated on every trail change. The selected trail prefab
    /// only lends its material to it.
    /// </summary>
    static GameObject trailRes;
    static Vector3 canicaShapeRotInit = new Vector3(0, 0, 0);
    /// <summary>
    /// Trail spawn pose, captured once from the scene object that AssignTrail later destroys.
    /// </summary>
    static Vector3 canicaTrailPos;
    static Quaternion canicaTrailRot;

    //Resources
    static GameObject explo;
    /// <summary>
    /// Prefab spawned at the marble by SkinSelect after every successful selection.
    /// </summary>
    static GameObject contactShock;
    static GUISkin guiSkin;
    static Texture2D ok;
    static Texture2D candau;
    static Texture2D canicaPle;
    static Texture2D hand;

    //Mouse
    static Vector3 mousePositionAnt;
    /// <summary>
    /// Current spin speed of the marble. x drives rotation around world up and y around world
    /// right. It grows while dragging and decays every frame.
    /// </summary>
    static Vector3 canicaVect;

    //Graphics
    static float handAlpha = 0; //alpha de la ma
    /// <summary>
    /// Fade target for the hand hint. Init sets it to 1, and the first press in Updatee sets it to
    /// 0, so the hint fades out once the user touches anywhere.
    /// </summary>
    static float handAlphaEnd = 1; //alpha de la ma que tenim de fer arribar

    //State
    static bool flagActiu = true;
    static bool flagInit = false;
    static bool flagRotate = false;
    /// <summary>
    /// Decides what Draw shows and whether Updatee drives the slide. It only changes in OpenMenu2
    /// and Init, so the panel content swaps while the panel is off screen.
    /// </summary>
    static string estat = "main"; //$estadis : main|skin|shape|inside|dust|trail
    static string estatFutur = "main"; //estat que volem arribar a assolir despres d'un tween mentres estem a la transicio
    /// <summary>
    /// Key of the toast Draw shows. "nothing" matches no case in Draw's toast switch, so no toast
    /// is drawn.
    /// </summary>
    static string estatToast = "nothing"; //$estadis
    /// <summary>
    /// Only x is read: it is the horizontal offset of the menu GUI group. TweeenUpdate writes the
    /// full value on every tween frame.
    /// </summary>
    static Vector3 vTweeen;
    /// <summary>
    /// Only y is read, as the toast's top edge. OpenToast resets it to the hidden position so each
    /// new toast slides in again.
    /// </summary>
    static Vector3 vTweeenToast;

    /// <summary>
    /// Hidden menu offset: far enough left to clear two grid columns plus one round button width.
    /// </summary>
    static Vector3 menuPosHide = new Vector3(-Shared.gridCellDistX * 2 - Shared.botRodo, 0, 0);
    static Vector3 menuPosShow = new Vector3(8, 0, 0);
    /// <summary>
    /// Toast x stays fixed at toastPosShow.x. Only the y values of these two positions matter,
    /// sliding the toast from -200 up to 20.
    /// </summary>
    static Vector3 toastPosHide = new Vector3(440, -200, 0);
    static Vector3 toastPosShow = new Vector3(440, 20, 0);

    //Looping
    static int i;
    static Skin sk;
    /// <summary>
    /// Scratch cell rectangle. Its size is fixed to one grid cell, and DrawListSkins moves only its
    /// x and y.
    /// </summary>
    static Rect rHelp = new Rect(0, 0, Shared.gridCellW, Shared.gridCellH);

    //Skins
    public static Dictionary<string, Skin> arSkins;
    public static Dictionary<string, Skin> arInsides;
    public static Dictionary<string, Skin> arShapes;
    public static Dictionary<string, Skin> arDusts;
    public static Dictionary<string, Skin> arTrails;

    /// <summary>
    /// The entry whose button was pressed last. The buy toast's Confirm button acts on this field,
    /// so BotoSkin sets it before opening any toast.
    /// </summary>
    public static Skin skinSelected;
    /// <summary>
    /// Current selection for each category. Each one is set in Start, SkinSelect or
    /// ResetPlayerPrefs, or lazily by the matching static getter.
    /// </summary>
    public static Skin skin;
    public static Skin shape;
    public static Skin inside;
    public static Skin dust;
    public static Skin trail;

    //Helpers
    static int iHelp;
    static float fHelp;
    static string sHelp;
    static Vector3 vHelp;
    static Quaternion qHelp;
    /// <summary>
    /// The only instance field. It holds the contact shock spawned by SkinSelect.
    /// </summary>
    GameObject goHelp;

    //Dict
    static Dictionary<string, Texture2D> arIcos; //$icones

    //Grid
    static GridGroup grid;
    /// <summary>
    /// The grid computes cell positions and the visible range. The slide handles paging, arrows and
    /// drag, and decides when buttons may react.
    /// </summary>
    static Slide sli;

    //Singleton
    public static void Constructor()
    {
        // flagInit makes the catalogue build run once per process. Start and any caller that needs
        // the dictionaries earlier can both call this, and a second Add of the same key would
        // throw.
        if (!flagInit)
        {
            flagInit = true;

            //instanciem skins
            arSkins = new Dictionary<string, Skin>();
            // The Skin arguments are the category, the id (which must equal the dictionary key),
            // the label shown on the button and the marble price that BotoSkin compares against.
            // Then comes a resource name, with an optional trailing true that some entries pass
            // and others do not.
            arSkins.Add("glass", new Skin(C_SKIN,"glass", "Glass", 0, "mtGlass"));
            arSkins.Add("glass_green", new Skin(C_SKIN, "glass_green", "Green Glass", 8, "mtGlassGreen"));
            arSkins.Add("glass_blue", new Skin(C_SKIN, "glass_blue", "Blue Glass", 8, "mtGlassBlue"));
            arSkins.Add("glass_red", new Skin(C_SKIN, "glass_red", "Red Glass", 8, "mtGlassRed"));
            //PREMIUM Transpa skins
            arSkins.Add("agate", new Skin(C_SKIN, "agate", "Agate", 10, "mtAgate", true));
            arSkins.Add("ceramic_blue_red", new Skin(C_SKIN, "ceramic_blue_red", "Blue/Red Ceramic", 10, "mtCeramicBlueRed"));
            arSkins.Add("ceramic_yellow_green", new Skin(C_SKIN, "ceramic_yellow_green", "Yellow/Green Ceramic", 10, "mtCeramicYellowGreen"));
            arSkins.Add("surreal_waves", new Skin(C_SKIN, "surreal_waves", "Surreal Waves", 12, "mtSurrealWaves"));
            arSkins.Add("oxblood", new Skin(C_SKIN, "oxblood", "Oxblood ", 12, "mtOxBlood", true));


            arSkins.Add("ink_blue", new Skin(C_SKIN, "ink_blue", "Blue Ink", 8, "mtInkBlue"));
            arSkins.Add("ink", new Skin(C_SKIN, "ink", "Mixed Ink ", 10, "mtInk"));
            arSkins.Add("blue_streaks", new Skin(C_SKIN, "blue_streaks", "Blue_Streaks", 14, "mtBlueStreaks"));
            arSkins.Add("bombolla", new Skin(C_SKIN, "bombolla", "Soap Bubble", 24, "mtBombolla",true));
            arSkins.Add("color_blur", new Skin(C_SKIN, "color_blur", "Color Blur", 12, "mtColorBlur"));
            arSkins.Add("color_grid", new Skin(C_SKIN, "color_grid", "Color Grid", 14, "mtColorGrid"));
            arSkins.Add("beach_ball", new Skin(C_SKIN, "beach_ball", "Beach Ball", 16, "mtBeachBall"));
            arSkins.Add("grass", new Skin(C_SKIN, "grass", "Grass", 8, "mtGrass"));
            arSkins.Add("sand", new Skin(C_SKIN, "sand", "Sand Waves", 10, "mtSand"));
            arSkins.Add("desert", new Skin(C_SKIN, "desert", "Desert", 8, "mtDesert"));
            arSkins.Add("desert_hot", new Skin(C_SKIN, "desert_hot", "Hot Desert", 10, "mtDesertHot"));
            arSkins.Add("flames", new Skin(C_SKIN, "flames", "Flames ", 12, "mtFlames"));
            arSkins.Add("flames2", new Skin(C_SKIN, "flames2", "Flames 2 ", 18, "mtFlames2"));
            arSkins.Add("barcelona_cab", new Skin(C_SKIN, "barcelona_cab", "Barcelona Cab", 10, "mtBarcelonaCab"));
            arSkins.Add("pirata", new Skin(C_SKIN, "pirata", "Pirata", 10, "mtPirata"));
            arSkins.Add("militar", new Skin(C_SKIN, "militar", "Militar", 10, "mtMilitar"));

            arSkins.Add("classic_tiles", new Skin(C_SKIN, "classic_tiles", "Classic Tiles", 12, "mtClassicTiles"));
            arSkins.Add("rusc", new Skin(C_SKIN, "rusc", "HoneyComb", 14, "mtRusc", true));
            arSkins.Add("rock_scratch", new Skin(C_SKIN, "rock_scratch", "Rock Scratch ", 18, "mtRockScratch", true));
            arSkins.Add("zebra", new Skin(C_SKIN, "zebra", "Zebra ", 28, "mtZebra", true));
            arSkins.Add("dragon_ball", new Skin(C_SKIN, "dragon_ball", "Ball Dragon", 40, "mtDragonBall"));

            arSkins.Add("venus", new Skin(C_SKIN, "venus", "Venus", 14, "mtVenus"));
            arSkins.Add("lluna", new Skin(C_SKIN, "lluna", "Moon", 14, "mtLluna"));
            arSkins.Add("terra_planeta", new Skin(C_SKIN, "terra_planeta", "Earth", 24, "mtTerra"));
            arSkins.Add("mart", new Skin(C_SKIN, "mart", "Mars", 20, "mtMart"));
            arSkins.Add("jupiter", new Skin(C_SKIN, "jupiter", "Jupiter", 30, "mtJupiter", true));
            arSkins.Add("saturn", new Skin(C_SKIN, "saturn", "Saturn", 24, "mtSaturn", true));
            arSkins.Add("ura", new Skin(C_SKIN, "ura", "Uranus", 18, "mtUra"));
            arSkins.Add("neptu", new Skin(C_SKIN, "neptu", "Neptune", 18, "mtNeptu"));
            arSkins.Add("sol", new Skin(C_SKIN, "sol", "Sun", 30, "mtSol",true));
            arSkins.Add("ganimedes", new Skin(C_SKIN, "ganimedes", "Ganimedes", 15, "mtGanimedes"));
            arSkins.Add("io", new Skin(C_SKIN, "io", "Io", 15, "mtIo"));
            arSkins.Add("europa", new Skin(C_SKIN, "europa", "Europa", 15, "mtEuropa"));
            arSkins.Add("calisto", new Skin(C_SKIN, "calisto", "Calisto", 15, "mtCalisto"));
            arSkins.Add("evil_planet", new Skin(C_SKIN, "evil_planet", "Evil Planet", 24, "mtEvilPlanet"));
            arSkins.Add("metallic_fence", new Skin(C_SKIN, "metallic_fence", "Metallic Fence", 28, "mtMetallicFence"));
            arSkins.Add("metallic_holes", new Skin(C_SKIN, "metallic_holes", "Metallic Holes", 34, "mtMetallicHoles", true));
            arSkins.Add("modern_device", new Skin(C_SKIN, "modern_device", "Modern Device", 12, "mtModernDevice"));
            arSkins.Add("metallic_crossed", new Skin(C_SKIN, "metallic_crossed", "Metallic Crossed", 18, "mtMetallicCrossed", true));
            arSkins.Add("metallic_hexagonal", new Skin(C_SKIN, "metallic_hexagonal", "Metallic Hexagonal", 28, "mtMetallicHexagonal", true));
            arSkins.Add("diamond", new Skin(C_SKIN, "diamond", "Diamond", 24, "mtDiamond", true));

            //instanciem insides
            arInsides = new Dictionary<string, Skin>();
			// Inside entries, like the shape, dust and trail entries, name "pf" resources that the
			// Assign methods instantiate through GetGameObject. Skin entries name materials used
			// through GetMaterial.
			arInsides.Add("nothing", new Skin(C_INSIDE, "nothing", "Nothing", 0, "pfNothing"));
			arInsides.Add("streak", new Skin(C_INSIDE, "streak", "Streak", 0, "pfFulla"));
			arInsides.Add("streak2", new Skin(C_INSIDE, "streak2", "Streak 2", 5, "pfFulla2"));
			arInsides.Add("streak_wide", new Skin(C_INSIDE, "streak_wide", "Wide Streaks", 8, "pfStreaksWide"));
			arInsides.Add("streak_free", new Skin(C_INSIDE, "streak_free", "Free Streak", 10, "pfStreaksFree"));
            arInsides.Add("streak_spiral", new Skin(C_INSIDE, "streak_spiral", "Spiral Streaks", 16, "pfStreaksSpiral",true));
            arInsides.Add("crystal_bubbles", new Skin(C_INSIDE, "crystal_bubbles", "Crystal Bubbles", 20, "pfCrystalBubbles", true));
            arInsides.Add("tris20", new Skin(C_INSIDE, "tris20", "20 Triangles", 5, "pfTris20"));
			arInsides.Add("tris50", new Skin(C_INSIDE, "tris50", "50 Triangles", 8, "pfTris50"));
			arInsides.Add("tris100", new Skin(C_INSIDE, "tris100", "100 Triangles", 11, "pfTris100"));
			arInsides.Add("cubes10", new Skin(C_INSIDE, "cubes10", "10 Random Cubes", 6, "pfCubes10"));
            arInsides.Add("cubes20", new Skin(C_INSIDE, "cubes20", "20 Random Cubes", 9, "pfCubes20"));
            arInsides.Add("cubes40", new Skin(C_INSIDE, "cubes40", "40 Random Cubes", 12, "pfCubes40"));
            arInsides.Add("sims", new Skin(C_INSIDE, "sims", "Sims Jewel", 24, "pfSims",true));
			arInsides.Add("euro", new Skin(C_INSIDE, "euro", "Euro", 14, "pfEuro"));
            arInsides.Add("dollar", new Skin(C_INSIDE, "dollar", "Dollar", 16, "pfDollar",true));
            arInsides.Add("yen", new Skin(C_INSIDE, "yen", "Yuan-Yen", 18, "pfYen",true));
			arInsides.Add("si", new Skin(C_INSIDE, "si", "Invader", 28, "pfSi"));
            arInsides.Add("si_arms_up", new Skin(C_INSIDE, "si_arms_up", "Arms Up Invader", 30, "pfSiArmsUp", true));
            arInsides.Add("si_jelly", new Skin(C_INSIDE, "si_jelly", "Jelly Invader", 34, "pfSiJelly", true));
            arInsides.Add("si_octopus", new Skin(C_INSIDE, "si_octopus", "Octopus Invader", 34, "pfSiOctopus", true));
            arInsides.Add("dragon_ball_1", new Skin(C_INSIDE, "dragon_ball_1", "Ball Dragon 1", 12, "pfDragonBall1"));
            arInsides.Add("dragon_ball_2", new Skin(C_INSIDE, "dragon_ball_2", "Ball Dragon 2", 16, "pfDragonBall2"));
            arInsides.Add("dragon_ball_3", new Skin(C_INSIDE, "dragon_ball_3", "Ball Dragon 3", 20, "pfDragonBall3"));
            arInsides.Add("dragon_ball_4", new Skin(C_INSIDE, "dragon_ball_4", "Ball Dragon 4", 24, "pfDragonBall4", true));
            arInsides.Add("dragon_ball_5", new Skin(C_INSIDE, "dragon_ball_5", "Ball Dragon 5", 28, "pfDragonBall5", true));
            arInsides.Add("dragon_ball_6", new Skin(C_INSIDE, "dragon_ball_6", "Ball Dragon 6", 32, "pfDragonBall6", true));
            arInsides.Add("dragon_ball_7", new Skin(C_INSIDE, "dragon_ball_7", "Ball Dragon 7", 36, "pfDragonBall7", true));
            arInsides.Add("dragon_ball_8", new Skin(C_INSIDE, "dragon_ball_8", "Ball Dragon 8!", 40, "pfDragonBall8", true));
            arInsides.Add("dragon_ball_9", new Skin(C_INSIDE, "dragon_ball_9", "Ball Dragon 9!!", 44, "pfDragonBall9", true));
            arInsides.Add("dragon_ball_10", new Skin(C_INSIDE, "dragon_ball_10", "Ball Dragon 10!!!", 48, "pfDragonBall10",true));
			arInsides.Add("snow", new Skin(C_INSIDE, "snow", "Snow", 40, "pfSnow",true));
			arInsides.Add("sparks", new Skin(C_INSIDE, "sparks", "Sparks", 28, "pfSparks"));
			arInsides.Add("stars", new Skin(C_INSIDE, "stars", "Stars", 32, "pfStars"));
			arInsides.Add("sand_storm", new Skin(C_INSIDE, "sand_storm", "Sand Storm", 40, "pfSandStorm"));
            arInsides.Add("sol", new Skin(C_INSIDE, "sol", "Sun", 60, "pfSol", true));

			//instanciem shape
			arShapes = new Dictionary<string, Skin>();
			// "sphere" is the shape fallback in Start, GetShape and ResetPlayerPrefs, so this key
			// must stay in the catalogue.
			arShapes.Add("sphere", new Skin(C_SHAPE, "sphere", "Sphere", 0, "pfSphere"));
			arShapes.Add("spikes", new Skin(C_SHAPE, "spikes", "Spikes", 15, "pfSpikes"));
			arShapes.Add("spikes2", new Skin(C_SHAPE, "spikes2", "Spikes 2", 20, "pfSpikes2"));
			arShapes.Add("spikes3", new Skin(C_SHAPE, "spikes3", "Spikes 3", 25, "pfSpikes3",true));
			arShapes.Add("golf", new Skin(C_SHAPE, "golf", "Golf", 15, "pfGolf"));
			arShapes.Add("meteor", new Skin(C_SHAPE, "meteor", "Meteor", 25, "pfMeteor"));
			arShapes.Add("diamond", new Skin(C_SHAPE, "diamond", "Diamond", 8, "pfDiamond"));
			arShapes.Add("diamond2", new Skin(C_SHAPE, "diamond2", "Diamond 2", 10, "pfDiamond2"));
			arShapes.Add("diamond_raw", new Skin(C_SHAPE, "diamond_raw", "Diamond Raw", 8, "pfDiamondRaw"));
			arShapes.Add("diamond_polish", new Skin(C_SHAPE, "diamond_polish", "Diamond Polish", 12, "pfDiamondPolish"));
			arShapes.Add("diamond_polish2", new Skin(C_SHAPE, "diamond_polish2", "Diamond Polish 2", 16, "pfDiamondPolish2"));
            arShapes.Add("dodecahedre", new Skin(C_SHAPE, "dodecahedre", "Dodecahedre", 16, "pfDodecahedre",true));
            arShapes.Add("dodecahedre_spikes", new Skin(C_SHAPE, "dodecahedre_spikes", "Dodecahedre Spikes", 24, "pfDodecahedreSpikes",true));
			arShapes.Add("star", new Skin(C_SHAPE, "star", "Star", 12, "pfStar"));
			arShapes.Add("star1", new Skin(C_SHAPE, "star1", "Star 2", 16, "pfStar2"));
			arShapes.Add("star2", new Skin(C_SHAPE, "star2", "Star 3", 20, "pfStar3"));
			arShapes.Add("star_cut", new Skin(C_SHAPE, "star_cut", "Star Cut", 24, "pfStarCut"));
			arShapes.Add("fractal", new Skin(C_SHAPE, "fractal", "Fractal", 16, "pfFractal"));
			arShapes.Add("fractal2", new Skin(C_SHAPE, "fractal2", "Fractal 2", 20, "pfFractal2"));
			arShapes.Add("penta", new Skin(C_SHAPE, "penta", "Penta", 16, "pfPenta",true));
            arShapes.Add("12_protuberances", new Skin(C_SHAPE, "12_protuberances", "12 Protube- rances", 24, "pf12Protuberances", true));
			arShapes.Add("chop", new Skin(C_SHAPE, "chop", "Chop", 12, "pfChop"));
			arShapes.Add("chop_side", new Skin(C_SHAPE, "chop_side", "Chop Side", 15, "pfChopSide"));
			arShapes.Add("chop_double", new Skin(C_SHAPE, "chop_double", "Chop Double", 22, "pfChopDouble"));
			arShapes.Add("teapot", new Skin(C_SHAPE, "teapot", "Teapot", 32, "pfTeapot", true));
			arShapes.Add("pacman", new Skin(C_SHAPE, "pacman", "Pacman", 40, "pfPacman", true));
			arShapes.Add("skull", new Skin(C_SHAPE, "skull", "Skull", 60, "pfSkull", true));
            arShapes.Add("terra", new Skin(C_SHAPE, "terra", "Earth", 60, "pfTerra"));
			arShapes.Add("jupiter", new Skin(C_SHAPE, "jupiter", "Jupiter", 70, "pfJupiter", true));
			arShapes.Add("saturn", new Skin(C_SHAPE, "saturn", "Saturn", 80, "pfSaturn",true));

			//instanciem dusts
			arDusts = new Dictionary<string, Skin>();
			// "nothing" and "default" are bought on every launch and reset. "default" is the dust
			// fallback.
			arDusts.Add("nothing", new Skin(C_DUST, "nothing", "Nothing", 0, "pfNothing"));
			arDusts.Add("default", new Skin(C_DUST, "default", "Basic Dust", 0, "pfDefault"));
			arDusts.Add("fire", new Skin(C_DUST, "fire", "Fire", 20, "pfFire"));
			arDusts.Add("fire2", new Skin(C_DUST, "fire2", "Fire 2", 24, "pfFire2"));
            arDusts.Add("pollution", new Skin(C_DUST, "pollution", "Pollution", 30, "pfPollution",true));
            arDusts.Add("rings_green", new Skin(C_DUST, "rings_green", "Rings Green", 28, "pfRingsGreen", true));
            arDusts.Add("donuts_laser", new Skin(C_DUST, "donuts_laser", "Laser Donuts", 28, "pfDonutsLaser",true));
			arDusts.Add("sparks", new Skin(C_DUST, "sparks", "Sparks", 30, "pfSparks",true));
			arDusts.Add("stars", new Skin(C_DUST, "stars", "Stars", 35, "pfStars",true));
			arDusts.Add("bombolles", new Skin(C_DUST, "bombolles", "Soap Bubbles", 60, "pfBombolles",true));

            //instanciem trails
			arTrails = new Dictionary<string, Skin>();
			// The same two trail keys are bought on launch and reset, and "default" is the trail
			// fallback.
			arTrails.Add("nothing", new Skin(C_TRAIL, "nothing", "Nothing", 0, "pfNothing"));
			arTrails.Add("default", new Skin(C_TRAIL, "default", "Basic Trail", 0, "pfDefault"));
			arTrails.Add("sides", new Skin(C_TRAIL, "sides", "Sides", 16, "pfSides"));
			arTrails.Add("accordion", new Skin(C_TRAIL, "accordion", "Accordion", 16, "pfAccordion"));
			arTrails.Add("ghost", new Skin(C_TRAIL, "ghost", "Ghost", 20, "pfGhost"));
			arTrails.Add("sword", new Skin(C_TRAIL, "sword", "Sword", 24, "pfSword"));
			arTrails.Add("gas", new Skin(C_TRAIL, "gas", "Gas", 20, "pfGas"));
			arTrails.Add("fire_ball", new Skin(C_TRAIL, "fire_ball", "Fire Ball", 24, "pfFireBall",true));
			arTrails.Add("halley", new Skin(C_TRAIL, "halley", "Halley", 30, "pfHalley", true));
			arTrails.Add("green_lantern", new Skin(C_TRAIL, "green_lantern", "Lantern Green", 30, "pfGreenLantern"));
			arTrails.Add("laser_purple", new Skin(C_TRAIL, "laser_purple", "Purple Laser", 34, "pfLaserPurple"));
            arTrails.Add("rainbow", new Skin(C_TRAIL, "rainbow", "Rainbow", 50, "pfRainbow"));
            arTrails.Add("manga", new Skin(C_TRAIL, "manga", "Manga Action Lines", 32, "pfManga"));
            arTrails.Add("tron", new Skin(C_TRAIL, "tron", "Tron", 50, "pfTron",true));
            arTrails.Add("tron_evil", new Skin(C_TRAIL, "tron_evil", "Evil Tron",55 ,"pfTronEvil", true));
            arTrails.Add("jamaica", new Skin(C_TRAIL, "jamaica", "Rastafari", 40, "pfJamaica", true));
			arTrails.Add("catalunya", new Skin(C_TRAIL, "catalunya", "Four Stripes", 50, "pfCatalunya", true));
        }
    }

    //accions bàsiques
    private void Start()
    {
        //Singleton
        Constructor();

        //Grids
        grid = new GridGroup(false, 0, Shared.gridFactoryCols, Shared.gridFactoryRows, Shared.gridCellW, Shared.gridCellH);
        // Start must run before Init, Updatee or Draw: these three use grid, sli, camGo and canica
        // without a null check.
        sli = new Slide(false);

        //Instanciem external
        menuController = GameObject.Find("MenuController").GetComponent<MenuController>();

        //instanciem canica
        canica = GameObject.Find("canica");
        // The camera starts at the hidden pose, 2 units higher and tilted -20 degrees on x. Init
        // tweens it down to the pose captured here.
        camGo = GameObject.Find("CameraCanica");
        camGoPos = camGo.transform.position;
        camGoPosHide = camGoPos;
        camGoPosHide.y += 2f;
        camGo.transform.position = camGoPosHide;
        camGo.transform.eulerAngles = camGoRotHide;

        // The scene object named "shape" only supplies the first canicaShape. AssignShape below
        // destroys it and spawns the stored shape in its place.
        canicaShape = GameObject.Find(C_SHAPE);
        canicaShapeRotInit = canicaShape.transform.eulerAngles;
        canicaPos = canica.transform.position;
        canicaDust = GameObject.Find("canicaDust");
        canicaDustPos = canicaDust.transform.position;
        canicaTrail = GameObject.Find("pfFactoryTrail");
        canicaTrailPos = canicaTrail.transform.position;
        canicaTrailRot = canicaTrail.transform.rotation;
        // Resources.Load returns null for a missing asset, and the `as` casts then give null.
        // Later Instantiate or GUI.DrawTexture calls would then fail.
        trailRes = Resources.Load("pfFactoryTrail") as GameObject;
        explo = Resources.Load("pfExplo") as GameObject;
        contactShock = Resources.Load("pfContactShock") as GameObject;

        //imatges
        ok = Resources.Load("Textures/ok") as Texture2D;
        candau = Resources.Load("Textures/candau") as Texture2D;
        canicaPle = Resources.Load("Textures/canicaPle") as Texture2D;
        guiSkin = Resources.Load("skCanicas") as GUISkin;
        hand = Resources.Load("Textures/circleSelectHand") as Texture2D;

        //instanciem icones
        arIcos = new Dictionary<string, Texture2D>();
        // Icon paths are this prefix plus the category key, for example Textures/Gui/ico_skin.
        string s = "Textures/Gui/ico_";
        arIcos.Add(C_SKIN, Resources.Load(s + C_SKIN) as Texture2D);
        arIcos.Add(C_SHAPE, Resources.Load(s + C_SHAPE) as Texture2D);
        arIcos.Add(C_INSIDE, Resources.Load(s + C_INSIDE) as Texture2D);
        arIcos.Add(C_TRAIL, Resources.Load(s + C_TRAIL) as Texture2D);
        arIcos.Add(C_DUST, Resources.Load(s + C_DUST) as Texture2D);

        //inside : comprovar si ha estat precomprat i si s'ha guardat en playerprefs la ultima opcio selccionada per a usar-la
		arInsides["nothing"].Buy();
		arInsides["streak"].Buy();
        sHelp = Shared.GetString("insideId", string.Empty);
        if (sHelp == string.Empty)
        {
            // The same default as GetInside and ResetPlayerPrefs.
            inside = arInsides["streak"];
        }
        else
        {
            inside = arInsides[sHelp];
        }
        // The inside is built before the shape. The skin is applied after AssignShape, because
        // AssignSkin sets the material on the shape instance that AssignShape just created.
        AssignInside();

        //shape
        arShapes["sphere"].Buy();
        sHelp = Shared.GetString("shapeId", string.Empty);
        if (sHelp == string.Empty)
        {
            shape = arShapes["sphere"];
        }
        else
        {
            shape = arShapes[sHelp];
        }
        AssignShape();

        //skin
        arSkins["glass"].Buy();
        sHelp = Shared.GetString("skinId", string.Empty);
        if (sHelp == string.Empty)
        {
            skin = arSkins["glass"];
        }
        else
        {
            skin = arSkins[sHelp];
        }
        // AssignSkin would colour a shape that AssignShape is about to replace if it ran before
        // AssignShape.
        AssignSkin();

        //dust
        arDusts["nothing"].Buy();
        arDusts["default"].Buy();
        sHelp = Shared.GetString("dustId", string.Empty);
        if (sHelp == string.Empty)
        {
            dust = arDusts["default"];
        }
        else
        {
            dust = arDusts[sHelp];
        }
        AssignDust();

        //trail
        arTrails["nothing"].Buy();
        arTrails["default"].Buy();
        sHelp = Shared.GetString("trailId", string.Empty);
        if (sHelp == string.Empty)
        {
            trail = arTrails["default"];
        }
        else
        {
            trail = arTrails[sHelp];
        }
        AssignTrail();

    }
    /// <summary>
    /// Resets the saved state of every entry through ResetPlayerPref, buys the free entries again,
    /// and reselects and rebuilds the default of each category. It does not write the stored id
    /// strings here.
    /// </summary>
    public void ResetPlayerPrefs()
    {
        foreach(Skin _sk in arSkins.Values)
        {
            _sk.ResetPlayerPref();
        }
        arSkins["glass"].Buy();
        skin = arSkins["glass"];

        foreach (Skin _sk in arShapes.Values)
        {
            _sk.ResetPlayerPref();
        }
        arShapes["sphere"].Buy();
        shape = arShapes["sphere"];
        // The shape must be rebuilt before the skin is applied, because AssignSkin targets the new
        // canicaShape.
        AssignShape();
        AssignSkin();

        foreach (Skin _sk in arInsides.Values)
        {
            _sk.ResetPlayerPref();
        }
        arInsides["nothing"].Buy();
        arInsides["streak"].Buy();
        inside = arInsides["streak"];
        AssignInside();

        foreach (Skin _sk in arDusts.Values)
        {
            _sk.ResetPlayerPref();
        }
        arDusts["nothing"].Buy();
        arDusts["default"].Buy();
        dust = arDusts["default"];
        AssignDust();

        foreach (Skin _sk in arTrails.Values)
        {
            _sk.ResetPlayerPref();
        }
        arTrails["nothing"].Buy();
        arTrails["default"].Buy();
        trail = arTrails["default"];
        AssignTrail();
    }

    /// <summary>
    /// Called each time the screen opens. It clears the spin, squares the marble, returns to the
    /// main menu, clears any toast, and tweens the camera back to its resting pose over 1 second.
    /// </summary>
    public void Init()
    {

        sli.FlagActiu = true;
        canicaVect = Vector3.zero;
        canica.transform.rotation = Quaternion.identity;

        //POsem els estats al main per si tonem d'alguna opcio
        estat = estatFutur = "main";
        estatToast = "nothing";

        //Animem
        OpenMenu2();
        // Separate MoveTo and RotateTo calls run in parallel on the camera, both 1 second with
        // easeOutBack, mirroring Exit.
        Hashtable h = new Hashtable();
        h.Add("position", camGoPos);
        h.Add("time", 1f);
        h.Add("easeType", iTween.EaseType.easeOutBack);
        iTween.MoveTo(camGo, h);
        Hashtable h2 = new Hashtable();
        h2.Add("rotation", camGoRot);
        h2.Add("time", 1f);
        h2.Add("easeType", iTween.EaseType.easeOutBack);
        iTween.RotateTo(camGo, h2);

        // Restarts the hand hint: alpha fades from 0 toward 1 until the next press sets the target
        // back to 0.
        handAlpha = 0;
        handAlphaEnd = 1;
    }
    /// <summary>
    /// Blocks buttons first, then slides the menu out starting from its current x. crida is empty,
    /// so no completion callback runs and estat stays as it was. The camera also rises back to its
    /// hidden pose.
    /// </summary>
    public void Exit()
    {
        FlagActiu = false;
        TweeenValue(new Vector3(vTweeen.x, 0, 0), menuPosHide, 0.25f, iTween.EaseType.easeInQuad, string.Empty, 0);
        Hashtable h = new Hashtable();
        h.Add("position", camGoPosHide);
        h.Add("time", 1f);
        h.Add("easeType", iTween.EaseType.easeInBack);
        iTween.MoveTo(camGo, h);
        Hashtable h2 = new Hashtable();
        h2.Add("rotation", camGoRotHide);
        h2.Add("time", 1f);
        h2.Add("easeType", iTween.EaseType.easeInBack);
        iTween.RotateTo(camGo, h2);
    }

    //Input
    public void Updatee()
    {
        //Updatejem la llista slide en els estats que pugui haver-n'hi
        switch(estat)
        {
            case C_SKIN:
            case C_SHAPE:
            case C_INSIDE:
            case C_TRAIL:
            case C_DUST:
                sli.Updatee(0, Shared.botRodo, grid.GetFoliW(), grid.GetFoliH(), grid.GetNumFolis());
                break;
        }

        // The screen position is read once and reused for the raycast, the drag delta and
        // mousePositionAnt.
        vHelp = MouseTouch.GetPositionNotAdapt();
        //input per girar la canica
        if (MouseTouch.GetPress())
        {
            //si ens toquen la canica
            Ray r = camGo.camera.ScreenPointToRay(vHelp);
            RaycastHit hit;
            // The ray is tested only against the marble's own collider, up to 100 units. A press
            // elsewhere leaves flagRotate unchanged.
            if (canica.collider.Raycast(r, out hit, 100))
            {
                flagRotate = true;
                mousePositionAnt = vHelp;
            }
        }
        else if (MouseTouch.GetRelease())
        {
            flagRotate = false;
        }
        if (flagRotate)
        {
            // Dragging adds to the speed instead of replacing it, so repeated flicks build up.
            // Example: a 100 px horizontal move in one frame at deltaTime 0.016 adds 100 * 0.016 *
            // 2 = 3.2, which turns the marble 3.2 degrees per frame around world up.
            canicaVect += (vHelp - mousePositionAnt) * Time.deltaTime * canicaMult;
            // Updating the anchor every frame makes the next delta count only the new movement.
            mousePositionAnt = vHelp;
        }
        // Both rotations use world axes, so a horizontal drag always spins around the screen's
        // vertical axis whatever the marble's current orientation. x is negated so the surface
        // follows the finger.
        canica.transform.Rotate(Vector3.up * -canicaVect.x, Space.World);
        canica.transform.Rotate(Vector3.right * canicaVect.y, Space.World);
        // Runs even when not dragging, so the marble coasts and slows down after release.
        canicaVect = Vector3.Lerp(canicaVect, Vector3.zero, Time.deltaTime * canicaFriccio);

        //ma
        handAlpha = Mathf.Lerp(handAlpha, handAlphaEnd, Time.deltaTime * 2);
        //ens carreguem la ma si estem tocant en algun llloc?
        if (MouseTouch.GetPress())
        {
            handAlphaEnd = 0;
        }
    }

    //Animar i interface
    public void Draw()
    {
        // The group is one folio plus one round button wide and high. Content beyond it is clipped
        // while the panel slides.
        GUI.BeginGroup(new Rect(vTweeen.x, 0, grid.GetFoliW() + Shared.botRodo, grid.GetFoliH() + Shared.botRodo));
        switch (estat)
        {
            case "main":
                // Main menu layout: three buttons in column 0, one grid row apart. Two buttons in
                // column 1 are pushed down by an extra botRodo, which staggers the columns.
                BotoMain(C_SKIN, "Skins", 0, Shared.botRodoHalf);
                BotoMain(C_SHAPE, "Shapes", 0, Shared.gridCellDistY + Shared.botRodoHalf);
                BotoMain(C_INSIDE, "In & Outsides", 0, 2 * Shared.gridCellDistY + Shared.botRodoHalf);
                BotoMain(C_DUST, "Dusts", Shared.gridCellDistX, Shared.botRodo + Shared.botRodoHalf);
                BotoMain(C_TRAIL, "Trails", Shared.gridCellDistX, Shared.botRodo+ Shared.gridCellDistY + Shared.botRodoHalf);
                break;
            case C_SKIN:
                DrawListSkins(arSkins);
                
                break;
            case C_SHAPE:
                DrawListSkins(arShapes);
                
                break;
            case C_INSIDE:
                DrawListSkins(arInsides);
                
                break;
            case C_TRAIL:
                DrawListSkins(arTrails);
                
                break;
            case C_DUST:
                DrawListSkins(arDusts);
                
                break;
        }
        GUI.EndGroup();


        //Toasts
        switch (estatToast)
        {
            case "skin_confirm":
                DrawToast("Skin Asigned.\n(If the selected Skin\nisn't transparent,you\ncan not see the Inside)", "nothing");
                break;
            case "shape_confirm":
                DrawToast(Shared.tShapeAsigned, "nothing");
                break;
            case "inside_confirm":
				DrawToast(Shared.tInsideAsigned, "nothing");
                break;
            case "dust_confirm":
				DrawToast(Shared.tDustAsigned, "nothing");
                break;
            case "trail_confirm":
                DrawToast(Shared.tTrailAsigned, "nothing");
                break;
            case "buy":
                DrawToast(Shared.tClickToBuy, "buy");
                break;
            case "buy_not_enough":
                DrawToast(Shared.tBuyNotEnough, "nothing");
                break;
            case "purchase_full_version":
                DrawToast(Shared.tFactoryGetFullVersion, "get");
                break;
        }

        //Titular de cuantes no sin han comprat i ya tenim en comparacio als totals
        GUI.Box(new Rect(Shared.gridCellDistX + Shared.gridMarginInter, Shared.gridMarginInter, Shared.gridCellW, Shared.boxLineMargin * 2f + Shared.boxLine), (Fase.GetCanicasTotals() - Skin.GetCanicasBuyTotal()) + "/" + Fase.GetCanicasTotals());
        GUI.DrawTexture(new Rect(Shared.gridCellDistX - 16, Shared.gridMarginInter + 2, Shared.botRodoHalf, Shared.botRodoHalf), canicaPle);

        //Ma
        if (handAlpha != 0)
        {
            // Converts the marble's world position to GUI coordinates for the hint. The half-width
            // argument is passed so the texture is placed around that point.
            vHelp = Shared.WorldToScreenPoint(camGo.camera, canica.transform.position, Shared.handWidth * 0.5f);
            GUI.color = new Color(1, 1, 1, handAlpha);
            GUI.DrawTexture(new Rect(vHelp.x, vHelp.y, Shared.handWidth, Shared.handWidth), hand);
            // GUI.color is global IMGUI state. It is restored so later GUI calls are not drawn
            // faded.
            GUI.color = new Color(1, 1, 1, 1);
        }
    }
    //llista skins grid/slide
    void DrawListSkins(Dictionary<string,Skin> ar)
    {
        BotoBack(0, 0);
        sli.DrawButtons();

        // The cell count must be set before CellToDrawFirst and CellToDrawLast, which depend on
        // it.
        grid.SetNumCells(ar.Count);
        GUI.BeginGroup(sli.rect);
        GUI.BeginGroup(sli.GetRectFoli());
            // Only the cells CellToDrawFirst..CellToDrawLast (end exclusive) are visited, so long
            // lists don't draw every page.
            i = grid.CellToDrawFirst(sli);
            while (i < grid.CellToDrawLast(sli)) //$looplist
            {
                // ElementAt walks the dictionary from its first entry on each call, so cell i
                // shows the i-th entry in enumeration order.
                sk = ar.ElementAt(i).Value;

                rHelp.x = grid.GetCellPosX(i);
                rHelp.y = grid.GetCellPosY(i);

                // Cells outside the slide bounds are skipped even when they are in the draw range.
                if (sli.IsInsideBounds(rHelp))
                {
                    BotoSkin(sk, rHelp, sli.GetFlagAllowInteraction());
                }

                i++;
            }
    
        GUI.EndGroup();
        GUI.EndGroup();
        sli.DrawFletxa();
    }

    //toast
    void OpenToast(string key)
    {
        estatToast = key;
        vTweeenToast = toastPosHide;
    }
    void DrawToast(string lbl, string action)
    {
        // Height is the paragraph height, plus two margins and one button height when an action
        // button is added. Example: a 60-pixel paragraph with a button becomes 60 + 2 *
        // boxLineMargin + botH.
        fHelp = Shared.GetParagraphHeight(lbl, Shared.boxLine, Shared.boxLineMargin);
        if (action != "nothing")
        {
            fHelp += Shared.boxLineMargin * 2f + Shared.botH;
        }
        vTweeenToast = Vector3.Slerp(vTweeenToast, toastPosShow, Time.deltaTime * toastFriccioSlerp);
        GUI.BeginGroup(new Rect(toastPosShow.x, vTweeenToast.y, Shared.toastW, fHelp));
        GUI.Box(new Rect(0, 0, Shared.toastW, fHelp), lbl);
        switch (action)
        {
            case "buy":
                // The button sits at the bottom of the toast, inset by gridMargin on every side,
                // and works only while flagActiu is true.
                if (Audio.Button2(new Rect(Shared.gridMargin, fHelp - Shared.botH - Shared.gridMargin, Shared.toastW - Shared.gridMargin * 2, Shared.botH), "Confirm") && flagActiu)
                {
                    // Confirm records the purchase, buys skinSelected and then selects it.
                    // SkinSelect replaces this toast with the category's confirmation toast.
                    Stats.AddBuy(skinSelected.GetTipus());
                    skinSelected.Buy();
                    SkinSelect(skinSelected);
                }
                break;
            case "get":
                if (Audio.Button2(new Rect(Shared.gridMargin, fHelp - Shared.botH - Shared.gridMargin, Shared.toastW - Shared.gridMargin * 2, Shared.botH), "Get Full!") && flagActiu)
                {
                    Shared.LinkAndroidFull();
                }
                break;
        }
        GUI.EndGroup();
    }
    
    //Dibuixem botons
    void BotoMain(string key, string txt, float posX, float posY)
    {
        if(Audio.Button(new Rect(posX,posY,Shared.gridCellW,Shared.gridCellH),txt,"botoGrid") && flagActiu)
        {
            OpenMenu(key);
        }
        GUI.DrawTexture(new Rect(posX + 20, posY + 38, Shared.gridCellW - 40, Shared.gridCellH - 40), arIcos[key]);
    }
    /// <summary>
    /// Clears any toast and returns to the main menu through the same hide and show tween as a
    /// category button.
    /// </summary>
    void BotoBack(float posX, float posY)
    {
        if (Audio.ButtonNoTxt(new Rect(posX, posY, Shared.botRodo, Shared.botRodo), "botoPrev") && flagActiu)
        {
            estatToast = "nothing";
            OpenMenu("main");
        }
    }

    //El boto de cada skin
    void BotoSkin(Skin sk, Rect r, bool _flagAllowInteraction)
    {
        if(_flagAllowInteraction)
        {
            if (Audio.Button2(r, sk.GetTxt(), "botoGrid") && flagActiu)
            {
                skinSelected = sk;
                // Checks run in a fixed order: the full-version lock first, then ownership, then
                // affordability. A locked entry therefore never reaches the buy path.
                if(sk.isLockedByFree())
                {
                    OpenToast("purchase_full_version");
                }
                else if (sk.GetFlagHave() == Shared.TRUE)
                {
                    Stats.AddSkinSelection(sk.GetTipus());
                    SkinSelect(sk);
                }
                else
                {
                    // Affordability uses earned minus already spent marbles. Example: 50 earned,
                    // 20 spent and a price of 25 gives 30 >= 25, so the buy toast opens. In test
                    // mode the earned total becomes 100000000.
                    iHelp = Fase.GetCanicasTotals();
                    if (Shared.flagTest) { iHelp = 100000000; }
                    if (iHelp - Skin.GetCanicasBuyTotal() >= sk.GetCanicasBuy())
                    {
                        OpenToast("buy");
                    }
                    else
                    {
                        OpenToast("buy_not_enough");
                    }
                }
            }
        }
        else
        {
            GUI.Label(r, sk.GetTxt(), "botoGrid");
        }
        //mirem si aquesta skin es la seleccionada
        bool flagSelected = false;
        // Each entry is compared by id only with the current selection of its own category. This
        // matters because ids repeat across catalogues, such as "sol", "stars" or "diamond".
        switch (sk.GetTipus())
        {
			case C_SHAPE:
				if (sk.GetId() == shape.GetId()) { flagSelected = true; }
				break;
            case C_SKIN:
                if (sk.GetId() == skin.GetId()) { flagSelected = true; }
                break;
			case C_INSIDE:
				if (sk.GetId() == inside.GetId()) { flagSelected = true; }
				break;
			case C_DUST:
				if (sk.GetId() == dust.GetId()) { flagSelected = true; }
				break;
			case C_TRAIL:
				if (sk.GetId() == trail.GetId()) { flagSelected = true; }
				break;

        }
        if (flagSelected)
        {
            GUI.DrawTexture(new Rect(r.x + 92, r.y + 90, Shared.botRodo, Shared.botRodo), ok);
        }
        else
        {
            // The tick wins over the lock. An entry that is selected and reports FALSE still shows
            // only the tick.
            if (sk.GetFlagHave() == Shared.FALSE) //encandara!
            {
                GUI.DrawTexture(new Rect(r.x + 88, r.y + 82, Shared.botRodo, Shared.botRodo), candau);
                GUI.DrawTexture(new Rect(r.x + 2, r.y + 126, Shared.botRodoHalf, Shared.botRodoHalf), canicaPle);
                GUI.Label(new Rect(r.x + 52, r.y + 142, 100, 40), string.Empty + sk.GetCanicasBuy(), "arialBlack");
            }
        }
    }

    //seleccionem una skin!
    void SkinSelect(Skin sk)
    {
        // Shared scale tween: 0.3 seconds from whatever scale was just set up to 1, with
        // easeOutBack overshoot.
        Hashtable h = new Hashtable();
        h.Add("time", 0.3f);
        h.Add("scale", Vector3.one);
        h.Add("easeType", iTween.EaseType.easeOutBack);

        switch (sk.GetTipus())
        {
            case C_SHAPE:
                shape = sk;
                AssignShape();
                Shared.SetString("shapeId", shape.GetId());
                OpenToast("shape_confirm");
                // AssignShape spawns the prefab with its own material, so the current skin is
                // applied again to the new instance.
                canicaShape.renderer.material = skin.GetMaterial();
                canicaShape.transform.localScale = Vector3.zero;
                iTween.ScaleTo(canicaShape, h);
                break;
            case C_SKIN:
                skin = sk;
                AssignSkin();
                Shared.SetString("skinId", skin.GetId());
                OpenToast("skin_confirm");
                canicaShape.transform.localScale = Vector3.zero;
                iTween.ScaleTo(canicaShape, h);
                break;
            case C_INSIDE:
                inside = sk;
                AssignInside();
                Shared.SetString("insideId", inside.GetId());
                OpenToast("inside_confirm");
                canicaInside.transform.localScale = Vector3.zero;
                // The shape shrinks to zero at once but grows back only after a 0.3 second delay.
                // The new inside pops in first, visibly, then the shell returns.
                canicaShape.transform.localScale = Vector3.zero;
                iTween.ScaleTo(canicaInside, h);
                Hashtable h2 = new Hashtable();
                h2.Add("time", 0.3f);
                h2.Add("scale", Vector3.one);
                h2.Add("easeType", iTween.EaseType.easeOutBack);
                h2.Add("delay", 0.3f);
                iTween.ScaleTo(canicaShape, h2);
                break;
            case C_DUST:
                dust = sk;
                AssignDust();
                Shared.SetString("dustId", dust.GetId());
                OpenToast("dust_confirm");
                break;
            case C_TRAIL:
                trail = sk;
                AssignTrail();
                Shared.SetString("trailId", trail.GetId());
                OpenToast("trail_confirm");
                // Only x is tweened, from 0 to trailLongPorc over 1 second, so the new trail grows
                // out lengthwise.
                canicaTrail.transform.localScale = new Vector3(0, 1, 1);
                Hashtable h3 = new Hashtable();
                h3.Add("time", 1f);
                h3.Add("scale", new Vector3(trailLongPorc, 1, 1));
                h3.Add("easeType", iTween.EaseType.easeOutSine);
                iTween.ScaleTo(canicaTrail, h3);
                break;

        }
        qHelp = Quaternion.identity;
        // The shock starts out facing the camera and is then turned by a random yaw and pitch. The
        // int overload of Random.Range returns whole degrees from -45 to 44.
        vHelp = camGo.transform.position - canica.transform.position;
        qHelp.SetLookRotation(vHelp);
        qHelp = qHelp * Quaternion.AngleAxis(UnityEngine.Random.Range(-45, 45), Vector3.up);
        qHelp = qHelp * Quaternion.AngleAxis(UnityEngine.Random.Range(-45, 45), Vector3.right);
        vHelp = canica.transform.position;
        goHelp = Instantiate(contactShock, vHelp, qHelp) as GameObject;
        goHelp.GetComponent<ContactShock>().Init(vHelp, -2.5f, qHelp * Vector3.forward);
    }
    //canviar els prefabs
    void AssignShape()
    {
        canica.transform.rotation = Quaternion.identity;
        Destroy(canicaShape);
        canicaShape = Instantiate(shape.GetGameObject(), canicaPos, Quaternion.identity) as GameObject;
        canicaShape.transform.parent = canica.transform;
    }
    void AssignSkin()
    {
        canica.transform.rotation = Quaternion.identity;
        canicaShape.renderer.material = skin.GetMaterial();
    }
    void AssignInside()
    {
        canica.transform.rotation = Quaternion.identity;
        Destroy(canicaInside);
        canicaInside = Instantiate(inside.GetGameObject(), canicaPos, Quaternion.identity) as GameObject;
        canicaInside.transform.parent = canica.transform;
    }
    void AssignDust()
    {
        Destroy(canicaDust);
        canicaDust = Instantiate(dust.GetGameObject(), canicaDustPos, Quaternion.identity) as GameObject;
        if (canicaDust.particleEmitter) { 
            canicaDust.particleEmitter.minEmission = 2.5f;
            canicaDust.particleEmitter.maxEmission = 2.5f;
        }
    }
    void AssignTrail()
    {
        Destroy(canicaTrail);
        canicaTrail = Instantiate(trailRes, canicaTrailPos, canicaTrailRot) as GameObject;
        GameObject go = Instantiate(trail.GetGameObject(), new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;
        if (go.renderer != null)
        {
            canicaTrail.renderer.material = go.renderer.material;
        }
        else
        {
            // A trail prefab with no renderer, which may be the case for "nothing", hides the
            // trail instead of copying a material.
            canicaTrail.renderer.enabled = false;
        }
        Destroy(go);
    }

    //flagactiu
    public bool FlagActiu
    {
        get { return flagActiu; }
        set 
        { 
            flagActiu = value;
            sli.FlagActiu = value;
        }
    }

    //obrim el menu
    void OpenMenu(string key)
    {
        estatFutur = key;
        FlagActiu = false;
        TweeenValue(new Vector3(vTweeen.x, 0, 0), menuPosHide, 0.25f, iTween.EaseType.easeInQuad, "menu", 0);
    }
    //una vegada ja tenim el tween tancat procedim
    void OpenMenu2()
    {
        sli.Init();
        estat = estatFutur;
        FlagActiu = true;
        TweeenValue(menuPosHide, menuPosShow, 0.4f, iTween.EaseType.easeOutBack, string.Empty, 0);
    }

    //Animar elements al seu lloc o amagar-los
    void TweeenValue(Vector3 ini, Vector3 fi, float time, iTween.EaseType ease, string crida, float delay)
    {
        //l'usem amb un hash
        Hashtable hash = new Hashtable();
        hash.Add("from", ini);
        hash.Add("to", fi);
        hash.Add("time", time);
        if (delay > 0)
        {
            hash.Add("delay",delay);
        }
		ease = iTween.EaseType.easeOutBack; //FORCEM easeOutBack
        hash.Add("easeType", ease);
        hash.Add("onupdate", "TweeenUpdate");
        //opcional, si crida no es buida son els parametres de la Recall
        if (crida != string.Empty)
        {
            hash.Add("oncomplete", "TweeenComplete");
            //aqui tenim la crida a la segona funcio, les opcions son un hash de dos claus
            Hashtable hash2 = new Hashtable();
            hash2.Add("crida", crida);
            hash.Add("oncompleteparams", hash2);
        }

        //uns atributs generals per tots els tweens, pero el gameobject receptor r es el mateix sempre
        iTween.ValueTo(gameObject, hash);
        // Setting the start value now means a Draw that runs before the first TweeenUpdate still
        // uses the start position.
        vTweeen = ini;
    }
    void TweeenUpdate(Vector3 value)
    {
        vTweeen = value;

    }
    /// <summary>
    /// The parameter arrives as the hashtable built in TweeenValue. Only the "menu" tag has an
    /// action, and any other tag does nothing.
    /// </summary>
    void TweeenComplete(System.Object value)
    {
        Hashtable param = (Hashtable)value;
        string crida = (string)param["crida"];
        switch (crida)
        {
            case "menu":
                OpenMenu2(); //Obrim el menu de golpe que ja que ja s'ha tancat el menu
                break;
        }
    }

    //insides
    public static Skin GetInside()
    {
        if (inside == null)
        {
            sHelp = Shared.GetString("insideId", string.Empty);
            if (sHelp == string.Empty)
            {
                inside = arInsides["streak"];
            }
            else
            {
                inside = arInsides[sHelp];
            }
        }
        return inside;
    }
    //skins
    public static Skin GetSkin()
    {
        if (skin == null)
        {
            sHelp = Shared.GetString("skinId", string.Empty);
            if (sHelp == string.Empty)
            {
                skin = arSkins["glass"];
            }
            else
            {
                skin = arSkins[sHelp];
            }
        }
        return skin;
    }
    //shape
    public static Skin GetShape()
    {
        if (shape == null)
        {
            sHelp = Shared.GetString("shapeId", string.Empty);
            if (sHelp == string.Empty)
            {
                shape = arShapes["sphere"];
            }
            else
            {
                shape = arShapes[sHelp];
            }
        }
        return shape;
    }
    //dust
    public static Skin GetDust()
    {
        if (dust == null)
        {
            sHelp = Shared.GetString("dustId", string.Empty);
            if (sHelp == string.Empty)
            {
                dust = arDusts["default"];
            }
            else
            {
                dust = arDusts[sHelp];
            }
        }
        return dust;
    }
    //trail
    public static Skin GetTrail()
    {
        if (trail == null)
        {
            sHelp = Shared.GetString("trailId", string.Empty);
            if (sHelp == string.Empty)
            {
                trail = arTrails["default"];
            }
            else
            {
                trail = arTrails[sHelp];
            }
        }
        return trail;
    }


}
