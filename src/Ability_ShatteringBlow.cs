/*
 * A combat ability that spends the caster's force energy to strike one target with scaled weapon
 * damage and to lower that target's armor for a number of turns. At higher ranks it also stuns a
 * Vulnerable target and can make the target Vulnerable on a critical hit. Init and SetLeveledStats
 * fill the per-rank fields, and the text, tooltip and combat methods all read those fields.
 * GetTooltip or RequirementsAreMet fetch the caster's PASSIVE_ForceEnergy into forceEnergyEffect,
 * and Execute and UseForceEnergy then read and spend through it. Execute is a coroutine: it rolls
 * the hit, waits, applies damage and the shatter effect, spends energy, and then either completes
 * or, with loopAbility, starts again.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using Boo.Lang;

[Serializable]
public class Ability_ShatteringBlow : Ability
{
	public PASSIVE_ForceEnergy forceEnergyEffect;
	
	public int forceEnergy;
	
	/// <summary>
	/// Cost in force energy. The 60 here is replaced by SetLeveledStats for any rank from 0 to 3.
	/// </summary>
	private int forceCost = 60;
	
	/// <summary>
	/// Fraction of armor removed. It is stored as a negative amount on the FP_SHATTER effect.
	/// </summary>
	private float armorNerf = 0.5f;
	
	/// <summary>
	/// Multiplier on the weapon's Time Unit cost that CalculateStunAmount uses to size the stun.
	/// </summary>
	private float stun = 1f;
	
	public GameObject p_fist;
	
	public GameObject p_impact;
	
	public bool loopAbility;
	
	/// <summary>
	/// Extra fraction of damage added against a Vulnerable target, applied before _dmgMod.
	/// </summary>
	private float dmgBoost;
	
	/// <summary>
	/// Strength passed to ApplyVulnerable on a rank-3 crit. No rank changes it.
	/// </summary>
	private float vulnerable = 0.2f;
	
	public override void Init()
	{
		_name = "Shattering Blow";
		_tuMod = 1f;
		// SetLeveledStats also writes _useReqMetText, so the line below produces the same string
		// again.
		SetLeveledStats(PointsInvested());
		_useReqMetText = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", forceCost), " Force Energy ");
	}
	
	/// <summary>
	/// Ranks 0 and 1 share the first tier. Any other value outside 0 to 3 leaves every field as it
	/// was. For example, rank 2 gives a cost of 35 and the text "Requires 35 Force Energy ".
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		if (points == 0 || points == 1)
		{
			_dmgMod = 1.25f;
			armorNerf = 0.3f;
			forceCost = 40;
			_duration = 3;
			dmgBoost = 0.25f;
			stun = 1f;
		}
		else if (points == 2)
		{
			_dmgMod = 1.5f;
			armorNerf = 0.6f;
			forceCost = 35;
			_duration = 4;
			dmgBoost = 0.35f;
			stun = 1f;
		}
		else if (points == 3)
		{
			_dmgMod = 1.75f;
			armorNerf = 0.9f;
			forceCost = 30;
			_duration = 5;
			dmgBoost = 0.5f;
			stun = 1.5f;
		}
		_useReqMetText = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", forceCost), " Force Energy ");
	}
	
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		// Each fraction is shown as a whole percent, so a _dmgMod of 1.5 becomes "150%". The
		// numbers are wrapped in the oC/lC and lCe markers.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Expend ", oC), forceCost), lCe), " "), forceWord), " to deal "), lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " weapon damage "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and reduce target armor ", lC), Mathf.Round(armorNerf * 100)), "%"), lCe), " for "), lC), _duration), lCe), " turns."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nIf the target is ", vulnerableWord), ", boost the damage of "), _name), " by "), lC), Mathf.Round(dmgBoost * 100)), "%"), lCe), " weapon damage"));
		// Below rank 2 the Vulnerable sentence is closed with a period, because it has no stun
		// clause.
		if (PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" and ", stunWord), " for "), lC), Mathf.Round(stun * 100)), "%"), lCe), " of the Time Unit value of your weapon."));
		}
		else
		{
			text = RuntimeServices.op_Addition(text, ".");
		}
		if (PointsInvested() >= 3)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nCritical hits from ", _name), " make the target "), vulnerableWord), ", boosting damage taken "), lC), Mathf.Round(vulnerable * 100)), "%"), lCe), " until the end of their turn."));
		}
		return text;
	}
	
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		// At rank 0 both previews are added. At rank 1 only the rank-three preview is added. Both
		// use the current stun and vulnerable values.
		if (PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "If the target is Vulnerable, Stun for "), Mathf.Round(stun * 100)), "% of the Time Unit value of your weapon."), lCe));
		}
		if (PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "Critical hits make the target Vulnerable, boosting damage taken "), Mathf.Round(vulnerable * 100)), "% until the end of their turn."), lCe));
		}
		text = RuntimeServices.op_Addition(text, "\n");
		text = RuntimeServices.op_Addition(text, forceEnergyDisclaimer);
		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Expend ", oC), forceCost), lCe), " "), forceWord), " to deal "), lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " weapon damage "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and reduce target armor ", lC), Mathf.Round(armorNerf * 100)), "%"), lCe), " for "), lC), _duration), lCe), " turns."));
		// The first two sentences match GetDescriptiveText. Only the unlock text for the next rank
		// (2 or 3) is appended, using the field values as currently set.
		if (PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "If the target is Vulnerable, Stun for "), Mathf.Round(stun * 100)), "% of the Time Unit value of your weapon."), lCe));
		}
		if (PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "Critical hits make the target Vulnerable, boosting damage taken "), Mathf.Round(vulnerable * 100)), "% until the end of their turn."), lCe));
		}
		return text;
	}
	
	public override int GetTuCost()
	{
		// Scales the weapon's cost and rounds it to a multiple of 5 before adding _casterTuMod.
		// For example, TUCost 40 with _tuMod 1 gives 8 × 5 = 40.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		// The floor of 5 catches results made small or negative by _casterTuMod.
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		forceEnergy = forceEnergyEffect.forceEnergy;
		_useCasterWeapon = true;
		int tuCost = -1;
		tuCost = GetTuCost();
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		// The damage steps follow the same order as Execute so that the preview matches. With a
		// 10–20 weapon, a Vulnerable target at rank 2 and _casterDmgMod 0.1: 13.5 × 1.5 = 20.25,
		// plus 10% = 22.275, shown as 22.
		if (HasVulnerable(_target))
		{
			dmgMin += dmgMin * dmgBoost;
			dmgMax += dmgMax * dmgBoost;
		}
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		dmgMin += dmgMin * _casterDmgMod;
		dmgMax += dmgMax * _casterDmgMod;
		tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nShatter target armor for ", _duration), " turns. ");
		tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, "If the target is Vulnerable, deal bonus damage");
		if (PointsInvested() >= 2)
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, " and Stun. ");
		}
		else
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, ". ");
		}
		if (PointsInvested() >= 3)
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, "On crit, make the target Vulnerable.");
		}
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		tooltip.text_hit.text = hitString;
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin).ToString(), " - "), Mathf.Round(dmgMax).ToString());
		tooltip.ShowForceCost(forceCost);
		tooltipCreated = tooltip;
		forceEnergy = forceEnergyEffect.forceEnergy;
		// Too little energy marks the ability as failed, but the Time Unit cost is still returned.
		if (forceEnergy < forceCost)
		{
			AbilityFail(_useReqMetText);
		}
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}
	
	/// <summary>
	/// Caches the force component only when it is not already set. Energy equal to the cost passes,
	/// so 35 against 35 is met.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if (!forceEnergyEffect)
		{
			forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		}
		forceEnergy = forceEnergyEffect.forceEnergy;
		int result;
		if (forceEnergy < forceCost)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}
	
	private void DoAttackParticle(bool isHit)
	{
		// The fist effect is spawned at the target's hit point and kept attached to it.
		GameObject gameObject = UnityEngine.Object.Instantiate(p_fist, _target.myHitFx.transform.position, Quaternion.identity);
		gameObject.GetComponent<FollowTransform>().targetTransform = _target.myHitFx.transform;
	}
	
	public override IEnumerator Execute()
	{
		Game.PlayBattleCamAnim("BattleCam_ForcePsyker_ShatteringBlow");
		forceEnergy = forceEnergyEffect.forceEnergy;
		// The hit is rolled before the 2-second wait, but the damage is rolled after it.
		bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		if (loopAbility)
		{
			isHit = true;
		}
		if (isHit)
		{
			PlayPositionalFMODEvent("event:/abilities/force_psyker/shattering_blow", _target, "hit", 1f);
		}
		else
		{
			PlayPositionalFMODEvent("event:/abilities/force_psyker/shattering_blow", _target, "hit", 0f);
		}
		DoAttackParticle(isHit);
		yield return new WaitForSeconds(2f);
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		// Damage is rolled between the weapon's minimum and maximum, then modified the same way as
		// the tooltip range.
		float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
		if (HasVulnerable(_target))
		{
			damage += damage * dmgBoost;
		}
		damage *= _dmgMod;
		damage += damage * _casterDmgMod;
		if (isHit == true)
		{
			DoChromaEffect();
			GameObject impact = UnityEngine.Object.Instantiate(p_impact, _target.transform.position, Quaternion.identity);
			DoScreenShake(0.15f, 3f);
			bool critHit = InflictDamage(_target, _caster, damage, true, true, true);
			// Shield damage and shatter are applied only if the target survived the hit.
			if ((bool)_target && _target.GetIsAlive())
			{
				ApplyShieldDamage(_target);
				ApplyShatter(_target, critHit);
			}
		}
		else
		{
			// The rolled damage is truncated to an int for the miss display.
			DoAbility_Miss(_target, (int)damage);
		}
		// Energy is spent whether the attack hits or misses.
		UseForceEnergy(forceCost);
		// In loop mode Complete is not called. The coroutine instead restarts itself every 5
		// seconds, and each run is a guaranteed hit that spends energy again.
		if (!loopAbility)
		{
			Complete(0.1f);
			yield break;
		}
		yield return new WaitForSeconds(5f);
		StartCoroutine(Execute());
	}
	
	private void ApplyShatter(Character t, bool isCrit)
	{
		if (!t || !t.GetIsAlive())
		{
			return;
		}
		// The Vulnerable check runs before this hit can apply Vulnerable, so a rank-3 crit does
		// not stun on the same hit.
		if (HasVulnerable(t) && PointsInvested() >= 2)
		{
			ApplyStun(t, _caster, this.CalculateStunAmount());
		}
		if (PointsInvested() >= 3 && isCrit)
		{
			ApplyVulnerable(t, _caster, vulnerable);
		}
		EFFECT_DegradeArmor[] degradeEffects = t.gameObject.GetComponents<EFFECT_DegradeArmor>();
		float totalNerf = -armorNerf;
		// Earlier FP_SHATTER effects are folded into totalNerf and removed, so the target carries only
		// one shatter effect. That effect's duration restarts at _duration on each hit.
		foreach (EFFECT_DegradeArmor eFFECT_DegradeArmor in degradeEffects)
		{
			if ((bool)eFFECT_DegradeArmor && eFFECT_DegradeArmor.internal_name == "FP_SHATTER")
			{
				totalNerf += eFFECT_DegradeArmor.amount;
				eFFECT_DegradeArmor.RemoveEffect();
			}
		}
		EFFECT_DegradeArmor shatter = t.gameObject.AddComponent<EFFECT_DegradeArmor>();
		shatter.target = t;
		shatter.caster = _caster;
		shatter.internal_name = "FP_SHATTER";
		// Negative values add up, so the total is capped at full armor removal. For example, rank
		// 2 (−0.6) on a target already at −0.6 gives −1.2, clamped to −1.
		totalNerf = Mathf.Clamp(totalNerf, -1f, 0f);
		shatter.amount = totalNerf;
		shatter.display_name = "Shattering Blow";
		shatter.duration = _duration;
		shatter.Init();
	}
	
	private int CalculateStunAmount()
	{
		// Uses the same round-to-5 scaling as GetTuCost, but reads the weapon from the caster's
		// inventory. For example, TUCost 40 with stun 1.5 gives 8 × 1.5 = 12, so the stun is 60.
		int stunAmount = (int)(Mathf.Round(_caster.Inventory.GetWeapon().TUCost / 5 * stun) * 5);
		if (stunAmount < 5)
		{
			stunAmount = 5;
		}
		return stunAmount;
	}
	
	private void UseForceEnergy(int amount)
	{
		forceEnergyEffect.SM_LoseForceEnergy(amount);
	}
}
