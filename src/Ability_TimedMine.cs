/*
 * Implements a thrown mine ability. Execute rolls weapon damage, spawns a mine NPC just ahead of
 * the target in the timeline, and hands the mine the damage, the caster and a back-reference to
 * this ability. The mine's components later call HitTarget to push the victim's Time Units and,
 * from two points, to stun them. They call MineExpired to clear the active flag and start the
 * cooldown. The trapActive flag ties these together: Execute sets it, and while it is set
 * RequirementsAreMet refuses and the tooltip reports a failure. MineExpired or CombatStart clears
 * it. Skill points pick the damage and daze values through SetLeveledStats.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_TimedMine : Ability
{ 
	
	/// <summary>
	/// Fraction of the weapon's Time Unit cost used for the daze push; SetLeveledStats overwrites
	/// it.
	/// </summary>
	private float dazeAmount = 1.0f;
	/// <summary>
	/// Only shown in menu text; the stun applied in HitTarget uses GetTuDaze instead.
	/// </summary>
	private float stunAmount = 0.5f;
	/// <summary>
	/// Prefab passed to AddNpc to spawn the mine character.
	/// </summary>
	public GameObject m;
	private bool trapActive = false;
	private string _trapSetErrorText;
	/// <summary>
	/// Handed to the mine only when three points are invested.
	/// </summary>
	private int gibChance = 30;
	
	public Ability_TimedMine()
	{
		_trapSetErrorText = "Maximum of 1 active " + _name;
	}
	
	public override void CombatStart()
	{
		trapActive = false;
	}
	
	public override void Init()
	{
		_name = "Timed Mine";
		_cooldown = 8;
		_tuMod = 1.5f;
		_useReqMetText = "Maximum of 1 active " + _name;
		// Rebuilt here after _name is assigned above, so the text includes the ability name.
		_trapSetErrorText = "Maximum of 1 active " + _name;
		// Damage/stat modifications based on skill points invested
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the same values. Any count outside 0–3 only logs, so the previous
		// damage and daze values stay.
		switch (points)
		{
			
		
		case (0):
			_dmgMod = 2.0f;
			dazeAmount = 0.5f;
			break;
					
		case (1):
			_dmgMod = 2.0f;
			dazeAmount = 0.5f;
			break;
		
		case (2):
			_dmgMod = 2.5f;
			dazeAmount = 0.75f;
			break;
	
		case (3):
			_dmgMod = 3.0f;
			dazeAmount = 1.0f;
			break;
		
		default:
		
			Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
		
		break;
		
		}
	
	}
	
	public override string GetDescriptiveText()
	{	
		string descriptiveText = string.Empty;
		
		descriptiveText += "Toss a mine in front of an enemy. The mine (usually) enters the timeline before the target.";
		descriptiveText += "\n\n";
		
		
		descriptiveText += "The mine deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage to the next character in the timeline ";
		descriptiveText += "and will " + dazeWord + " ";
		
		if (PointsInvested() >= 2)
		{
			descriptiveText += " and " + stunWord + " ";	
		}
		
		descriptiveText += "for " + lC + Mathf.Round(dazeAmount*100) + "%" + lCe + " of the Time Unit value of your weapon.";
		
		descriptiveText += "\n\nThe mine cannot be targeted by enemies or allies";
		
		if (PointsInvested() >= 3)
		{
			descriptiveText += " and has a chance to instantly kill common enemies.";
		}
		else
		{
			descriptiveText += ".";
		}
		
		return descriptiveText;
	}
	
	
	public override string GetMenuText()
	{
		string menuText = GetDescriptiveText();
		
		if (PointsInvested() < 1)
		{
			menuText += "\n" + _rankTwoTextPreview + lG + 
			"Stun for " + Mathf.Round(stunAmount*100) + "% of the Time Unit value of your weapon." + lCe;
		}
		
		if (PointsInvested() < 2)
		{
			menuText += "\n" + _rankThreeTextPreview + lG + 
			"Gains a chance to instantly kill common enemies." + lCe;
		}
		
		
		return menuText;
	}
	
	
	public override string GetMenuText_NextLevel()
	{
		string nextLevelText = string.Empty;		
		
		nextLevelText += "The mine deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage ";
		nextLevelText += "and " + dazeWord + " ";
		
		if (PointsInvested() >= 2)
		{
			nextLevelText += " and " + stunWord + " ";	
		}
		
		nextLevelText += "for " + lC + Mathf.Round(dazeAmount*100) + "%" + lCe + " of the Time Unit value of your weapon.";
		
		if (PointsInvested() == 1)
		{
			nextLevelText += "\n" + _rankTwoText + lC + "Stun for " + Mathf.Round(stunAmount*100) + "% of the Time Unit value of your weapon." + lCe;
		}
		
		if (PointsInvested() == 2)
		{
			nextLevelText += "\n" + _rankThreeText + lC + "Gains a chance to instantly kill common enemies." + lCe;
		}
		
		return nextLevelText;
	}
	
	
	public override int GetTuCost()
	{
		// Rounds the scaled cost to a multiple of 5 before adding the caster modifier. Example:
		// TUCost 40 with _tuMod 1.5 gives 40/5 = 8, then 8 * 1.5 = 12, then 12 * 5 = 60, plus
		// _casterTuMod. Results below 5 are raised to 5.
		int tuCost = (int)((Mathf.Round((_casterWeapon.TUCost/5)*_tuMod)*5)+_casterTuMod);
		if (tuCost < 5)
			tuCost = 5;
		
		return(tuCost);
	}
	
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		bool firstTime = true;
		
		// Set variables
		int tuCost = -1;
		tuCost = GetTuCost();
		
		dmgMin = _casterWeapon.DamageMin * _dmgMod;
		dmgMax = _casterWeapon.DamageMax * _dmgMod;
		
		if (_casterDmgMod != 0)
		{
			dmgMin = dmgMin + (dmgMin*_casterDmgMod);
			dmgMax = dmgMax + (dmgMax*_casterDmgMod);
		}
		
		hC = GetHitChance();
		string hitText = GetHitString(hC);
		
		// Info displayed to the player
		tooltip.text_TU.text = tuCost.ToString() + " Time Units"; 
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
		tooltip.text_hit.text = hitText;
		tooltip.text_special.text = "Throw down a timed mine. When it explodes, it damages the next character to act and will ";
		
		if (PointsInvested() >= 2)
		{
			tooltip.text_special.text = tooltip.text_special.text + "Stun and ";
		}
		
		tooltip.text_special.text = tooltip.text_special.text + "Daze for " + GetTuDaze() + " Time Units.";
		
		if (PointsInvested() >= 3)
		{
			tooltip.text_special.text = tooltip.text_special.text + "\nChance to instantly kill common enemies on explosion.";
		}
		
		tooltipCreated = tooltip;
		
		// firstTime is always true, so this reports the failure text whenever a mine is already
		// active.
		if (trapActive == firstTime)
		{
			AbilityFail(_trapSetErrorText);
		}
		
		CombatTargetingScript.CreateElipse(_target, true);
		return(tuCost);
	}
	
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if(trapActive == true)
		{
			return (false);
		}
		else
		{
			return (true);
		}
	}
	
	
	public override int GetTuDaze()
	{
		// Same rounding to multiples of 5 as GetTuCost. Example: TUCost 40 with dazeAmount 0.5
		// gives 8 * 0.5 = 4, so 20 TU; at two points 0.75 gives 6, so 30 TU. The minimum is 5.
		int mod = (int)(Mathf.Round(_casterWeapon.TUCost/5 * dazeAmount) * 5);
		if (mod < 5)
		{
			mod = 5;
		}
		
		return mod;
	}
	
 
	public override IEnumerator Execute()
	{
		// Chroma
        DoChromaEffect();
		PlaySound("event:/abilities/smuggler/timed_trap_set");

		yield return new WaitForSeconds(2);
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		float damage = Random.Range(dmgMin, dmgMax);
		damage = damage * _dmgMod;
		
		damage = damage + (damage*_casterDmgMod);
		
		// Get target TU value and calculate NPC TU
		int targetTu = _target.GetBattleIcon().tu;
		
		// Places the mine 5 TU before the target so it acts first. Example: target tu 30 puts the
		// mine at 25. Because of the floor, target tu 3 puts the mine at 5, after the target.
		targetTu = targetTu - 5;
		if (targetTu < 5)
			targetTu = 5;
		
		// Create mine NPC
		trapActive = true;
		Character mine = CombatManagerScript.AddNpc(m, targetTu, false);
		mine.gameObject.name = "Timed Mine";
		mine.gameObject.GetComponent<AI_Smuggler_TimedMine>().refTM = this;
		NPCA_Smuggler_TimedMine mineAbility = mine.gameObject.GetComponent<NPCA_Smuggler_TimedMine>();
		mineAbility.damage = damage;
		mineAbility.caster = _caster;
		mineAbility.reference = this;
		
		if (PointsInvested() >= 3)
		{
			mineAbility.gibChance = gibChance;
		}
		
		// Other stuff
		Override_IgnoreCooldown = true;
		
		Complete(0.4f);
		yield break;
	}
	
	
	public virtual void MineExpired()
	{
		trapActive = false;
		
		SetCooldownRemaining(_cooldown);
	}
	
	
	public virtual void HitTarget(Character victim)
	{
		PlaySound("event:/abilities/smuggler/timed_trap_hop_xpl");
		
		// The explosion sound plays before these checks, so it is heard even when there is no
		// living victim.
		if (!victim)
		{
			return;
		}

		if (!victim.GetIsAlive())
		{
			return;
		}
		
		// The stun below uses the same GetTuDaze amount as this push, not stunAmount.
		TuPush(victim, GetTuDaze());
		
		if (PointsInvested() >= 2)
		{
			EFFECT_Stun effect = victim.gameObject.AddComponent<EFFECT_Stun>();
			effect.Init(victim, _caster, GetTuDaze());
		}
		
	}

}
