using UnityEngine;

// This class stores key info about each map room
// Each map room should have its own internal prefab of it within the main map prefab being used in the map editor
[System.Serializable]
public class MapRoom {
	public string PrefabGroupName;
	public GameObject[] RoomVariants; // The game objects making up each internal prefab variant of the room - must be under the MAIN parent of all internal prefabs! 
}
