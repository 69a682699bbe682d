/*
 * EnvironmentObjectAnimator.Init adds this to a nav node and sets myObject; SM_Enter and SM_Exit
 * wait one frame, then call that object's TriggerEnter or TriggerExit, and do nothing without
 * myObject.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class EnvironmentObjectAnimator_Trigger : MonoBehaviour
{
	public EnvironmentObjectAnimator myObject;

	public float delay;

	public EnvironmentObjectAnimator_Trigger()
	{
		delay = 0.05f;
	}

	public virtual void Init(EnvironmentObjectAnimator @object)
	{
		myObject = @object;
	}

	public virtual IEnumerator SM_Enter(NavNode n)
	{
		if (myObject != null)
		{
			yield return null;
			myObject.TriggerEnter();
		}
	}

	public virtual IEnumerator SM_Exit()
	{
		if (myObject != null)
		{
			yield return null;
			myObject.TriggerExit();
		}
	}

	public virtual void Main()
	{
	}
}
