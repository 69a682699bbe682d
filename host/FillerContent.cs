// Wall fillers: a wall locator on the second room's far wall and the map theme's wall filler the map puts on it (the
// room's theme is the map's); made of the game's own classes, art blank.
using UnityEngine;
using static GameObjects;

public static class FillerContent
{
	public const string FillerName = "WallFiller_Pipes";

	static GameObject s_filler;

	// The wall locator beside the room's node (on its -x wall) and the theme's filler prop.
	public static void AddTo(GameObject room, string nodeName, Map map, PackedRoom packed)
	{
		if (s_filler == null) s_filler = EngineHost.NewPrefab(FillerName);
		GameObject locator = Child(room, "WallLocator");
		locator.transform.localPosition = room.transform.Find(nodeName).localPosition + new Vector3(-50f, 0f, 0f);
		locator.AddComponent<FactionItemLocator>().isWall = true;
		packed.Properties.RoomTheme = map.Theme;
		if (!map.Theme.wallFillers.Contains(s_filler)) map.Theme.wallFillers.Add(s_filler); // a theme shared by two maps holds it once
	}
}
