/*
 * Floor button pressed by objects tagged caixa or canica. Init collects every interruptor whose
 * nom matches nomObjectToActivate. A press switches each of them, and a release does too when
 * flagOutFunction is set. Only the first object to enter is tracked; others entering or leaving
 * are ignored until it leaves. The child botoGrf is tweened down and up, and a permanent button
 * hides its trigger once its change count reaches numChanges.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;	// for List 

public class boto : interruptor {	// overrides llistar. 

	public Estil estil;
	/// <summary>
	/// Must be one of the listed type names, or the button switches nothing. The name does not
	/// filter by class: any interruptor with a matching nom is collected.
	/// </summary>
	public string ObjectTypeToActivate = "portal"; 
	public string nomObjectToActivate = "portal"; 

	private GameObject botoGrf;
	/// <summary>
	/// Only posDown is initialized here; posUp is read in Init from the child's resting local
	/// height.
	/// </summary>
	private float posUp, posDown = -0.45f; 
	private float tempsDown = 0.1f;

	public bool flagOutFunction;	// action quan surt l'element. 
	private BoxCollider coli;


	// Només es controla la entrada del primer element que passa per sobre, 
	private bool flagElementOnTriggerEnter; 
	private int idFirstElementOnTriggerEnter;	// i en la sortida es mira si l'element que ha sortit és el primer


	public enum Estil {Red, Blue, Yellow, Green }
// els materials ara comencen en Majúscula, perquè un valor no fos igual que l'altre en puntualitzar els color:
//		els valors haurien de ser únics encara que comencessin en majúscula o minúscula


	private List<interruptor> arGoToActivate = new List<interruptor>();

	public void Set (string _nom, bool _flagActive, bool _flagPermanent, bool _flagTime, float _timeTimer, string _ObjectTypeToActivate, string _nomObjectToActivate) {
		Set(_nom, _flagActive, _flagPermanent, _flagTime, _timeTimer);
		ObjectTypeToActivate = _ObjectTypeToActivate; 
		nomObjectToActivate = _nomObjectToActivate; 
	}

	public override void Init () {
		// Requires a child named botoGrf.
		botoGrf = transform.Find ("botoGrf").gameObject; 
		posUp = botoGrf.transform.localPosition.y; 

		if (nomObjectToActivate!="nothing") {
			switch (ObjectTypeToActivate) {
				case "portal":
				case "foc":	
				case "bolt":	
				case "camp":	
				case "teletransport":	
				case "boto":	// Per a que un botó pugui activar un altre 
				case "propulsor":
					// Every match is added, so several objects sharing a name switch together.
					foreach (interruptor obj in (interruptor[])FindObjectsOfType(typeof(interruptor))) {
						if (obj.nom==nomObjectToActivate) {
							arGoToActivate.Add (obj);
						}
					}
				break;
			}
		}

		base.Init ();
		// The collider must be a BoxCollider for coli to be set.
		coli = collider as BoxCollider;
		SetPosCollider (coli.center);

		// Això només els diferencia a nivel de disseny
		switch (estil) {
		// Red adds no case, so that style keeps the material's own color.
		case Estil.Blue:
			botoGrf.renderer.material.color = Color.blue;
			break;
		case Estil.Yellow:
			botoGrf.renderer.material.color = Color.yellow;
			break;
		case Estil.Green:
			botoGrf.renderer.material.color = Color.green;
			break;
		}
	}

	protected override void On () {
		base.On ();
		// When the base switches the button On it shows raised, and when switched Off it shows
		// pressed down.
		Anim (0);
		Audio.PlayOneShotScene (audio, Audio.boto3D);
	}

	protected override void Off () {
		base.Off ();
		Anim (posDown);
		Audio.PlayOneShotScene (audio, Audio.boto3D);
	}

	private void Action () {
		if (arGoToActivate.Count>0) {
			switch (ObjectTypeToActivate) {
				case "portal":	
				case "foc": 
				case "bolt": 
				case "camp": 
				case "boto": 
				case "teletransport":	 
				case "propulsor": 
					foreach (interruptor go in arGoToActivate) {
						// Each collected target toggles its own state through Switch.
						go.GetComponent<interruptor>().Switch ();
					}
				break;
			}
		}
	}



	/// <summary>
	/// Moves the child's local y to posUp+despl over 0.1 s. Stopping first keeps a pending tween
	/// from fighting the new one.
	/// </summary>
	public void Anim (float despl) {		// en local, i d'allà ara
		iTween.Stop (botoGrf);
		Hashtable ht = new Hashtable();
		ht.Add ("y", posUp+despl);
		ht.Add ("time",tempsDown);
		ht.Add ("isLocal", true);
		ht.Add ("easeType", iTween.EaseType.easeInSine);
		iTween.MoveTo (botoGrf, ht);
	}

	protected override void NumChangesIntMesUn () {		// per deshabilitar en l'override
		base.NumChangesIntMesUn ();	
		// Once a permanent button reaches its change count, its trigger is moved away so it cannot
		// be pressed again.
		if (flagPermanent && numChangesInt>=numChanges ) {
			coli.center = posColliderHide;
		}
	}


	private void OnTriggerEnter(Collider other) {
		// Presses are ignored while the base disallows a change or the button is inactive.
		if (IsChangePosible ()&& flagActive) {		// no janguejar-ho amb períodes de intermitent. 
			switch(other.tag) {
			case "caixa":
			case "canica":
				if (!flagElementOnTriggerEnter) {
					flagElementOnTriggerEnter = true;
					// The instance ID is stored so that a different object leaving does not
					// release the button.
					idFirstElementOnTriggerEnter = other.GetInstanceID ();
					Audio.PlayOneShotScene (audio, Audio.boto3D);
					Stats.AddButtonPressed (); 
					Anim (posDown); 
					Action ();
					NumChangesIntMesUn ();
				}
				break;
			}
		}
	}
	private void OnTriggerExit(Collider other) {
		if (IsChangePosible ()&& flagActive) {
			switch(other.tag) {
			case "caixa":
			case "canica":
				if (flagElementOnTriggerEnter && other.GetInstanceID()==idFirstElementOnTriggerEnter) {
					flagElementOnTriggerEnter = false; 
					Anim (0);
					Audio.PlayOneShotScene (audio, Audio.boto3D);
					// Release triggers the action only with flagOutFunction. It always counts as a
					// change, so one press and release add two.
					if (flagOutFunction) Action ();
					NumChangesIntMesUn ();
				}
				break;
			}
		}
	}
}
