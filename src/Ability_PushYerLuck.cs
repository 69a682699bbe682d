/*
 * A pistol-only attack whose damage grows with each consecutive successful use. _useCount holds
 * the streak. The tooltip, the attack and the failure roll all scale with it. Each Execute rolls a
 * failure chance of _useCount times _overheatChance percent. On failure every mob is taunted onto
 * the caster, the streak resets and the ability gets a failCool-turn cooldown. Combat start and
 * end also clear the streak, so it never carries between fights.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_PushYerLuck : Ability
{
	private float _dmgBoost;
	private int _overheatChance = 0;
	private float _stunPenalty;
	private float _critBoost = 0.1f;
	/// <summary>
	/// Consecutive successful uses. It multiplies the damage boost, the failure chance and the
	/// rank-3 cost reduction.
	/// </summary>
	private int _useCount;
	private PASSIVE_DualWield smuggler;
	private bool isDualWield;
	private PASSIVE_FanTheHammers fanTheHammers;
	private int failCool = 5;
	
	private int tuBoost = 10;
	
	public override void  Init()
	{
		_name = "Push Yer Luck";
		_dmgMod = 1f;
		_tuMod = 1f;
		
		_useReqMetText = "Requires Pistol";
		
		_useCasterWeapon = true;
		
		_isGunslingerAbility = true;
		
		SetLeveledStats (PointsInvested());
	}
	
	public override void  SetLeveledStats(int points)
	{
		// Points above 3 match no case, so the previously set values stay in place.
		switch (points)
		{
		case 0: case 1:
			_dmgBoost = 0.4f;
			_stunPenalty = 1f;
			_overheatChance = 15;
			break;
		case 2:
			_dmgBoost = 0.45f;
			_stunPenalty = 0.75f;
			_overheatChance = 13;
			break;
		case 3:
			_dmgBoost = 0.5f;
			_stunPenalty = 0.5f;
			_overheatChance = 10;
			break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string theString = string.Empty;
		
		theString = "Charge forward brashly and shoot for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage. "; 
		
		theString += "Each use ";
		if (PointsInvested() >= 3) theString += " reduces Time Unit cost by " + tuBoost + ", ";
		theString += "boosts damage " + lC + Mathf.Round(_dmgBoost * 100)  + "%" + lCe;
		if (PointsInvested() >= 2) theString += ", crit chance " + lC + Mathf.Round(_critBoost*100) + "%" + lCe + " for 1 turn,";
		theString += " and chance to " + tauntWord + " all enemies " + lC+Mathf.Round(_overheatChance) +"%"+lCe+".\n";
		
		theString += "\nIf you " + tauntWord + ", " + _name + " resets and gains a " + failCool + " turn cooldown. ";
		return theString;
	}
	
	public override string GetMenuText()
	{
		
		string theString = GetDescriptiveText();
		
		if (PointsInvested() < 1) theString += "\n" + _rankTwoTextPreview + lG + "Each boosts crit chance " + Mathf.Round(_critBoost*100) + "% for 1 turn." + lCe;
		if (PointsInvested() < 2) theString += "\n" + _rankThreeTextPreview + lG + "Each use reduces the cost of " + _name + " by " + tuBoost + " Time Units." + lCe;
		return theString;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string theString = string.Empty;
		
		theString += "When used repeatedly, boost weapon damage " + lC + Mathf.Round(_dmgBoost * 100)  + "%" + lCe;
		if (PointsInvested() >= 2) theString += ", boosts crit chance " + lC+ Mathf.Round(_critBoost*100) + "%" + lCe + ",";
		theString += " and chance to " + tauntWord + " increases " + lC+Mathf.Round(_overheatChance) +"%"+lCe+". ";
		if (PointsInvested() == 1) theString += "\n" + _rankTwoText + lC + "Each use boosts crit chance " + Mathf.Round(_critBoost*100) + "% for 1 turn." + lCe;
		if (PointsInvested() == 2) theString += "\n" + _rankThreeText + lC + "Each use reduces the cost of " + _name + " by " + tuBoost + " Time Units." + lCe;
		return theString;
	}
	
	public override int GetTuCost(float mod)
	{
		// Weapon cost is scaled by mod, rounded to a multiple of 5, then offset by _casterTuMod,
		// with a floor of 5. For example, TUCost 40 with mod 1 gives 8*5=40 plus the offset.
		int theCost = (int)(Mathf.Round(_casterWeapon.TUCost/5*mod)*5 + _casterTuMod);
		if (theCost < 5) theCost = 5;
		
		return theCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		// The dual-wield flag is recomputed on every tooltip. The passive must have a level above
		// 0 and the caster must be holding a pistol.
		isDualWield = false;
		smuggler = _caster.gameObject.GetComponent<PASSIVE_DualWield>();
		if (smuggler && smuggler.abilityLevel > 0 && _caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol) isDualWield = true;
		fanTheHammers = _caster.gameObject.GetComponent<PASSIVE_FanTheHammers>();
		
		int theCost = -1;
		theCost = GetTuCost(_tuMod);
		
		if (PointsInvested() >= 3) 
		{
			// With 40 base cost, two stored uses give 40-20=20. Four uses would give 0, which
			// clamps to 5.
			theCost -= tuBoost * _useCount;
			if (theCost < 5) theCost = 5;
		}
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// The multiplier grows linearly with the streak. With _dmgMod 1, _dmgBoost 0.4 and two
		// uses, damage is 1.8x weapon damage.
		dmgMin *= _dmgMod + (_dmgBoost * _useCount);
		dmgMax *= _dmgMod + (_dmgBoost * _useCount);
		
		if(isDualWield)
		{
			dmgMin *= 1.5f;
			dmgMax *= 1.5f;
		}
		if (_casterDmgMod != 0){
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
		}
		
		hC = GetHitChance(); 
		string hitString = GetHitString(hC);
		
		tooltip.text_TU.text = "" + theCost + " Time Units";
		tooltip.text_title.text = "" + _name;
		tooltip.text_damage.text = "" + Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = "Boosts damage ";
		if (PointsInvested() >= 3) tooltip.text_special.text += "and reduces Time Unit cost ";
		tooltip.text_special.text += "with each use. Chance to Taunt all enemies and reset boosts.";
		
		tooltipCreated = tooltip;
		
		// A non-pistol weapon marks the tooltip with the requirement text rather than hiding it.
		if(_casterWeapon.Category != Item_Weapon.WeaponCategory.Pistol)	AbilityFail(_useReqMetText);
		
		CombatTargetingScript.CreateElipse(_target, true);
		
		return theCost;	
	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if (caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol) return true;
		else return false;
	}
	
	public override IEnumerator  Execute()
	{
		// The delay is reset here because a failure adds a second to it inside DoPushYerLuck.
		_completeDelay = 0.1f;
		DoPushYerLuck();
		DoChromaEffect();
		yield return new WaitForSeconds(_completeDelay);
		Complete(0.1f);
	}
	
	private void  DoPushYerLuck()
	{
		bool abilityFail = false;
		// The cooldown is cleared on every use, so it is only nonzero right after a failure.
		_cooldown = 0;
		
		// At rank 1 the first use can't fail. After three uses the chance is 45%, since the roll
		// runs from 1 to 100 and fails when it is at or below 45.
		int extraFailChance = _useCount*_overheatChance;
		int roll = Random.Range(1, 101);
		if (roll <= extraFailChance){
			DoMissEffect();
			abilityFail = true;
			_cooldown = failCool;
		}
		
		
		if (!abilityFail && PointsInvested() >= 2) StackCrit();
		
		// On failure, DoMissEffect has already zeroed _useCount, so the attack uses the base
		// multiplier. On success the count rises after the attack, so the new boost only applies
		// to the next use.
		DoWeaponAttack(_dmgMod + _dmgBoost * _useCount, true);
		if(!abilityFail) _useCount += 1;
	}
	
	private void  DoMissEffect()
	{
		CombatManagerScript.CreateMessage(_caster.GetName() + " has drawn the enemy's ire!", 1);
		TargetAllMobs(false);
		foreach (Character target in _targets)
		{
			if (target)
			{
				EFFECT_Taunt taunt = target.gameObject.AddComponent<EFFECT_Taunt>();
				taunt.targets.Add(target);
				taunt.caster = _caster;
				taunt.target = target;
				taunt.duration = 1;
				taunt.Init();
			}
		}
		_useCount = 0;
		// This extends the wait in Execute before Complete by one second.
		_completeDelay += 1f;
	}
	
	private int CalculateStunAmount(float _stunDuration)
	{
		int theCost = (int)(Mathf.Round(_caster.Inventory.GetWeapon().TUCost/5*_stunDuration) * 5);
		if (theCost < 5) theCost = 5;
		
		return theCost;
	}
	
	public override void  SM_CombatStart()
	{
		// The streak starts from zero in each combat.
		_useCount = 0;
	}
	
	public override void  SM_CombatOver()
	{
		base.SM_CombatOver();
		_useCount = 0;
	}
	
	private void StackCrit()
	{
		// An existing crit effect is stacked instead of being duplicated. Otherwise a new one is
		// created lasting 2 turns with the single-step boost.
		EFFECT_ModCrit_PushYerLuck effect = _caster.gameObject.GetComponent<EFFECT_ModCrit_PushYerLuck>();
		if (effect)
		{
			effect.Stack();
		}
		else
		{
			effect = _caster.gameObject.AddComponent<EFFECT_ModCrit_PushYerLuck>();
			effect.critBoost = _critBoost;
			effect.caster = _caster;
			effect.duration = 2;
			effect.showAsBuff = true;
			effect.display_name = "Push Yer Luck";
			effect.Init();
		}
	}
}
