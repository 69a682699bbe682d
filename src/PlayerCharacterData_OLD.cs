/*
 * Holds one character's state as public fields with no behaviour, so other code reads and writes
 * them directly. The Serializable attribute marks instances for .NET serialization of these
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using System;

[System.Serializable()]
public class PlayerCharacterData
{
	public string DisplayName;
	public string ClassInternalName;
    public int SpecialStat_A;
	public bool LoadedFromSaveFile;
	public int Level;
	public int XP;
	public int AP;
	public bool Alive;
	public bool isNPC;
	public bool isMerc;
	public string Gender;
	public string SpriteSetTag;
	public List<object> Syndromes;
	public List<string> Tags;
	public object AbilityData;
	public object InventoryData;
    public bool isHackProgram;
	
	/// <summary>
	/// A new instance starts available, with empty rather than null title and reason text.
	/// </summary>
	public bool isAvailable = true;
	public string unavailableTitle = string.Empty;
	public string unavailableReason = string.Empty;
	public int unavailableDuration;
	
	public int HealthCurrent;
	public int DeathCount;


	/********** stuff for custom images ************/
	public int origin_child = -1;
	public int origin_class = 1;
	public int origin_crawler = -1;
	/// <summary>
	/// The sprite overrides also start as empty strings, not null, so string checks on them need no
	/// null guard.
	/// </summary>
	public string override_figureSprite = string.Empty;
	public string override_battleSprite = string.Empty;
	public string override_eventSprite = string.Empty;

	public float base_hit = 0;
	public float base_crit = 0;
	public float base_dodge = 0;
	public float base_dmg = 0;
	public float base_tuMod = 0;
	public float base_healthMod = 0;
}
