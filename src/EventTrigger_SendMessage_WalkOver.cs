/*
 * A walk-over trigger that, after an optional delay, sends a named Unity message with an optional
 * string argument to one target and to a list of targets. It then runs the base trigger's
 * follow-up steps and, by default, removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EventTrigger_SendMessage_WalkOver : EventTrigger_WalkOver {
	public GameObject target;
	public List<GameObject> targets;
	public string message;
	public string argument;
	public float delay;
	public bool destroyOnSend;
	public bool SendTo_CombatManager;
	
	public EventTrigger_SendMessage_WalkOver() : base() {
		this.targets = new List<GameObject>();
		this.message = string.Empty;
		this.argument = string.Empty;
		this.destroyOnSend = true;
	}
	
	public override bool Trigger() {
		if (SendTo_CombatManager) {
			// Re-fetched on every trigger, replacing any target set in the inspector.
			target = CombatManager.GetInstance().gameObject;
		}
		// Coroutines need an active object, so an inactive one reports false and sends nothing.
		if (IsActive && gameObject.activeInHierarchy) {
			StartCoroutine(SendTheMessage());
			return true;
		}
		else {
			return false;
		}
	}
	
	IEnumerator SendTheMessage() {
		if (!(delay <= 0)) {
			yield return new WaitForSeconds(delay);
		}
		// An empty message sends nothing but still runs the follow-up steps below;
		// DontRequireReceiver avoids errors when no handler exists.
		if (target && message != string.Empty) {
			if ((argument == string.Empty)) {
				target.SendMessage(message, UnityEngine.SendMessageOptions.DontRequireReceiver);
			}
			else {
				target.SendMessage(message, argument, UnityEngine.SendMessageOptions.DontRequireReceiver);
			}
		}
		foreach (GameObject mob in targets) {
			if (mob && message != string.Empty) {
				if ((argument == string.Empty)) {
					mob.SendMessage(message, UnityEngine.SendMessageOptions.DontRequireReceiver);
				}
				else {
					mob.SendMessage(message, argument, UnityEngine.SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		OnTriggerSetActive();
		OnTriggerDestroy();
		if (destroyOnSend) {
			Destroy(this);
		}
	}
}
