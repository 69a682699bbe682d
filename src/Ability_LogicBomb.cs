/*
 * Defines a virus ability that, on a hit, deals immediate infection damage and attaches an
 * EFFECT_HackerLogicBomb. The effect carries per-turn damage, the explosion fraction and a
 * duration. The effect holds a reference to this ability. DoExplosionAttackOn deals explosion
 * damage to a given character and, from rank 2, resets the passed effect's duration. Init sets
 * base values, then SetLeveledStats picks the three damage fractions for the rank. A target can
 * hold only one Logic Bomb: the requirement check and tooltip reject infected targets, and
 * ApplyBomb removes any existing one before adding another.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Ability_LogicBomb : Ability 
{
	/// <summary>
	/// Fraction of weapon damage dealt by each explosion in DoExplosionAttackOn, also passed to the
	/// effect's Init.
	/// </summary>
	float _bombDmg;
	/// <summary>
	/// Fraction of weapon damage dealt once on the initial hit in Execute.
	/// </summary>
	float infection;
	float _critMod;
	
	public Ability_LogicBomb ()
	{
		infection = 0.5F;
		_critMod = 1.00F;
	}
	
	public override void Init()
	{
		_name = "Virus: Logic Bomb";
		
		_tuMod = 0.25F;
		_dmgMod = 1.00F; // % of weapon damage
		_cooldown = 2; // number of turns before it can be used again
		_duration = 3; // number of turns the effect persists. The effect object itself is what tracks this for you
		_abilityCanCrit = false;
		_isVirus = true;
		
		// Runs last so the rank values replace the base ones. An unmatched points value keeps
		// _dmgMod at 1.00, _bombDmg at 0 and infection at the constructor's 0.5.
		SetLeveledStats(PointsInvested());
	}
		
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			case 0:
			case 1:
				_dmgMod = 0.2F; // % of weapon damage
				_bombDmg = 0.3F; // % of weapon damage
				infection = 0.3F; // % of weapon damage
			break;
			
			case 2:
				_dmgMod = 0.25F; // % of weapon damage
				_bombDmg = 0.4F; // % of weapon damage
				infection = 0.4F; // % of weapon damage
			break;
			
			case 3:
				_dmgMod = 0.3F; // % of weapon damage
				_bombDmg = 0.5F; // % of weapon damage
				infection = 0.5F; // % of weapon damage
			break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		String temp = string.Empty;
		
		temp += "Infect the target with a Logic Bomb virus. \n";
		temp += "Deal " + lC + Mathf.Round(infection * 100) + "%" + lCe + " weapon damage on infection and " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage each turn for " + _duration + " turns. ";
		
		temp += "\n\nIf an infected enemy is critically hit they deal " + lC + Mathf.Round(_bombDmg * 100) + "%" + lCe + " weapon damage to adjacent enemies.";

		if (PointsInvested() >= 2) temp += "\n\nWhen a Logic Bomb explosion deals damage, the duration is refreshed.";
		if (PointsInvested() >= 3) temp += "\n\nWhile Logic Bomb is active it has a chance to Divide By Zero. Obviously this is fatal to most enemies.";

		return temp;
	}
	
	public override string GetMenuText()
	{
		String temp = GetDescriptiveText();
		
		if (PointsInvested() < 1) temp += "\n" + _rankTwoTextPreview + lG + "When a Logic Bomb explosion deals damage, the duration is refreshed." + lCe; 
		if (PointsInvested() < 2) temp += "\n" + _rankThreeTextPreview + lG + "While Logic Bomb is active it has a chance to Divide By Zero. Obviously this is fatal to most enemies." + lCe; 
		
		return temp;
	}
	
	public override string GetMenuText_NextLevel()
	{
		String temp = String.Empty;
		
		temp += "Deal " + lC + Mathf.Round(infection * 100) + "%" + lCe + " weapon damage on infection and " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " each turn. ";
		temp += "On crit, deal " + lC + Mathf.Round(_bombDmg * 100) + "%" + lCe + " weapon damage to adjacent enemies.";
		
		if (PointsInvested() == 1) temp += "\n" + _rankTwoText + lC + "When a Logic Bomb explosion deals critical damage, the duration is refreshed." + lCe;
		if (PointsInvested() == 2) temp += "\n" + _rankThreeText + lC + "While Logic Bomb is active it has a chance to Divide By Zero. Obviously this is fatal to most enemies." + lCe; 

		return temp;
	}

	public override int GetTuCost()
	{
		// Same five-step rounding as Kill Switch. For TUCost 40: 40 / 5 = 8, times 0.25 is 2,
		// times 5 is 10, plus the caster's modifier, never below 5.
		int returnVar = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);		
		if (returnVar < 5) returnVar = 5;
		
		return returnVar;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{		
		int tuCost = -1;	
		
		tuCost = GetTuCost();		
		hC = GetHitChance();
		string hitString = GetHitString(hC);

		tooltip.text_TU.text = tuCost.ToString() + " Time Units";		
		tooltip.text_title.text = _name;
		
		// Each CalculateDamageRange call overwrites dmgMin and dmgMax, so each displayed value is
		// read right after its matching call.
		CalculateDamageRange(infection);
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);

		CalculateDamageRange(_dmgMod);
		// The per-turn figure is the rounded midpoint of the range; for example, 4–8 shows 6 PER
		// TURN.
		tooltip.SetDamageHeader("DAMAGE & " + Mathf.Round((dmgMin + dmgMax) / 2) + " PER TURN");

		tooltip.text_hit.text = hitString;

		CalculateDamageRange(_bombDmg);
		tooltip.text_special.text = "Damage adjacent enemies when target is crit";
		tooltipCreated = tooltip;
		if (PointsInvested() >= 3) tooltip.text_special.text += " and has a chance to instantly kill common enemies.";
		else tooltip.text_special.text += ".";

		EFFECT_HackerLogicBomb b = _target.gameObject.GetComponent<EFFECT_HackerLogicBomb>();
		// Reports failure when the target already has a Logic Bomb, matching RequirementsAreMet.
		if (b) AbilityFail("Target is already infected with Logic Bomb virus");

		CombatTargetingScript.CreateElipse(_target, true);

		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		EFFECT_HackerLogicBomb bomb = target.gameObject.GetComponent<EFFECT_HackerLogicBomb>(); 
		// Unity object truth test: true only when no Logic Bomb component is found on the target.
		return !bomb;
	}

	public override IEnumerator Execute ()
	{
		bool hit = true;

		DoChromaEffect();
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		PlaySound("event:/abilities/hacker/logic_bomb");

		float damage = 0;

		// On a miss, DoAbility_Miss is called with damage still 0.
		if (CombatManagerScript.HitCheck(_caster, _target, 0) == hit) //crit doesnt matter
		{	
			// INITIAL INFECTION DAMAGE
			CalculateDamageRange(infection);
			damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			InflictDamage(_target, _caster, damage, true, true, true);

			// APPLY BOMB EFFECT
			CalculateDamageRange(_dmgMod);
			damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			ApplyBomb(_target, damage);
		}
		else 
		{
			DoAbility_Miss(_target, (int)damage);
		}
		
		Complete(0.10F);

		// With no yield the method is not an iterator, so all of the above runs at call time and
		// an empty enumerator is returned.
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	//could be called multiple times -- this does the damage neccessary for the explosions
	public virtual void DoExplosionAttackOn(Character target, bool isInfected, EFFECT_HackerLogicBomb e)
	{
		bool hit = true;

		// Hands the explosion victim to SetCasterAndTarget before the hit check, which reads
		// _caster and _target.
		SetCasterAndTarget(_caster, target);

		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		float damage = 0;

		if (CombatManagerScript.HitCheck(_caster, _target, 0) == hit) //crit doesnt matter
		{	
			 damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			 // Worked example: a roll of 15 from a 10–20 weapon, times a _bombDmg of 0.5, is 7.5;
			 // adding 7.5 × a _casterDmgMod of 0.2 gives 9.
			 damage *= _bombDmg;
			 damage += damage * _casterDmgMod;
			 InflictDamage(_target, _caster, damage, true, true, true);

			// From rank 2, a landed explosion resets the passed effect's duration to its base
			// value; a null effect skips this.
			if (PointsInvested() >= 2 && e != null) e.duration = e.base_duration;
			
		}
		else 
		{
			DoAbility_Miss(_target, (int)damage);
		}
	}

	public virtual void ApplyBomb(Character target, float damage)
	{
		EFFECT_HackerLogicBomb b = target.gameObject.GetComponent<EFFECT_HackerLogicBomb>();
		// Removes any existing bomb before the new one is added.
		if (b) b.RemoveEffect();
		
		b = target.gameObject.AddComponent<EFFECT_HackerLogicBomb>();
		// Rank 3 sets the effect's Divide By Zero chance.
		if (PointsInvested() >= 3) b.divideChance = 1;
		
		// Gives the effect a back-reference to this ability and the current rank before its Init
		// runs.
		b.reference = this;
		b.abilityLevel = PointsInvested();
		b.Init(target, _caster, damage, _bombDmg, _duration);
	}
}
