/*
 * On a trap alert, forwards the configured message name to each non-null receiver. A receiver that
 * has no matching method is ignored.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]

public class TrapAlert_SendMessage : MonoBehaviour
{
	public string message;

	public GameObject[] myReceivers;

	public virtual void SM_TrapAlert(Room room)
	{
		if (this.enabled == true && myReceivers.Length > 0)
		{
			foreach (GameObject gameObject in myReceivers)
			{
				if (gameObject != null)
				{
					gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
