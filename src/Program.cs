/*
 * Base class for player programs, which have a level from 0 to 5 set through SetPointsInvested.
 * Damage scales from the player's HACK_AP progression key, the caller's multiplier and the
 * caster's damage modifier, with a floor of 1. GetName and GetDamageType format the program's name
 * and damage type for display.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Program : Ability
{
	/// <summary>
	/// Fetched lazily on the first GetProgramDamage call and then reused.
	/// </summary>
	protected PlayerInfo PI;
	public override void Init()
	{
		base.Init();
		SetLeveledStats(PointsInvested());
	}

	public override bool SetPointsInvested(int points)
	{
		// Points outside 0 to 5 are rejected with an error log, and both _pointsInvested and the
		// stats stay as they were.
		if (points >= 0 && points <= 5)
		{
			_pointsInvested = points;
			SetStats(points);
			return true;
		}
		Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Attempted to set points invested in program [", this), "] to an invalid amount ["), points), "]!  This program can be level [0] - [5]."));
		return false;
	}

	public virtual int GetProgramDamage(float mod)
	{
		if (!PI)
		{
			PI = Game.GetPlayerInfo();
		}
		// Example: HACK_AP 10 and mod 1.5 round to 15. With a caster modifier of 0.5 this becomes
		// 15 + 7.5 = 22.5, and the int cast truncates it to 22.
		int damage = (int)Mathf.Round(PI.Progression.GetKey("HACK_AP") * mod);
		if (_caster != null)
		{
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_caster, " has dmg mod of "), Mathf.Round(_casterDmgMod * 100)), "%"));
			damage = (int)(damage + damage * _casterDmgMod);
		}
		int a = damage;
		// Never returns less than 1, even when HACK_AP or mod is 0.
		if (a < 1)
		{
			a = 1;
		}
		return a;
	}

	public override string GetName()
	{
		// Levels 0 and 1 both read as "name 1.0", while level 3 gives "name 3.0".
		return (PointsInvested() <= 1) ? RuntimeServices.op_Addition(_name, " 1.0") : RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_name, " "), PointsInvested()), ".0");
	}

	public virtual string GetDamageType()
	{
		// Three element types are wrapped in a rich-text color tag; every other type returns its
		// bare enum name.
		switch (DamageType)
		{
		case ElementType.Security:
			return string.Concat(string.Concat("<color=#72CAEE>", DamageType.ToString()), "</color>");
		case ElementType.Corruption:
			return string.Concat(string.Concat("<color=#62B277>", DamageType.ToString()), "</color>");
		case ElementType.Deception:
			return string.Concat(string.Concat("<color=#D03536>", DamageType.ToString()), "</color>");
		default:
			return DamageType.ToString();
		}
	}
}
