/*
 * Forwards trigger enter and exit events, with the collider, to target through SendMessage, and
 * does nothing when target is unset.
 */
using UnityEngine;

[System.Serializable]
public class TriggerRelay : MonoBehaviour {
	public GameObject target;
	
	public virtual void OnTriggerEnter(Collider other) {
		if (target) target.SendMessage ("OnTriggerEnter",other,SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnTriggerExit(Collider other) {
		if (target) target.SendMessage ("OnTriggerExit", other, SendMessageOptions.DontRequireReceiver);
	}
}
