/*
 * Draws a full-screen texture that fades from opaque to transparent over one second after a level
 * loads, then destroys its object after three seconds.
 */
using UnityEngine;

public class FadeTexture : MonoBehaviour {
	
	
	public Texture2D theTexture;
	
	float StartTime;

				
	void Start () {

	}
	
	void OnLevelWasLoaded(){

		StartTime = Time.time;
	}
	void Update () {
		
		if(Time.time - StartTime >= 3) {
            Destroy(this.gameObject);
		}
	}
	
	void OnGUI()
	{
		GUI.color = Color.white;
		Color c = GUI.color;
		c.a = Mathf.Lerp(1, 0, Time.time - StartTime);
		GUI.color = c;
		GUI.DrawTexture(new Rect(0,0,Shared.screenW,Shared.screenH), theTexture);
	}
}
