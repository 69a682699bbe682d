/*
 * Loads story arcs from the StoryArcs resources folder and chooses among them. GetNewArc drops
 * unavailable arcs, keeps those that list the mission map's theme and picks one at random.
 * GetStoryArc finds an arc by title. GetAllStoryArcs builds a fresh list on each call and logs
 * duplicate titles on its first call only.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StoryArcDistributor : MonoBehaviour
{
	public static StoryArc GetNewArc (Mission mission, List<StoryArc> unavailableArcs)
	{
		StoryArc result = null;
		// allStoryArcs is a new list, so removing unavailable arcs from it does not affect later
		// loads.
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
			// Unavailable arcs that are not among the loaded ones are skipped.
			if (allStoryArcs.Contains(storyArc))
			{
				allStoryArcs.Remove(storyArc);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, storyArc);
			}
		}
		MapTheme theme = mission.GetMap().Theme;
		var arcEnumerator = UnityRuntimeServices.GetEnumerator(allStoryArcs);
		while (arcEnumerator.MoveNext())
		{
			object currentArc = arcEnumerator.Current;
			if (!(currentArc is StoryArc))
			{
				currentArc = RuntimeServices.Coerce(currentArc, typeof(StoryArc));
			}
			StoryArc storyArc = (StoryArc)currentArc;
			// Arcs without themes are logged and never offered; an arc joins the candidates at
			// most once, on the first of its themes that equals the map's.
			if (storyArc.Themes.Count == 0)
			{
				UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("STORYARC Warning! ", storyArc.gameObject.name), " has no Themes defined and will not be selected for use"));
				UnityScript.Lang.UnityRuntimeServices.Update(arcEnumerator, storyArc);
			}
			else
			{
				var themeEnumerator = UnityRuntimeServices.GetEnumerator(storyArc.Themes);
				UnityScript.Lang.UnityRuntimeServices.Update(arcEnumerator, storyArc);
				while (themeEnumerator.MoveNext())
				{
					object currentTheme = themeEnumerator.Current;
					if (!(currentTheme is MapTheme))
					{
						currentTheme = RuntimeServices.Coerce(currentTheme, typeof(MapTheme));
					}
					MapTheme mapTheme = (MapTheme)currentTheme;
					if (mapTheme == theme)
					{
						list.Add(storyArc);
						UnityScript.Lang.UnityRuntimeServices.Update(arcEnumerator, storyArc);
						break;
					}
				}
			}
		}
		if (list.Count > 0)
		{
			// Each candidate is equally likely; with no match the result is null.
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
			// Titles must match exactly; among duplicates the first loaded match wins, and no
			// match returns null.
			if (storyArc.Title == title)
			{
				result = storyArc;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, storyArc);
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Static, so it is shared by all calls and the duplicate title check runs only once.
	/// </summary>
	[NonSerialized]
	private static bool _hasRunDuplicateNameCheck;

	public static List<StoryArc> GetAllStoryArcs ()
	{
		List<StoryArc> list = new List<StoryArc>();
		list.AddRange(Resources.LoadAll<StoryArc>("StoryArcs"));
		if (!_hasRunDuplicateNameCheck)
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
				// Duplicates are only logged: both arcs stay in the returned list, and the
				// dictionary keeps the first one.
				if (dictionary.ContainsKey(storyArc.Title))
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
