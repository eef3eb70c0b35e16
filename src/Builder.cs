/*
 * Holds level settings edited in the Inspector, such as shot targets, name, decoration, unlock
 * count and save file name; Awake only looks up the scene object named escenari.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Builder : MonoBehaviour {
	const string rutaXml="Assets/xml/";
	
	const float cAmp=160;
	const float cAlt=20;
	
	public int shotsBest=1;
	public int shotsLoser=3;
	public int improvedTime=1;
	
	public string levelName="Level Name";
	public string author="Pau Vidal";
	public arDecorations decoration;

	GameObject escenari;

	public int canicasUnlock;

	public string fileToSave="fase";
	const string cRegexPatternInt="[^0-9]";
	GameObject goHelp;
	Vector3 vHelp;
	Vector3 eaHelp;

	void Awake(){
		escenari=GameObject.Find("escenari");
	}

}
