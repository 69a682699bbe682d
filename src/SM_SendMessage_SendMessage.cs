/*
 * Relays a configured message to a target GameObject through SendMessage, and forwards speech
 * bubble cues to the same target.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SM_SendMessage_SendMessage : MonoBehaviour
{
	public SM_SendMessage_SendMessage ()
	{
	}

	public GameObject target;
	public string message = string.Empty;
	public bool disableOnSend;
	public virtual void SM_SendMessage ()
	{
		if (!enabled)
		{
			return;
		}
		// With no target or an empty message, nothing is sent and disableOnSend is not applied.
		if ((bool)target && message != string.Empty)
		{
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			if (disableOnSend)
			{
				enabled = false;
			}
		}
	}

	public virtual void SpeechBubbleCue ()
	{
		if ((bool)target)
		{
			target.SendMessage("SpeechBubbleCue", SendMessageOptions.DontRequireReceiver);
		}
	}
}
