using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class NavNode_EventEffect : MonoBehaviour
{
	public GameObject mapMarker;

	public bool isRepeatable;

	private NavNode node;

	private EventEffect[] effects;

	public NavNode_EventEffect()
	{
	}

	/// <summary>
	/// The node lookup is put off by one frame, like the other node components. The effects are
	/// read from this object's EventEffect components at that point.
	/// </summary>
	public virtual IEnumerator Start()
	{
		yield return null;
		 node = Game.GetMap().FindNearestNodeTo(transform.position);
		 NavNode_EventEffectsListener trigger = node.gameObject.AddComponent<NavNode_EventEffectsListener>();
		trigger.isRepeatable = isRepeatable;
		effects = gameObject.GetComponents<EventEffect>();
		trigger.effects = effects;
		CleanUp();
		yield break;
	}

	/// <summary>
	/// Only the editor marker is removed. This component stays on its object, which keeps the
	/// effect components alive for the listener.
	/// </summary>
	private void CleanUp()
	{
		if ((bool)mapMarker)
		{
			UnityEngine.Object.Destroy(mapMarker);
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class NavNode_EventEffectsListener : MonoBehaviour
{
	public EventEffect[] effects;

	public bool isRepeatable;

	private bool triggered;

	public NavNode_EventEffectsListener()
	{
	}

	/// <summary>
	/// A repeatable listener fires on every enter. Otherwise it fires on the first enter only.
	/// </summary>
	public virtual void SM_Enter(NavNode n)
	{
		NavNode_EventEffectsListener navNode_EventEffectsListener = this;
		if (!triggered)
		{
			navNode_EventEffectsListener.ApplyEffects();
			if (!isRepeatable)
			{
				triggered = true;
			}
		}
	}

	private void ApplyEffects()
	{
		// Each effect is triggered with null and then logged, in component order. An empty array
		// does nothing.
		if (effects.Length > 0)
		{
			int num = 0;
			EventEffect[] array = effects;
			int length = array.Length;
			while (num < length)
			{
				array[num].TriggerEffect(null);
				array[num].LogTrigger();
				num++;
			}
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class NavNode_LockThisDoor : MonoBehaviour
{
	public NavNode_LockThisDoor()
	{
	}

	/// <summary>
	/// A one-shot lock: it locks the nearest node's door if there is one, then destroys its own
	/// object.
	/// </summary>
	public virtual IEnumerator Start()
	{
		yield return null;
		NavNode node = Game.GetMap().FindNearestNodeTo(transform.position);
		Door door = node.GetDoor();
		if ((bool)door)
		{
			door.SetDoorLock(true);
		}
		UnityEngine.Object.Destroy(gameObject);
		yield break;
	}

	public virtual void Main()
	{
	}
}
