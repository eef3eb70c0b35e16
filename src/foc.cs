/*
 * A fire hazard on intermitent's cycle. On starts the particles and puts the sphere collider at
 * its real centre; Off stops them and moves the collider to posColliderHide. Init records the real
 * centre before base.Init.
 */
using UnityEngine;

public class foc : intermitent {

	ParticleEmitter fx;
	SphereCollider coli;
	
	// OVERRIDE
	public override void Init () {
		// CASTING ATRIBUTES
		fx = transform.Find("foc").gameObject.GetComponent<ParticleEmitter>();
		coli = collider as SphereCollider;
		
		SetPosCollider(coli.center);
		
		base.Init();
		
	}
	
	
	protected override void On () {
		
		base.On();
		
		fx.emit = true;
		coli.center = posCollider;
	}
	
	protected override void Off () {
		
		base.Off();
		
		fx.emit = false;
		coli.center = posColliderHide;
	}
	
	
	void Update () {
		BaseUpdate();
	}
	
}
