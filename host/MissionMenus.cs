// The mission scene's menus: the objective panel, made of the game's own classes; art stays blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class MissionMenus
{
	// A line of the objective panel, made once a process as a prefab on disk is.
	static ObjectiveItema s_objectiveItem;

	static ObjectiveItema ObjectiveItem()
	{
		if (s_objectiveItem != null) return s_objectiveItem;
		s_objectiveItem = EngineHost.NewPrefab("ObjectiveItem").AddComponent<ObjectiveItema>();
		Placeholders.Fill(s_objectiveItem, 1);
		return s_objectiveItem;
	}

	// The explore canvas: the objective panel the mission finds at its start and updates as objectives change.
	public static void AddToScene(List<GameObject> roots, CombatManager combat)
	{
		GameObject canvas = Root(roots, "ExploreCanvas");
		canvas.AddComponent<Canvas>();
		MissionProgressPanel objectives = Child(canvas, "MissionProgressPanel").AddComponent<MissionProgressPanel>();
		objectives.ObjectiveItemPrefab = ObjectiveItem();
		Placeholders.Fill(objectives, 1);
	}
}
