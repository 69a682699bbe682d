/*
 * Serializable snapshot of one player character: identity, progress, health, availability,
 * origins, base stats, sprite overrides and flags. The inventory, ability and weapon-skill parts
 * are stored as untyped objects, the same type CharacterInventory.Serialize returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
internal class PlayerCharacterData
{
	public string DisplayName;

	public string ClassInternalName;

	public int SpecialStat_A;

	public int XP;

	public int Level;

	public int AP;

	public int HealthCurrent;

	public string Gender;

	public bool Alive;

	public int DeathCount;

	public string SpriteSetTag;

	public string EventPortraitInternalName;

	public object InventoryData;

	public object AbilityData;

	public object WeaponSkillsData;

	public List<object> Syndromes;

	public bool isAvailable;

	public string unavailableTitle;

	public string unavailableReason;

	public int unavailableDuration;

	public int origin_child;

	public int origin_class;

	public int origin_crawler;

	public List<string> Tags;

	public int base_hit;

	public float base_crit;

	public int base_dodge;

	public float base_dmg;

	public int base_tuMod;

	public float base_healthMod;

	public string override_figureSprite;

	public string override_battleSprite;

	public string override_eventSprite;

	public bool isNPC;

	public bool isMerc;

	public bool isHackProgram;

	/// <summary>
	/// Defaults are -1 for SpecialStat_A, HealthCurrent and the three origin fields, true for alive
	/// and available, empty strings for the unavailable texts and the sprite overrides, and empty
	/// lists.
	/// </summary>
	public PlayerCharacterData()
	{
		SpecialStat_A = -1;
		HealthCurrent = -1;
		Alive = true;
		Syndromes = new List<object>();
		isAvailable = true;
		unavailableTitle = string.Empty;
		unavailableReason = string.Empty;
		origin_child = -1;
		origin_class = -1;
		origin_crawler = -1;
		Tags = new List<string>();
		override_figureSprite = string.Empty;
		override_battleSprite = string.Empty;
		override_eventSprite = string.Empty;
	}
}
