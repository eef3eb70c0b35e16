/*
 * Animates the ring effect spawned at each bounce. Init places it 0.1 along the contact normal
 * facing out, then grows and fades the "shock" and "con" children in proportion to the force.
 * Above force 10 a second, delayed pair is shown too, and the shock tween that carries Kill
 * destroys the whole object when it ends.
 */
using UnityEngine;
using System.Collections;

public class ContactShock : MonoBehaviour {
	
	private const float tempsShock = 1.25f;
	private const float tempsCon = 1.0f;
	private const float forsaTreshold = 10f;
	private const float scalInit = .2f;
	private const float scalInitShock = .3f;
	private GameObject shock;
	private GameObject con;
	private GameObject shock2;
	private GameObject con2;
	private Hashtable ht;
	private Vector3 scalShock;
	private Vector3 scalCon;
	private bool flagKill = true;
	private static Vector3 vScalInit = new Vector3(scalInit, scalInit, scalInit);
	private static Vector3 vScalInitShock = new Vector3(scalInitShock, scalInitShock, scalInitShock);

	public void Init(Vector3 p, float forsa, Vector3 n) {
		shock = transform.Find("shock").gameObject;
		con = transform.Find("con").gameObject;

		shock.transform.localScale = vScalInitShock;
		con.transform.localScale = vScalInit;
		con.transform.Rotate(Vector3.forward, Random.Range(0, 360));

		n.Normalize();
		transform.position = p + n*0.1f;
		transform.rotation = Quaternion.LookRotation(n);
		
		
		// Force 20 gives shock scale 4 and con scale 3, then con depth 2.25. For zero or negative
		// force the con factor is 0.2.
		if (forsa > 0) {
			scalShock = Vector3.one * (1f + forsa*0.15f);
			scalCon = Vector3.one * (1f + forsa*0.1f);
		} else {

			scalShock = Vector3.one * (1f + forsa*0.15f);
			scalCon = Vector3.one * (1f + forsa*0.2f);

			
		}
		scalCon.z *= 0.75f;
		
		
		// For strong hits the first shock does not destroy the object, since the delayed shock2
		// ends later and destroys it instead.
		if (forsa > forsaTreshold) {
			flagKill = false;
		}
		Escale(shock, scalShock, tempsShock, iTween.EaseType.easeOutQuint, 0, flagKill);
		Fade(shock,tempsShock, iTween.EaseType.linear, 0);
		
		Escale(con, scalCon, tempsCon, iTween.EaseType.easeOutBack, 0, false);
		Fade(con,tempsCon, iTween.EaseType.easeOutSine, 0);
		
		if (forsa > forsaTreshold) {
			shock2 = transform.Find("shock2").gameObject;
			shock2.renderer.enabled = true;
			con2 = transform.Find("con2").gameObject;
			con2.renderer.enabled = true;
			shock2.transform.localScale = vScalInitShock;
			con2.transform.localScale = vScalInit;
			con2.transform.Rotate(Vector3.forward, Random.Range(0, 360));
			
			// The second pair is smaller (80 percent shock, 60 percent con) but its con keeps more
			// depth.
			scalShock *= 0.8f;
			scalCon *= 0.6f;
			scalCon.z *= 2;
			Escale(shock2, scalShock, tempsShock, iTween.EaseType.easeOutQuint, scalInit, true);
			Fade(shock2,tempsShock, iTween.EaseType.linear, scalInit);
			
			Escale(con2, scalCon, tempsCon, iTween.EaseType.easeOutBack, 0.15f, false);
			Fade(con2,tempsCon, iTween.EaseType.easeOutSine, 0.15f);
		}
	}
	
	private void Fade(GameObject go, float t, iTween.EaseType e, float d) {
		ht = new Hashtable();		
		ht.Add("alpha",0);
		ht.Add("namedcolorvalue","_TintColor");
		ht.Add("time",t);
		ht.Add("delay", d);
	  ht.Add("easeType",e);

		iTween.FadeTo(go, ht);
	}
	
	/// <summary>
	/// The flagKill parameter hides the field of the same name; when true, Kill runs on this object
	/// after the scale tween.
	/// </summary>
	private void Escale(GameObject go, Vector3 scal, float t, iTween.EaseType e, float d, bool flagKill) {
		ht = new Hashtable();		
		ht.Add("scale",scal);
		ht.Add("time",t);
		ht.Add("delay", d);
	  ht.Add("easeType",e);
	  if (flagKill) {
	  	ht.Add("oncomplete","Kill");
	  	ht.Add("oncompletetarget",gameObject);
	  }
	  
		iTween.ScaleTo(go, ht);
	}
	
	public void Kill() {
		Destroy(gameObject);
	}
}
