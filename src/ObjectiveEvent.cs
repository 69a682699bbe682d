/*
 * Base for objective events. Trigger does nothing unless a subclass overrides it.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class ObjectiveEvent
{
	protected ObjectiveEvent()
	{
	}

	public virtual void Trigger()
	{
	}
}
