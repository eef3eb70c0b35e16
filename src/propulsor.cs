/*
 * Blinking thrust pad. On turns on its fx particles and puts the box collider back at its original
 * center. Off stops the particles and moves the collider far below. GetForsa returns a push along
 * the object's forward axis, scaled by forsa.
 */
using UnityEngine;

public class propulsor : intermitent
{
	private ParticleEmitter	fx;
	private BoxCollider		coli;

	public float forsa = 140f;

	/*------------------------------------------------------------------*/
	public override void Init()
	{

		fx = transform.Find("fx").gameObject.GetComponent<ParticleEmitter>();
		coli = collider as BoxCollider;

		// Saved before base.Init, which calls On or Off and needs both positions.
		SetPosCollider(coli.center);

		base.Init();
	}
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
	private void Update()
	{
		base.BaseUpdate();
	}
	/*------------------------------------------------------------------*/
	public Vector3 GetForsa()
	{
		return transform.forward * forsa;
	}
	/*------------------------------------------------------------------*/

}
