/*
 * On a death message, an enabled component passes its assigned shout to
 * ShoutOut.GetInstance().CreateShout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class OnDeath_Shout : MonoBehaviour
{
	public Shout shout;

	public virtual void SM_Died()
	{
		if (!enabled)
		{
			return;
		}

		if (shout != null)
		{
			ShoutOut.GetInstance().CreateShout(shout);
		}
	}

	public virtual void Main()
	{
	}
}
