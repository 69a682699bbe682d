using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoomProperties
{
    // Class for containing special properties of rooms

    // This is to determine which rooms are used for which map
    public MapTheme RoomTheme;
    public bool GoodForObjectives;
    // indicates adjustment of threat level
    public float ThreatMultiplier;
    // mission objective types suited to this room
    public List<MissionObjective.PrimaryObjectiveType> AppropriateObjectives;
    // Indicates unique room for an objective
    public GameObject BattleroomOverride;
    // Forces trap activiation
    public bool AlwaysEnableTrap;
    public bool TripTrapOnDiscovery;
    // Kills trap
    public bool NeverEnableTrap;
    // Overrides room variant selection
    public GameObject UseSpecificRoomVariant;
    public bool HallwayToRoom;
    // Preferential for spawns
    public bool RareSpawnPreferred;

    public int OptionalChance;
    public bool NoMobSpawn;
    public bool HideOnMiniMap;

	// Does this room need to be filled in with servers?
	public bool IsServerRoom;
    // Threat boost for the servers in this room
    public int ServerRoomThreatBoost;

    public RoomStyle Style;
    public string FMOD_AmbienceOverride;

	/// <summary>
	/// Defaults apply to every new instance: neutral threat, objective-eligible, server boost of
	/// two, no style, empty ambience override.
	/// </summary>
	public RoomProperties() {
		// One leaves threat unchanged; a value of 1.5 would raise it by half.
		ThreatMultiplier = 1f;
		AppropriateObjectives = new List<MissionObjective.PrimaryObjectiveType>();
		GoodForObjectives = true;
		ServerRoomThreatBoost = 2;
		Style = RoomStyle.None;
		FMOD_AmbienceOverride = string.Empty;
	}

	/// <summary>
	/// Numeric values are explicit so serialized rooms keep their style if members are reordered.
	/// </summary>
	[Serializable]
	public enum RoomStyle
	{
		None = 0,
		LowClass = 1,
		HighClass = 2,
		Utility = 3,
		Lab = 4,
		Corp = 5
	}
}
