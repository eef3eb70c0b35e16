/*
 * Drives a wind effect from a strength fraction. Porc poses the wind animation at that fraction of
 * its length. It also spawns ring objects, more often as the fraction grows; each ring fades,
 * moves forward and grows, then is destroyed. Init (run by Awake) must come first, since the other
 * methods use the wind child it finds. Emitir and Reset only act on the wind particle emitter.
 */
using UnityEngine;
using System.Collections;

public class impuls : MonoBehaviour
{

	/// <summary>
	/// Duration in seconds of each ring's fade, move and scale tweens.
	/// </summary>
	private const float temps = 1.5f;

	private GameObject wind;
	static public ArrayList	arAnells = new ArrayList();
	private GameObject anell;
	private GameObject goHelp;
	private float fHelp;

	private AnimationState state;
	private Hashtable ht;
	/// <summary>
	/// Time.fixedTime of the last ring spawn, used to space out spawns in Porc.
	/// </summary>
	private float tempsAnt = 0f;

	/*------------------------------------------------------------------*/
	/*------------------------------------------------------------------*/
	public void Awake()
	{
		Init();
	}
	/*------------------------------------------------------------------*/
	public void Init()
	{
		anell = Resources.Load("pfAnell") as GameObject;
		wind = transform.Find("wind").gameObject;
		wind.animation["animImpulsWind"].enabled = true;
		wind.animation["animImpulsWind"].weight = 1f;
	}
	/*------------------------------------------------------------------*/
	public void Reset()
	{
		wind.particleEmitter.ClearParticles();
	}
	/*------------------------------------------------------------------*/
	public void Emitir(bool flag)
	{
		wind.particleEmitter.emit = flag;
	}
	/*------------------------------------------------------------------*/
	public void Porc(float porc)
	{
		// Sampling with the state enabled and then disabling it holds the pose at porc. For
		// example, porc 0.5 on a 2 s clip samples time 1 s.
		wind.animation["animImpulsWind"].time = porc * wind.animation["animImpulsWind"].length;
		wind.animation["animImpulsWind"].enabled = true;
		wind.animation["animImpulsWind"].weight = 1f;
		wind.animation.Sample();
		wind.animation["animImpulsWind"].enabled = false;


		// The spawn interval shrinks as porc grows: 0.6 s at porc 0, 0.35 s at 0.5 and 0.1 s at 1.
		if(Time.fixedTime - tempsAnt > 0.6f - porc * 0.5f)
		{
			tempsAnt = Time.fixedTime;

			goHelp = Instantiate(anell) as GameObject;
			goHelp.transform.parent = transform;
			goHelp.transform.localPosition = Vector3.zero;
			goHelp.transform.localRotation = Quaternion.identity;
			// Rings start small: scale 0.1 at porc 0, 0.25 at porc 0.5, 0.4 at porc 1.
			goHelp.transform.localScale = Vector3.one * (0.1f + porc * 0.3f);

			ht = new Hashtable();
			// Local z the ring travels to, from 2 at porc 0 up to 6 at porc 1.
			fHelp = 2f + porc * 4f;
			ht.Add("alpha",0);
			ht.Add("namedcolorvalue","_TintColor");
			ht.Add("time", temps);
			ht.Add("easeType",iTween.EaseType.easeOutQuint);
			iTween.FadeTo(goHelp,ht);

			ht = new Hashtable();
			ht.Add("z", fHelp);
			ht.Add("time", temps);
			ht.Add("easeType",iTween.EaseType.linear);
			ht.Add("islocal",true);
			// When the move ends, KillAnell on this object receives the ring as its parameter and
			// destroys it.
			ht.Add("oncomplete","KillAnell");
			ht.Add("oncompletetarget",gameObject);
			ht.Add("oncompleteparams",goHelp);
			iTween.MoveTo(goHelp,ht);

			ht = new Hashtable();
			ht.Add("scale", Vector3.one * (1f + porc));
			ht.Add("time", temps);
			ht.Add("easeType",iTween.EaseType.easeOutQuint);
			iTween.ScaleTo(goHelp,ht);
		}
	}
	/*------------------------------------------------------------------*/
	/* Funció per matar peticions de Tween
	/*------------------------------------------------------------------*/
	public void KillAnell(GameObject go)
	{
		GameObject.Destroy(go);
	}
}
