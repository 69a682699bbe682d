/*
 * A passive ability keeps a per-mission memory of enemy type strings and, when combat starts,
 * attaches a configured PASSIVE_HunterKiller component to a living Prototype-class player. Memory
 * entries may repeat, so the number of copies of a type acts as its stack count, and PurgeEnemy
 * removes one random copy. Rank-dependent values are set in SetLeveledStats and then copied into
 * the component and into the menu text. MissionStart empties memory, so stacks last for a single
 * mission. The component gets this instance as its reference.
 */
using System;
using UnityEngine;

[Serializable]
public class Ability_HunterKiller : Ability
{
	private PASSIVE_HunterKiller _passiveEffect;
	private int stackMax;
	private float critBoost;
	private float critDmgBoost;

	/// <summary>
	/// Holds one entry per recorded encounter, and duplicates are kept. Every accessor rebuilds the
	/// list if it is null, so callers never meet a null list.
	/// </summary>
	private System.Collections.Generic.List<string> memoryList;
	
public Ability_HunterKiller()
{
critDmgBoost = 0.5f;
memoryList = new System.Collections.Generic.List<string>();
}

public virtual void AddEnemyType( string s )
{
if (memoryList == null) memoryList = new System.Collections.Generic.List<string>();
memoryList.Add(s);
}

public virtual void PurgeEnemy()
{
if (memoryList == null) memoryList = new System.Collections.Generic.List<string>();
if (memoryList.Count > 0)
{
// The integer overload of Random.Range excludes its maximum, so with 3 entries the index is 0, 1
// or 2. The Count check comes first because an empty list would make RemoveAt throw.
memoryList.RemoveAt(UnityEngine.Random.Range(0, memoryList.Count));
}
}

/// <summary>
/// Counts exact matches by a linear scan. Null or empty entries are skipped, so InstanceCount of
/// null or "" is always 0, while MemoryCheck of null can still return true if a null entry exists.
/// </summary>
public virtual int InstanceCount( string s )
{
if (memoryList == null) memoryList = new System.Collections.Generic.List<string>();
System.Int32 instanceCount = 0;
foreach (var mem in memoryList)
{
if (!String.IsNullOrEmpty(mem))
{
if (mem == s)
{
instanceCount++;
}
}
}
return instanceCount;
}

public virtual bool MemoryCheck( string s )
{
if (memoryList == null) memoryList = new System.Collections.Generic.List<string>();
return memoryList.Contains(s);
}

public override void Init()
{
_name = "Hunter Killer";
IsPassive = true;
// Stats are copied from the points invested at this moment, so a later change in points needs
// another SetLeveledStats call.
SetLeveledStats(PointsInvested());
}

public override void SetLeveledStats( int points )
{
// Points 0 and 1 share the rank-one values, and a value above 3 matches no case and leaves the
// fields as they were. critDmgBoost is not leveled and keeps the 0.5 set in the constructor.
switch (points)
{
	case 0:
	case 1:
	_dmgMod = 0.01f;
	critBoost = 0.01f;
	stackMax = 5;
	break;
	case 2:
	_dmgMod = 0.02f;
	critBoost = 0.02f;
	stackMax = 7;
	break;
	case 3:
	_dmgMod = 0.03f;
	critBoost = 0.03f;
	stackMax = 10;
	break;
}
}

public override void MissionStart()
{
memoryList = new System.Collections.Generic.List<string>();
}

public override void CombatStart()
{
var value = true;
// With no points invested, no component is added.
if (PointsInvested() <= 0) return;
if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
// Reset so that a caster from an earlier combat is not reused when no Prototype is present now.
_caster = null;
if (CombatManagerScript)
{
var characterArray = CombatManagerScript.GetPlayerArray();
foreach (var c in characterArray)
{
if (c)
{
if ((c as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Prototype)
{
_caster = c;
break;
}
}
}
}
// No passive is attached if no Prototype is found or it is dead.
if (_caster && _caster.GetIsAlive() == value)
{
_passiveEffect = _caster.gameObject.AddComponent<PASSIVE_HunterKiller>();
_passiveEffect.abilityLevel = PointsInvested();
_passiveEffect._dmgMod = _dmgMod;
_passiveEffect.reference = this;
_passiveEffect.stackMax = stackMax;
// The crit fields are assigned only at ranks 2 and 3, so at lower ranks the component keeps its
// own defaults.
if (PointsInvested() >= 2) _passiveEffect.critBoost = critBoost;
if (PointsInvested() >= 3) _passiveEffect.critDmgBoost = critDmgBoost;
// Init runs last, after every field it may read has been set.
_passiveEffect.Init();
}
}

public override System.String  GetDescriptiveText()
{
var descriptiveText = String.Empty;
descriptiveText += "Enemy types you encounter are written to memory.\n";
descriptiveText += "When you encounter a type in memory, damage you deal to that enemy";
if (PointsInvested() >= 2) descriptiveText += ", and crit chance against them,";
// Percentages come from rounding the fraction times 100, so a _dmgMod of 0.02 is shown as 2%.
descriptiveText += " increases " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + ". ";
descriptiveText += "Stacks up to " + lC + stackMax + lCe + " times and persists for the duration of the mission.";
if (PointsInvested() >= 3) descriptiveText += "\n\nCritical damage against enemies in memory is boosted " + lC + Mathf.Round(critDmgBoost*100) + "%" + lCe + ".";
descriptiveText += "\n\nWhen you shutdown, a random enemy type is purged from memory.";
return descriptiveText;
}

public override System.String  GetMenuText()
{
var menuStr = GetDescriptiveText();
if (PointsInvested() < 1)
{
menuStr += "\n" + _rankTwoTextPreview + lG + "Crit chance vs. enemies in memory boosted " + Mathf.Round(critBoost*100) + "%." + lCe;
}
if (PointsInvested() < 2)
{
menuStr += "\n" + _rankThreeTextPreview + lG + "Crit damage vs. enemies in memory boosted " + Mathf.Round(critDmgBoost*100) + "%." + lCe;
}
return menuStr;
}

public override System.String  GetMenuText_NextLevel()
{
var menuStr = String.Empty;
menuStr += "Boost damage to enemies in memory " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + ", stacking to " + lC + stackMax + lCe + " times.";
if (PointsInvested() == 1)
{
menuStr += "\n" + _rankTwoText + lC + "Crit chance vs. enemies in memory boosted " + Mathf.Round(critBoost*100) + "%." + lCe;
}
if (PointsInvested() == 2)
{
menuStr += "\n" + _rankThreeText + lC + "Crit damage vs. enemies in memory boosted " + Mathf.Round(critDmgBoost*100) + "%." + lCe;
}
return menuStr;
}
}
