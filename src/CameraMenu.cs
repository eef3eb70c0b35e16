/*
 * Moves the menu camera between fixed poses with iTween, starting from posIni at Start. Inici,
 * Play and Factory each start a 0.8 s ease-in-out move and rotation, and the last two then tell
 * MenuController to show the matching screen.
 */
using UnityEngine;
using System.Collections;

public class CameraMenu : MonoBehaviour {

	Vector3 posIni=new Vector3(6.5f,20,-40);
	Vector3 rotIni=new Vector3(304,314,38);

	Vector3 posWelcome=new Vector3(2.2f,3.2f,-6.8f);
	Vector3 rotWelcome=new Vector3(346,342,4);

	Vector3 posFases=new Vector3(30,5.5f,-6.4f);
	Vector3 rotFases=new Vector3(346,352,4);

	Vector3 posFactory=new Vector3(-33.4f,12.7f,-13.6f);
	Vector3 rotFactory=new Vector3(15.6f,-8.6f,0);


	public Transform target;
	private Vector3 targetPos;

	MenuController menuController;

	void Start () {
		menuController=GameObject.Find("MenuController").GetComponent<MenuController>();
		transform.position=posIni;
		transform.eulerAngles=rotIni;
	}

	public void Inici(){
		fMouRota(posWelcome,rotWelcome, 0.8f, string.Empty);
	}

	public void Play(){
		fMouRota(posFases,rotFases, 0.8f, "DrawFases");
	}

	public void Factory(){
		fMouRota(posFactory,rotFactory, 0.8f, "DrawFactory");
	}

	/// <summary>
	/// Position and rotation tweens share the same time and ease so they finish together; the
	/// completion callback is added only to the rotation, so it fires once, and an empty name adds
	/// no callback.
	/// </summary>
	void fMouRota(Vector3 pos, Vector3 rot, float time, string complete){
		Hashtable hPosicio=new Hashtable();
		hPosicio.Add("position",pos);
		hPosicio.Add("time",time);
		hPosicio.Add("easeType",iTween.EaseType.easeInOutSine);
		iTween.MoveTo(this.gameObject,hPosicio);

		Hashtable hRotacio=new Hashtable();
		hRotacio.Add("rotation",rot);
		hRotacio.Add("time",time);
		hRotacio.Add("easeType",iTween.EaseType.easeInOutSine);
		if(complete!=string.Empty){
			hRotacio.Add("onComplete",complete);
			hRotacio.Add("onCompleteTarget",this.gameObject);
		}
		iTween.RotateTo(this.gameObject,hRotacio);
		Audio.PlayOneShot(Audio.cameraMove);
	}

	/// <summary>
	/// Called by name from iTween when the Play move ends.
	/// </summary>
	void DrawFases(){
		menuController.SelectFases();
	}

	void DrawFactory(){
		menuController.SelectFactory();
	}
}
