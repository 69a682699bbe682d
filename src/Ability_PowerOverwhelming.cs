/*
 * Runs an activated ability that spends Void Energy to arm a one-shot buff on the caster.
 * SetLeveledStats picks the energy cost and damage modifier for the rank. GetTooltip and
 * RequirementsAreMet refuse the cast when energy is short or the buff is already armed. Execute
 * deducts energy, plays the camera, sound and chroma effect, waits two seconds, makes every mob
 * Vulnerable at rank 3, then attaches EFFECT_PowerOverwhelming with a back-reference. Consumed
 * damages every live mob, starts the cooldown and disarms. The isDeployed flag, set in ApplyEffect
 * and cleared in Consumed and CombatStart, keeps the ability from being cast twice while armed.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using Ur;
using UnityEngine;

[System.Serializable]
public class Ability_PowerOverwhelming : Ability
{
	private int vCost = 20;
	private int ve;
	/// <summary>
	/// True from ApplyEffect until Consumed or the next CombatStart; it blocks a second cast while
	/// the buff waits.
	/// </summary>
	private bool isDeployed;
	public GameObject p_highlight;
	public GameObject p_attack;
	/// <summary>
	/// 20% extra damage taken, applied to all mobs only at rank 3.
	/// </summary>
	private float vulnerable = 0.2f;

	public override void Init()
	{
		_name = "Dark Majesty";
		_tuMod = 0.25f;
		_dmgMod = 1f;
		_cooldown = 8;
		_abilityCanCrit = false;
		_abilityCanMiss = false;
		SetLeveledStats(PointsInvested());
		// Built after SetLeveledStats, so the cost shown is the rank's cost at Init time rather
		// than the field default of 20.
		_useReqMetText = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", vCost), " Void Energy");
	}

	public override void SetLeveledStats(int points)
	{
		// Higher ranks both raise damage and lower cost: rank 1 is 50% for 30 energy and rank 3 is
		// 100% for 20.
		if (points == 0 || points == 1)
		{
			_dmgMod = 0.5f;
			vCost = 30;
		}
		else if (points == 2)
		{
			_dmgMod = 0.75f;
			vCost = 25;
		}
		else if (points == 3)
		{
			_dmgMod = 1f;
			vCost = 20;
		}
	}

	public override void CombatStart()
	{
		// Clears the flag so a buff armed but never consumed in a previous combat does not block
		// casting.
		isDeployed = false;
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Consume ", vC), vCost), lCe), " "), voidWord), " to gain "), _name));
		if (PointsInvested() >= 3)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" and curse all enemies with ", vulnerableWordAlt), " boosting damage taken "), lC), Mathf.Round(vulnerable * 100)), "%"), lCe), " until the end of their turn.\n"));
		}
		else
		{
			text = RuntimeServices.op_Addition(text, ".");
		}
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nYour next Manipulation ability affects all enemies and deals ", lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " bonus weapon damage."));
		if (PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nManipulation abilities consume ", vC), "0"), lCe), " "), voidWord), " while "), _name), " is active."));
		}
		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if (PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "Manipulation abilities consume 0 Void Energy while "), _name), " is active."), lCe));
		}
		if (PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "Curse all enemies with Vulnerability, boosting damage "), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("taken ", Mathf.Round(vulnerable * 100)), "% until the end of their turn."), lCe)));
		}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Consumes ", lC), vCost), lCe), " energy "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and deals ", lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " weapon damage."));
		if (PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "Manipulation abilities consume 0 Void Energy while "), _name), " is active."), lCe));
		}
		if (PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "Curse all enemies with Vulnerability, boosting damage "), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("taken ", Mathf.Round(vulnerable * 100)), "% until the end of their turn."), lCe)));
		}
		return text;
	}

	public override int GetTuCost()
	{
		// Rounds the weapon cost scaled by _tuMod to a multiple of 5, then adds the caster
		// modifier. With TUCost 40, _tuMod 0.25 and _casterTuMod 0: 40 / 5 = 8, times 0.25 = 2,
		// times 5 = 10. The result never drops below 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		return (tuCost < 5) ? 5 : tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		tuCost = GetTuCost();
		// Cached in ve so the damage block and the failure check below compare the same reading.
		ve = GetVoidEnergy(_caster).GetVoidEnergy();
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		// Damage and effect lines are filled only when the caster can afford the cast; otherwise
		// only the title, cost and failure text appear.
		if (ve >= vCost)
		{
			CalculateDamageRange(_dmgMod);
			tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin).ToString(), " - "), Mathf.Round(dmgMax).ToString());
			tooltip.SetDamageHeader("DAMAGE");
			if (PointsInvested() >= 3)
			{
				tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, "Make all enemies Vulnerable. ");
			}
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, "Your next Manipulation ability affects all enemies");
			if (PointsInvested() >= 2)
			{
				tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, ", consumes 0 Void Energy,");
			}
			else
			{
				tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, " and deals bonus damage.");
			}
		}
		tooltipCreated = tooltip;
		tooltip.ShowVoidCost(vCost);
		// Checked after the void cost is shown; both failures can be reported in the same tooltip.
		if (ve < vCost)
		{
			AbilityFail(_useReqMetText);
		}
		if (isDeployed)
		{
			AbilityFail(RuntimeServices.op_Addition(_name, " is already active!"));
		}
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		int result;
		// An armed buff fails first, so energy is not queried while the ability is active.
		if (isDeployed)
		{
			result = 0;
		}
		else
		{
			ve = GetVoidEnergy(caster).GetVoidEnergy();
			if (ve < vCost)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
		}
		return result != 0;
	}

	public override IEnumerator Execute()
	{
		ve = GetVoidEnergy(_caster).GetVoidEnergy();
		// The full cost is deducted before the two-second wait, so energy is gone even while the
		// animation plays.
		GetVoidEnergy(_caster).SM_LoseVoidEnergy(vCost);
		Game.PlayBattleCamAnim("BattleCam_VoidPsyker_DarkMajesty");
		PlaySound("event:/abilities/void_psyker/dark_majesty");
		DoChromaEffect();
		yield return new WaitForSeconds(2f);
		if (PointsInvested() >= 3)
		{
			Character[] mobArray = CombatManagerScript.GetMobArray();
			int i = 0;
			for (int length = mobArray.Length; i < length; i++)
			{
				// Empty slots are skipped; every other entry in the mob array receives Vulnerable.
				if ((bool)mobArray[i])
				{
					ApplyVulnerable(mobArray[i], _caster, vulnerable);
				}
			}
		}
		// Arming the effect sets isDeployed, so the buff exists only after the rank 3 curse and
		// the wait.
		ApplyEffect();
		Complete(0.1f);
	}

	private void ApplyEffect()
	{
		EFFECT_PowerOverwhelming eFFECT_PowerOverwhelming = _caster.gameObject.AddComponent<EFFECT_PowerOverwhelming>();
		eFFECT_PowerOverwhelming.dmg = _dmgMod;
		eFFECT_PowerOverwhelming.lvl = PointsInvested();
		eFFECT_PowerOverwhelming.reference = this;
		eFFECT_PowerOverwhelming.p_highlight = p_highlight;
		isDeployed = true;
	}

	public virtual void Consumed()
	{
		// Fills _targets with every mob, and the loop below damages only those still alive.
		TargetAllMobs(true);
		foreach (Character _target in _targets)
		{
			if ((bool)_target && _target.GetIsAlive())
			{
				// The range is recomputed per target, and each target gets its own roll between
				// dmgMin and dmgMax.
				CalculateDamageRange(_dmgMod);
				float dmg = UnityEngine.Random.Range(dmgMin, dmgMax);
				// The attack effect spawns on every live target, whether the hit check passes or
				// not.
				GameObject gameObject = UnityEngine.Object.Instantiate(p_attack, _target.myHitFx.transform.position, Quaternion.identity);
				if (CombatManagerScript.HitCheck(_caster, _target, _hitMod) == true)
				{
					DoScreenShake(0.03f, 0.5f);
					InflictDamage(_target, _caster, dmg, true, true, true);
				}
				else
				{
					// The miss display receives the rolled damage truncated to an integer.
					DoAbility_Miss(_target, (int)dmg);
				}
			}
		}
		// The cooldown starts when the buff is used up, not at cast time, and clearing isDeployed
		// allows the next cast.
		SetCooldownRemaining(_cooldown);
		isDeployed = false;
	}
}
