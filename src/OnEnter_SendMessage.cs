/*
 * When SM_Enter is called with a nav node, sends the named message to targetObject, passing the
 * node as the argument if includeNavNode is set. Nothing is sent when the target or the message is
 * empty, and a target with no handler raises no error.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEnter_SendMessage : MonoBehaviour
{
	public GameObject targetObject;
	public string message = string.Empty;
	public bool includeNavNode = true;

	public virtual void SM_Enter(NavNode n)
	{
		if(targetObject && !string.IsNullOrEmpty(message))
			if(includeNavNode)
				targetObject.SendMessage(message, n, SendMessageOptions.DontRequireReceiver);
			else
				targetObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
