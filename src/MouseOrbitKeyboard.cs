/*
 * Orbits the camera around a target each LateUpdate: yaw x and pitch y come from the h/k/u/j keys
 * and from pointer drags while FlagRotacio is set, and the radius dist comes from the keypad, the
 * scroll wheel and two-finger pinches, then the transform eases toward that pose at the rate
 * friction. In the same frame a sphere cast from camera to target collects the renderers in
 * between, comparing them with last frame's set so that new ones switch to a transparent shader
 * and fade to half alpha while departed ones fade back and get the opaque shader again. SetEstatFi
 * starts the ending: C_FI tweens the camera above a point, its completion switches to C_FI_ZOOM,
 * and that tweens the camera down closer. Start must run before LateUpdate, since it finds game,
 * builds the hit lists, loads the shaders and spawns the ghost marble.
 */
using UnityEngine;
using System.Collections;

public class MouseOrbitKeyboard : MonoBehaviour {
	public float				xSpeed = 250.0f;
	public float				ySpeed = 120.0f;

	public float				xSpeedMouse = 1f;
	public float				ySpeedMouse = 0.75f;

	public float				velocityKeyboard = 1f;
	
	public Transform			target;
	
	/// <summary>
	/// Orbit radius; every zoom input adds to it and the C_GAME branch clamps it to
	/// distMin..distMax after all of them.
	/// </summary>
	private	float				dist = 8f;
	private float				distVel = 4f;
	
	private const float			distMin = 1.5f;
	private const float			distMax = 20f;
	
	private const float			offsetY = 2f;
	
	/// <summary>
	/// Rate fed to the Slerps as deltaTime * friction; each frame it drifts toward frictionEnd, and
	/// it jumps straight to frictionFast when the target leaves the view.
	/// </summary>
	private float				friction = 3f;
	private const float			frictionSlow = 3f;
	private const float			frictionFast = 8f;
	private float				frictionEnd = 3f;
	
	private const float			paramMouseWheel = 3000f;
	private const float			velocityMouse = 56f;
	
	private const float			distTwoFingersMax = 2f;
	private const float			distTwoFingersParam = 0.02f;
	
	private const float			yMinLimit = 10f;
	private const float			yMaxLimit = 88f;
	/// <summary>
	/// Upper pitch bound used only by GetFletxaOffsetY, narrower than the orbit's yMaxLimit.
	/// </summary>
	private const float			yMaxLimitPorc = 50f;
	
	private Vector3				rotFi = new Vector3(86f,0,0);
	private Vector3				pos;
	private Vector3				posFi;
	private Vector3				vHelp;
	private float				fHelp;
	private Quaternion			rot;
	private RaycastHit			hit;
	
	private Vector3				posMouseTouch;
	private Vector3				posMouseTouchAnt;
	private float				distTwoFingers;
	private float				distTwoFingersAnt;
	private float				distTwoFingersDif;
	
	private bool				flagRotacio = false;
	
	private bool				flagZoom = false;
	
	private bool				flagTwoFingers = false;
	
	private float				alphaZoom = 0;
	
	
	private float				x;
	private float				y;
	
	private Vector3				posFiTarget;
	private bool				flagTargetPos = false;
	private Vector3				targetPos;
	
	
	
	/// <summary>
	/// C_FI and C_FI_ZOOM last a single frame: they start tweens and at once move on to their
	/// _PROCES state, which only waits.
	/// </summary>
	public const uint			C_GAME = 0, //estat actual
								C_PAUSE = 1,
								C_FI = 2,
								C_FI_PROCES = 3,
								C_FI_ZOOM = 4,
								C_FI_ZOOM_PROCES = 5
								;									//Estat actual
	private uint				estat = C_GAME;
	
	private Game				game;
	
	private Hashtable			ht;
	
	private Texture2D			guiZoom;
	
	private RaycastHit[]		hits;
	
	private GameObject			canicaTransparent;
	private float				canicaTransparentAlpha = 0;
	private float				canicaTransparentAlphaEnd = 0;
	
