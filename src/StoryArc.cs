/*
 * Defines a branching story arc as a tree of events rooted at FirstEvent. A list of choice indices
 * is walked from the root to find the next event, which SpawnNextEvent spawns on a map under the
 * arc's title.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StoryArc : MonoBehaviour
{
	public string Title;

	public StoryArcEvent FirstEvent;

	public bool IsRepeatable;

	public List<MapTheme> Themes = new List<MapTheme>();

	public virtual void SpawnNextEvent (int[] results, Map map)
	{
		// The walk removes entries as it consumes them, so the array is copied into a new list.
		List<int> resultList = new List<int>(results);
		NextEvent(resultList).Spawn(map, Title);
	}

	public virtual StoryArcEvent NextEvent (List<int> results)
	{
		return NextEvent(FirstEvent, results);
	}

	private StoryArcEvent NextEvent (StoryArcEvent @event, List<int> results)
	{
		// Each result picks a child in NextEvents; for example, results [1, 0] take
		// FirstEvent.NextEvents[1] and then its NextEvents[0]. An empty list returns the current
		// event. A leaf with results left returns null, and so does an out-of-range index, after
		// logging an error.
		StoryArcEvent result = null;
		if (results.Count < 1)
		{
			result = @event;
		}
		else
		{
			if (RuntimeServices.op_Equality(@event.NextEvents, null) || @event.NextEvents.Length < 1)
			{
				result = null;
			}
			else
			{
				if (results[0] < 0 || results[0] > @event.NextEvents.Length - 1)
				{
					UnityEngine.Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Story Arc choice out of bounds for event [", @event), "].  Chose "), results[0]), " out of 0 through "), @event.NextEvents.Length - 1), "."));
				}
				else
				{
					int choice = results[0];
					results.RemoveAt(0);
					result = NextEvent(@event.NextEvents[choice], results);
				}
			}
		}
		return result;
	}
}
