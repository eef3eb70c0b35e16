/*
 * Keeps every child of this object turned toward the first camera found, optionally drawing them
 * in render queue 2001.
 */
using UnityEngine;

public class BillboardChilds : MonoBehaviour {

	public bool flagRenderQueue;
	
	private Camera cameraToLookAt; 
	
	private Transform[] arChilds;
	private int i;
	private Vector3 vHelp;
	private Quaternion qHelp;

	void Awake () {
		this.cameraToLookAt = GameObject.FindObjectOfType(typeof(Camera)) as Camera;
		arChilds=new Transform[this.transform.childCount];
		i=0;
		foreach(Transform hijo in this.transform){
			arChilds[i]=hijo;
			if(flagRenderQueue)arChilds[i].renderer.material.renderQueue=2001;
			i++;
		}
	}
	
	void Update () {
		// One rotation, taken from the first child's position, is shared by all children, so they
		// stay parallel; at least one child is required.
		qHelp=Quaternion.LookRotation(this.cameraToLookAt.transform.position-arChilds[0].position);
		for(i=0; i<arChilds.Length; i++)arChilds[i].rotation=qHelp;
	}
}
