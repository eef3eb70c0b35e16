/*
 * Spins this object around its own up axis once per periode seconds, and can hold the child named
 * "satelit" at the world rotation it had at start.
 */
using UnityEngine;

public class Satelit : MonoBehaviour {
	public float			periode = 27.321f;
	
	private Vector3			pCenter;
	private float			vel = 45;
	private Vector3			vAxis;
	private Vector3			vHelp;
	private Transform		satelit;
	
	private Quaternion		qIdent = Quaternion.identity;
	public	bool			flagFix = true;

	void Start () {
		satelit = transform.Find("satelit");
		if (satelit != null) {
			qIdent = satelit.rotation;
		}
		//enter the duration of revolution in your needs.
		vel = 360/periode; //27.321 dies són el temps de revolució de la lluna.
 
		//identify the world space axis pointing upward
		vAxis = transform.up; //upward vector seen from child object
		
		print ("AXIS: "+vAxis+" Center: "+pCenter + " vel: " + vel);
		
	}
	
	void Update() {
		transform.Rotate (vAxis * vel  * Time.deltaTime, Space.World);
		if (flagFix && satelit != null) {
			// Resetting the child's world rotation each frame keeps its facing fixed while the
			// parent spins it around.
			satelit.transform.rotation = qIdent;
		}
	}
}
