/*
 * A wall panel that a nearby, unlocked player must click or gaze-activate TapsNeeded times; each
 * tap before the last jiggles it with a sound, and the last one opens it. Opening disables its
 * collider, optionally sends SecretButton_Pushed to components on its own object, and sends
 * SM_SetIsActive(true) to every target, which is how linked buttons become usable. Secret_Door
 * calls ClosePanel when it unlocks, setting doorTriggered. Serialize and LoadFrom keep opened and
 * doorTriggered, and OnEnable chooses the idle animation from them.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using Tobii.Gaming;

[Serializable]
public class Secret_Panel : MonoBehaviour
{
	public Secret_Panel () {}
	//TapsNeeded: Times this panel must be interacted with before the panel "hatch" slides open.
	public int TapsNeeded = 4;
	public float Range = 150;
	int taps;
	bool opened;
	bool doorTriggered;
	Animator anim;
	public Collider coll;
	public GameObject[] Targets;
	public bool openSecretDoorOnUnlock;
	public string FMOD_tapSound = "event:/env/props/general/secretpanel_tap";
	public string FMOD_openSound = "event:/env/props/general/secretpanel_reveal";

	public GazeAware gazeAware;
	bool isBeingLookedAt;
	MusicPlayer mp;
	
	public virtual void Start () {
		if (EyeXCheck.UsingEyeTracking() && PlayerPrefs.HasKey("PREF_EYEX_interact") && PlayerPrefs.GetInt("PREF_EYEX_interact")==1 && gameObject.GetComponent<BoxCollider>()) {
			gazeAware = gameObject.GetComponent<GazeAware>();
			if (!gazeAware) gazeAware = gameObject.AddComponent<GazeAware>();
		}
		anim = gameObject.GetComponent<Animator>();
		// The collider is switched on at start unless the panel is already open.
		if (!opened) coll.enabled = true;
	}

	public virtual void Update() {
		if (gazeAware) {
			if (gazeAware.HasGazeFocus) {
				if (!isBeingLookedAt) {
					isBeingLookedAt = true;
				}
				if (cInput.GetKeyUp("EyeX")) {
					if (PlayerStatus.IsInEvent()) return;
					OnMouseUpAsButton();
				}
			}else {
				if (isBeingLookedAt) {
					isBeingLookedAt = false;
				}
			}
		}
	}
	
	public virtual object Serialize()
	{
		Secret_PanelData data = new Secret_PanelData();
		data.objectName = gameObject.name;
		data.x = gameObject.transform.position.x;
		data.y = gameObject.transform.position.y;
		data.z = gameObject.transform.position.z;
		data.doorTriggered = doorTriggered;
		data.opened = opened;
		return data;
	}
	
	public virtual void LoadFrom(Secret_PanelData data)
	{
		doorTriggered = data.doorTriggered;
		opened = data.opened;
		if (opened) {
			foreach (GameObject target in Targets) {
				if (target) target.SendMessage("SM_SetIsActive", true, SendMessageOptions.DontRequireReceiver);
			}
		}
		// Reapplies the idle animation that matches the loaded state.
		OnEnable();
	}
	
	public virtual void ClosePanel() {
		doorTriggered = true;
		if (anim) anim.Play("Close");
	}
	
	public virtual void OnEnable() {
		// doorTriggered takes priority, so a panel whose door has opened shows IdleClosed even if
		// it was opened.
		if (doorTriggered) anim.Play("IdleClosed");
		else if (opened) anim.Play("IdleOpen");
	}
	
	public virtual void OnMouseUpAsButton() {
		if (opened) return;
		
		if (PlayerIsWithinReach() && (!PlayerControl.IsLocked() && taps < TapsNeeded)) {
			taps += 1;
			// With TapsNeeded 4, taps one to three jiggle and the fourth opens; the jiggle branch
			// also needs an Animator.
			if (taps < TapsNeeded && anim) {
				if (mp == null) mp = MusicPlayer.GetInstance();
				if (mp) mp.PlaySound(FMOD_tapSound, gameObject);
				anim.Play("Jiggle");
			}
			else if (taps >= TapsNeeded) {
				opened = true;
				coll.enabled = false;
				if (anim) {
					if (mp == null) mp = MusicPlayer.GetInstance();
					if (mp) mp.PlaySound(FMOD_openSound, gameObject);
					anim.SetBool("isUnlocked", true);
					anim.Play("Open");
				}
				// The message goes to this object's own components, not to the targets, and passes
				// true as its argument.
				if (openSecretDoorOnUnlock) gameObject.SendMessage("SecretButton_Pushed", true, SendMessageOptions.DontRequireReceiver);

				foreach (GameObject target in Targets) {
					if (target) target.SendMessage("SM_SetIsActive", true, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	bool PlayerIsWithinReach() {
		return ((Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) > Range) ? 0 : 1) != 0;
	}
}
