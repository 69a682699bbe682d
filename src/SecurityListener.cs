/*
 * Reacts to a security message that matches SecurityKey. It sends a message to the listed objects,
 * replaces the event text, enables or disables event options, and destroys or deactivates objects.
 * With TriggerOnce set, it acts only on the first match.
 */
using UnityEngine;

[System.Serializable]
public class SecurityListener : MonoBehaviour {

	public string SecurityKey = string.Empty;
	public bool TriggerOnce = true;
	bool triggered = false;
	
	public EventClass SetEventText;
	public string SetEventTextTo = string.Empty;		
	public EventOption[] EnableOptions;
	public EventOption[] DisableOptions;
	
	public string SendThisMessage = string.Empty;
	public GameObject[] SendMessagesTo;

	public GameObject[] DestroyObjects;
	public GameObject[] DisableObjects;
	
	
	public virtual void SM_SecurityMessage (string s) {
		if (s != SecurityKey) return;
		if (TriggerOnce == true)
			if(triggered) return;
	
		// triggered is set even when TriggerOnce is false, so turning TriggerOnce on later blocks
		// further runs.
		triggered = true;
		
		if (SendThisMessage != string.Empty)
			foreach (GameObject ui in SendMessagesTo) if (ui) ui.SendMessage (SendThisMessage,SendMessageOptions.DontRequireReceiver);
	
		// The text is replaced only when replacement text is given and the current main text is
		// not empty.
		if (SetEventText != null)
			if (SetEventTextTo != string.Empty)
				if (string.IsNullOrEmpty( SetEventText.mainText ) == false)
					SetEventText.mainText = SetEventTextTo;
		
		foreach (EventOption uaa in EnableOptions) if (uaa) uaa.isActive = true;
		foreach (EventOption uab in DisableOptions) if (uab) uab.isActive = false;
		
		foreach (GameObject uac in DestroyObjects) if (uac) Destroy (uac);
		foreach (GameObject uad in DisableObjects) if (uad) uad.SetActive(false);
	}
}
