/*
 * Pickup for the second-chance item. It spins its symbol and keeps its glow facing the camera.
 * When an object named pfCanicaPlayer enters its trigger, Get sets Fases.FlagPlus, or shows a
 * not-needed message if the flag is already set. It then plays a particle effect, shrinks the
 * symbol, grows and fades the glow, and Kill destroys it when the fade ends. If FlagPlus is
 * already set at Start, its materials are drawn in grey.
 */
using UnityEngine;

public class plus : MonoBehaviour
{

	private Game game;
	private GameObject fx;
	private SphereCollider coli;
	private Transform glow, simbol;
	private Vector3 scalFi;

	private void Start ()
	{
		game = GameObject.Find("pfGAME").GetComponent<Game>();
		glow = transform.Find("glow");
		simbol = transform.Find("simbol");
		fx = Resources.Load("pfParticlesLaser") as GameObject;
		// The glow grows to twice its starting scale during the pickup animation.
		scalFi = glow.localScale * 2f;

		if(Fases.FlagPlus)
		{
			simbol.renderer.material.SetColor("_Color",new Color(0.5f,0.5f,0.5f));
			simbol.renderer.material.SetColor("_SpecColor",new Color(1f,1f,1f));
			glow.renderer.material.SetColor("_TintColor",new Color(0.6f,0.6f,0.6f,0.25f));
		}
	}
	/*------------------------------------------------------------------*/
	private bool flagActive = true;
	public bool Active
	{
		set
		{
			flagActive = value;
		}
		get
		{
			return flagActive;
		}
	}
	/*------------------------------------------------------------------*/
	private void Update ()
	{
		// Aligning the glow with the camera's forward direction keeps it facing the view.
		glow.transform.rotation  = Quaternion.LookRotation(Camera.main.transform.forward);
		// Turns at 45 degrees per second around the up axis.
		simbol.Rotate(Vector3.up * Time.deltaTime * 45f);
	}
	/*------------------------------------------------------------------*/
	private void OnTriggerEnter(Collider _other)
	{
		print("OTHER: " + _other.name);
		if(_other.name == "pfCanicaPlayer")
		{
			Get();
		}
	}
	/*------------------------------------------------------------------*/
	
	public void Get()
	{
		// flagActive and the disabled collider keep the pickup from running twice before the
		// object is destroyed.
		if (flagActive)
		{	
			Instantiate(fx,transform.position,Quaternion.identity);
			flagActive = false;
			collider.enabled = false;
			if(Fases.FlagPlus)
			{
				game.SetMissatge(null,"You don't need to get\nthe SECOND CHANCE ITEM\nanymore.You've already\ngot it, and you have it\nFOREVER in every GAME\nin this LEVEL");
			}
			else
			{
				Fases.FlagPlus = true;
				game.SetMissatgeTxt("botoPlusNormal","You Get the SECOND CHANCE!\nFrom now on, you can\nREPEAT ONE BAD SHOT\nevery GAME in this LEVEL.\nJust TAP the Button Above");
			}
	
			iTween.ScaleTo(glow.gameObject,iTween.Hash("scale", scalFi,
															"time", 0.7f,
															"easetype", iTween.EaseType.easeOutQuart));
			iTween.ScaleTo(simbol.gameObject,iTween.Hash("scale", Vector3.zero,
															"time", 0.7f,
															"easetype", iTween.EaseType.easeInSine));
	
			// When the glow fade completes, Kill is called on this object and destroys the pickup.
			iTween.FadeTo(glow.gameObject,iTween.Hash("alpha", 0,
														"time", 0.7f,
														"namedcolorvalue", iTween.NamedValueColor._TintColor,
														"easetype", iTween.EaseType.easeInQuart,
														"oncomplete", "Kill",
														"oncompletetarget", this.gameObject));
		}
	}
	/*------------------------------------------------------------------*/
	public void Kill()
	{
		print("KILL PLUS");
		flagActive = false;
		Destroy(this.gameObject);
	}
}
