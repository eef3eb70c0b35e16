/*
 * Gate driven by the intermitent switch logic. On raises the child porta by 3 units over
 * timeAnimationOpen seconds, and Off lowers it back to its starting height over
 * timeAnimationClose. Init records porta's starting y before base.Init, because that call already
 * runs On or Off and Anim needs the height. Update runs the blink cycle, and fOpenColisio opens
 * the gate when flagOpenOnCollision is set.
 */
using UnityEngine;
using System.Collections;

public class portal : intermitent
{
	public bool		flagOpenOnCollision;

	public float	timeAnimationOpen = 3f;
	public float	timeAnimationClose = 3f;


	private GameObject	porta;
	private float		posIniY;
	private const float	desplOpen = 3f;

	public void Set(
		string _nom,
		bool	_flagActive,
		bool	_flagPermanent,
		bool	_flagTime,
		float	_timeTimer,
		bool	_flagIntermitent,
		float	_timeIntermitentActive,
		float	_timeIntermitentInactive,
		float	_timeIntermitentOffset,
		bool	_flagOpenOnCollision,
		float	_timeAnimationOpen,
		float	_timeAnimationClose)
	{

		
		// With nine arguments this resolves to intermitent.Set, which fills in the switch and
		// blink settings.
		Set(_nom,_flagActive,_flagPermanent,_flagTime,_timeTimer,_flagIntermitent,_timeIntermitentActive,_timeIntermitentInactive,_timeIntermitentOffset);
		flagOpenOnCollision = _flagOpenOnCollision;
		timeAnimationOpen = _timeAnimationOpen;
		timeAnimationClose = _timeAnimationClose;
	}
	/*------------------------------------------------------------------*/
	public override void Init()
	{
		porta = transform.Find("porta").gameObject;
		posIniY = porta.transform.position.y;
		
		base.Init();
	}
	/*------------------------------------------------------------------*/
	/*------------------------------------------------------------------*/
	protected override void On()
	{
		base.On();
		Anim(desplOpen,timeAnimationOpen);
	}
	/*------------------------------------------------------------------*/
	protected override void Off()
	{
		base.Off();
		Anim(0f,timeAnimationClose);
	}
	/*------------------------------------------------------------------*/
	public override void Switch()
	{
		base.Switch();
	}
	/*------------------------------------------------------------------*/
	/*------------------------------------------------------------------*/
	private void Update()
	{
		base.BaseUpdate();
	}
	/*------------------------------------------------------------------*/
	public void Anim(float despl,float _time)
	{
		// Stopping the door's running tween first lets a new open or close start from wherever the
		// door currently is.
		iTween.Stop(porta);
		Hashtable h = new Hashtable();
		// The target is an absolute y: the starting height plus 3 when opening, or plus 0 when
		// closing.
		h.Add("y", posIniY + despl);
		h.Add("time", _time);
		h.Add("easeType",iTween.EaseType.easeInOutSine);
		iTween.MoveTo(porta,h);
	}
	/*------------------------------------------------------------------*/
	public void fOpenColisio()
	{
		if(flagOpenOnCollision)
		{
			// Calls On directly rather than Switch, so flagActive, the toast and the change count
			// are left unchanged.
			On();
		}
	}
	/*------------------------------------------------------------------*/

}
