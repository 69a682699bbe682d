/*
 * Implements a passive Soldier bonus that counts killing blows across a mission and, for every
 * full group of killsNeeded kills, grants persistent crit boosts plus a damage boost from rank 2.
 * CombatStart binds the first Soldier in the player array, attaches a PASSIVE_DeathBlow that
 * points back here, and reapplies the boosts earned so far. DeathBlow increments the count and
 * rebuilds the boosts through ApplyBoost, which removes the previous effects before adding new
 * ones so that each tier replaces the last one rather than stacking.
 */
using UnityEngine;

[System.Serializable()]
public class Ability_KillCount : Ability
{
	PASSIVE_DeathBlow _passiveEffect;
	/// <summary>
	/// Only MissionStart resets this, so the count and its boosts carry between combats in a
	/// mission.
	/// </summary>
	int killCount;
	int kills;
	int killsNeeded = 5;
	float crit = 0.01f;
	/// <summary>
	/// SetLeveledStats leaves this unchanged, unlike crit and _dmgMod.
	/// </summary>
	float heal = 0.05f;
	
	EFFECT_ModCrit effect;
	EFFECT_ModDamageCaused effectDmg;
	
	
	public Ability_KillCount()
	{
		
	}
	
	public override void Init()
	{
		_name = "Kill Count";
		IsPassive = true;
		SetLeveledStats(PointsInvested());
	}
	
	public override void MissionStart()
	{
		killCount = 0;
	}
	
	public override void CombatStart()
	{
		// Without points, no caster is bound, no passive is attached and no boost is applied.
		if (PointsInvested() <= 0)
			return;
		
		if (!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();
		
		_caster = null;
		
		if (CombatManagerScript)
		{
			Character[] a = CombatManagerScript.GetPlayerArray();
			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] && ((PlayerCharacter)a[i]).Class.InternalName == CharacterClass.ClassName.Soldier)
				{
					_caster = a[i];
					break;
				}
			}
		}
		
		if (_caster && _caster.GetIsAlive() == true)
		{
			 _passiveEffect = _caster.gameObject.AddComponent<PASSIVE_DeathBlow>();
			_passiveEffect.reference = this;
			_passiveEffect.caster = _caster;
		}
		
		// Reapplies the tier earned in earlier combats of the same mission, since CombatStart does
		// not reset killCount.
		ApplyBoost();
	}
	
	public override void DeathBlow()
	{
		// Kills are not counted without a bound caster or while the caster is dead.
		if (_caster)
		{
			if (!_caster.GetIsAlive())
				return;
		}
		else
			return;
		killCount++;
		// Every killing blow heals at rank 3, from the first kill on; combat start does not.
		if (PointsInvested() >= 3)
			_caster.RestoreHealth((int)(_caster.hP_max * heal), _name);
		ApplyBoost();
		
	}
	
	void ApplyBoost()
	{
		// Below one full tier nothing is applied and any existing effects are left as they are.
		if (killCount < killsNeeded)
			return;
		// Removing the old effects first keeps at most one crit effect and one damage effect
		// attached, replacing the previous tier.
		if (effect)
			effect.RemoveEffect();
		if (effectDmg)
			effectDmg.RemoveEffect();
		// Integer division yields the number of completed tiers before the float multiply, e.g. 12
		// kills / 5 = 2, so rank 3 gives 2 * 0.03 = 0.06 crit and 2 * 0.02 = 0.04 damage.
		float cr = (killCount / killsNeeded) * crit;
		float dmg = (killCount / killsNeeded) * _dmgMod;
		if (_caster)
		{
			effect = _caster.gameObject.AddComponent<EFFECT_ModCrit>();
			effect.display_name = "Kill Count";
			effect.display_description = "Chance to critically hit increased " + Mathf.Abs(Mathf.Round(cr * 100)) + "%.";
			effect.showAsBuff = true;
			effect.isPersistent = true;
			
			effect.Init(_caster, _caster, cr, cr, 9999);
			
			// Below rank 2 no damage effect is created.
			if (PointsInvested() >= 2)
			{
				// Appended to the crit effect's description because the damage effect is hidden.
				effect.display_description += "\nAll damage dealt increased " + Mathf.Round(dmg * 100) + "%.";
				effectDmg = _caster.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				effectDmg.isHidden = true;
				effectDmg.isPersistent = true;
				
				effectDmg.Init(_caster, _caster, dmg, 9999);
			}
			
		}
	}
	
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			// Ranks 0 and 1 share values; other point counts leave the fields unchanged.
			case 0:
				crit = 0.01f;
				_dmgMod = 0.01f;
				break;
			case 1:
				crit = 0.01f;
				_dmgMod = 0.01f;
				break;
			case 2:
				crit = 0.02f;
				_dmgMod = 0.01f;
				break;
			case 3:
				crit = 0.03f;
				_dmgMod = 0.02f;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		
		string s = string.Empty;
		s += "Who's keeping score? ";
		s += "Your killing blows ";
		
		if (PointsInvested() >= 3)
			s += "heal " + lC + Mathf.Round(heal * 100) + "%" + lCe + " of max health and ";
		s += "score 1 point each. ";
		s += "Every " + killsNeeded + " points, ";
		
		if (PointsInvested() >= 2)
			s += "damage you deal increases " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " and ";
		s += "crit chance and crit damage increase " + lC + Mathf.Round(crit * 100) + "%" + lCe + ".\n\nThese boosts persist for the duration of the mission.";
		return s;
	}
	
	public override string GetMenuText()
	{
		string s = GetDescriptiveText();
		
		// With these thresholds, 0 points shows both previews and 1 point shows only the
		// rank-three line.
		if (PointsInvested() < 1)
			s += "\n" + _rankTwoTextPreview + lG + "Every " + killsNeeded + " points also boosts all damage you deal " + Mathf.Round(_dmgMod * 100) + "%." + lCe;
		if (PointsInvested() < 2)
			s += "\n" + _rankThreeTextPreview + lG + "Killing blows heal you for " + Mathf.Round(heal * 100) + "% of your max health." + lCe;
		
		return s;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string s = string.Empty;
		
		s += "Every " + killsNeeded + " points boosts crit chance and critical damage " + lC + Mathf.Round(crit * 100) + "%" + lCe + ".";
		
		if (PointsInvested() == 1)
			s += "\n" + _rankTwoText + lC + "Every " + killsNeeded + " points also boosts all damage you deal " + Mathf.Round(_dmgMod * 100) + "%." + lCe;
		if (PointsInvested() == 2)
			s += "\n" + _rankThreeText + lC + "Killing blows heal you for " + Mathf.Round(heal * 100) + "% of your max health." + lCe;
		
		return s;
	}
}
