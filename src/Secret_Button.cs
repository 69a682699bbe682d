/*
 * A secret wall button that, when clicked or gaze-activated by a player who is within Range and
 * not locked, plays a push animation and an optional FMOD sound, then retires itself and sends
 * SecretButton_Pushed to each object in Targets. Start caches the Animator, Collider and
 * ContextualCursor, and both Start and SM_SetIsActive switch the collider, light and cursor on or
 * off together, so all three must be assigned. Update only runs its gaze logic when Start added a
 * GazeAware component; it shows an icon while the button is looked at and treats releasing the
 * EyeX key as a click. Serialize and LoadFrom carry unlocked and IsActive, and LoadFrom replays
 * DoPushed when the saved unlocked flag is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using Tobii.Gaming;
using FMOD;
using FMOD.Studio;

[Serializable]
public class Secret_Button : MonoBehaviour
{
	public Secret_Button () {}
	public bool IsActive = true; //Active = true by default
	public float Range = 150;
	public GameObject[] Targets;
	public Light myLight;
	
	public int PushLimit = 1;
	int pushed;
	public bool DestroyContext_OnLimit = true;
	private ContextualCursor context;
	private Animator anim;
	private Collider coll;
	public string FMODevent_pushed = "";
	private FMOD.Studio.EventInstance FMODevent;
	private float sustainTime = 1;
	private float fadeTime = 1;
	private bool unlocked;


	public GazeAware gazeAware;
	bool isBeingLookedAt;
	public bool useEyeXIcon = true;
	private GameObject eyeXicon;
	public float eyeXOutDelay = 0.4f;
	float outDelay;

	public virtual void Start () {
		// Gaze support is added only when eye tracking is in use, the interact preference is
		// stored as 1, and the object has a BoxCollider, whose center later places the icon.
		if (EyeXCheck.UsingEyeTracking() && PlayerPrefs.HasKey("PREF_EYEX_interact") && PlayerPrefs.GetInt("PREF_EYEX_interact")==1 && gameObject.GetComponent<BoxCollider>()) {
			gazeAware = gameObject.GetComponent<GazeAware>();
			if (!gazeAware) gazeAware = gameObject.AddComponent<GazeAware>();
		}

		context = gameObject.GetComponent<ContextualCursor>();
		anim = gameObject.GetComponent<Animator>();
		coll = gameObject.GetComponent<Collider>();
		
		//Will only play this condition, if "IsActive" is unchecked.
		if (!IsActive) {
			// These references are used without null checks, so a button that starts inactive
			// needs its collider, light and cursor present.
			coll.enabled = false;
			myLight.enabled = false;
			context.enabled = false;
		}
	}
	
	public virtual void SM_SetIsActive(bool isActive)
	{
		IsActive = isActive;
		// A disabled collider also stops Unity from delivering mouse clicks to OnMouseUpAsButton.
		coll.enabled = IsActive;
		myLight.enabled = IsActive;
		context.enabled = IsActive;
	}
	
	public virtual void Update()
	{
		if (gazeAware) {
			if (gazeAware.HasGazeFocus) {
				if (!isBeingLookedAt) {
					isBeingLookedAt = true;
				}
				if (useEyeXIcon) {
					if (!eyeXicon) {
						eyeXicon = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Cursors/EyeXIconPrefab"), transform.position, Quaternion.identity);
						eyeXicon.transform.SetParent(gameObject.transform);
						eyeXicon.transform.localScale = Vector3.one;
						eyeXicon.transform.localPosition = Vector3.zero + gameObject.GetComponent<BoxCollider>().center;
					}else {
						if (!eyeXicon.activeInHierarchy) eyeXicon.SetActive(true);
					}
					// The hide timer restarts while the button is looked at, so a later loss of
					// focus waits the full eyeXOutDelay.
					outDelay = 0;
				}
				if (cInput.GetKeyUp("EyeX")) {
					if (PlayerStatus.IsInEvent()) return;
					OnMouseUpAsButton();
				}
			}else {
				// The first frame without focus only clears the flag; after that outDelay
				// accumulates until it reaches eyeXOutDelay (0.4 s by default) and the icon is
				// hidden.
				if (isBeingLookedAt) {
					isBeingLookedAt = false;
				}else {
					if (eyeXicon && eyeXicon.activeInHierarchy) {
						if (outDelay >= eyeXOutDelay) {
							eyeXicon.SetActive(false);
							outDelay = 0;
						} else outDelay += Time.deltaTime;
					}
				}
			}
		}
	}

	public virtual void OnMouseUpAsButton() {
		if (!IsActive) return;
		
		// A push needs the player within Range, controls unlocked and fewer than PushLimit earlier
		// pushes.
		if (PlayerIsWithinReach() && (!PlayerControl.IsLocked() && pushed < PushLimit)) {
			pushed += 1;
			if (anim) anim.Play("Pushed");
			if (FMODevent_pushed != string.Empty) PlaySound();
			DoPushed();
		}
	}
	
	public virtual object Serialize()
	{
		Secret_ButtonData data = new Secret_ButtonData();
		data.objectName = gameObject.name;
		data.x = gameObject.transform.position.x;
		data.y = gameObject.transform.position.y;
		data.z = gameObject.transform.position.z;
		data.unlocked = unlocked;
		data.IsActive = IsActive;
		return data;
	}
	
	public virtual void LoadFrom(Secret_ButtonData data)
	{
		IsActive = data.IsActive;
		unlocked = data.unlocked;
		
		if (unlocked) DoPushed();
	}
	
	/// <summary>
	/// Disables the collider, clears IsActive, fades the light with FX_LightFader_C, optionally
	/// removes the cursor, and notifies each non-null target; targets without a receiver are
	/// ignored.
	/// </summary>
	void DoPushed() {
		coll.enabled = false;
		IsActive = false;
		myLight.gameObject.AddComponent<FX_LightFader_C>();
		if (DestroyContext_OnLimit) Destroy(context);
		foreach (GameObject target in Targets) {
			if (target) target.SendMessage("SecretButton_Pushed", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void PlaySound() {
		FMODevent = FMODUnity.RuntimeManager.CreateInstance(FMODevent_pushed);
		if (FMODevent != null) {
			FMODevent.start();
			StartCoroutine(Fade());
		}
	}
	
	/// <summary>
	/// Holds full volume for sustainTime, then lowers it by elapsed time, so with fadeTime 1 the
	/// volume falls from 1 to about 0 over one second before the instance is stopped and released.
	/// </summary>
	IEnumerator Fade() {
		yield return new WaitForSeconds(sustainTime);
		float fade = 0;
		while (fade < fadeTime) {
			fade += Time.deltaTime;
			FMODevent.setVolume(1-fade);
			yield return null;
		}
		FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		FMODevent.release();
	}
	
	public virtual void OnDestroy () {
		// While the game is quitting the FMOD instance is left alone; otherwise any running fade
		// is halted and the sound stopped and released.
		if (Game.IsQuitting) return;
		StopAllCoroutines();
		if (FMODevent != null) {
			FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODevent.release();
		}
	}

	bool PlayerIsWithinReach() {
		// True when the player is at most Range away (150 units by default); a distance of exactly
		// 150 still counts as in reach.
		return ((Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) > Range) ? 0 : 1) != 0;
	}
}
