/*
 * A spherical force field driven by intermitent's timing. While active, its trigger pushes outward
 * (flagOut) or pulls inward on rigidbodies, and the force falls linearly from forsaMax at the
 * centre to zero at radius radi. Every 0.75 s it also spawns a ring that grows outward or shrinks
 * inward. Set stores the field values and forwards the timing values to the base Set. Init then
 * uses radi and flagOut, so Set must come first.
 */
using UnityEngine;
using System.Collections;

public class camp : intermitent {
	
	const float tempsOnaInterval = 0.75f;
	const float tempsOna = 2.0f;
	public float forsaMax = 300;
	public bool flagOut = true;
	
	SphereCollider colisionador;
	public float radi;
	Vector3 pos;
	float porc;
	float dist;
	
	Color colHelp = new Color(1, 1, 0.5f, 0);
	Quaternion qHelp;
	float fHelp;
	
	float tempsAnt;
	Hashtable ht;
	
	GameObject goHelp;
	
	GameObject anell;
	GameObject antena;
	
	
	public void Set (string _nom, float _forsaMax, float _radi, bool _flagOut ,
	bool _flagActive ,
	bool _flagPermanent ,
	bool _flagTime ,
	float _timeTimer ,
	bool _flagIntermitent ,
	float _timeIntermitentActive ,
	float _timeIntermitentInactive ,
	float _timeIntermitentOffset ) {
		
		
		forsaMax = _forsaMax;
		radi = _radi;
		flagOut = _flagOut;
		
		Set(
			_nom,
			_flagActive ,
			_flagPermanent ,
			_flagTime ,
			_timeTimer ,
			_flagIntermitent ,
			_timeIntermitentActive ,
			_timeIntermitentInactive ,
			_timeIntermitentOffset 
		);
	}
	
	// OVERRIDE
	public override void Init () {
		// CASTING ATRIBUTES
		
		if (flagOut){
			// The ring prefab is chosen here, so changing flagOut after Init does not swap it.
			anell = Resources.Load("pfAnell") as GameObject;
		}else{
			anell = Resources.Load("pfAnellIn") as GameObject;
		}
		antena = transform.Find("antena").gameObject;
		
		
		
		
		// RADIS I CENTRE COLISIONADOR
		colisionador = GetComponent<SphereCollider>();
		colisionador.radius = radi;
		// The world centre is cached once, so the field does not follow later movement of the
		// object.
		pos = transform.position + colisionador.center;
		
		
		base.Init();
		
	}
	
	
	// RETORNA LA FORÇA QUE APLICA SOBRE OBJECTE ENTRANT "p"
	public Vector3 GetForsa (Vector3 p) {
		
		if (flagActive){
			// During the off phase of an intermittent cycle no force is applied.
			if ((flagIntermitent) && (!flagIntermitentActive)){
				return Vector3.zero;
			}
			dist = Vector3.Distance(pos , p);
			// Example: with radi 4, dist 1 gives porc 0.75, so the force is 225 for forsaMax 300;
			// at or beyond the radius the clamp gives 0.
			porc = Mathf.Clamp (1 - (dist / radi),0,1);
			
			
			// GIREM VECTOR DIRECCIÓ
			if (flagOut){
				// Away from the centre when pushing, toward it when pulling.
				vHelp = p - pos;
			}else{
				vHelp = pos - p;
			}
			vHelp.Normalize();
			
			
			// FORÇA
			vHelp = vHelp * (forsaMax * porc);
			
			
			return vHelp;
		}else{
			return Vector3.zero;
		}
	}//FirFa

	
	
	
	// UPDATE
	void Update () {
		
		base.BaseUpdate();
		
		if ((flagActive) && (flagIntermitentActive)){
			Ona();
			antena.transform.Rotate(Vector3.up * Time.deltaTime * 180);
		}
	}
	
	
	// Canvi de posició dels objectes que hi han dintre
	void OnTriggerStay (Collider other) {
		// FORÇA DE CAMP ------------------------------------------------------
		other.attachedRigidbody.AddForce(GetForsa(other.transform.position));
	}
	
	
	
	
	void Ona () {
		// Rings live 2 s but spawn every 0.75 s, so up to three overlap.
		if (Time.fixedTime - tempsAnt > tempsOnaInterval){
			tempsAnt = Time.fixedTime;
			
			qHelp = Quaternion.identity;
			qHelp.eulerAngles = new Vector3(90,0,0);
			goHelp = Instantiate (anell,pos,qHelp) as GameObject;
			
			// APLICA MOVIMENT
			ht = new Hashtable();
			// The ring spans the full diameter; an outward ring grows from zero to it, and an
			// inward ring shrinks from it to zero.
			vHelp = Vector3.one * radi * 2;
			
			if (flagOut){
				goHelp.transform.localScale = Vector3.zero;
				ht.Add("scale",vHelp);
			}else{
				goHelp.transform.localScale = vHelp;
				ht.Add("scale",Vector3.zero);
				goHelp.renderer.material.SetColor("_TintColor",new Color(1,1,1,0));
			}
			ht.Add("time",tempsOna);
			ht.Add("easeType",iTween.EaseType.linear);
			ht.Add("oncomplete","KillAnell");
			ht.Add("oncompletetarget",gameObject);
			ht.Add("oncompleteparams",goHelp);
			ht.Add("onupdate","SetAlpha");
			ht.Add("onupdatetarget",gameObject);
			ht.Add("onupdateparams",goHelp);
			
			
			iTween.ScaleTo(goHelp,ht);
		}
	}
	
	public void SetAlpha (GameObject go) {
		// Alpha is 1 minus scale over diameter: an outward ring fades as it grows, and an inward
		// ring grows solid as it shrinks. At scale radi, alpha is 0.5.
		fHelp = 1 - (go.transform.localScale.x / (radi * 2));
		colHelp = new Color(1,1,1,fHelp);
		go.renderer.material.SetColor("_TintColor",colHelp);
	}
	
	public void KillAnell (GameObject go) {
		Destroy(go);
	}
	
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position , radi);
	}
}//Class