	/// <summary>
	/// hitsStay holds last frame's occluders; comparing it with hitsNow gives the enter and exit
	/// sets.
	/// </summary>
	private ArrayList			hitsNow;
	private ArrayList			hitsStay;
	private ArrayList			hitsEnter;
	private ArrayList			hitsExit;
	private GameObject			goMt;
	
	private Shader				shaderOpaque;
	private Shader				shaderTransparent;
	
	void Start () {
		// Seeding x and y from the current angles keeps the first frame from snapping to a default
		// pose.
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
        y = angles.x;
				
	    // Make the rigid body not change rotation
		if (rigidbody) {
			rigidbody.freezeRotation = true;
		}
		
		game = GameObject.Find("pfGAME").GetComponent<Game>();
		
		//Textures
		guiZoom = Resources.Load("Textures/Missatges/zoom") as Texture2D;
		
		if (target == null)
			target = game.getCanica().transform;
		
		hitsNow = new ArrayList();
		hitsStay = new ArrayList();
		hitsEnter = new ArrayList();
		hitsExit = new ArrayList();
		
		shaderOpaque = Shader.Find("Diffuse");
		shaderTransparent = Resources.Load("Shaders/TransparentZ") as Shader;
		GameObject goHelp = Resources.Load("pfCanicaTransparent") as GameObject;
		vHelp.Set(0,1000,0);
		// The ghost marble is spawned at height 1000 and stays there until the first LateUpdate
		// moves it onto the target.
		canicaTransparent = Instantiate(goHelp, vHelp, Quaternion.identity) as GameObject;
		
	}
	
