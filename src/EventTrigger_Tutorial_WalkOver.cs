/*
 * A walk-over trigger that locks player control and shows a tutorial object after a short delay,
 * 0.1 seconds by default. EventComplete later unlocks control and destroys both the tutorial and
 * this object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EventTrigger_Tutorial_WalkOver : EventTrigger_WalkOver {
	public GameObject tutorial;
	public float delay;
	
	public EventTrigger_Tutorial_WalkOver() : base() {
		this.delay = 0.1f;
	}
	
	public override bool Trigger() {
		if (IsActive) {
			PlayerControl.SetIsLocked(true);
			StartCoroutine(Delay());
			
			OnTriggerDestroy();
			OnTriggerSetActive();
			return true;
		}
		else {
			return false;
		}
	}
	
	private IEnumerator Delay() {
		yield return new WaitForSeconds(delay);
		tutorial.SetActive(true);
	}
	
	public override void EventComplete() {
		PlayerControl.SetIsLocked(false);
		Destroy(tutorial);
		Destroy(gameObject);
	}
}
