/*
 * A 3D menu button that tracks its own press with a string state: "normal", then "press" on hover
 * or touch, then "shake" on release. Each state change tweens the button's background and label
 * with iTween. On release the button shakes and then runs an action chosen by its GameObject name,
 * through the camera script or the MenuController. The static flagActiu is shared by every button
 * and blocks them all while one is shaking, until that button's fClick restores it. Start must run
 * first to cache the camera, the controller, the child objects and their rest positions.
 */
using UnityEngine;
using System.Collections;

public class botoMenu : MonoBehaviour {
	
	
	public int idGroup = 1;
	
	
	/// <summary>
	/// Taken from Camera.allCameras[0] and used to turn press and release positions into rays
	/// against this button's collider.
	/// </summary>
	private Camera cam;
	private CameraMenu camScript;
	private MenuController menuController;
	
	
	////////////////////////
	// ESTAT
	////////////////////////
	private string estat ="normal";
	
	
	////////////////////////
	private GameObject txt;
	/// <summary>
	/// The background child is moved, scaled and recoloured; the text child is only moved.
	/// </summary>
	private GameObject botoFons;
	
	////////////////////////
	private Vector3 posNormalFons;
	/// <summary>
	/// The rest positions are captured once in Start, and fTween targets offsets from them, so
	/// repeated hovers never drift.
	/// </summary>
	private Vector3 posNormalTxt;
	////////////////////////
	
	
	private float timeOver = .2f;
	/// <summary>
	/// Start sets z to -1, so a hover shifts the background and the text one unit along -z.
	/// </summary>
	private Vector3 posOver = Vector3.zero;
	
	/// <summary>
	/// This initial value is replaced in Start by the background material's own colour.
	/// </summary>
	private Color colNormal = new Color(0.77f ,0.66f ,0.054f ,1);
	private Color colOver = new Color(0.77f ,0.054f ,0.285f ,1);
	private Color colEnrrera = new Color(51f/256f,111f/256f,0 ,1);
	
	/// <summary>
	/// On hover, back buttons are stretched 1.6 times on x instead of moved.
	/// </summary>
	private Vector3 scalOver = new Vector3(1.6f ,1 ,1);
	
	
	
	// TOUCH
	private TouchPhase tpHelp;
	private Vector2 posMouseTouch;
	/// <summary>
	/// Filled by reference by MouseTouch, then turned into a ray.
	/// </summary>
	private Vector3 posMouseTouch3d;
	private Ray ray;
	private RaycastHit hit;
	
	
	
	///////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////
	void Start () {
	
		
		// COLORS
		posOver.z = -1;
		
		
		// MAIN CAMERA
		cam = Camera.allCameras[0];
		camScript = cam.GetComponent<CameraMenu>();
		
		
		// MENU CONTROLLER
		menuController = GameObject.Find("MenuController").GetComponent<MenuController>();
		
		
		// BOTO FONS
		botoFons = transform.Find("botoFons").gameObject;
		
		// COLORS
		colNormal = botoFons.renderer.material.color;
		
		
		// TXT
		txt = transform.Find("txt").gameObject;
		
		
		// POSITIONS
		posNormalFons = botoFons.transform.position;
		posNormalTxt = txt.transform.position;
		
		
		// Both back-button names get colEnrrera. Every other name gets colNormal again, which now
		// holds its own material colour.
		switch (gameObject.name){
			
			case "pfBotoEnrrera":
				botoFons.renderer.material.color = colEnrrera;
				break;
			
			case "pfBotoEnrreraFactory":
				botoFons.renderer.material.color = colEnrrera;
				break;
			
			default:
				botoFons.renderer.material.color = colNormal;
				break;
			
				
			
		}
		
		
		
		
	
	}
	
	
	// PERSISTENT BETWEEN SCENES
	static bool flagActiu = true;
	
	
	// MOUSE ENTER
	void OnMouseOver () {
		// OnMouseOver fires every frame while the pointer is over the collider, but it only acts
		// from "normal", so the enter sound and tween run once per entry.
		if (menuController.FlagActiu3D && flagActiu){
			switch(estat)
			{
				case "normal":
					estat = "press";
					fOnMouseEnter();
					break;
			}
		}
	}
	
