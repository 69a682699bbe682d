/*
 * Gives the Soldier a charge-based ability: AddCharge builds up to maxCharge charges, and
 * activating spends them all to attach an EFFECT_Juggernaut whose damage reduction is the
 * per-charge value times the charges spent. CombatStart binds the ability to the first Soldier in
 * the player array and attaches a PASSIVE_Juggernaut that holds a back-reference to this instance.
 * Execute reads the charge count for the heal and the effect, then zeroes it. When the mode ends,
 * JuggernautEnded lets rank 3 attack each recorded attacker and returns how long those attacks
 * take.
 */
using Corale.Colore.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable()]
public class Ability_Juggernaut : Ability
{
	/// <summary>
	/// Value per charge; SetLeveledStats overwrites it for ranks 0 to 3, and the effect receives
	/// this times the charges spent.
	/// </summary>
	float dmgReduction = 0.1f;
	/// <summary>
	/// Upper bound for the clamp in AddCharge, also shown in the descriptive text.
	/// </summary>
	int maxCharge = 10;
	/// <summary>
	/// Passed unchanged to EFFECT_Juggernaut in Execute; this class reads it nowhere else.
	/// </summary>
	int maxAtk = 8;
	float heal = 0.01f;
	public bool isRiggo;
	/// <summary>
	/// Reset to zero at mission start, at combat start (only when the ability has points), and
	/// after each use.
	/// </summary>
	int charges;
	
	public Ability_Juggernaut()
	{
	}
	
	public override void AddCharge(int i)
	{
		charges += i;
		// Clamping after the add keeps charges within 0 to maxCharge for negative or oversized
		// input, e.g. 9 + 3 gives 10.
		charges = Mathf.Clamp(charges, 0, maxCharge);
	}
	
	public override void MissionStart()
	{
		charges = 0;
	}
	
	public override void Init()
	{
		_name = "Juggernaut";
		_cooldown = 5;
		_tuMod = 1.5f;
		_duration = 0;
		_dmgMod = 2.00f;
		_useCasterWeapon = true;
		_requiresRangedWeapon = true;
		_useReqMetText = "Requires at least 1 charge";
		// Runs after the base values above so the rank-dependent fields match the current
		// investment.
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			// Ranks 0 and 1 share values; any other point count leaves the fields as they were.
			case 1:
			case 0:
				dmgReduction = 0.030f;
				heal = 0.01f;
				break;
			case 2:
				dmgReduction = 0.040f;
				heal = 0.020f;
				break;
			case 3:
				dmgReduction = 0.050f;
				heal = 0.03f;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string s = string.Empty;
		s += "Each time you " + tauntWord + ", " + "Juggernaut gains 1 charge. Max " + maxCharge + " charges. ";
		s += "Activate to use all charges and enter " + _name + " Mode until your next turn.\n\n";
		s += "While active, damage to the team is redirected to you and reduced " + lC + Mathf.Round(dmgReduction * 100) + "%" + lCe + " for each charge used.";
		if (PointsInvested() >= 2)
		{
			s += "\n\nOn use, heal " + lC + Mathf.Round(heal * 100) + "%" + lCe + " of max health for each charge";
			if (PointsInvested() == 3)
				s += " and when " + _name + " ends, deal " + lC +  Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to each enemy that attacked you.";
			else
				s += ".";
		}
		return s;
	}
	
	public override string GetMenuText()
	{
		string s = GetDescriptiveText();
		
		// With these thresholds, 0 points shows both previews, 1 point shows only the rank-three
		// line, and 2 or more shows neither.
		if (PointsInvested() < 1)
			s += "\n" + _rankTwoTextPreview + lG + "On use, heal " + Mathf.Round(heal * 100) + "% of max health for each charge." + lCe;
		if (PointsInvested() < 2)
			s += "\n" + _rankThreeTextPreview + lG + "When " + _name + " Mode ends, deal " + Mathf.Round(_dmgMod * 100) + "% weapon damage to each enemy that attacked you." + lCe;
		
		return s;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string s = string.Empty;
		
		s += "Damage reduced " + lC + Mathf.Round(dmgReduction * 100) + "%" + lCe + " for each charge.";
		
		if (PointsInvested() == 1)
			s += "\n" + _rankTwoText + lC + "On use, heal " + Mathf.Round(heal * 100) + "% of max health for each charge." + lCe;
		if (PointsInvested() == 2)
			s += "\n" + _rankThreeText + lC + "When " + _name + " Mode ends, deal " + Mathf.Round(_dmgMod * 100) + "% weapon damage to each enemy that attacked you." + lCe;
		
		return s;
	}
	