	void LateUpdate () {
		switch (estat) {
			case C_GAME://############################################################################ GAME
				if (target) {
					// CONTROL TECLAT
					// Move Right
					if( Input.GetKey("h") ) {
						x += xSpeed * velocityKeyboard * Time.deltaTime;
					}
					// Move Left
					if( Input.GetKey("k") ) {
						x -= xSpeed * velocityKeyboard * Time.deltaTime;
					}
		 			// Move Down
					if( Input.GetKey("u") ) {
						y += ySpeed * velocityKeyboard * Time.deltaTime;
					}
					// Move Up
					if( Input.GetKey("j") ) {
						y -= ySpeed * velocityKeyboard * Time.deltaTime;
					}
					// Zoom Out
					if( Input.GetKey(KeyCode.KeypadPlus) ) {
						dist += distVel * Time.deltaTime;
					}
					// Zoom In
					if( Input.GetKey(KeyCode.KeypadMinus) ) {
						dist -= distVel * Time.deltaTime;
					}
					
					fHelp = Input.GetAxis("Mouse ScrollWheel");
					// Scrolling forward zooms in; a wheel value of 0.1 at 60 fps gives 0.1 *
					// 0.0167 * 3000, about 5 units closer.
					dist -= fHelp * Time.deltaTime * paramMouseWheel;
					// Set every frame; a true value resets alphaZoom to 1, so the zoom icon stays
					// lit while scrolling and fades in fGui afterwards.
					if (fHelp == 0)
						FlagZoom = false;
					else
						FlagZoom = true;
						
					// Pinching is skipped while MouseTouch is in its cancel state; on a pinch's
					// first frame the previous distance equals the current one, so the change is
					// zero. Spreading the fingers from 100 to 150 gives 50 * 0.02, 1 unit closer.
					if (Input.touchCount == 2 && MouseTouch.GetEstat() == "normal") {
						distTwoFingers = MouseTouch.GetTwoFingersDistance();
						if (!flagTwoFingers) {
							distTwoFingersAnt = distTwoFingers;
						}
						distTwoFingersDif = (distTwoFingers - distTwoFingersAnt) * distTwoFingersParam;
						dist -= distTwoFingersDif;
						distTwoFingersAnt = distTwoFingers;
						flagTwoFingers = true;
					} else {
						flagTwoFingers = false;
					}
					
					if (dist < distMin) {
						dist = distMin;
					}else if (dist > distMax) {
						dist = distMax;
					}
					
					// CONTROL TOUCH
					if (flagRotacio) {
						posMouseTouch = MouseTouch.GetPosition();
						vHelp = posMouseTouch - posMouseTouchAnt;
						// A horizontal drag of half Shared.screenW adds 1 * 56 * 0.5 = 28 degrees
						// of yaw; dragging upward lowers y.
						x += (xSpeedMouse * velocityMouse) * (vHelp.x / Shared.screenW);
						y -= (ySpeedMouse * velocityMouse) * (vHelp.y / Shared.screenH);
						posMouseTouchAnt = posMouseTouch;
					}
					// Pitch stays between 10 and 88 degrees, so the camera never goes below the
					// target or over the top; yaw is left unbounded.
					y = Mathf.Clamp(y, yMinLimit, yMaxLimit);
							
					rot = Quaternion.Euler(y, x, 0);
					
					// The camera sits dist units behind the orbit rotation, measured from the
					// lifted point GetTargetPosition returns.
					pos = (rot * new Vector3(0.0f, 0.0f, -dist)) + GetTargetPosition();
					
					// Set rotation and position
					transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * friction);
					transform.position = Vector3.Slerp(transform.position, pos, Time.deltaTime * friction);
				}
				break;
				
				
				
			case C_PAUSE://############################################################################ PAUSE
				
				break;
				
				
				
			case C_FI://############################################################################ FI
				// The position and rotation tweens both run for 1 s and end looking down at 86
				// degrees; only the move calls CamFiComplete on this object.
				ht = new Hashtable();
				ht.Add("position",posFi);
				ht.Add("time",1.0f);
				ht.Add("easeType", iTween.EaseType.easeInOutSine);
				ht.Add("onComplete","CamFiComplete");
				iTween.MoveTo(this.gameObject,ht);
				
				ht = new Hashtable();
				ht.Add("rotation",rotFi);
				ht.Add("time",1f);
				ht.Add("easeType", iTween.EaseType.easeInOutSine);
				iTween.RotateTo(this.gameObject,ht);
				
				// Leaving C_FI right away keeps later frames from restarting the tweens.
				Estat = C_FI_PROCES;
				
				break;
				
				
				
			case C_FI_PROCES://############################################################################ FI_PROCES
								
				break;
				
				
				
			case C_FI_ZOOM://############################################################################ FI_ZOOM
				// A 5 s descent to posFiTarget with no rotation tween, so the end-shot angle is
				// kept.
				ht = new Hashtable();
				ht.Add("position",posFiTarget);
				ht.Add("time",5.0f);
				ht.Add("easeType", iTween.EaseType.easeInOutSine);
				iTween.MoveTo(this.gameObject,ht);
	
				Estat = C_FI_ZOOM_PROCES;
				
				break;
				
				
				
			case C_FI_ZOOM_PROCES://############################################################################ FI_ZOOM_PROCES
				
				break;

		}
		

		
		// TEST TRANSPARENCIA PILAR
		vHelp = transform.position;
		// Runs in every state; the 0.2 radius sphere travels from the camera toward the target and
		// stops 0.5 units short of the target's position.
		hits = Physics.SphereCastAll(vHelp,0.2f,target.position - vHelp,Vector3.Distance(vHelp,target.position)-0.5f);
		int i = 0,
			j = 0;
		
		hitsNow.Clear();
		for (i=0 ; i<hits.Length ; i++) {
			goMt = hits[i].collider.gameObject;
			// Only objects with a renderer can be faded, so the others are dropped.
			if (goMt.renderer != null) {
				hitsNow.Add(goMt);
			}
		}
		bool flagSiguiente = true;
		hitsExit.Clear();
		// Exit set: objects hit last frame but missing from this frame's hits.
		for (i=0 ; i<hitsStay.Count ; i++) {
			flagSiguiente = true;
			for (j=0 ; j<hitsNow.Count ; j++) {
				if (hitsStay[i] == hitsNow[j]) {
					flagSiguiente = false;
					break;
				}
			}
			if (flagSiguiente) {
				hitsExit.Add(hitsStay[i]);
			}
		}
		
