/*
 * Cannibalize spends void energy to bite one target, or every mob in shuffled order when the
 * caster carries EFFECT_PowerOverwhelming, and strips a random number of buffs from each target it
 * hits. Init sets the base stats, then SetLeveledStats picks bite damage, the most buffs eaten,
 * per-buff damage and cooldown growth from points invested. GetTooltip previews damage from the
 * target's current buff count and fails the ability when energy is short. Execute is the coroutine
 * that spends the energy, resolves each hit, refunds energy for eaten buffs and, at rank three,
 * grants a damage buff. Each use raises _cooldown by coolIncrease until MissionStart resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_Cannibalize : Ability
{
	//Custom Variables
	private	int absorbMin = 1;
	private	int	absorbMax = 1;
	private int voidGain = 5;
	private float biteDmg = 0.5f;
	private float buffBoost = 0.05f;
	/// <summary>
	/// Holds the energy from the most recent target whose buffs were eaten, not a running total;
	/// after the loop Execute uses it to decide whether HeadExplodeCheck runs.
	/// </summary>
	private int gained = 0;
	private List<Effect> buffs = new List<Effect>();
	private int ve;
	public VPsyker_BeamScript particleScript;
	public GameObject p_bite;
	/// <summary>
	/// Value that both Init and MissionStart restore to _cooldown, clearing the growth added by
	/// earlier uses.
	/// </summary>
	private int cooldownBase = 1;
	private int coolIncrease;
	private EFFECT_PowerOverwhelming PO;

	public override void Init()
	{
		_name = "Cannibalize";
		_tuMod = 0.5f;
		_dmgMod = 0;
		voidCost = 20;
		
		_cooldown = cooldownBase;
		SetLeveledStats(PointsInvested());
		_useReqMetText = "Requires "+voidCost+" Void Energy";
	}

	public override void AbilityIcon_Enable(AbilityIcon aI)
	{
		if (_target && _target.GetBuffs().Count > 0)
			aI.SpawnParticle(EmpoweredIcon());
	}

	public override void MissionStart()
	{
		_cooldown = cooldownBase;
	}

	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the same stats; any other value leaves the fields as they were.
		switch (points)
		{
			case 0:
			case 1:
				biteDmg = 0.3f;
				absorbMax = 2;
				_dmgMod = 0.75f;
				coolIncrease = 3;
				break;
			case 2:
				biteDmg = 0.4f;
				absorbMax = 3;
				_dmgMod = 0.75f;
				coolIncrease = 2;
				break;
			case 3:
				biteDmg = 0.5f;
				absorbMax = 4;
				_dmgMod = 1;
				coolIncrease = 1;
				break;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += 
			"Consume " + vC + voidCost + lCe + " " + voidWord + " to deal " + lC + Mathf.Round(biteDmg * 100) + "%" + lCe + " weapon damage and eat " + lC + absorbMin + lCe + " - " + lC + absorbMax + lCe + " buffs on the target. " +
			"Each buff eaten, adds "+ vC+voidGain+lCe + " " + voidWord;
		
		if (PointsInvested() >= 3)
			text += ", boosts damage " + lC + Mathf.Round(buffBoost * 100) + "%" + lCe + " for 1 turn, ";

		if (PointsInvested() >= 2)
			text += " and deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage.";
		else
			text += ".";

		if (coolIncrease == 1)
			text += "\n\nEach use increases cooldown by " + lC + coolIncrease + lCe + " turn for the duration of combat.";
		else
			text += "\n\nEach use increases cooldown by " + lC + coolIncrease + lCe + " turns for the duration of combat.";

		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();

		if (PointsInvested() < 1) text += "\n" + _rankTwoTextPreview + lG + "Each buff eaten adds " + Mathf.Round(_dmgMod * 100) + "% weapon damage." + lCe;
		if (PointsInvested() < 2) text += "\n" + _rankThreeTextPreview + lG + "Each buff boosts all damage dealt " + Mathf.Round(buffBoost * 100) + "% for 1 turn." + lCe;

		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text +=
			"Consume " + lC + voidCost + lCe + " energy to deal " + lC + Mathf.Round(biteDmg * 100) + "%" + lCe + " weapon damage and eat " + lC + absorbMin + lCe + " - " + lC + absorbMax + lCe + " buffs. ";
		text +=
			"For each effect, gain " + lC + voidGain + lCe + " energy";

		if (PointsInvested() >= 2)
			text += " and add " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage.";
		else
			text += ".";

		if (PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC + "Each buff eaten adds " + Mathf.Round(_dmgMod * 100) + "% weapon damage." + lCe;
		if (PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + "Each buff eaten boosts all damage you deal " + Mathf.Round(buffBoost * 100) + "% for 1 turn." + lCe;

		return text;
	}

	public override int GetTuCost()
	{
		// Example: a TUCost of 30 gives 30/5 = 6, times 0.5 = 3, rounded and times 5 = 15, plus
		// _casterTuMod; results below 5 are raised to 5.
		int TU=(int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if(TU<5) TU = 5;
		return TU;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int TU = -1;
		TU = GetTuCost();
		PO = _caster.gameObject.GetComponent<EFFECT_PowerOverwhelming>();

		tooltip.text_TU.text = TU + " Time Units";
		tooltip.text_title.text = _name;


		//Buffs
		buffs = _target.GetBuffs();


		//Void Energy
		ve = GetVoidEnergy (_caster).GetVoidEnergy();

		// From rank two the preview adds _dmgMod for every buff the target has, not the random,
		// capped number Execute actually eats.
		if (ve >= VoidCost())
		{
			//Damage
			if (PointsInvested()<2)
				CalculateDamageRange (biteDmg);
			else
				CalculateDamageRange (biteDmg+(_dmgMod*buffs.Count));

			//Check PO Status
			if (PO)
			{
				// Power Overwhelming adds its own bonus on top of the computed range.
				dmgMin += PO.Calculate_DmgMin(_caster);
				dmgMax += PO.Calculate_DmgMax(_caster);
				tooltip.SetDamageHeader("DAMAGE PER TARGET");
			}

			hC = GetHitChance();
			string hitString = GetHitString(hC);
			
			tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
			tooltip.text_hit.text = hitString;

			if (buffs.Count > 0)
				tooltip.text_special.text = "Purges buffs from the target to gain energy and boost damage.";


		}


		//Target Queue
		tooltipCreated = tooltip;
		tooltip.ShowVoidCost(VoidCost());
		// Without Power Overwhelming only the single target is marked; with it every mob is
		// marked.
		if (!PO)
			CombatTargetingScript.CreateElipse(_target,true);
		else
			TargetAllMobs();

		//Fail
		if (ve < VoidCost())
			AbilityFail (_useReqMetText);

		return TU;
	}

	public override IEnumerator Execute()
	{
		bool bool_true = true;
		gained = 0;
		// Energy is spent before any hit check, so a miss still costs the full amount.
		GetVoidEnergy (_caster).SM_LoseVoidEnergy (VoidCost ());
		PO = _caster.gameObject.GetComponent<EFFECT_PowerOverwhelming>();

		if (PO)
		{
			TargetAllMobs(true);
			ShuffleTargets();
		}
		else
		{
			_targets = new List<Character>();
			_targets.Add(_target);
		}
		DoChromaEffect ();

		int mostEaten = 0;
		// This first roll has no buff bonus and is the value shown when the attack misses.
		float damage = 0; // damage calculated regardless of miss or hit
		
		foreach (Character target in _targets)
		{
			if (target)
			{ 
				// Helpers read _target, so it is reassigned for each target; after the loop it
				// holds the last one.
				_target = target;
				
				CalculateDamageRange(biteDmg);
				damage = UnityEngine.Random.Range(dmgMin, dmgMax);

				if (p_bite)
				{

					GameObject fx = GameObject.Instantiate(p_bite, _target.myHitFx.transform.position, Quaternion.identity);
					PlayPositionalFMODEvent("event:/abilities/void_psyker/cannibalize", _target);
				}
				
				if (CombatManagerScript.HitCheck(_caster, _target, _hitMod) == bool_true)
				{

					DoScreenShake (.04f, 1);
					buffs = _target.GetBuffs();
					float bonusDmg = 0;
					if (buffs != null && buffs.Count > 0)
					{
						// The int overload of Random.Range excludes its upper bound, so the +1
						// makes absorbMax reachable; at rank three this rolls 1 to 4, then drops
						// to 2 if the target has only 2 buffs.
						int eat = UnityEngine.Random.Range(absorbMin, absorbMax + 1);
						int eaten=0;
						if (eat > buffs.Count) eat = buffs.Count;
						// Records the capped roll even if some purges fail, so Engorge can exceed
						// the number of buffs actually eaten.
						if (eat > mostEaten) mostEaten = eat;
						for (; eat > 0; eat--)
						{
							if (_target.PurgeBuff())
							{
								_target.DoFlinch();
								eaten++;
							}

						}
						if (eaten > 0)
						{
							// The bonus applies only while the target is still alive after the
							// flinches.
							if (PointsInvested()>=2 && _target && _target.GetIsAlive()) bonusDmg += _dmgMod*eaten;
							EatEnergy(eaten);
						}


					}

					// Re-rolled with the bonus; at rank three, eating 2 buffs gives 0.5 + 1 × 2 =
					// 2.5 times weapon damage.
					CalculateDamageRange(biteDmg+bonusDmg);
					damage = UnityEngine.Random.Range(dmgMin, dmgMax);


					InflictDamage(_target, _caster, damage, true, true, true);

					// damage shield if target has one
					ApplyShieldDamage(_target);

				}
				else
				{
					DoAbility_Miss(_target, (int)damage);
				}

				yield return new WaitForSeconds(.1f);
			}
		}

		// Example: eating 3 buffs on one target gives 3 × 0.05 = 0.15 extra damage.
		if (mostEaten > 0 && PointsInvested() >= 3) Engorge(mostEaten);

		if (PO)
		{
			PO.Consumed();

			yield return new WaitForSeconds(1);
		}



		_cooldown += coolIncrease;

		// When energy was gained, Complete is called only if HeadExplodeCheck returns false.
		if (gained > 0)
		{
			if (!HeadExplodeCheck(_caster)) 
				Complete(1.5f);
		}
		else
			Complete(1.5f);
	}

	private void EatEnergy(int a)
	{
		// Overwrites rather than adds, so gained reflects only this target.
		gained = a * voidGain;
		AddVoidEnergy (gained);
	}

	private void Engorge(int a)
	{
		EFFECT_ModDamageCaused[] eDam = _caster.gameObject.GetComponents<EFFECT_ModDamageCaused>();
		float amt = a * buffBoost;
		foreach (EFFECT_ModDamageCaused i in eDam)
		{
			if (i && i.internal_name == "VP_CANNIBAL")
			{
				// An existing VP_CANNIBAL buff stronger than the new amount is kept and nothing is
				// added; weaker or equal ones are removed first. Example: an existing 0.10 is
				// replaced by a new 0.15.
				if (i.amount > amt)
					return;
				{
					i.RemoveEffect();
				}
			}
		}
		// The new buff is initialised with the caster as both source and owner and a duration
		// argument of 2.
		EFFECT_ModDamageCaused m = _caster.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		m.display_name = "Cannibalism";
		m.internal_name = "VP_CANNIBAL";
		m.Init(_caster, _caster, amt, 2);
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		_caster = caster;
		ve = GetVoidEnergy (caster).GetVoidEnergy();

		// Also stores the caster in _caster, which later calls depend on.
		if (ve < VoidCost())
			return false;
		return true;
	}


	private void AddVoidEnergy(int amount)
	{
		
		// DontRequireReceiver means no error is raised if no component on the caster handles the
		// message.
		_caster.gameObject.SendMessage("SM_AddVoidEnergy", amount, SendMessageOptions.DontRequireReceiver);
		
	}

	/// <summary>
	/// Removes the given number of pips from the target's shield and refreshes its tab; nothing
	/// happens for a null target or one with no shield.
	/// </summary>
	protected override void ApplyShieldDamage(Character target, int pips)
	{
		if (target != null)
		{
			// remove pips from shield for attacks that target shield
			Item_Shield shield = target.Inventory.GetShield();
			
			if (shield != null)
			{
				// reduce shield
				shield.RemovePips(pips);

				// update target tab to show new shield level
				target.UpdateTab();
			}
		}
	}

}
