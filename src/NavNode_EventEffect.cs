/*
 * Moves the EventEffect components on this object onto a listener added to the nearest map node,
 * then destroys the marker object.
 */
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

	public virtual IEnumerator Start()
	{
		// Waits a frame so the node lookup runs after the first frame's Start calls.
		yield return null;
		 node = Game.GetMap().FindNearestNodeTo(transform.position);
		 NavNode_EventEffectsListener trigger = node.gameObject.AddComponent<NavNode_EventEffectsListener>();
		trigger.isRepeatable = isRepeatable;
		effects = gameObject.GetComponents<EventEffect>();
		trigger.effects = effects;
		CleanUp();
		yield break;
	}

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
