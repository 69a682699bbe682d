/*
 * Registers linkedEvent with Storyteller under eventClass when SM_InitEvent runs, then passes the
 * returned object to every non-null EventEffect in myEventEffects.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class LinkedEvent : MonoBehaviour
{
	public GameObject linkedEvent;
	public string eventClass;
	public EventEffect[] myEventEffects;

	public LinkedEvent()
	{
		eventClass = "floor";
	}

	public virtual void SM_InitEvent()
	{
		// If linkedEvent is unset, this stays null, and each effect is still given that null
		// target.
		GameObject gameObject = null;
		if (linkedEvent != null)
		{
			gameObject = Storyteller.AddEvent(linkedEvent, eventClass);
		}
		if (!RuntimeServices.EqualityOperator(myEventEffects, null) && myEventEffects.Length > 0)
		{
			int i = 0;
			int length = myEventEffects.Length;
			for (;;)
			{
				if (i >= length)
				{
					break;
				}
				EventEffect eventEffect = myEventEffects[i];
				if (eventEffect != null)
				{
					eventEffect.SetTarget(gameObject);
				}
				i++;
			}
		}
	}

	public virtual void Main()
	{
	}
}
