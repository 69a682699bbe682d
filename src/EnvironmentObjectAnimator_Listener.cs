/*
 * Fires a named Animator trigger: Trigger uses the stored triggerString, and SM_SetTrigger stores
 * a new name first; nothing fires if isLive is off or no Animator is assigned.
 */
using UnityEngine;
using System;

[Serializable]
public class EnvironmentObjectAnimator_Listener : MonoBehaviour
{
	public bool isLive;

	public Animator myAnimator;

	public string triggerString;

	public EnvironmentObjectAnimator_Listener()
	{
		isLive = true;
	}

	public virtual void SM_SetTrigger(string trigger)
	{
		triggerString = trigger;
		Trigger();
	}

	public virtual void Trigger()
	{
		if (isLive && myAnimator != null)
		{
			myAnimator.SetTrigger(triggerString);
		}
	}

	public virtual void Main()
	{
	}
}
