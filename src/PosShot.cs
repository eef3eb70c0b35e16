/*
 * Records a shot position with a dead flag, both reachable through properties, and formats them as
 * text for printing.
 */
using UnityEngine;

public class PosShot {

	private static int	idStatic = 0;
	public	int			id;
	private bool		flagDead;
	private Vector3		position;

	public PosShot (Vector3 _p, bool _flag) {
		flagDead = _flag;
		Position = _p;
	}
	
	//Getters i Setters ------------------------------------------
	
	public Vector3 Position {
		get {return position;}
		set {position = value;}
	}
	
	public bool FlagDead {
		get {return flagDead;}
		set {flagDead = value;}
	}
	
	//metodes extra
	
	public string ToString () {
		return " POS: " + Position.ToString() + " fDead: " + FlagDead;
	}
}