		bool flagEntra = true;
		hitsEnter.Clear();
		// Enter set: objects hit this frame that were not hit last frame.
		for (i=0 ; i<hitsNow.Count ; i++) {
			flagEntra = true;
			for (j=0 ; j<hitsStay.Count ; j++) {
				if (hitsNow[i] == hitsStay[j]) {
					flagEntra = false;
					break;
				}
			}
			if (flagEntra) {
				hitsEnter.Add(hitsNow[i]);
			}
		}
		
		
		for (i=0 ; i<hitsEnter.Count ; i++) {
			goMt = hitsEnter[i] as GameObject;
			// Swapping to the transparent shader comes before the fade, so the alpha change
			// becomes visible; renderer.materials gives this renderer its own material instances.
			foreach (Material mt in goMt.renderer.materials) {
				mt.shader = shaderTransparent;
			}
			ht = new Hashtable();
			ht.Add("alpha",0.5f);
			ht.Add("time",0.25f);
			ht.Add("easeType", iTween.EaseType.linear);
			ht.Add("includechildren",false);
			iTween.FadeTo(goMt,ht);
		}
		
		for (i=0 ; i<hitsExit.Count ; i++) {
			goMt = hitsExit[i] as GameObject;
			ht = new Hashtable();
			ht.Add("alpha",1f);
			ht.Add("time",0.25f);
			// The opaque shader is put back only after the fade to alpha 1 ends, through
			// SwapMaterialOpaque on this object with the obstacle as its parameter.
			ht.Add("oncomplete","SwapMaterialOpaque");
			ht.Add("oncompletetarget",this.gameObject);
			ht.Add("oncompleteparams",goMt);
			ht.Add("easeType", iTween.EaseType.linear);
			ht.Add("includechildren",false);
			iTween.FadeTo(goMt,ht);
		}
		
		hitsStay.Clear();
		// This frame's hits become the baseline for the next comparison.
		hitsStay.AddRange(hitsNow);
		
		
		game.UpdateFletxaAntPos(transform.position, GetFletxaOffsetY());
		
		// CANICA TRANSPARENT
		if (hitsNow.Count > 0)
			canicaTransparentAlphaEnd = 1f;
		else 
			canicaTransparentAlphaEnd = 0;
		canicaTransparent.transform.position = target.transform.position;
		canicaTransparent.transform.LookAt(canicaTransparent.transform.position + transform.rotation * Vector3.back, transform.rotation * Vector3.up);
		
		canicaTransparentAlpha = Mathf.Lerp(canicaTransparentAlpha,canicaTransparentAlphaEnd,Time.deltaTime * 3);
		
		canicaTransparent.renderer.material.color = new Color(1,1,1,canicaTransparentAlpha);
		
		// FRICTION
		vHelp = camera.WorldToViewportPoint(target.transform.position);
		// A target left or right of the view, above or below it, or behind the camera (z < 0)
		// makes the camera catch up fast.
		if (vHelp.x < 0 || vHelp.x > 1) {
			SetFrictionFast();
		} else if (vHelp.y < 0 || vHelp.y > 1) {
			SetFrictionFast();
		} else if (vHelp.z < 0) {
			SetFrictionFast();
		}
		
