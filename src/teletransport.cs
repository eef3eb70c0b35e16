/*
 * Teleporter switch. Init finds the teletransport whose nom equals nomDestination. When none
 * matches, or the name is its own, it falls back to itself and sets flagSame. On and Off start or
 * stop its fx particles and move the trigger child's sphere collider between its shown and hidden
 * center. Callers read the destination, its posOut exit point and flagSame through the getters.
 */
using UnityEngine;

public class teletransport : interruptor
{
	public string nomDestination = "nothing";

	private GameObject	posOut;
	private bool		flagSame;
	private	teletransport	telDestination;
	private ParticleEmitter	fx;
	private SphereCollider	coli;
	 
	/*------------------------------------------------------------------*/
	public void Set(string _nom,string _nomDestination,bool _flagActive)
	{
		nom = _nom;
		nomDestination = _nomDestination;
		flagActive = _flagActive;
	}
	/*------------------------------------------------------------------*/
	public override void Init()
	{
		posOut = transform.Find("posOut").gameObject;

		// buscar el destí entre tots els teletransport
		teletransport[] arT = GameObject.FindObjectsOfType(typeof(teletransport)) as teletransport[];
		// The first match wins when several teleporters share a name.
		foreach(teletransport h in arT)
		{
			if(h.nom == nomDestination)
			{
				telDestination = h;
				break;
			}
		}


		flagSame = false;
		// Without a match the destination is this object; for example, nomDestination left at
		// "nothing" with no teleporter of that name.
		if(telDestination == null || nomDestination == nom)
		{
			telDestination = this;
			flagSame = true;
		}

		fx = transform.Find("fx").gameObject.GetComponent<ParticleEmitter>();

		// trigger de canica
		coli = (transform.Find("teletransportTrigger").gameObject.collider) as SphereCollider;
		// Recorded before base.Init, because that call runs On or Off, which move this collider.
		SetPosCollider(coli.center);

		base.Init();
	}
	/*------------------------------------------------------------------*/
	/*------------------------------------------------------------------*/
	protected override void On()
	{
		base.On();
		fx.emit = true;
		coli.center = posCollider;
	}
	/*------------------------------------------------------------------*/
	protected override void Off()
	{
		base.Off();
		fx.emit = false;
		coli.center = posColliderHide;
	}
	/*------------------------------------------------------------------*/
	public teletransport GetDestination()
	{
		return telDestination;
	}
	/*------------------------------------------------------------------*/
	public Vector3 GetPosOut()
	{
		return posOut.transform.position;
	}
	/*------------------------------------------------------------------*/
	public bool GetFlagSame()
	{
		return flagSame;
	}
}
