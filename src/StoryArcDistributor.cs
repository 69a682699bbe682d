using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StoryArcDistributor : MonoBehaviour
{
	/// <summary>
	/// Picks at random among arcs not listed as unavailable whose Themes include the mission map's
	/// theme; null when none match.
	/// </summary>
	public static StoryArc GetNewArc (Mission mission, List<StoryArc> unavailableArcs)
	{
		StoryArc result = null;
		List<StoryArc> allStoryArcs = GetAllStoryArcs();
		List<StoryArc> list = new List<StoryArc>();
		var enumerator = UnityRuntimeServices.GetEnumerator(unavailableArcs);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is StoryArc))
			{
				current = RuntimeServices.Coerce(current, typeof(StoryArc));
			}
			StoryArc storyArc = (StoryArc)current;
			var flag = allStoryArcs.Contains(storyArc);
			if (flag)
			{
				allStoryArcs.Remove(storyArc);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, storyArc);
			}
		}
		MapTheme theme = mission.GetMap().Theme;
		var enumerator2 = UnityRuntimeServices.GetEnumerator(allStoryArcs);
		while (enumerator2.MoveNext())
		{
			object current2 = enumerator2.Current;
			if (!(current2 is StoryArc))
			{
				current2 = RuntimeServices.Coerce(current2, typeof(StoryArc));
			}
			StoryArc storyArc = (StoryArc)current2;
			// Arcs with no themes can never be chosen.
			var flag2 = storyArc.Themes.Count == 0;
			if (flag2)
			{
				UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("STORYARC Warning! ", storyArc.gameObject.name), " has no Themes defined and will not be selected for use"));
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, storyArc);
			}
			else
			{
				var enumerator3 = UnityRuntimeServices.GetEnumerator(storyArc.Themes);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, storyArc);
				while (enumerator3.MoveNext())
				{
					object current3 = enumerator3.Current;
					if (!(current3 is MapTheme))
					{
						current3 = RuntimeServices.Coerce(current3, typeof(MapTheme));
					}
					MapTheme mapTheme = (MapTheme)current3;
					var flag3 = (mapTheme == theme);
					if (flag3)
					{
						list.Add(storyArc);
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, storyArc);
						break;
					}
				}
			}
		}
		var flag4 = list.Count > 0;
		if (flag4)
		{
			result = list[UnityEngine.Random.Range(0, list.Count)];
		}
		return result;
	}

	public static StoryArc GetStoryArc (string title)
	{
		StoryArc result = null;
		var enumerator = UnityRuntimeServices.GetEnumerator(GetAllStoryArcs());
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is StoryArc))
			{
				current = RuntimeServices.Coerce(current, typeof(StoryArc));
			}
			StoryArc storyArc = (StoryArc)current;
			var flag = storyArc.Title == title;
			if (flag)
			{
				result = storyArc;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, storyArc);
				break;
			}
		}
		return result;
	}

	[NonSerialized]
	private static bool _hasRunDuplicateNameCheck;

	/// <summary>
	/// Loads every arc from Resources on each call; the duplicate title check logs only on the
	/// first call per session.
	/// </summary>
	public static List<StoryArc> GetAllStoryArcs ()
	{
		List<StoryArc> list = new List<StoryArc>();
		list.AddRange(Resources.LoadAll<StoryArc>("StoryArcs"));
		var flag = !_hasRunDuplicateNameCheck;
		if (flag)
		{
			Dictionary<String, StoryArc> dictionary = new Dictionary<string, StoryArc>();
			var enumerator = UnityRuntimeServices.GetEnumerator(list);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is StoryArc))
				{
					current = RuntimeServices.Coerce(current, typeof(StoryArc));
				}
				StoryArc storyArc = (StoryArc)current;
				var flag2 = dictionary.ContainsKey(storyArc.Title);
				// The first arc with a title stays in the dictionary; GetStoryArc also returns the
				// first match by load order.
				if (flag2)
				{
					UnityEngine.Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Duplicate Story Arc Titles: [", dictionary[storyArc.Title].gameObject), "] and ["), storyArc.gameObject), "].  All Story Arcs must have unique names!"));
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, storyArc);
				}
				else
				{
					dictionary.Add(storyArc.Title, storyArc);
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, storyArc);
				}
			}
			_hasRunDuplicateNameCheck = true;
		}
		return list;
	}
}
