/*
 * Fires the event when the player interacts with the object, unless player control is locked,
 * optionally playing an ambient sound first.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EventTrigger_OnClick : EventTrigger {
	public bool DoDelay;
	public string FMOD_triggerSound;
	
	public EventTrigger_OnClick() {
		this.FMOD_triggerSound = string.Empty;
	}

	public virtual void Awake() {
		// Ensures the object carries an InteractiveProp.
		if (GetComponent<InteractiveProp>() == null) {
			gameObject.AddComponent<InteractiveProp>();
		}
	}
	
	public virtual void OnInteractWithProp() {
		if (!PlayerControl.IsLocked()) {
			if (!DoDelay) {
				if (FMOD_triggerSound != string.Empty && MusicPlayer.GetInstance()) {
					MusicPlayer.GetInstance().PlayAmbientEffect(FMOD_triggerSound);
				}
				Trigger();
			}
			else {
				StartCoroutine(DelayedTrigger());
			}
		}
	}
	
	/// <summary>
	/// Waits one frame before playing the sound and triggering, which is the only thing DoDelay
	/// changes.
	/// </summary>
	IEnumerator DelayedTrigger()  {
		yield return null;
		if (FMOD_triggerSound != string.Empty && MusicPlayer.GetInstance()) {
			MusicPlayer.GetInstance().PlayAmbientEffect(FMOD_triggerSound);
		}
		Trigger();
	}
}
