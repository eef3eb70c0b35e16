/*
 * Static input helpers that treat a single touch and the left mouse button alike for position,
 * press, hold and release, and that measure two-finger distances, passing positions through
 * Shared.RuleOfThree when asked. A shared cancel state set by GetCancel and cleared by EstatNormal
 * blocks camera pinching in MouseOrbitKeyboard until fewer than two touches remain.
 */
using UnityEngine;


public class MouseTouch  {
	private static Vector3		vHelp;
	private static Vector2		v2Help;
	private static float		fHelp;
	private static float		screenLong;
	private static float		porc;
	
	private static bool			flagHelp = false;
	
	private static bool			flagTwoFingers = false;
	private static float		distTwoFingers;
	private static float		distTwoFingersAnt;
	
	private static TouchPhase	phHelp;
	
	/// <summary>
	/// Becomes "cancel" on a right-button release or on more than one touch, and goes back to
	/// "normal" only through EstatNormal once fewer than two touches remain.
	/// </summary>
	private static string		estat = "normal";
	
	
	//GetPosition ##############################################
	public static Vector3 GetPosition() {
		vHelp = GetPositionNotAdapt();
		vHelp = Shared.RuleOfThree(vHelp);
		return vHelp;
	}
	
	public static Vector3 GetPositionNotAdapt() {
		// Falls back to the mouse position whenever the touch count is not exactly one, including
		// during two-finger gestures.
		vHelp = Input.mousePosition;
		if (Input.touchCount == 1) {
			vHelp = Input.GetTouch(0).position;
		}
		return vHelp;
	}
	
	//GetPress #################################################
	public static bool GetPress() {
		if (Input.GetMouseButtonDown(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)) {
			return true;
		}
		return false;
	}

	//GetPressMantain ##########################################
	public static bool GetPressMantain() {
		// Unlike the other checks, a hold counts the first touch even when several fingers are
		// down.
		if (Input.GetMouseButton(0) || (Input.touchCount > 0 && 
				(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary))) {
			return true;
		}
		return false;
	}
	
	//GetPressPosition #########################################
	public static bool GetPressPosition(ref Vector3 v, bool _flagScreenAdapt) {
		// v stays as it was when nothing was pressed, yet it still goes through RuleOfThree when
		// _flagScreenAdapt is true, so callers should check the return value.
		flagHelp = false;
		if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began) {
			v = Input.GetTouch(0).position;
			flagHelp = true;
		} else {
			if (Input.GetMouseButtonDown(0)) {
				v = Input.mousePosition;
				flagHelp = true;
			}
		}
		if (_flagScreenAdapt) {
			v = Shared.RuleOfThree(v);
		}
		return flagHelp;
	}
	
	//GetCancel ################################################
	public static bool GetCancel() {
		if (Input.GetMouseButtonUp(1) || Input.touchCount > 1) {
			estat = "cancel";
			return true;
		} 
		return false;
	}
	
	public static void EstatNormal() {
		if (estat == "cancel" && Input.touchCount < 2) {
			estat = "normal";
		}
	}
	
	public static string GetEstat() {
		return estat;
	}
	
	//GetRelease ###############################################
	public static bool GetRelease() {
		if (Input.GetMouseButtonUp(0) || (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended)) {
			return true;
		}
		return false;
	}
	
	//GetReleasePosition #######################################
	public static bool GetReleasePosition(ref Vector3 v, bool _flagScreenAdapt) {
		flagHelp = false;
		if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended) {
			v = Input.GetTouch(0).position;
			flagHelp = true;
		} else {
			if (Input.GetMouseButtonUp(0)) {
				v = Input.mousePosition;
				flagHelp = true;
			}
		}
		if (_flagScreenAdapt) {
			v = Shared.RuleOfThree(v);
		}
		return flagHelp;
	}
	
	//GetTwoFingers ############################################
	public static float GetTwoFingersDistance() {
		return Vector2.Distance(Shared.RuleOfThree2(Input.GetTouch(0).position),Shared.RuleOfThree2(Input.GetTouch(1).position));
	}
	public static bool GetTwoFingers() {
		
		if (Input.touchCount == 2) {
			flagTwoFingers = true;
		} else {
			flagTwoFingers = false;
		}
		return flagTwoFingers;
	}
	public static float GetTwoFingersDelta() {
		// Returns the change since the last call while two touches are down; a pinch that begins
		// starts from its own distance.
		if (Input.touchCount == 2) {
			distTwoFingers = Vector2.Distance(Shared.RuleOfThree2(Input.GetTouch(0).position),Shared.RuleOfThree2(Input.GetTouch(1).position));
			if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began) distTwoFingersAnt = distTwoFingers;
			fHelp = distTwoFingers - distTwoFingersAnt;
			distTwoFingersAnt = distTwoFingers;
			return fHelp;
		}
		return 0f;
	}
	
	public static float GetTwoFingersScreenPorc() {
		fHelp = GetTwoFingersDelta();
		if (fHelp != 0) {
			screenLong = Mathf.Max(Screen.width,Screen.height);
			// The change as a part of the longer screen side, e.g. 192 / 1920 = 0.1; a change of 0
			// returns 0.
			porc = fHelp / screenLong;
			return porc;
		}
		return fHelp;
	}
}
