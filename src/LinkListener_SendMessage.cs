/*
 * Stores a linked object and, when SendLinkMessage is called, sends it Message with code as the
 * argument, doing nothing if no link is set.
 */
using UnityEngine;

[System.Serializable]
public class LinkListener_SendMessage : LinkListener {
	public EventOption OptionToToggle;
	public string Message;
	public string code;
	
	public LinkListener_SendMessage() : base() {
	}
	
	public override void SetLink(GameObject zelda) {
		this.link = zelda;
	}
	
	public virtual void SendLinkMessage() {
		if ((link != null)) {
			link.SendMessage(Message, code, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}
}
