/*
 * Shows a full-screen splash texture with a loading label that gains a dot every 0.25 s. After
 * 0.25 s it requests the menu scene and starts fading the splash alpha from 1 to 0 over one
 * second.
 */
using UnityEngine;
using System.Collections;

public class inici : MonoBehaviour {

	public Texture2D txInici;
	public GUISkin skin;
	private const float cTimePunt = 0.25f;
	private float alfa;
	private string txtLoading = "loading";
	private float timePunt = cTimePunt;

	void Start () {
		alfa = 1f;
		// loadMenu runs once, cTimePunt seconds after Start.
		Invoke("loadMenu", cTimePunt);
	}
	
	private void TweeenCall(float value, float time)
	{
		Hashtable h = new Hashtable();
		h.Add("from",alfa);
		h.Add("to",value);
		h.Add("time",time);
		h.Add("easeType",iTween.EaseType.linear);
		// Each tween step calls TweeenUpdate, which stores the value that OnGUI applies as the GUI
		// alpha.
		h.Add("onupdate","TweeenUpdate");
		iTween.ValueTo(this.gameObject,h);
	}
	/*------------------------------------------------------------------*/
	private void TweeenUpdate(float value)
	{
		alfa = value;
	}
	/*------------------------------------------------------------------*/
	private void loadMenu()
	{
		Application.LoadLevel("menu");
		TweeenCall(0f,1f);
	}
	/*------------------------------------------------------------------*/
	void OnGUI()
	{
		GUI.skin = skin;
		GUI.color = new Color(1f,1f,1f,alfa);
		GUI.DrawTexture(new Rect(0f,0f,Screen.width,Screen.height),txInici);
		GUI.Label(new Rect(10f,10f,Screen.width - 20,100f),txtLoading,"statsTxt");
	}
	/*------------------------------------------------------------------*/
	/*------------------------------------------------------------------*/
	void Update()
	{
		// The next deadline is set from the current time, so at most one dot is added per frame.
		if(Time.time >= timePunt)
		{
			timePunt = Time.time + cTimePunt;
			txtLoading += ".";
		}
	}
}
