using UnityEngine;

/// <summary>
/// Constants and helpers shared by every scene. The GUI is laid out on a 1024 x 768 reference
/// screen and GUI.matrix scales it to the real one (SetMatrix), so every size here is in
/// reference units.
/// </summary>
public class Shared {

	// Versions
	public class APP {
		public const int FULL			= 1;		// versió completa
	}
	// 0 free, 1 full, 2 i 3 free i full de l'altra botiga
	public static int version			= 0;
	public const int numLevelsFree		= 30;		// fases jugables a la versió free
	public const int numLevelsFull		= 102;		// fases del catàleg de Fases
	public static bool flagTest			= false;	// totes les fases obertes i compres sense canicas

	// Booleans guardats com a int als PlayerPrefs
	public const int TRUE				= 1;
	public const int FALSE				= 0;

	// Pantalla de referència
	public const float screenW			= 1024f;
	public const float screenH			= 768f;
	public const float screenWhalf		= screenW * 0.5f;

	// Botons
	public const float botW				= 360f;		// boto de text
	public const float botWHalf			= botW * 0.5f;
	public const float botH				= 56f;
	public const float botDifH			= botH + 12f;	// distància entre botons apilats
	public const float botRodo			= 72f;		// boto rodo (enrrera, pàgines, so)
	public const float botRodoHalf		= botRodo * 0.5f;
	public const float botRodo2			= 80f;		// boto rodo del joc (reload, next)

	// Caixes del menu. boxMargin + botRodo = 112: la marca ok/ko d'Audio.DrawButtons (64 px a
	// +48 del boto) acaba just al marge dret, també al menu del joc, que només fa botW d'ample.
	public const float boxMargin		= 40f;
	public const float boxMarginTop		= 60f;
	public const float boxW				= botW + boxMargin * 2f;
	public const float boxWHalf			= boxW * 0.5f;
	public const float boxWCredits		= 600f;
	public const float boxWStats		= 480f;
	public const float boxLine			= 32f;		// alçada d'una línia de text
	public const float boxLineMargin	= 12f;
	public const float boxInlineSmall	= 28f;		// salts entre línies dels panells
	public const float boxInlineMedium	= 40f;
	public const float boxInlineBig		= botH;		// mai menys que un boto: el text de sota no el trepitja
	public const float boxHOptions		= boxMargin + botDifH * 4f + 108f + boxMargin;	// 4 botons i els de so amb la marca
	public const float boxHResetConfirm	= boxMargin * 2f + boxLine * 2f + botDifH + botH + boxMargin;
	public const float boxHResetOk		= boxMargin + botDifH * 2f + boxMargin;
	public const float boxHCredits		= boxMargin + boxInlineBig * 3f + boxInlineSmall * 4f + botH + boxMargin;
	public const float boxHFinished		= boxMargin + boxInlineBig * 3f + botH + boxMargin;
	public const float boxHCompleted	= boxMargin + boxInlineBig * 4f + botH + boxMargin;
	public const float boxHStats		= boxMargin + boxInlineBig * 2f + boxInlineSmall * 15f + botH + boxMargin;
	public const float boxHFree			= boxMargin + botDifH + boxInlineBig * 4f + boxInlineSmall + boxInlineMedium + botH + boxMargin;

	// Menu del joc (3 botons i els de so, centrat)
	public const float menuMarginTop	= (screenH - botDifH * 3f - 108f) * 0.5f;

	// Grid de fases i de la factory
	public const float gridCellW		= 168f;
	public const float gridCellH		= 184f;
	public const float gridMarginInter	= 8f;		// entre cells (la icona de Fase en sobresurt 5)
	public const float gridMargin		= 12f;		// entre pàgines
	public const float gridCellDistX	= gridCellW + gridMarginInter;
	public const float gridCellDistY	= gridCellH + gridMarginInter;
	public const int gridLevelCols		= 4;
	public const int gridLevelRows		= 3;
	public const float gridLevelFoliW	= gridCellDistX * gridLevelCols;
	public const float gridLevelMarginTop	= 120f;
	public const int gridFactoryCols	= 2;		// Factory amaga el menu a -gridCellDistX*2 - botRodo
	public const int gridFactoryRows	= 3;

	// Summary: 3 botons de 80 a 86, 180 i 396, amb el mateix marge als dos costats
	public const float summaryW			= 562f;
	public const float summaryWHalf		= summaryW * 0.5f;
	public const float summaryH			= 300f;		// centrada a screenH*0.5 - 150
	public const float summaryMargin	= 20f;
	public const float canicaW			= 40f;
	public const float canicaWHalf		= canicaW * 0.5f;
	public const float difCanicas		= 46f;
	public const float canicaX			= (summaryW - difCanicas * 9f - canicaW) * 0.5f;

