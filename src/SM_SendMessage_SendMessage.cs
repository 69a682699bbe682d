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
	/// <summary>
	/// Does nothing while disabled; with disableOnSend the message goes once, until re-enabled.
	/// </summary>
	public virtual void SM_SendMessage ()
	{
		var flag = !enabled;
		if (flag)
		{
			return;
		}
		var flag2 = (bool)target;
		var flag3 = message != string.Empty;
		if (flag2 && flag3)
		{
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			var flag4 = disableOnSend;
			if (flag4)
			{
				enabled = false;
			}
		}
	}

	public virtual void SpeechBubbleCue ()
	{
		var flag = (bool)target;
		if (flag)
		{
			target.SendMessage("SpeechBubbleCue", SendMessageOptions.DontRequireReceiver);
		}
	}
}
