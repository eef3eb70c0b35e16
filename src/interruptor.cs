/*
 * Base on/off switch for level objects. Awake fetches the Game component from pfGAME. Init then
 * records the starting state and calls On or Off, which subclasses override to show that state.
 * Switch flips the state only when no timer is pending and the change limit allows it; it then
 * notifies Game with a toast and counts the change. With flagTimer set, leaving the starting state
 * schedules SwitchTimer after timeTimer seconds to flip it back, and Game is told while that timer
 * runs.
 */
using UnityEngine;

public class interruptor : MonoBehaviour
{
	public string	nom = "bolt";
	public bool		flagActive = true;
	public bool 	flagPermanent;

	public bool		flagTimer;
	public float 	timeTimer = 10f;
	private bool	flagTimerActive;
	/// <summary>
	/// Limit on changes made through Switch, enforced only when flagPermanent is set.
	/// </summary>
	public int		numChanges = 1;
	private bool	flagActiveOnStart;

	protected Vector3	vHelp;
	protected Vector3	posCollider;
	protected Vector3	posColliderHide;

	protected int		numChangesInt;



	/// <summary>
	/// Left null when no object named pfGAME is found at Awake.
	/// </summary>
	protected Game	game;

	public void Awake()
	{
		GameObject go = GameObject.Find("pfGAME");
		if(go)
		{
			game = go.GetComponent<Game>();
		}
		Init();
	}
	/*------------------------------------------------------------------*/
	public virtual  void Set(string _nom,bool _flagActive,bool _flagPermanent,bool _flagTimer,float _timeTimer)
	{
		nom = _nom;
		flagActive = _flagActive;
		flagPermanent = _flagPermanent;
		flagTimer = _flagTimer;
		timeTimer = _timeTimer;
	}
	/*------------------------------------------------------------------*/
	protected virtual void SetPosCollider(Vector3 v)
	{
		posCollider = v;
		posColliderHide = posCollider;
		// The hidden copy sits far below the level. Moving a collider center there takes it out of
		// play, while posCollider keeps the place to restore.
		posColliderHide.y = -10000f;
	}
	/*------------------------------------------------------------------*/
	public virtual void Init()
	{
		// Saves the starting state so On and Off can tell when a change leaves it and needs a
		// timer back.
		flagActiveOnStart = flagActive;
		if (flagActive)
		{
			On();
		}
		else
		{
			Off();
		}
	}

	/*------------------------------------------------------------------*/
	public virtual void Switch()
	{
		// Refused while a timer is pending, so a timed change can't be reversed by hand before it
		// fires.
		if(!flagTimerActive && IsChangePosible())
		{
			flagActive = !flagActive;
			
			game.OpenToast(GetType().ToString(),flagActive);
			
			if (flagActive)
			{
				On();
			}
			else
			{
				Off();
			}
			NumChangesIntMesUn();
		}
	}
	/*------------------------------------------------------------------*/
	protected bool IsChangePosible()
	{
			// Example: with flagPermanent and numChanges 1, the first Switch succeeds and sets the
			// count to 1, and later calls are refused.
			if(flagPermanent  && numChangesInt >= numChanges )
			{
				return false;
			}
			return true;
		
	}
	/*------------------------------------------------------------------*/
	/*------------------------------------------------------------------*/
	protected virtual void NumChangesIntMesUn()
	{
		numChangesInt ++;
	}
	/*------------------------------------------------------------------*/
	/*------------------------------------------------------------------*/
	protected virtual void On()
	{
		// Turning on from an off start schedules the switch back after timeTimer seconds. Init's
		// own call doesn't trigger this, because the state then equals the start.
		if (flagTimer && !flagActiveOnStart)
		{
			SetFlagTimerActive(true);
			Invoke("SwitchTimer", timeTimer); 
		}
	}
	/*------------------------------------------------------------------*/
	protected virtual void Off()
	{
		if (flagTimer && flagActiveOnStart)
		{
			SetFlagTimerActive(true);
			Invoke("SwitchTimer", timeTimer); 
		}
	}
	/*------------------------------------------------------------------*/
	/*------------------------------------------------------------------*/
	protected void SwitchTimer()
	{
		// Clears the pending flag first, so the Switch below isn't refused by its own timer.
		SetFlagTimerActive(false);
		Switch();
	}
	/*------------------------------------------------------------------*/
	protected void SetFlagTimerActive(bool _flag)
	{
		flagTimerActive = _flag;
		game.SetFlagTimer(flagTimerActive);
	}
	/*------------------------------------------------------------------*/
}
