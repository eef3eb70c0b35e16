/*
 * Standalone gate with its own open and close timing. fOpen raises the child porta 3 units above
 * its starting y. fClose, unless flagPermanent is set, starts a countdown of timeOpened seconds,
 * after which Update lowers the gate once. flagObert marks the gate as held open, and
 * flagAnimTancat marks the close tween as already started. Init, called from Awake, must run first
 * to find porta.
 */
using UnityEngine;
using System.Collections;

public class portal_old : MonoBehaviour
{
	public string	nom = "portal";
	public float 	timeAnimationOpen = 3f;
	public float 	timeAnimationClose = 3f;
	public float	timeOpened = 4f;
	public bool		flagPermanent;
	public bool		flagOpenOnCollision;
	public bool		flagActive = true;


	private GameObject	porta;
	private float		posIniY;
	private float		tempsObertHelper;
	private bool		flagObert;
	private bool		flagAnimTancat;

	
	// Use this for initialization
	public void Awake ()
	{
		Init();
	}
	/*------------------------------------------------------------------*/
	public void Set(
		string _nom,
		float _timeAnimationOpen,
		float _timeAnimationClose,
		float _timeOpened,
		bool _flagPermanent,
		bool _flagOpenOnCollision,
		bool _flagActive)
	{

		nom = _nom;
		timeAnimationOpen = _timeAnimationOpen;
		timeAnimationClose = _timeAnimationClose;
		timeOpened = _timeOpened;
		flagPermanent = _flagPermanent;
		flagOpenOnCollision = _flagOpenOnCollision;
		flagActive = _flagActive;

	}

	/*------------------------------------------------------------------*/
	public void Init ()
	{
		porta = transform.Find("porta").gameObject;
		posIniY = porta.transform.position.y;

	}

	public void fOpen()
	{
		// Clearing flagAnimTancat lets a later fClose schedule a new close tween.
		flagAnimTancat = false;
		flagObert = true;

		iTween.Stop(this.gameObject);
		Hashtable h = new Hashtable();
		h.Add("y", posIniY + 3f);
		h.Add("time", timeAnimationOpen);
		h.Add("easeType",iTween.EaseType.easeInOutSine);
		iTween.MoveTo(porta,h);
	}
	/*------------------------------------------------------------------*/
	public void fOpenColisio()
	{
		if(flagOpenOnCollision)
		{
			fOpen();
		}
	}
	/*------------------------------------------------------------------*/
	public void fClose()
	{
		if(!flagPermanent)
		{
			flagObert = false;
			// The countdown runs in Update only while the gate isn't held open and the close
			// hasn't started yet.
			tempsObertHelper = timeOpened;
		}
	}
	/*------------------------------------------------------------------*/
	private void Update()
	{
		// At the start both flags are false and the countdown is 0, so the first frame sends the
		// door to its starting y.
		if(!flagAnimTancat && !flagObert)
		{
			tempsObertHelper -= Time.deltaTime;
			if(tempsObertHelper <= 0)
			{
				fCloseAnim();
			}
		}
	}

	/*------------------------------------------------------------------*/
	private void fCloseAnim()
	{
		Hashtable h = new Hashtable();
		h.Add("y", posIniY);
		h.Add("time", timeAnimationClose);
		h.Add("easeType",iTween.EaseType.easeInOutSine);
		iTween.MoveTo(porta,h);
		// Set so the close tween starts only once per countdown.
		flagAnimTancat = true;
	}
}
