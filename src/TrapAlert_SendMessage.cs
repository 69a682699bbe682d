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
		bool flag = true;
		// Receivers that are null are skipped, and DontRequireReceiver keeps objects without a
		// handler from raising errors.
		if (this.enabled == flag && myReceivers.Length > 0)
		{
			GameObject[] array = myReceivers;
			foreach (GameObject gameObject in array)
			{
				if (gameObject != null)
				{
					gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
