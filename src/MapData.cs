/*
 * Plain serializable data records: a logged scene object with name, component, position, id and
 * flag; a map snapshot with untyped object lists for rooms, doors, triggers, puzzles and similar,
 * plus player rotation, alarm and upside-down state; an event effect's name and position; and a
 * packed room with prefab group, local transform, properties and themes.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LoggedObject{
	public string objectName;
	public string componentName;
	public float x;
	public float y;
	public float z;
	public int uniqueId;
	public bool flag;
}

[System.Serializable]
public class MapData {
	
	/// <summary>
	/// Entries are typed as object, so any element type fits and readers must cast.
	/// </summary>
	public List<object> Rooms;
	public List<object> LootContainers;
	public List<object> MobSpawnNodes;
	public List<object> MobSpawnEffects;
	public List<object> EventEffectTriggers;
	public List<object> ButtonPresses;
	public List<object> ButtonPressesAlso;
	public List<object> ButtonDestroys;
	public List<object> EventTriggers;
	public float playerRotX;
	public float playerRotY;
	public List<object> DoorDatas;
	public List<object> Elevators;
	public List<object> Puzzles;
	public List<object> NavNodeBlockers;
	public List<object> SecretPanels;
	public List<object> SecretButtons;
	public List<object> SecretDoors;
	public List<object> LoggedDestructions;
	public List<object> LoggedEventOptions;
	public List<object> MobPlacerData;
	public float AlarmLevel;
	public bool alarmIsCrashed;
	public int UpsideDownState;
	public bool playerIsUpsideDown;
}
 
 /// Data of event effects: object name and position
[System.Serializable]
public class EventEffectData{
	public string objectName;
	public float x;
	public float y;
	public float z;
}


[System.Serializable]
public class PackedRoom {
	public string PrefabGroupName;
	public Vector3 LocalPosition;
	public Quaternion LocalRotation;
	public RoomProperties Properties;
	public List<MapTheme> Themes = new List<MapTheme>();

	public PackedRoom(string prefabGroupName, RoomProperties properties, List<MapTheme> themes, Vector3 localPosition, Quaternion localRotation) {
		PrefabGroupName = prefabGroupName;
		Properties = properties;
		// Copying the list keeps later changes to the caller's list out of this room; a null list
		// throws here.
		Themes = new List<MapTheme> (themes);
		LocalPosition = localPosition;
		LocalRotation = localRotation;
	}
}