		// The speed check runs after the view check, so a marble slower than 8 sets the goal back
		// to slow while friction itself eases down from fast. The target needs a rigidbody.
		if (target.rigidbody.velocity.magnitude < 8) {
			SetFrictionSlow();
		}
		friction = Mathf.Lerp(friction,frictionEnd,Time.deltaTime * 2);
		
	}
	
	void SetFrictionSlow() {
		frictionEnd = frictionSlow;
	}
	/// <summary>
	/// Setting both the rate and its goal makes the catch-up immediate, while SetFrictionSlow sets
	/// only the goal, so slowing down is gradual.
	/// </summary>
	void SetFrictionFast() {
		friction = frictionFast;
		frictionEnd = frictionFast;
	}
	
	void SwapMaterialOpaque(GameObject goMt) {
		foreach (Material mat in goMt.renderer.materials) {
			mat.shader = shaderOpaque;
		}
	}
	
	/// <summary>
	/// Called by iTween when the C_FI move finishes.
	/// </summary>
	void CamFiComplete() {
		Estat = C_FI_ZOOM;
		game.Estat = Game.C_FADE_OUT;
	}
	
	/// <summary>
	/// Maps the camera's real pitch, clamped to 10..50, onto 0.5..0: a pitch of 30 gives (30 - 10)
	/// / 40 = 0.5, then 1 - 0.5 = 0.5, then 0.25.
	/// </summary>
	public float GetFletxaOffsetY() {
		fHelp = Mathf.Clamp(transform.rotation.eulerAngles.x,yMinLimit , yMaxLimitPorc);
		fHelp -= yMinLimit;
		fHelp = fHelp / (yMaxLimitPorc-yMinLimit);
		fHelp = 1-fHelp;
		return fHelp * 0.5f;
	}
	
	/// <summary>
	/// A point set with SetTargetPos is used as is; otherwise the target is lifted by offsetY times
	/// the zoom fraction, so dist 1.5 gives 0, dist 20 gives 2 and dist 8 gives (6.5 / 18.5) * 2,
	/// about 0.70.
	/// </summary>
	Vector3 GetTargetPosition() {
		if (flagTargetPos) {
			vHelp = targetPos;
		} else {
			vHelp = target.position;
			fHelp = (dist - distMin) / (distMax - distMin);
			vHelp.y += offsetY * fHelp;
		}
		return vHelp;
	}
	
	public void SetTargetPos(Vector3 p) {
		flagTargetPos = true;
		targetPos = p;
	}
	public void SetTargetPosFalse() {
		flagTargetPos = false;
	}
	
	//Gui -------------------------------------------------------
	
	public void fGui() {
		GUI.color = new Color(0,0,0);
		
		// Draws the zoom icon centred on the screen while it is visible, then eases its alpha
		// toward 0 at rate 2 and leaves GUI.color white for the GUI code that follows.
		if (alphaZoom > 0) {
			GUI.color = new Color(1,1,1,alphaZoom);
			GUI.DrawTexture(new Rect(
				Shared.screenW * 0.5f - guiZoom.width * 0.5f, 
				Shared.screenH * 0.5f - guiZoom.height * 0.5f, 
				guiZoom.width, 
				guiZoom.height),guiZoom);
			
			alphaZoom = Mathf.Lerp(alphaZoom,0,Time.deltaTime * 2);
		}
		
		GUI.color = new Color(1,1,1,1);
	}
	
	public void fGuiTest() {
		
	}
	
	//Getters i Setters ------------------------------------------
	
	public uint Estat {
		get {return estat;}
		set {
			if (estat != value) {
				estat = value;
			}
		}
	}
	
	/// <summary>
	/// For a point p, the first tween goes to p plus 8 up and 0.2 in x and z, and the zoom goes to
	/// p plus 4 up.
	/// </summary>
	public void SetEstatFi(Vector3 p) {
		Estat = C_FI;
		posFiTarget = p;
		posFi = posFiTarget;
		posFi.y += 8;
		posFi.z += 0.2f;
		posFi.x += 0.2f;
		posFiTarget.y += 4f;
	}

	public bool FlagRotacio {
		get {return flagRotacio;}
		set {
			flagRotacio = value;
			// Resampling the pointer when rotation is toggled makes the first drag frame measure
			// from here rather than from an old position.
			posMouseTouchAnt = MouseTouch.GetPosition();
		}
	}
	
	public bool FlagZoom {
		get {return flagZoom;}
		set {
			flagZoom = value;
			if (flagZoom) {
				alphaZoom = 1;
			}
		}
	}
	
	//---------
	
	public float ClampAngle (float ang, float minn, float maxx) {
		if (ang < -360) {
			ang += 360;
		}
		if (ang > 360) {
			ang -= 360;
		}
		return Mathf.Clamp (ang, minn, maxx);
	}
}
