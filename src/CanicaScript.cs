/*
 * Drives a player-shot ball with its shadow, dust, trail, sounds and physics. Start builds the
 * effect objects and swaps factory-made meshes under the child sphere. Dispara applies an impulse
 * and sets C_SHOT, FixedUpdate turns that into C_PROCES, and Update then tracks the ball until it
 * stays slow long enough to count as stopped, saving the spot in arPosShot. Falls, bolts, fire and
 * StepBack run PreMort, then Mort (an iTween callback), then Mort2 (Invoke), which return the ball
 * to the last arPosShot entry. Teleports run PreTeleport, then optionally Teleport1, then
 * Teleport2; collisions and triggers choose drag through EstatDrag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CanicaScript : MonoBehaviour {
	
	//dimensions generals
	private const float ombraAltura = 1f; // separacio de l'ombra respecte del terra
	private const float dragNormal = 0.1f;
	private const float angularDragNormal = 0.1f;
	private const float dragFre = 1f;
	private const float angularDragFre = 1f;
	private const float dragXarco = 5f;
	private const float angularDragXarco = 5f;
	/// <summary>
	/// Dispara applies the shot vector as an instant momentum change rather than a force spread
	/// over time.
	/// </summary>
	private const ForceMode canicaForceMode = ForceMode.Impulse;
	//escales
	private const float powerParamTeletransportacio = 3000f; //escala per la separació de les porter i el teletransport
	private const float scalNorm = 1f; // escala aparició i reaparició bola
	
	//estats
	public const uint C_PROCES = 0; // acció de Update o FixedUpdate que inclou els "PreMort" i l'"Aparicio"
	public const uint C_STOPPED = 1; // no fa cap acció de Update o FixedUpdate, checkejant el shot model i el reset de nivell
	public const uint C_TELEPORT = 2; // fa l'acció del teletransport strict
	public const uint C_MORT = 3; // fa les accions de PreMort i la Mort
	public const uint C_GUA = 4;
	public const uint C_SHOT = 5;
	/// <summary>
	/// The C_PH_ values are read by EstatPhysics and the C_D_ values by EstatDrag; they reuse the
	/// numbers of the Estat values but live in separate fields.
	/// </summary>
	public const uint C_PH_OFF = 0;
	public const uint C_PH_ON_AWAKE = 1;
	public const uint C_PH_ON_SLEEP = 2;
	public const uint C_D_NORMAL = 0;
	public const uint C_D_XARCO = 1;
	public const uint C_D_FRE = 2;
	
	//propietats varies
	private GameObject ombra; //objecte en si
	private Projector ombraProjector;
	private GameObject fum; // la partícula que fa de pols i que s'eleva quan va ràpid
	private GameObject canicaEstela; // objecte en si
	private bool flagEstela; // controla que l'alpĥa de l'estela no canvii innecesàriament
	private GameObject canicaEsfera; // la esfera hijo que tenim pa aplicarli escales
	private GameObject canicaShape;
	private GameObject canicaInside;
	private Rigidbody canicaBody;
	private SphereCollider canicaCollider;
	private float estelaAlpha = 0.5f;
	/// <summary>
	/// Fixed time of the last bounce effect; OnCollisionEnter skips new effects within 0.1 s of it.
	/// </summary>
	private float lastTimeContactPoint;
	
	//propietats de control general
	private Game game;
	private bool flagFi = false;
	private bool flagCollision = false;
	public float radi = 0.2f; //radi de la pilota
	public float radiMarge = 0.1f;
	/// <summary>
	/// Resting spots; the last entry is where a dead ball reappears. Entries made by Mort2 carry
	/// true, and StepBack never removes those or the only entry. Example: stops at A then B give
	/// [A,B]; dying in flight returns to B and adds B(true).
	/// </summary>
	private List<PosShot> arPosShot = new List<PosShot>();
	private uint estatPhysics;
	
	// propietats de control de tipus de drag en les superfícies de contacte
	private bool flagXarco;
	private int colLayer;
	private ContactPoint colPoint;
	private uint estat;
	private uint estatDrag;
	/// <summary>
	/// Seconds the ball has stayed below the stop speed; any faster frame resets it.
	/// </summary>
	private float timeStopped;
	
	// auxiliars nomes
	private Vector3 vHelp;
	private Vector3 vHelp2;
	private Vector3 scalNormal = new Vector3(scalNorm,scalNorm,scalNorm);
	private Vector3 scalLittle = Vector3.zero;
	private Quaternion qHelp;
	private float fHelp;
	private GameObject goHelp;
	private string sHelp;
	private int i;
	private Vector3 posDistanciaRecorregudaAnt;
	
	// ccollisions i físiques
	private int layerMask;
	private RaycastHit hitInfo;
	private teletransport goTeleportDesti;
	private teletransport goTeleportOrigen;
	private Vector3 velocitySaved;
	private string lastPhysicsMaterial = string.Empty;
	private propulsor propulsorScript;
	private camp campScript;
	private GameObject contactDetonator;
	private GameObject contactShock;
	private float angVelocityVsImpact;
	private bolt boltScript;
	private bounce bounceScript;
	
	
	
	//tweens
	Hashtable ht;
	
	
	
	
	
	
	
	
	
		
	void Start() {
		
		// Inverting the bit gives a mask of every layer except layer 8, so the ground raycast
		// ignores that layer.
		layerMask = 1<<8;
    layerMask = ~layerMask;
		
		canicaBody = gameObject.rigidbody;
		canicaCollider = gameObject.collider as SphereCollider;
		
		// Must follow the canicaBody assignment, since the EstatPhysics setter writes to the
		// rigidbody.
		EstatPhysics = C_PH_ON_AWAKE;
		
		// Replaces the inspector value with the collider radius, which the raycast length, dust
		// height, shadow size and teleport exit height all use.
		radi = canicaCollider.radius;
		
		// GameObject.Find returns null when no object has this name, so the scene must contain it
		// before this component starts.
		game = GameObject.Find("pfGAME").GetComponent<Game>();

		// Called before the Factory getters below that supply dust, trail, inside, shape and skin.
		Factory.Constructor();
		
		// ombra
		GameObject ombraInstance = Resources.Load("pfCanicaOmbra") as GameObject;
		// The shadow sits one unit above the ball, rotated 90 degrees on X so the projector points
		// down; its size is radi + 0.05, e.g. 0.25 for a 0.2 radius.
		if (ombraInstance!=null) {
			vHelp = transform.position;
			vHelp.y += 1;
			qHelp = Quaternion.identity;
			qHelp.eulerAngles = new Vector3(90,0,0);
			ombra = Instantiate(ombraInstance, vHelp, qHelp) as GameObject;
			ombraProjector = ombra.GetComponent<Projector>();
			ombraProjector.orthographicSize = radi + 0.05f;
		}
		
		// dust
		vHelp = transform.position;
		vHelp.y -= radi;
		fum = Instantiate(Factory.GetDust().GetGameObject(), vHelp, Quaternion.identity) as GameObject;
		if (fum.particleEmitter) {
			fum.particleEmitter.emit = true;
		}

		// trail
		canicaEstela = Instantiate(Factory.GetTrail().GetGameObject(), transform.position, Quaternion.identity) as GameObject;
		
		contactDetonator = Resources.Load("pfContactDetonator") as GameObject;
		contactShock = Resources.Load("pfContactShock") as GameObject;

		// directori per a la esfera 'computada' de la bola
		canicaEsfera = transform.Find("canicaEsfera").gameObject;
		
		
		Destroy(canicaInside);
		canicaInside = Instantiate(Factory.GetInside().GetGameObject(), transform.position, Quaternion.identity) as GameObject;
		canicaInside.transform.parent = canicaEsfera.transform;
		

		// canica
		canicaShape = canicaEsfera.transform.Find("shape").gameObject;
		
		// The existing shape child is replaced by the factory shape, parented to canicaEsfera so
		// the appear and vanish scale tweens on that sphere also scale it.
		Destroy(canicaShape);
		canicaShape = Instantiate(Factory.GetShape().GetGameObject(), transform.position, Quaternion.identity) as GameObject;
		canicaShape.transform.parent = canicaEsfera.transform;
		canicaShape.renderer.material = Factory.GetSkin().GetMaterial();
	
		// Aparicio starts the sphere at zero scale and grows it in.
		Aparicio();
		EstatDrag = C_D_NORMAL;
		arPosShot = new List<PosShot>();
		posDistanciaRecorregudaAnt = transform.position;
	}
	
	
	private void PrintShot(Vector3 vect) {
	}
	
	/// <summary>
	/// Resets drag to normal (the EstatDrag setter still keeps mud drag if flagXarco is set), marks
	/// the shot and wakes the body. The impulse acts 0.1 behind the centre on z, so it can also add
	/// spin. Shot volume is magnitude/120 clamped to 0.2..1.5, e.g. 60 gives 0.5. Clearing
	/// lastPhysicsMaterial makes the next ground raycast choose the rolling sound again.
	/// </summary>
	public void Dispara(Vector3 vect) {
		
		PrintShot(vect);
		
		EstatDrag = C_D_NORMAL;
		Estat = C_SHOT;
		EstatPhysics = C_PH_ON_AWAKE;
		vHelp2 = transform.position;
		vHelp2.z -= 0.1f;
		canicaBody.AddForceAtPosition(vect, vHelp2, canicaForceMode);
		lastPhysicsMaterial = string.Empty;
		Audio.PlayCanica( Audio.shot, Mathf.Clamp( vect.magnitude/120f, .2f, 1.5f ));
		FxSchiuu(vHelp, 0.1f + vect.magnitude*0.25f, vect);
		
		PrintShot(vect);
	}
	
	/// <summary>
	/// Holding C_SHOT until the next physics step keeps Update's stop check from seeing the body
	/// before the impulse has been applied.
	/// </summary>
	void FixedUpdate() {
		
		if (estat==C_SHOT) {
			Estat = C_PROCES;
		}
	}

	void Update() {
	
		switch (estat) {
		
		case C_SHOT:
			break;
		
		case C_PROCES:
			
			// comprovem si s'ha parat, a la que es para desactivem el physics update i l'encasillem al canviament de nivell
			fHelp = Vector3.Distance(transform.position, posDistanciaRecorregudaAnt);
			Stats.AddDistance(fHelp);
			posDistanciaRecorregudaAnt = transform.position;
			
			// The ball counts as stopped only after staying below speed 0.2 for more than 0.2 s;
			// at 60 frames per second that is about 13 slow frames in a row. The spot is then
			// saved as a normal entry, the body sleeps and the turn passes to the game.
			if (canicaBody.velocity.magnitude < 0.2f) {
				timeStopped += Time.deltaTime;
				if (timeStopped > 0.2f) {
					arPosShot.Add(new PosShot(transform.position, false));
					Estat = C_STOPPED;
					EstatPhysics = C_PH_ON_SLEEP;
					game.SetEstatTorn();
					Audio.EstatCanica = Audio.C_PAUSE;
				}
			} else {
				timeStopped = 0f;
			}

			// dona la posició a l'estela, sino no es actualiza y no tendra molta gracia
			canicaEstela.transform.position = transform.position;
			
			FumOmbra();

			// so en funcio de la velocitat // quan no ha tocat res
			// raycast pal material de sota, nomes en movimiento
			if (Physics.Raycast(transform.position, -Vector3.up, out hitInfo, radi + 0.1f, layerMask)) {
				if (hitInfo.collider.material.name!=lastPhysicsMaterial) {
					lastPhysicsMaterial = hitInfo.collider.material.name;
					switch (Fases.IdDeco) {
					case "Green":
					case "Desert":
						sHelp = lastPhysicsMaterial.ToLower();
						sHelp = sHelp.Replace("(instance)",string.Empty);
						sHelp = sHelp.Trim();
						break;
					default:
						sHelp = string.Empty;
						break;
					}
					switch (sHelp) {
					case "gespa":
					case "gespaskew":
						if (Audio.EstatCanica != Audio.C_ROLL_GRASS) {
							Audio.EstatCanica = Audio.C_ROLL_GRASS;
						}
						break;
					default:
						if (Audio.EstatCanica != Audio.C_ROLL) {
							Audio.EstatCanica = Audio.C_ROLL;
						}
						break;
					}
				}
			} else {
				// No ground below means airborne; clearing the material makes the landing frame
				// pick a rolling sound again.
				if (lastPhysicsMaterial != string.Empty) {
					lastPhysicsMaterial = string.Empty;
				}
				if (Audio.EstatCanica != Audio.C_AIR) {
					Audio.EstatCanica = Audio.C_AIR;
				}
			}
			
			// Pitch follows speed over 12, clamped to 0..1, e.g. speed 6 gives 0.5.
			Audio.CanicaPitch(Mathf.Clamp01(rigidbody.velocity.magnitude/12));
			
			// Si sale pel forat, se mor per partida
			if (transform.position.y < -4) {
				Audio.PlayCanica(Audio.fall, 0.5f);
				Stats.AddDieFall();
				PreMort(string.Empty);
			}
			break;

		case C_STOPPED:
			FumOmbra();
			break;
			
		case C_MORT:
			break;
		
		case C_GUA:
			break;
		
		}
		
		// Runs in every state, so the trail also fades while stopped or dying.
		EstelaFade();
		
	}
	
	private void PrintPosShots() {
		for (i=0; i<arPosShot.Count; i++) {
			print(arPosShot[i].ToString());
		}
	}
	
	// Actualiza la PART i l'ombra
	private void FumOmbra() {
		// Dust emission is speed*2 + 0.5, and in mud that is doubled plus 4: speed 3 gives 6.5, or
		// 17 in mud, with the maximum 1.5 times the minimum.
		vHelp = transform.position;
		fum.transform.position = vHelp;
		if (fum.particleEmitter) {
			fHelp = canicaBody.velocity.magnitude*2 ;
			fHelp += 0.5f;
			if (flagXarco) {
				fHelp *= 2;
				fHelp += 4;
			}
			fum.particleEmitter.minEmission = fHelp;
			fum.particleEmitter.maxEmission = fHelp*1.5f;
		}
		ombra.transform.position = transform.position;
		// With the 90 degree X rotation, local -z points up, so this keeps the shadow one unit
		// above the ball.
		ombra.transform.Translate(new Vector3(0,0,-1));
	}

	/// <summary>
	/// flagEstela lets a single 0.5 s tween start each time speed crosses 2, fading the trail's
	/// _TintColor alpha to 0 below it and to 0.5 above.
	/// </summary>
	private void EstelaFade() {
		if (canicaEstela.renderer) {
			if (canicaBody.velocity.magnitude < 2) {
				if (flagEstela) {
					flagEstela = false;
					ht = new Hashtable();		
					ht.Add("alpha",0);
					ht.Add("namedcolorvalue","_TintColor");
					ht.Add("time",0.5);
		      ht.Add("easeType",iTween.EaseType.linear);
					iTween.FadeTo(canicaEstela, ht);
				}
			} else {
				if (!flagEstela) {
					flagEstela = true;
					ht = new Hashtable();		
					ht.Add("alpha",0.5);
					ht.Add("namedcolorvalue","_TintColor");
					ht.Add("time",0.5);
		      ht.Add("easeType",iTween.EaseType.linear);
					iTween.FadeTo(canicaEstela, ht);
				}
			}
		}
	}

	public uint Estat {
		get { return estat; }
		set {
			if (value != estat) {
				estat = value;
			}
		}
	}
	
	/// <summary>
	/// Drops the latest resting spot unless it is a respawn entry or the only one, then runs the
	/// death sequence, which returns the ball to the new last entry. The empty death type keeps
	/// Mort from removing a second entry.
	/// </summary>
	public void StepBack() {
		if (arPosShot.Count > 1) {
			print ("FLAGDEAD?: " + arPosShot[arPosShot.Count-1].FlagDead);
			if (!arPosShot[arPosShot.Count-1].FlagDead) {
				arPosShot.RemoveAt(arPosShot.Count-1);
			}
		}
		Audio.PlayCanica(Audio.step_back);
		PreMort(string.Empty);
	}
	
	void OnGUI() {
		GUI.color = Color.black;
		if (arPosShot.Count > 0) {
			
		}
	}
	
	/// <summary>
	/// Ignored once the ball is in the goal state. The "porta" and "mon" tags both call
	/// fOpenColisio on the parent's portal.
	/// </summary>
	void OnCollisionEnter(Collision collisionInfo) {
		
		if (Estat != C_GUA) {

			flagCollision = true;
		
			switch (collisionInfo.gameObject.tag) {
			case "porta":
				collisionInfo.gameObject.transform.parent.gameObject.GetComponent<portal>().fOpenColisio();
				break;
			case "mon":
				collisionInfo.gameObject.transform.parent.gameObject.GetComponent<portal>().fOpenColisio();
				break;
			}
			
			// One effect per collision at most: the first contact whose normal is within 80
			// degrees of the velocity. Volume is impact force * 0.05, so forces above 20 play the
			// hard sound.
			if (Time.fixedTime - lastTimeContactPoint > 0.1) {
				for (i=0; i<collisionInfo.contacts.Length; i++) {
					
					angVelocityVsImpact = Vector3.Angle(rigidbody.velocity, collisionInfo.contacts[i].normal);
					
					if (angVelocityVsImpact < 80f) {
						fHelp = collisionInfo.impactForceSum.magnitude * 0.05f;
						if (fHelp > 1f) {
							Audio.PlayCanica (Audio.rebot_hard, Mathf.Clamp(fHelp, 0.2f, 1.5f));
						} else {
							Audio.PlayCanica (Audio.rebot_soft, Mathf.Clamp(fHelp, 0.2f, 1.5f));
						}
						FxSchiuu(collisionInfo.contacts[i].point, collisionInfo.impactForceSum.magnitude, collisionInfo.contacts[i].normal);
						lastTimeContactPoint = Time.fixedTime;
						break;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Dispara also calls this, so shots add to the bounce count as well as collisions.
	/// </summary>
	private void FxSchiuu(Vector3 p, float forsa, Vector3 n) {
		Stats.AddBounce();
		goHelp = Instantiate(contactShock, p, Quaternion.identity) as GameObject;
		goHelp.GetComponent<ContactShock>().Init(p, forsa, n);
	}
	
	
	/// <summary>
	/// Only the first contact is read. On layer 9, slower than 2 and on a near-flat contact (normal
	/// y above 0.99), the brake drag applies; otherwise drag returns to normal, and mud still
	/// overrides both through the setter.
	/// </summary>
	void OnCollisionStay(Collision collisionInfo) {
		
		flagCollision = true;
		colLayer = collisionInfo.collider.gameObject.layer;

		colPoint = collisionInfo.contacts[0];
		bool flagFre = false;
		
		// xarco de superfície
		if (colLayer == 9) {
			if (canicaBody.velocity.magnitude < 2f) {
				if (colPoint.normal.y > 0.99f) {
					flagFre = true;
					EstatDrag = C_D_FRE;
				}
			}
		}
		
		if (!flagFre) {
			EstatDrag = C_D_NORMAL;
		}
		
	}
	

	/// <summary>
	/// A "bounce" object pushes the ball along its leaving direction with a strength given by the
	/// bounce's GetForsa.
	/// </summary>
	void OnCollisionExit(Collision collisionInfo) {
		
		switch (collisionInfo.gameObject.tag) {
		
		case "bounce":
			bounceScript = collisionInfo.gameObject.GetComponent<bounce>();
			vHelp = canicaBody.velocity;
			canicaBody.AddForce(vHelp.normalized * bounceScript.GetForsa(vHelp));
			break;
		default:
			flagCollision = false;
			EstatDrag = C_D_NORMAL;
			break;
		}
	}
	
	/// <summary>
	/// While flagXarco is set, any value is stored as C_D_XARCO. Drag is 0.1 normal, 1 brake and 5
	/// mud, with matching angular drag.
	/// </summary>
	public uint EstatDrag{
		get { return estatDrag; }
		set {
			
			if (flagXarco) {
				estatDrag = C_D_XARCO;
				canicaBody.drag = dragXarco;
				canicaBody.angularDrag = angularDragXarco;
			} else {
				estatDrag = value;
				
				switch (estatDrag) {
				case C_D_XARCO:
					canicaBody.drag = dragXarco;
					canicaBody.angularDrag = angularDragXarco;
					break;
				case C_D_FRE:
					canicaBody.drag = dragFre;
					canicaBody.angularDrag = angularDragFre;
					break;
				default:
					canicaBody.drag = dragNormal;
					canicaBody.angularDrag = angularDragNormal;
					break;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {
		
		sHelp = string.Empty;
		
		switch (other.tag) {
		
		case "bolt":
			
			Audio.PlayCanica(Audio.bolt);
			Stats.AddDieBolt();
			// juguem amb el physics material i no posem a 0 la velocitat
			canicaBody.velocity = Vector3.zero;
			canicaBody.angularVelocity = Vector3.zero;
			
			// Read before PreMort switches the state to C_MORT; a ball killed at rest passes
			// "mort_aturat" so Mort discards the spot it was resting on.
			if (Estat == C_STOPPED) {
				sHelp = "mort_aturat";
			}
			
			PreMort(sHelp);
			
			game.fExplosio(transform.position);
			boltScript = other.GetComponent<bolt>();
			boltScript.ZapsStart(transform.position);
			break;
			
		case "foc":

			Audio.PlayCanica(Audio.foc);
			Stats.AddDieFire();
			canicaBody.velocity = Vector3.zero;
			canicaBody.angularVelocity = Vector3.zero;
			
			if (Estat == C_STOPPED) {
				sHelp = "mort_aturat";
			}
			
			PreMort(sHelp);
			game.fExplosio(transform.position);
			
			break;
			
		case "teletransportacioTrigger":
			
			PreTeleport(other.gameObject);

			break;
			
		case "bossaTrigger":
			break;
		
		// The cached propulsor script is used by OnTriggerStay to push every physics step and is
		// cleared on exit.
		case "propulsor":
			Audio.PlayCanica(Audio.propulsor, 0.5f);
			propulsorScript = other.GetComponent<propulsor>();
			break;
			
		case "camp":
			campScript = other.GetComponent("camp") as camp;
			break;
		
		case "xarcoTrigger":
			// flagXarco is set before EstatDrag so the setter picks mud drag.
			flagXarco = true;
			EstatDrag = C_D_XARCO;
			Audio.PlayCanica(Audio.fang);
			break;
		}
	}
	
	void OnTriggerStay(Collider other) {
		switch (other.tag) {
		case "bolt":
			break;
			
		case "bossaTrigger":
			// flagFi is private and never cleared in this class, so the goal reaction runs once
			// per ball instance.
			if (!flagFi) {
				Estat = C_GUA;
				EstatDrag = C_D_FRE;
				Fases.SetGua();
				flagFi = true;
				game.SetCamEstatFi(other.gameObject);
			}
			break;
			
		case "xarcoTrigger":
			flagXarco = true;
			EstatDrag = C_D_XARCO;
			break;
		
		case "propulsor":
			canicaBody.AddForce(propulsorScript.GetForsa());
			break;
		}
	}
	
	void OnTriggerExit(Collider other) {
		switch (other.tag) {
		case "bolt":
			break;
			
		case "xarcoTrigger":
			flagXarco = false;
			EstatDrag = C_D_NORMAL;
			break;
		
		case "propulsor":
			propulsorScript = null;
			break;
			
		case "camp":
			campScript = null;
			break;
		}
	}

	
	
	/// <summary>
	/// Shrinks the sphere to zero over 0.3 s; iTween then calls Mort on this object, passing a
	/// table with the death type.
	/// </summary>
	public void PreMort(string tipusMort) {
		Estat = C_MORT;

		Hashtable ht = new Hashtable();
    
    ht.Add("scale",scalLittle);
    ht.Add("time",0.3f);
    ht.Add("easeType",iTween.EaseType.easeInSine);
    ht.Add("oncomplete","Mort");
    ht.Add("oncompletetarget",gameObject);

    Hashtable ht2 = new Hashtable();
    ht2.Add("tipusMort",tipusMort);
    ht.Add("oncompleteparams", ht2);

    iTween.ScaleTo(canicaEsfera, ht);
    
    game.ShotCancel();
    // No turn until Mort2 has the marble back.
    game.SetEstatProces();
    
	}
	
	// esta anomenada pel iTween
	public void Mort(System.Object value) {
		EstatPhysics = C_PH_OFF;
	
		Hashtable ht2 = (Hashtable) value;
		switch ((string) ht2["tipusMort"]) {
		case "mort_aturat":
			// The first resting spot stays, as in StepBack: the last entry left is the return point.
			if (arPosShot.Count > 1) arPosShot.RemoveAt(arPosShot.Count-1);
			break;
		default:
			break;
		}
		transform.position = arPosShot[arPosShot.Count-1].Position;
		canicaBody.position = arPosShot[arPosShot.Count-1].Position;
		posDistanciaRecorregudaAnt = arPosShot[arPosShot.Count-1].Position;
		ombraProjector.enabled = false;
		
		Invoke("Mort2", 0.5f);
		
	}
	
	/// <summary>
	/// OFF makes the body non-kinematic first so the velocity resets apply, then sleeps it, makes
	/// it kinematic and disables collisions. ON_SLEEP and ON_AWAKE both give a dynamic,
	/// interpolated, continuous body, either asleep until pushed or awake.
	/// </summary>
	uint EstatPhysics {
		get { return estatPhysics; }
		set {
			
			estatPhysics = value;
			
			switch (estatPhysics) {
			case C_PH_OFF:
				canicaBody.isKinematic = false;
				canicaBody.detectCollisions = true;
				canicaBody.interpolation = RigidbodyInterpolation.None;
				canicaBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
				canicaBody.velocity = Vector3.zero;
				canicaBody.angularVelocity = Vector3.zero;
				canicaBody.Sleep();
				canicaBody.isKinematic = true;
				canicaBody.detectCollisions = false;
				break;
			case C_PH_ON_SLEEP:
				canicaBody.isKinematic = false;
				canicaBody.detectCollisions = true;
				canicaBody.interpolation = RigidbodyInterpolation.Interpolate;
				canicaBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				canicaBody.Sleep();
				break;
			case C_PH_ON_AWAKE:
				canicaBody.isKinematic = false;
				canicaBody.detectCollisions = true;
				canicaBody.interpolation = RigidbodyInterpolation.Interpolate;
				canicaBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				canicaBody.WakeUp();
				break;
			default:
				break;
			}
		}
	}

	
	private void Mort2() {
		EstatPhysics = C_PH_ON_SLEEP;
		transform.position = arPosShot[arPosShot.Count-1].Position;
		canicaBody.position = arPosShot[arPosShot.Count-1].Position;
		posDistanciaRecorregudaAnt = arPosShot[arPosShot.Count-1].Position;
		// The respawn entry is marked true so StepBack will not remove it.
		arPosShot.Add(new PosShot(transform.position,true));
		flagCollision = true;
		ombraProjector.enabled = true;
		Aparicio();
		Estat = C_STOPPED;
		game.SetEstatTorn();
		game.SetFletxaAntRendererEnabled(true);
	}
	
	/// <summary>
	/// Grows the sphere from zero to full scale over 1.2 s with an elastic ease.
	/// </summary>
	public void Aparicio() {
    Audio.PlayCanica(Audio.reapareixer, 0.8f);

    canicaEsfera.transform.localScale = Vector3.zero;
    
    Hashtable ht = new Hashtable();
    
    ht.Add("scale",scalNormal);
    ht.Add("time",1.2f);
    ht.Add("easetype",iTween.EaseType.easeOutElastic);

    iTween.ScaleTo(canicaEsfera, ht);
	}
	
	public void PreTeleport(GameObject goTel) {
		
		// The state check stops a second trigger from restarting a teleport already running, and
		// nothing happens if the destination is inactive.
		if (Estat != C_TELEPORT) {
		
			goTeleportOrigen = goTel.GetComponent<teletransportTrigger>().pare;
			
			goTeleportDesti = goTeleportOrigen.GetDestination();
			
			if (goTeleportDesti.flagActive) {
				
				Audio.PlayCanica(Audio.teleport);
				Stats.AddTeletransport();

		    Estat = C_TELEPORT;
		    
		    Hashtable ht = new Hashtable();
		    
		    ht.Add("scale", scalLittle);
		    ht.Add("time", 0.4f);
		    ht.Add("easeType", iTween.EaseType.easeInSine);
		    // Portals flagged the same go straight to Teleport2 after the shrink; others pass
		    // through Teleport1 first.
		    if (goTeleportOrigen.GetFlagSame()) {
		    	ht.Add("oncomplete", "Teleport2");
		    } else {
		    	ht.Add("oncomplete", "Teleport1");
		    }
		    ht.Add("oncompletetarget", gameObject);
		
		    iTween.ScaleTo(canicaEsfera, ht);
		    
		    // The velocity is reflected across the destination's forward plane and turned into
		    // world space from the origin's frame; Teleport2 uses only its magnitude.
		    velocitySaved = canicaBody.velocity;
		    velocitySaved = Vector3.Reflect(velocitySaved, goTeleportDesti.transform.forward);
		    velocitySaved = goTeleportOrigen.transform.TransformDirection(velocitySaved);

		    EstatPhysics = C_PH_OFF;
		    Audio.EstatCanica = Audio.C_PAUSE;
			}
		}
	}
	
	/// <summary>
	/// Moves the body to the destination exit raised by radi. The sphere is already at zero scale,
	/// so this 1 s tween only delays Teleport2.
	/// </summary>
	public void Teleport1() {
				
		vHelp = goTeleportDesti.GetPosOut();
		vHelp.y += radi;
    canicaBody.position = vHelp;
    posDistanciaRecorregudaAnt = vHelp;
    
    ombraProjector.enabled = false;
    
		Hashtable ht = new Hashtable();
		    
    ht.Add("scale", scalLittle);
    ht.Add("time", 1f);
    ht.Add("oncomplete", "Teleport2");
    ht.Add("oncompletetarget", gameObject);

    iTween.ScaleTo(canicaEsfera, ht);
	}

	/// <summary>
	/// Places the body at the exit again, regrows it and relaunches it along the destination's
	/// -right axis at the saved speed, resuming normal tracking as airborne.
	/// </summary>
	public void Teleport2() {
				
		vHelp = goTeleportDesti.GetPosOut();
		vHelp.y += radi;
    canicaBody.position = vHelp;
    posDistanciaRecorregudaAnt = vHelp;
    
    ombraProjector.enabled = true;
    Aparicio();
    EstatPhysics = C_PH_ON_AWAKE;
    canicaBody.velocity = goTeleportDesti.transform.right * -velocitySaved.magnitude;
    
    Estat = C_PROCES;
    Audio.EstatCanica = Audio.C_AIR;
    lastPhysicsMaterial = string.Empty;
	}

}
