/*
 * Sends a set message to a target object when this component is destroyed, unless the game is
 * leaving a mission or quitting.
 */
using System;
using UnityEngine;

[Serializable]
public class OnDestroy_SendMessage : MonoBehaviour {
	public GameObject target;
	public string message = string.Empty;
	public string argument = string.Empty;
	public virtual void OnDestroy ()
	{
		bool kTrue = true;
		// avoid calling these while leaving mission because some functionality is bufered out .
		if (Game.IsLeavingMission == kTrue || Game.IsQuitting == kTrue)
			return;
		SendTheMessage ();
	}
	void SendTheMessage()
	{
		if (target && message != string.Empty) {

			// An empty argument sends null instead. A target without a matching method is ignored,
			// and nothing is sent without a target or message.
			if (argument == string.Empty)
				target.SendMessage (message, null, SendMessageOptions.DontRequireReceiver);
			else
				target.SendMessage (message, argument, SendMessageOptions.DontRequireReceiver);
		}
	}
	public void Main () {}
}
