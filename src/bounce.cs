/*
 * A bumper. GetForsa squashes its "sub" child in proportion to impact speed, springs it back, and
 * always returns the fixed forsa.
 */
using UnityEngine;
using System.Collections;

public class bounce : MonoBehaviour {
	
	public int id;
	
	public bool flagActive = true;
	public float forsa = 140;
	
	private Vector3 vHelp;
	
	private float fHelp;
	
	private GameObject sub;
	private Vector3 scalInit = Vector3.one;
	
	
	void Awake () {
		Init ();
	}
	public void Init () {
		sub = transform.Find("sub").gameObject;
		scalInit = sub.transform.localScale;
	}
	
	
	// RETORNA FORÇA DEL RIGIDBODY
	public float GetForsa (Vector3 vVel) {
		Hashtable ht = new Hashtable();
		// The factor is scaled by speed and also used as the tween time: speed 5 gives 0.6,
		// clamped to 1.2; speed 20 gives 2.4, clamped to 2.
		fHelp = vVel.magnitude * 0.12f;
		fHelp = Mathf.Clamp (fHelp , 1.2f,2f);
		sub.transform.localScale = scalInit * fHelp;
		ht.Add("scale",scalInit);
		ht.Add("time",fHelp);
		ht.Add("easeType",iTween.EaseType.easeOutElastic);
		iTween.ScaleTo(sub,ht);
		return forsa;
	}
}
