/*
 * Base class for objects that react to a link; its hooks do nothing until a subclass overrides
 * them.
 */
using UnityEngine;

[System.Serializable]
public class LinkListener : MonoBehaviour {
	public GameObject link;
	
	public LinkListener() : base() {
	}
	
	public virtual void TriggerLink(string passCode) {
	}
	
	public virtual void SetLink(GameObject zelda) {
	}
	
	public virtual void Main() {
		return;
	}
}
