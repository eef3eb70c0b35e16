/*
 * Adds a blinking cycle to interruptor. While the switch is active and blinking is enabled,
 * BaseUpdate calls Off after timeIntermitentActive seconds in the on phase and On after
 * timeIntermitentInactive seconds in the off phase. On and Off record when the phase started. Init
 * adds timeIntermitentOffset to that start, so a positive offset delays the first change by that
 * many seconds. Subclasses call BaseUpdate from their own Update.
 */
using UnityEngine;

public class intermitent : interruptor
{
	public bool		flagIntermitent;
	public float	timeIntermitentActive = 3f;
	public float	timeIntermitentInactive = 3f;
	public float	timeIntermitentOffset;

	protected bool 	flagIntermitentActive = true;
	protected float 	time;
	public void Set(
		string _nom,
		bool	_flagActive,
		bool	_flagPermanent,
		bool	_flagTime,
		float	_timeTimer,
		bool	_flagIntermitent,
		float	_timeIntermitentActive,
		float	_timeIntermitentInactive,
		float	_timeIntermitentOffset
		)
	{
		base.Set(_nom,_flagActive,_flagPermanent,_flagTime,_timeTimer);

		timeIntermitentActive = _timeIntermitentActive;
		timeIntermitentInactive = _timeIntermitentInactive;
		timeIntermitentOffset = _timeIntermitentOffset;

		flagIntermitent = _flagIntermitent;
		// The blink phase starts as on only when blinking is enabled.
		flagIntermitentActive = flagIntermitent;
	}
	/*------------------------------------------------------------------*/
	public override void Init()
	{
		base.Init();
		time += timeIntermitentOffset;
	}
	/*------------------------------------------------------------------*/
	protected override void On()
	{
		base.On();
		flagIntermitentActive = true;
		time = Time.time;
	}
	/*------------------------------------------------------------------*/
	protected override void Off()
	{
		base.Off();
		flagIntermitentActive = false;
		time = Time.time;
	}
	/*------------------------------------------------------------------*/
	/*------------------------------------------------------------------*/
	protected void BaseUpdate()
	{
		// Calling Off from here leaves flagActive unchanged, so the cycle keeps running until
		// Switch turns the object inactive.
		if(flagActive && flagIntermitent)
		{
			if (flagIntermitentActive)
			{
				if(Time.time - time >= timeIntermitentActive)
				{
					Off();
				}
			}
			else
			{
				if(Time.time - time >= timeIntermitentInactive)
				{
					On();
				}
			}
		}
	}

}
