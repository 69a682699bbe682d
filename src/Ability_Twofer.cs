/*
 * Prepares a one-shot buff for the caster. Execute attaches an EFFECT_Twofer that carries this
 * ability's rank-based duration and damage bonus, plus the speed value from rank 2 and the booster
 * value from rank 3. RequirementsAreMet and the tooltip block a second use while that effect is
 * still on the caster. SetLeveledStats maps invested points to the numbers that the text methods
 * and Execute read. ConstructCloned starts the cooldown, and ConstructDeconstructed adds one junk
 * at rank 2 or higher.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ability_Twofer : Ability
{
	public AI_Engineer_Construct construct;

	private int _junkCost;

	/// <summary>
	/// Caster's PASSIVE_EngineerJunk, fetched on first need by GetTooltip or ConstructDeconstructed
	/// and reused afterwards.
	/// </summary>
	private PASSIVE_EngineerJunk junkScript;

	/// <summary>
	/// True only at 3 points; written by SetLeveledStats.
	/// </summary>
	private bool improved;

	/// <summary>
	/// Fraction handed to the effect from rank 2 on; 0.5 shows as 50% in the texts.
	/// </summary>
	private float speedBoost;

	public GameObject alarmObot;

	/// <summary>
	/// Fraction handed to the effect at rank 3; 0.3 shows as 30% in the texts.
	/// </summary>
	private float booster;

	public Ability_Twofer()
	{
		_junkCost = 1;
		speedBoost = 0.5f;
		booster = 0.3f;
	}

	public override void Init()
	{
		_name = "Twofer";
		_cooldown = 6;
		_tuMod = 0.25f;
		_dmgMod = 0f;
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share the base stats; a point count above 3 matches no branch and leaves
		// the previous values in place.
		if (points == 0 || points == 1)
		{
			_dmgMod = 0.3f;
			_duration = 2;
            this.improved = false;
		}
		else if (points == 2)
		{
			_dmgMod = 0.4f;
			_duration = 3;
            this.improved = false;
		}
		else if (points == 3)
		{
			_dmgMod = 0.5f;
			_duration = 4;
            this.improved = true;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("The next construct you deploy will also deploy a free duplicate version which lasts for ", lC), _duration), lCe), " turns.\n"));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("The duplicate cannot use secondary abilities and deals ", lC), Mathf.Round(_dmgMod * 100f)), "%"), lCe), " bonus damage."));
		// Rank 2 appends the TU reduction; rank 3 extends that same sentence with the original
		// construct's bonus, otherwise a period closes it.
		if (PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nThe Time Unit costs of the duplicate construct's actions are reduced ", lC), Mathf.Round(speedBoost * 100f)), "%"), lCe));
			if (PointsInvested() >= 3)
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" and while it persists, the original construct deals ", lC), Mathf.Round(booster * 100f)), "%"), lCe), " bonus damage."));
			}
			else
			{
				text = RuntimeServices.op_Addition(text, ".");
			}
		}
		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		// Previews of ranks not yet reached: at 0 points both lines are appended, at 1 only the
		// rank-three line, at 2 or more neither.
		if (PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "The Time Unit costs of the duplicate construct's actions are reduced "), Mathf.Round(speedBoost * 100f)), "%."), lCe));
		}
		if (PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "While the duplicate construct persists, the original construct deals "), Mathf.Round(booster * 100f)), "% bonus damage."), lCe));
		}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Duplicate lasts ", lC), _duration), lCe), " turns "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and has ", lC), Mathf.Round(_dmgMod * 100f)), "%"), lCe), " bonus damage."));
		// Exactly 1 or 2 points appends the bonus the next rank unlocks; at 3 points only the
		// duration and damage line is returned.
		if (PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "The Time Unit costs of the duplicate construct's actions are reduced "), Mathf.Round(speedBoost * 100f)), "%."), lCe));
		}
		if (PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "While the duplicate construct persists, the original construct deals "), Mathf.Round(booster * 100f)), "% bonus damage."), lCe));
		}
		return text;
	}

	public override int GetTuCost()
	{
		// Example with a weapon cost of 40 and a caster modifier of 0: 40 / 5 = 8, times 0.25 = 2,
		// rounded 2, times 5 = 10 TU.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5f + _casterTuMod);
		// The floor keeps the cost at 5 or more, even for cheap weapons or a negative caster
		// modifier.
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		// The junk component is cached lazily here and in ConstructDeconstructed.
		if (!junkScript)
		{
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
		}
		tooltip.text_title.text = _name;
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_special.text = "The next construct you deploy is duplicated and deals bonus damage.";
		tooltipCreated = tooltip;
		// An effect already on the caster means Twofer is armed but not yet used, so the tooltip
		// marks the ability as failing; RequirementsAreMet applies the same test.
		EFFECT_Twofer component = _caster.gameObject.GetComponent<EFFECT_Twofer>();
		if ((bool)component)
		{
			AbilityFail("Twofer is already prepared.\nDeploy a construct!");
		}
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		EFFECT_Twofer component = caster.gameObject.GetComponent<EFFECT_Twofer>();
		return !component;
	}

	public override System.Collections.IEnumerator Execute()
	{
		DoChromaEffect();
		// Any leftover effect is removed first, so the caster ends up with exactly one
		// EFFECT_Twofer holding the current stats.
		EFFECT_Twofer eFFECT_Twofer = _caster.gameObject.GetComponent<EFFECT_Twofer>();
		if ((bool)eFFECT_Twofer)
		{
			eFFECT_Twofer.RemoveEffect();
			Debug.Log("You should never see this");
		}
		eFFECT_Twofer = _caster.gameObject.AddComponent<EFFECT_Twofer>();
		eFFECT_Twofer.reference = this;
		eFFECT_Twofer.duration = _duration;
		eFFECT_Twofer.dmgMod = _dmgMod;
		eFFECT_Twofer.summonMode = false;
		// Below these ranks, speedBoost and booster are not copied, so the effect keeps whatever
		// values it starts with.
		if (PointsInvested() >= 2)
		{
			eFFECT_Twofer.speedBoost = speedBoost;
		}
		if (PointsInvested() >= 3)
		{
			eFFECT_Twofer.booster = booster;
		}
		PlaySound("event:/abilities/engineer/twofer");
		// The cooldown flag is set before Complete; this class calls StartCooldown only in
		// ConstructCloned.
		Override_IgnoreCooldown = true;
		Complete(0.1f);
		// All the work happens before returning, so the coroutine yields nothing.
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual void ConstructDeconstructed()
	{
		// At rank 2 or higher, each deconstructed construct adds one junk to the caster's junk
		// component.
		if (PointsInvested() >= 2)
		{
			if (!junkScript)
			{
				junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			}
			junkScript.SM_AddJunk(1);
		}
	}

	public virtual void ConstructCloned()
	{
		StartCooldown();
	}
}
