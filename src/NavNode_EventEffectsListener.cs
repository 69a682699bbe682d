/*
 * Fires every stored EventEffect when SM_Enter is called for its node, only once unless
 * isRepeatable is set.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class NavNode_EventEffectsListener : MonoBehaviour
{
	public EventEffect[] effects;

	public bool isRepeatable;

	private bool triggered;

	public NavNode_EventEffectsListener()
	{
	}

	public virtual void SM_Enter(NavNode n)
	{
		if (!triggered)
		{
			ApplyEffects();
			if (!isRepeatable)
			{
				triggered = true;
			}
		}
	}

	private void ApplyEffects()
	{
		if (effects.Length > 0)
		{
			int i = 0;
			int length = effects.Length;
			while (i < length)
			{
				// Each effect is triggered with a null argument and then logged, one at a time in
				// array order.
				effects[i].TriggerEffect(null);
				effects[i].LogTrigger();
				i++;
			}
		}
	}

	public virtual void Main()
	{
	}
}