	public override int GetTuCost()
	{
		// Scales the weapon TU cost in units of 5 and rounds back to a multiple of 5 before adding
		// the caster modifier, e.g. TUCost 20 gives 20/5 = 4, times 1.5 = 6, times 5 = 30, plus
		// _casterTuMod; results below 5 are raised to 5.
		int tu = (int)(Mathf.Round((_casterWeapon.TUCost/5 * _tuMod)) * 5 + _casterTuMod);
		if (tu < 5)
			tu = 5;
		return tu;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int ret = -1;
		ret = GetTuCost();
		
		tooltip.text_TU.text = ret + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = charges + " TAUNT";
		tooltip.SetDamageHeader("CHARGES");

		string s = string.Empty;
		
		
		if (charges <= 0)
			s += "Use Taunt abilities to gain charges for " + _name + ".";
		else
		{
			
			// Multiplies the rounded per-charge percentage by the charge count, e.g. 5% at rank 3
			// with 4 charges shows 20%.
			s += "Use all charges to redirect damage to you and reduce it " + Mathf.Round(dmgReduction * 100) * charges + "%";
			if (PointsInvested() >= 2)
			{
				s += " and heal for " + Mathf.Round(heal * 100) * charges + "% of health.";
				if (PointsInvested() >= 3)
					s += "\nWhen " + _name + " ends, deal damage to each enemy that attacked you.";
			}
			else
				s += ".";
			
		}
		tooltip.text_special.text = s;
		
		tooltipCreated = tooltip;
		
		// Still returns the TU cost after reporting the unmet requirement.
		if (charges <= 0)
			AbilityFail(_useReqMetText + " - Taunt some fools!");
		
		return ret;
	
	}


	
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{

		// Holding a charge is the only requirement; caster and target are not inspected.
		if (charges > 0)
			return true;
		return false;
	}
	
	public override void CombatStart()
	{
		// Without points, no caster is bound, no passive is attached and charges are not reset
		// here.
		if (PointsInvested() <= 0)
			return;
		
		if (!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();
		
		// Cleared first so that, if no Soldier is found, no caster from a previous combat is left
		// bound.
		_caster = null;
		charges = 0;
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
			PASSIVE_Juggernaut pas = _caster.gameObject.AddComponent<PASSIVE_Juggernaut>();
			pas.reference = this;
		}
	}
	
	
	
	
	#region EXECUTE
	public override IEnumerator Execute()
	{
		PlaySound("event:/abilities/soldier/juggernaut");
		DoChromaEffect(0);
		
		if (!isRiggo)
			DoShout();
		else
			DoShout("Executing 7UGG3R-N4UT. You have 20 seconds to comply.");
		// The heal and the effect are applied only after this one-second pause following the
		// shout.
		yield return new WaitForSeconds(1f);
		
		DoChromaEffect(1);
		
		if (PointsInvested() >= 2)
			_caster.RestoreHealth((int)(_caster.hP_max * (heal * charges)), _name);
		
		DoScreenShake(0.025f, 1.0f);
		
		EFFECT_Juggernaut e = _caster.gameObject.AddComponent<EFFECT_Juggernaut>();
		e.caster = _caster;
		e.target = _caster;
		e.shootDelay = CalculateCompleteDelay();
		// Total reduction for this activation, e.g. 0.04 per charge times 5 charges = 0.2, handed
		// to the effect before charges is zeroed.
		e.dmgReduction = dmgReduction * charges;
		e._dmgMod = _dmgMod;
		e.maxAtk = maxAtk;
		
		e.reference = this;
		
		if (PointsInvested() >= 3)
			e.retaliate = true;
		
		e.Init();
		
		// Reset only after the heal and the effect have read the count.
		charges = 0;
		
		Complete(0.1f);
		
	}
	
	#endregion
	
	
	public virtual IEnumerator DoJuggernautAttacks(List<Character> attackers)
	{
		foreach (Character target in attackers)
		{
			// Null attackers are skipped, and once the caster is gone or dead no further attacks
			// are made, though the loop keeps iterating.
			if (target && _caster && _caster.GetIsAlive())
			{
				// Resets the shared caster and target before each attack so DoWeaponAttack hits
				// this attacker.
				SetCasterAndTarget(_caster, target);
				DoWeaponAttack(_dmgMod, true);
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
	
	public virtual float JuggernautEnded(List<Character> attackers)
	{
		
		float delay = 0.1f;
		if (PointsInvested() >= 3)
		{
			// The estimate counts every listed attacker, including those the coroutine will skip,
			// e.g. 3 attackers with a complete delay of 0.5 give 0.1 + 3 * 0.6 = 1.9 seconds.
			delay += attackers.Count * (CalculateCompleteDelay() + 0.1f);
			// The coroutine is started but not awaited; the returned delay is the only timing
			// handed back.
			StartCoroutine(DoJuggernautAttacks(attackers));
		}
		return delay;
	}
	
}
