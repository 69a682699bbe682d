/*
 * Plain serializable data for a consumable used as a combat attack: ability text, TU cost, damage
 * modifier, targeting flags, summon, sound, effect names and status amounts, each with a field
 * default.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
class ConsumableCombatAttackItemData {

	public string abilityName = "Item Attack";
	public string useWord = "uses";
	
	public int TuCost = 100;
	public float DmgMod = 0.1f;
	public int effectCount = 1;
	
	/// <summary>
	/// Single-target is the only flag that defaults to true; the other bool flags default to false
	/// and the numeric ones to zero.
	/// </summary>
	public bool FLAG_SingleTarget = true;
	public string FLAG_TargetMustHaveName = string.Empty;
	
	public bool FLAG_Grenade;
	public bool FLAG_Nanite;
	public int FLAG_PurgeTargetBuffs;
	public bool FLAG_PartyCleanse;
	
	public float Grenade_AdjacentDmgMod;
	
	public string FLAG_Summon = string.Empty;
	
	public string CastSound = string.Empty;
	
	public List<string> FLAG_Effects = new List<string>();
	public int FLAG_StunAmount;
	public int FLAG_DazeAmount;
	public int FLAG_ConfuseDuration;
	public int FLAG_CharmDuration;
	
}