	// Toasts
	public const float toastW						= 400f;	// factory, de x 440 fins a 840
	public const float toastInterruptorW			= 96f;
	public const float toastInterruptorMargin		= 8f;
	public const float toastInterruptorBox			= toastInterruptorW + toastInterruptorMargin * 2f;

	// Missatge del joc
	public const float missatgeW		= 480f;
	public const float missatgeWHalf	= missatgeW * 0.5f;

	// Factory
	public const float handWidth		= 128f;

	// Textos dels toasts de la factory
	public const string tShapeAsigned			= "Shape Assigned.";
	public const string tInsideAsigned			= "Inside Assigned.";
	public const string tDustAsigned			= "Dust Assigned.";
	public const string tTrailAsigned			= "Trail Assigned.";
	public const string tClickToBuy				= "Click Confirm to buy\nthis item with\nyour CANICAS.";
	public const string tBuyNotEnough			= "Not enough CANICAS\nto buy this item.\nPlay to win more!";
	public const string tFactoryGetFullVersion	= "This item comes with\nthe FULL version.";

	// Botigues
	const string urlAndroidFull			= "market://details?id=com.example.full";
	const string urlAndroidFree			= "market://details?id=com.example.free";

	const float charW					= 12f;		// amplada mitjana d'un caràcter, per estimar línies

	static float scaleX					= 1f;
	static float scaleY					= 1f;

	static Vector3 vHelp;
	static float fHelp;
	static int iHelp;

	// ============= PANTALLA ============= //

	public static void Init(){
		scaleX = Screen.width / screenW;
		scaleY = Screen.height / screenH;
	}

	public static void SetMatrix(){
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scaleX, scaleY, 1f));
	}

	public static void CleanMatrix(){
		GUI.matrix = Matrix4x4.identity;
	}

	// Píxels de pantalla a unitats de referència (la y segueix cap amunt)
	public static Vector3 RuleOfThree(Vector3 v){
		return new Vector3(v.x / scaleX, v.y / scaleY, v.z);
	}

	public static Vector2 RuleOfThree2(Vector2 v){
		return new Vector2(v.x / scaleX, v.y / scaleY);
	}

	// Punt del món a punt del GUI de referència (y cap avall), menys offset als dos eixos
	public static Vector3 WorldToScreenPoint(Camera cam, Vector3 p, float offset){
		vHelp = RuleOfThree(cam.WorldToScreenPoint(p));
		vHelp.x -= offset;
		vHelp.y = screenH - vHelp.y - offset;
		return vHelp;
	}

	// ============= PLAYERPREFS ============= //

	public static int GetInt(string key, int def){
		return PlayerPrefs.GetInt(key, def);
	}

	public static void SetInt(string key, int value){
		PlayerPrefs.SetInt(key, value);
	}

	public static string GetString(string key, string def){
		return PlayerPrefs.GetString(key, def);
	}

	public static void SetString(string key, string value){
		PlayerPrefs.SetString(key, value);
	}

	// ============= HELPERS ============= //

	public static float ColorToFloat(int c){
		return c / 255f;
	}

	// Alçada de la caixa del missatge: imatge, text i marges
	public static float GetMissatgeHeight(Texture2D tx, string txt){
		fHelp = boxLineMargin;
		if( tx != null ) fHelp += tx.height + boxLineMargin;
		if( txt != null ) fHelp += NumLines(txt, missatgeW - boxLineMargin * 2f) * boxLine;
		return fHelp + boxLineMargin;
	}

	// Alçada d'un paràgraf a l'amplada del toast
	public static float GetParagraphHeight(string txt, float line, float margin){
		return margin + NumLines(txt, toastW - margin * 2f) * line + margin;
	}

	// Línies que ocupa el text: cada salt de línia, i les línies massa llargues per l'amplada
	static int NumLines(string txt, float w){
		iHelp = 0;
		foreach( string s in txt.Split('\n') ){
			iHelp += Mathf.Max(1, Mathf.CeilToInt(s.Length * charW / w));
		}
		return iHelp;
	}

	// ============= LINKS ============= //

	public static void LinkAndroidFull(){
		Application.OpenURL(urlAndroidFull);
	}

	public static void LinkAndroidFree(){
		Application.OpenURL(urlAndroidFree);
	}
}
