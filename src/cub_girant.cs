/*
 * Drag-to-spin test: while the left button is held, mouse movement builds an angular velocity that
 * rotates the object named "cub" about world up and right every frame. That velocity decays by
 * 0.99 each frame. All state is static, so it is shared by every instance, and the script also
 * runs in edit mode. OnGUI draws a test button.
 */
using UnityEngine;

[ExecuteInEditMode]

public class cub_girant : MonoBehaviour {
	
	public GUISkin guiSkin;
	
	const float canicaMult = 2;
	const float canicaFriccio = 0.99f;
	
	static GameObject canica;
	static bool flagInit;
	static bool flagActive = true;
	static bool flagRotate;
	static Vector3 mousePositionAnt;
	static Vector3 vHelp;
	static Vector3 canicaVect;
	
		
	// Use this for initialization
	void Start () {
		
		canica = GameObject.Find("cub");
		
		canicaVect = Vector3.zero;
		canica.transform.rotation = Quaternion.identity;
	}
	
	
	
	
	// Update is called once per frame
	void Update () {
		
		
		// SI PRESSIONEM EL RATOLI
		if (Input.GetMouseButtonDown(0)){
			flagRotate = true;
			
			mousePositionAnt = Input.mousePosition;
		}
		
		if (Input.GetMouseButtonUp(0)){
			flagRotate = false;
		}
		
		
		if (flagRotate){
			
			// Mouse travel, scaled by frame time and 2, adds to the spin instead of setting it, so
			// a quick flick keeps the cube turning after release.
			canicaVect += (Input.mousePosition - mousePositionAnt)  * Time.deltaTime * canicaMult;
			mousePositionAnt = Input.mousePosition;
		}
		 
		
		// ROTEM CUB
		canica.transform.Rotate(Vector3.up * (-canicaVect.x) , Space.World);
		canica.transform.Rotate(Vector3.right * canicaVect.y , Space.World);
		
		
		//FRICCIO
		canicaVect *= canicaFriccio;
	}
	
	
	
	
	
	void OnGUI () {
		GUI.skin = guiSkin;
		
		if (GUI.Button(new Rect(10,10,320,64), "Hola")) {
			print("Hola");
		}
	}
}//CLASS
