/*
 * Lightning emitter that, once linked by name to another bolt, draws a beam to it with two boltFx2
 * effects and stretches a trigger box along that beam. It switches through the On and Off
 * overrides of its intermitent base. Init must run before On, Off or LateUpdate, because it
 * creates the effects, collider and body. Any bolt can also swing back and forth along move, and
 * the partner's flagMove is read so bounds are refreshed when either end moves. ZapsStart sends
 * the second beam to a given point for half a second.
 */
using UnityEngine;

public class bolt : intermitent {	

	/// <summary>
	/// "nothing" means no partner. Only a bolt whose partner is found becomes an emitter, so in a
	/// pair just one side needs nomDestination.
	/// </summary>
	public string nomDestination = "nothing";
	public Vector3 move = Vector3.zero;
	public float timeMove = 1;

	/// <summary>
	/// Height added to both transforms to get the beam's endpoints.
	/// </summary>
	private const float yOffset = 1; 

	private bool flagEmitter;

	private bool flagMove;
	private Vector3 posMoveIni;
	private float timeInit;


	private boltFx2 fxMain;
	private boltFx2 fxSecond;

	private BoxCollider coli;
	private Rigidbody body; 

	private bool flagZaps; 
	private Vector3 posZaps; 

	private bolt bDestination;	
	private float dist; 

	private int i;
	private float porc, porcPos;
	private Vector3 posIni, posFi, position, offset;

	public override void Init () {		
		// Busquem l'objecte destí dels raigs: 
		if (nomDestination!="nothing") {
			// The first bolt whose nom matches is used. If none matches, bDestination stays null
			// and this bolt neither draws nor triggers.
			foreach (bolt obj in (bolt[])FindObjectsOfType(typeof(bolt))) {
				if (obj.nom==nomDestination) {
					bDestination = obj;
					break;
				}
			}
		}
		if (bDestination!=null) {
			flagEmitter = true;

			GameObject pfBolt = (GameObject)Resources.Load("pfBoltFx2");
			GameObject ins = (GameObject)Instantiate(pfBolt, Vector3.zero, Quaternion.identity);
			fxMain = ins.GetComponent<boltFx2>();

			ins = (GameObject)Instantiate(ins, Vector3.zero, Quaternion.identity);
			fxSecond = ins.GetComponent <boltFx2> ();

			coli = gameObject.AddComponent("BoxCollider") as BoxCollider;
			coli.isTrigger = true;
			// The new collider is placed at its own center; SetCollider later stretches it along
			// the beam.
			SetPosCollider(coli.center);

			// Kinematic body whose collision detection stays off until SetCollider enables it, so
			// the trigger reports only while the beam is laid out.
			body = gameObject.AddComponent("Rigidbody") as Rigidbody;
			body.isKinematic = true;
			body.detectCollisions = false;
		}


		// Movement needs both a non-zero move and a positive period; otherwise the bolt stays
		// where it was.
		if (!move.Equals(Vector3.zero) && timeMove>0) {
			flagMove = true; 
			posMoveIni = transform.position; 
		}
		timeInit = 0; 
		base.Init ();
	}


	// Principal -----------------------------------------------------
	protected override void On () {
		// Non-emitters ignore On and Off, so the receiving side of a pair stays inert.
		if (flagEmitter) {
			base.On ();
			SetCollider ();
			BoltsOn (); 
		}
	}
	protected override void Off () {
		if (flagEmitter) {
			base.Off ();	

			fxMain.Off (); 
			fxSecond.Off ();

			// The beam is hidden by moving the collider's center to posColliderHide, not by
			// disabling the collider.
			coli.center = posColliderHide;
		}
	}

	void Update () {
		if (flagMove) {
			timeInit += Time.deltaTime; 
			// Offset equals move/2·(1−cos(2πt/T)). With move (0,0,4) and T 2: at t 0 it is 0, at t
			// 0.5 it is (0,0,2), at t 1 it is (0,0,4), and at t 2 it is back to 0.
			transform.position = posMoveIni + ((move * 0.5f) + move*0.5f*Mathf.Cos(Mathf.PI + timeInit*(2*Mathf.PI/timeMove)));
		}
	}
	/// <summary>
	/// Runs after both bolts' Update moves, so the beam uses this frame's positions. It redraws
	/// only while active and in the on phase.
	/// </summary>
	void LateUpdate () {
		if (flagEmitter) {
			BaseUpdate ();
			if (flagActive && flagIntermitentActive) {
				BoltsOn ();
				SetCollider ();
			}
		}
	}
	// Fi Principal -----------------------------------------------------



	Vector3 posOffset (Transform t) {
		// Beam endpoint: the given transform's position raised by yOffset.
		vHelp = t.position; 
		vHelp.y += yOffset;
		return vHelp; 
	}

	private void SetCollider () {
		// Distance is measured at this bolt's height, so a height difference does not lengthen the
		// box. With the partner 3 units away, size is (0.2,4,3) and center is (0,2,1.5), spanning
		// exactly to the partner.
		vHelp = bDestination.transform.position;
		vHelp.y = transform.position.y; 
		dist = Vector3.Distance(transform.position, vHelp); 
		coli.size = new Vector3(0.2f, 4f, dist);
		coli.center = new Vector3(0f, 2f, dist*0.5f); 
		// After LookAt, pitch is zeroed so the object stays upright while its local z points
		// toward the partner, which keeps the box aligned with the beam.
		transform.LookAt (bDestination.transform.position);
		vHelp = transform.eulerAngles;
		vHelp.x = 0; 
		transform.eulerAngles = vHelp;
		if (body!=null) body.detectCollisions = true;
	}
	protected override void SetPosCollider(Vector3 v) {
		base.SetPosCollider (v);
		// Any repositioning through the base turns collision detection off until SetCollider turns
		// it back on.
		if (body!=null) body.detectCollisions = false;
	}

	public void ZapsStart (Vector3 pos) {
		flagZaps = true; 
		posZaps = pos;

		// A zap lasts 0.5 s. Calling again during one changes its point and restarts its half
		// second.
		CancelInvoke ("ZapsEnd");
		Invoke ("ZapsEnd", 0.5f);
	}
	private void ZapsEnd () {
		flagZaps = false; 
		fxSecond.Off (); 
	}

	// Si hi ha hagut estira i afluixa de les forses magnètiques
	private void BoltsOn () {
		// During a zap, the main beam ends at the zap point and the second beam runs from the
		// partner to it. Otherwise only the main beam is drawn, from this bolt to the raised
		// partner.
		if (flagZaps) {
			posFi = posZaps;
			fxSecond.On (posOffset(bDestination.transform), posZaps, flagMove || bDestination.flagMove);
		} else {
			posFi = bDestination.transform.position;
			posFi.y += yOffset;
		}
		fxMain.On (posOffset(transform), posFi, flagMove || bDestination.flagMove);

	}
}
