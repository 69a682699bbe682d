/*
 * Passive ability that scales bomblet bonus damage, bomblet crit chance and a fire-vulnerability
 * debuff with the points invested, and copies these numbers onto a PASSIVE_BoomKing component on
 * the owner. SetLeveledStats picks the per-rank values and always ends by calling UpdatePassive,
 * so every refresh also pushes level, damage and crit to that component. The bomblet getters
 * re-run SetLeveledStats before returning, which keeps their values in step with the current
 * points. BoomKingBomblet merges any existing scorch debuff into a single new one, and the text
 * methods build rank-dependent tooltip strings.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class Ability_BoomKing : Ability
{
	PASSIVE_BoomKing _passiveEffect;
	
	/// <summary>
	/// Starting value only; SetLeveledStats overwrites it in Init and whenever a bomblet getter
	/// refreshes the stats.
	/// </summary>
	float critMod = 0.05f;
	/// <summary>
	/// Percentage threshold for the rank-3 extra bomb roll in DropXtraBomb; it is also shown in the
	/// description texts.
	/// </summary>
	public int xtra = 50;
	/// <summary>
	/// Stored as a positive fraction and negated in BoomKingBomblet, so it lowers the target's fire
	/// resistance.
	/// </summary>
	public float fireBoost = 0.05f;
	
	public GameObject scorchParticle;
	public int DEBUG_ExtraBombs;
				
	public override void Init ()
	{
		_name = "Boom King";
		IsPassive = true;
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the rank-1 values. Any count above 3 logs an error and keeps
		// whatever values were set before, but UpdatePassive still runs.
		switch(points)
		{
		case 0:
		case 1:
			_dmgMod = 0.05f;
			critMod = 0.05f;
			fireBoost = 0.03f;
			break;
		case 2:
			_dmgMod = 0.10f;
			critMod = 0.08f;
			fireBoost = 0.06f;
			break;
		case 3:
			_dmgMod = 0.15f;
			critMod = 0.10f;
			fireBoost = 0.10f;
			break;
		default:
			Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
			break;
		}
		
		UpdatePassive();
	}
	
	public virtual void BurnCritOn(Character c)
	{		
		SoldierBomblets();
	}
	
	public virtual float GetBombletBonusDamage()
	{
		float bonus;
		
		if(PointsInvested() <=0)
		{
			bonus = 0;
		}
		else
		{
			// Refreshes the stats, and through them the passive component, from the current points
			// before reading _dmgMod. With 2 points this returns 0.10.
			SetLeveledStats(PointsInvested());
			bonus = _dmgMod;
		}
		
		return bonus;
	}
	
	protected override float GetBombletCrit()
	{
		float crit;
		
		if(PointsInvested() <=0)
		{
			crit = 0;
		}
		else
		{
			SetLeveledStats(PointsInvested());
			crit = critMod;
		}
		
		return crit;
	}
	
	public virtual bool DropXtraBomb()
	{
		if(PointsInvested() <=0)
			return false;
		
		// Only rank 3 rolls. Random.Range with int arguments yields 0 to 99, and the roll succeeds
		// when it is at or below xtra.
		if(PointsInvested() >= 3 && UnityEngine.Random.Range(0,100) <= xtra)
			return true;
		else
			return false;
	}

	public virtual void BoomKingBomblet(Character t)
	{
		// Scorch needs rank 3, a target, and a Bomba() result that carries a caster. If any of
		// these is missing, the method returns silently.
		if(PointsInvested() <=2)
			return;
		if(!t)
			return;
		if(!Bomba())
			return;
		
		_caster = Bomba().caster;
		
		if(!_caster)
			return;

		Effect[] effects = t.gameObject.GetComponents<EFFECT_ModResistance>();

		// Existing scorch debuffs, found by their internal_name tag, are folded into one: their
		// fire values are added to the new negative boost and the old components are removed.
		// Example at rank 3: a prior scorch of -0.10 plus -0.10 gives a single -0.20 debuff.
		float resist = -fireBoost;
		foreach(Effect e in effects)
		{
			if(!e)
				continue;
			if(e.internal_name != "BOOMKING_SCORCH")
				continue;
			
			resist += e.Resist_Fire;
			e.RemoveEffect();
		}

		EFFECT_ModResistance e3 = t.gameObject.AddComponent<EFFECT_ModResistance>();
		
		if(scorchParticle)
			e3.SpawnParticle(scorchParticle,t);
		
		e3.internal_name = "BOOMKING_SCORCH";
		e3.isDebuff = true;
		e3.display_name = "Fire Vulnerability";
		e3.Resist_Fire = resist;
				
		e3.Init(t,_caster, resist, 1);
	}
	
	public override void UpdatePassive()
	{
		if(_owner == null)
		{
			Debug.LogError("Owner is null!");
			return;
		}
		
		// Finds or adds the PASSIVE_BoomKing component once and caches it, so later calls only
		// push new values. fireBoost is not copied across.
		if(_passiveEffect == null)
		{
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_BoomKing>();
			if(_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_BoomKing>();
		}
		
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect._dmgMod = _dmgMod;
		_passiveEffect.critMod = critMod;
		_passiveEffect.reference = this;

	}

	public override string GetDescriptiveText()
	{
		string display = String.Empty;
		
		display = display + "You artisanally hand-craft your explosives, ";
		display = display + "increasing the base damage of bomblets by " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		display = display + "and their critical chance by " + lC + Mathf.Round(critMod * 100) + "%" + lCe + ".";
		display = display + "\n\nTargets damaged by Bomblets take " + lC + Mathf.Round(fireBoost * 100) + "%" + lCe + " increased damage from Fire attacks for 1 turn.";
		
		if(PointsInvested() >=2)
			display = display + "\n\nDrop a bomlet if you crit a target with " + burnWord +".";
		
		if(PointsInvested() >=3)
			display = display + "\n\nWhen dropping a Bomblet, you have a " + lC + xtra + "%" + lCe + " chance to drop an extra. Because you're the Boom King!";
		
		return display;
	}

	public override string GetMenuText()
	{
		string display = GetDescriptiveText();
	
		if(PointsInvested() < 1)
			display = display + "\n" + _rankTwoTextPreview + lG + "If you crit a Burning target, drop a Bomblet." + lCe;
		if(PointsInvested() < 2)
			display = display + "\n" + _rankThreeTextPreview + lG + "When dropping a Bomblet, you have a " + xtra + "% chance to drop an extra." + lCe;
		
		return display;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string display = string.Empty;
		
		display = display + "Bomblet damage increases to " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " and crit chance to " + lC + Mathf.Round(critMod * 100) + "%" + lCe + ". ";
		display = display + "Damaged targets take " + lC + Mathf.Round(fireBoost * 100) + "%" + lCe + " increased damage from Fire attacks.";
		
		if(PointsInvested() == 1)
			display = display + "\n" + _rankTwoText + lC + "If you crit a Burning target, drop a Bomblet." + lCe;
		if(PointsInvested() == 2)
			display = display + "\n" + _rankThreeText + lC + "When dropping a Bomblet, you have a " + xtra + "% chance to drop an extra." + lCe;
		
		return display;
	}
}
