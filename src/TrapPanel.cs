/*
 * Drives a panel the player opens in order to hack traps. A click, or releasing the eye-tracking
 * key while the panel has gaze focus, opens it once, and after half a second its click trigger is
 * toggled. Results arrive through the SM_ methods. Success shuts down the TrapControl and any
 * extra linked traps, plays sparks and tears down the interface. Failure raises a mission trap
 * alert for the room, tears down the interface and triggers the linked traps. Init must run first
 * so the TrapControl reference is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tobii.Gaming;

[System.Serializable]
public class TrapPanel : MonoBehaviour {
	
	public Light myLight;
	public GameObject myPanelCover;
	
	public Animator anim;
	public ContextualCursor myContextualCursor;
	
	public GameObject myInterface;
	
	public EventTrigger_OnClick myTrigger;
	
	private TrapControl myTrapControl;
	
	public GameObject sparkParticle;
	
	/// <summary>
	/// Traps handled on top of the TrapControl: shut down on success and triggered on failure.
	/// SM_TrapSpawned appends to this list.
	/// </summary>
	public List<Trap> OVERRIDE_linkTraps = new List<Trap>();
	
	/// <summary>
	/// Set on the first click so Open runs only once; nothing in this class resets it.
	/// </summary>
	public bool isBroken = false;
	
	public float shakeCurrent;
	public float shakeBreak = 1.0f;

	/// <summary>
	/// When true, hack results are only logged.
	/// </summary>
	public bool DEBUG_NeverDisarm = false;

	// EyeX
	public GazeAware gazeAware;
	private bool isBeingLookedAt;
	public bool useEyeXIcon = true;
	private GameObject eyeXicon;
	/// <summary>
	/// Seconds the gaze must stay away before the icon hides.
	/// </summary>
	public float eyeXOutDelay = 0.4f;
	public float eyeXContextHideDelay = 2.0f;
	private float outDelay;
	
	/// <summary>
	/// Gaze support is added only when eye tracking is on, the preference equals 1 and a
	/// BoxCollider exists; Update places the icon at that collider's center.
	/// </summary>
	public virtual void Start(){

		// EyeX
		if (EyeXCheck.UsingEyeTracking () && PlayerPrefs.HasKey ("PREF_EYEX_interact") && PlayerPrefs.GetInt ("PREF_EYEX_interact") == 1 && gameObject.GetComponent<BoxCollider> ()) {
			gazeAware = gameObject.GetComponent<GazeAware> ();
			if (!gazeAware) {
				gazeAware = gameObject.AddComponent<GazeAware> ();
			}
		}

	}
	
	public virtual void Clear()
	{
		// The reverse loop keeps the indices of the remaining children valid.
		for(int i = transform.childCount-1; i >= 0; i--)
		{
			Destroy(transform.GetChild(i).gameObject);
		}

		Collider c = gameObject.GetComponent<Collider>();
		if(c!=null) Destroy(c);
		if(myContextualCursor != null) Destroy(myContextualCursor);
	}
	
	public virtual void Init(TrapControl control)
	{
		myTrapControl = control;
		
		if (myLight)
		{
			// The light stays dark until Open raises it.
			myLight.intensity = 0;
		}
	}

	public virtual IEnumerator Open()
	{
		if (myLight)
		{
			myLight.intensity = .55f;
		}
		
		if (MusicPlayer.GetInstance())
		{
			MusicPlayer.GetInstance().PlaySound("event:/env/props/general/buttonbox_open", gameObject);
		}
		
		if (myPanelCover)
		{
			anim.SetBool("isOpening", true);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// Toggled only once, because OnMouseDown guards Open with isBroken.
		myTrigger.ToggleIsActive();
	}

	//instantiate the sparks prefab, then play broken animation
	private void DoSparks(){
		GameObject g = Instantiate(sparkParticle);
		g.transform.SetParent(transform);
		g.transform.position = myInterface.transform.position;
		g.transform.localEulerAngles = new Vector3(0,0,0);
		anim.Play("Broken");
	}
	
	public virtual void SM_HACK_Victory()
	{
		if (DEBUG_NeverDisarm) {
			Debug.Log ("SM_Hack_Victory triggered (grats!) - ignoring because DEBUG_NeverDisarm is true");
		} else {
			SM_Disarmed ();
		}
	}
	
	public virtual void SM_HACK_Fail()
	{
		if (DEBUG_NeverDisarm) {
			Debug.Log ("SM_Hack_Fail triggered (sorry) - ignoring because DEBUG_NeverDisarm is true");
		} else {
			SM_TrippedAlarm ();
		}
	}
	
	public virtual void SM_Disarmed()
	{
		if(myTrapControl) myTrapControl.ShutDown();
		
		foreach(Trap t in OVERRIDE_linkTraps) 
		{
			if(t) t.SM_ShutDown();
		}

		if (eyeXicon) Destroy (eyeXicon);
		
		DoSparks ();
		
		SM_TerminateInterface ();
	}
	
	public virtual void SM_TrippedAlarm()
	{
		if(myTrapControl) Game.GetMission().SM_TrapAlert(myTrapControl.myRoom);
		
		SM_TerminateInterface ();
		
		foreach(Trap t in OVERRIDE_linkTraps) 
		{
			if(t) t.TriggerTrap();
		}
	}
	
	/// <summary>
	/// Dereferences myTrapControl without a check, so Init must have run.
	/// </summary>
	public virtual void SM_AlertComponents()
	{
		Game.GetMission().SM_TrapAlert(myTrapControl.myRoom);
		
		myTrapControl.AlertComponents();
	}
	
	public virtual void SM_ExplosiveFail() {SM_TrippedAlarm();}
	
	public virtual void SM_ExplosiveWin() {SM_Disarmed();}
	
	public virtual void SM_TrapSpawned(Trap t) { OVERRIDE_linkTraps.Add(t); }
	
	/// <summary>
	/// Removes every interactive piece and then this component. Unity's Destroy is deferred to the
	/// end of the frame, so the caller's remaining steps still run.
	/// </summary>
	public virtual void SM_TerminateInterface()
	{
		if (myInterface) Destroy(myInterface);
		
		if (myLight) Destroy(myLight);
		
		if (myContextualCursor != null) Destroy(myContextualCursor);
		
		InteractiveProp p = gameObject.GetComponent<InteractiveProp>();
		if(p) Destroy(p);

		if (eyeXicon) Destroy (eyeXicon);
		
		Destroy(this);
	}

	public virtual void Update ()
	{
		if (gazeAware) {

			if (gazeAware.HasGazeFocus) {

				if (!isBeingLookedAt) {
					isBeingLookedAt = true;
				}

				if (useEyeXIcon) {
					if (!eyeXicon) {
						eyeXicon = Instantiate ((GameObject)Resources.Load ("Prefabs/UI/Cursors/EyeXIconPrefab"), transform.position, Quaternion.identity);
						eyeXicon.transform.SetParent (gameObject.transform);
						eyeXicon.transform.localScale = Vector3.one;
						eyeXicon.transform.localPosition = Vector3.zero + gameObject.GetComponent<BoxCollider> ().center;
					} else if (!eyeXicon.activeInHierarchy) {
						eyeXicon.SetActive (true);
					}
					outDelay = 0;
				}

				// Releasing the eye-tracking key acts as a click, unless the player is in an
				// event.
				if (cInput.GetKeyUp ("EyeX")) {
					if (PlayerStatus.IsInEvent ())
						return;
					OnMouseDown ();
				}
			} else { // looking away
				if (isBeingLookedAt) {
					isBeingLookedAt = false;
				}

				if (eyeXicon && eyeXicon.activeInHierarchy) {
					// Time spent looking away accumulates through deltaTime; for example, at the
					// default 0.4 the icon hides about 0.4 seconds after gaze leaves.
					if (outDelay >= eyeXOutDelay) {
						eyeXicon.SetActive (false);
						outDelay = 0;
					} else {
						outDelay += Time.deltaTime;
					}
				}
			}
		}
	}
	
	public virtual void OnMouseDown()
	{
		if (!isBroken)
		{
			isBroken = true;
			
			StartCoroutine(Open());
		}
	}
}