	void OnMouseExit () {
		// Only a "press" is undone here; in "shake" the exit is ignored so the click animation can
		// finish.
		if (menuController.FlagActiu3D && flagActiu){
			switch(estat)
			{
				case "press":
				estat = "normal";
				fOnMouseExit();
				break;
			}
		}
	}
	
	
	
	
	// UPDATE
	void Update () {
		if (menuController.FlagActiu3D && flagActiu) {
			switch(estat)
			{
			case "normal":
				// Handles presses alongside the mouse events: a press whose ray hits this collider
				// within 1000 units enters "press".
				if (MouseTouch.GetPressPosition(ref posMouseTouch3d, false)){
					ray = cam.ScreenPointToRay (posMouseTouch3d);
						 
					if (collider.Raycast(ray,out hit,1000)){
						estat = "press";
						fOnMouseEnter();
					}
				}
				break;
			
			case "press":
					// A release over the button moves to "shake" and fires the click; a release
					// anywhere else cancels back to "normal" with the exit tween.
					if (MouseTouch.GetReleasePosition(ref posMouseTouch3d, false)){
						ray = cam.ScreenPointToRay (posMouseTouch3d);
							 
						if (collider.Raycast(ray,out hit,1000)){
							estat = "shake";
							fOnMouseUp();
						}else{
							estat = "normal";
							fOnMouseExit();
						}
					}
				break;
			}//SWITCH
		}//IF
		
	}
	
	
	// MOUSE UP
	void fOnMouseUp() {
		if (menuController.FlagActiu3D){
			// Because flagActiu is static, this freezes every button until fClick sets it back.
			flagActiu = false;

			Hashtable help = new Hashtable();
			// Shakes the rotation by 10 on each axis for 0.5 s, after which iTween calls fClick on
			// this GameObject.
			float fForsa = 10;
			help.Add("amount",new Vector3(fForsa,fForsa,fForsa));
			help.Add("time",0.5f);
			help.Add("oncomplete","fClick");
			help.Add("oncompletetarget",gameObject);
			iTween.ShakeRotation(gameObject,help);
			
			
			// AUDIO
			Audio.PlayOneShot(Audio.botoDown3D);
						
			
			// These four names notify BotoPreSelect as soon as they are released; the others only
			// act in fClick.
			switch (gameObject.name){
				case "pfBotoGroup":
					menuController.BotoPreSelect(this);
					break;
				
				case "pfBotoOptions":
					menuController.BotoPreSelect(this);
					break;
					
				case "pfBotoEnrrera":
					menuController.BotoPreSelect(this);
					break;
				
				case "pfBotoEnrreraFactory":
					menuController.BotoPreSelect(this);
					break;
			}
		}
	
	}
	
	
	// CLICK
	void fClick(){
		// A name with no case still passes through the reset below.
		switch (gameObject.name){
				
			case "pfBotoPlay":
				camScript.Play();
				break;
			case "pfBotoFactory":
				camScript.Factory();
				break;
				
			case "pfBotoOptions":
				menuController.Options();
				break;
				
			case "pfBotoGroup":
				menuController.SelectFases();
				break;
				
			case "pfBotoEnrrera":
				camScript.Inici();
				menuController.BotoExitFases();
				break;
				
			case "pfBotoEnrreraFactory":
				camScript.Inici();
				menuController.BotoExitFactory();
				break;
				
			case "pfBotoGetFull":
			
				// AGAFAR VERSIO FULL
				if (Shared.version == Shared.APP.FULL) {
				}else{
					Shared.LinkAndroidFull();
				}
				fOnMouseExit();
				break;
		}
		
		// State and flag are reset before fOnMouseExit, because that method does nothing while
		// flagActiu is false; this lets the button tween back to rest.
		estat = "normal";
		flagActiu = true;
		fOnMouseExit();
		
	}
	
	
	
	// MOUSE ENTER
	void fOnMouseEnter () {
		// Back buttons scale, and every other button moves by posOver; both also turn to colOver
		// over timeOver (0.2 s).
		if (menuController.FlagActiu3D && flagActiu) {
		
			
			// AUDIO
			Audio.PlayOneShot(Audio.botoOver3D);
			
			switch (gameObject.name){
				case "pfBotoEnrrera":
					fTween2(scalOver ,colOver,timeOver);
					break;
				case "pfBotoEnrreraFactory":
					fTween2(scalOver ,colOver,timeOver);
					break;
				default:
					fTween(posOver ,colOver,timeOver);
					break;
			}
		}
	}

	// MOUSE EXIT
	public void fOnMouseExit () {
		// Public, and also called by fClick; it has no effect while any button is shaking.
		if (menuController.FlagActiu3D && flagActiu) {
		
			switch (gameObject.name){
				case "pfBotoEnrrera":
					fTween2(Vector3.one ,colEnrrera,timeOver);
					break;
				
				case "pfBotoEnrreraFactory":
					fTween2(Vector3.one ,colEnrrera,timeOver);
					break;
				
				default:
					fTween(Vector3.zero ,colNormal,timeOver);
					break;
			}
		}
	}
	
	
	// MOUSE TWEEN
	void fTween (Vector3 pos, Color col,float time) {
		
		// Three parallel spring tweens of the same length. For example, hovering moves the
		// background to posNormalFons + (0,0,-1) and the text to posNormalTxt + (0,0,-1) in 0.2 s
		// while recolouring.
		Hashtable ht = new Hashtable();
		ht.Add("position",posNormalFons + pos);
		ht.Add("time",time);
		ht.Add("easeType",iTween.EaseType.spring);
		iTween.MoveTo(botoFons,ht);
		
		Hashtable ht2 = new Hashtable();
		ht2.Add("position",posNormalTxt + pos);
		ht2.Add("time",time);
		ht2.Add("easeType",iTween.EaseType.spring);
		iTween.MoveTo(txt,ht2);
		
		Hashtable ht3 = new Hashtable();
		ht3.Add("color",col);
		ht3.Add("time",time);
		ht3.Add("easeType",iTween.EaseType.spring);
		iTween.ColorTo(botoFons,ht3);
	
	}
	
	/// <summary>
	/// The scale is absolute, not relative to the starting scale, so Vector3.one restores a back
	/// button.
	/// </summary>
	void fTween2 (Vector3 scal, Color col,float time) {
		
		Hashtable ht = new Hashtable();
		ht.Add("scale",scal);
		ht.Add("time",time);
		ht.Add("easeType",iTween.EaseType.spring);
		iTween.ScaleTo(botoFons,ht);
		
		Hashtable ht2 = new Hashtable();
		ht2.Add("color",col);
		ht2.Add("time",time);
		ht2.Add("easeType",iTween.EaseType.spring);
		iTween.ColorTo(botoFons,ht2);
	
	}
}//Classe
