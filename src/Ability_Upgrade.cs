/*
 * Builds charges from junk and, when they are full, stacks a combat-long damage boost and damage
 * reduction on every ally. CombatStart binds the ability to the first Engineer in the player array
 * and stores itself on that character's PASSIVE_EngineerJunk. GotJunk adds to the charges, capped
 * at chargeMax, and only counts junk once points are invested. The tooltip, the icon and
 * RequirementsAreMet all compare charges with chargeMax. Execute replaces each ally's Upgrade
 * effect with one a stack higher, capped at stackMax, then empties the charges; MissionStart also
 * zeroes them.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ability_Upgrade : Ability
{
	/// <summary>
	/// Set by CombatStart from the bound Engineer, or on demand by RequirementsAreMet.
	/// </summary>
	public PASSIVE_EngineerJunk junkScript;

	private EFFECT_UpgradeListener listener;

	/// <summary>
	/// Per-stack damage boost; SetLeveledStats replaces the constructor's 0.02 with 0.05, 0.07 or
	/// 0.1.
	/// </summary>
	private float dmgBoost;

	/// <summary>
	/// Stays between 0 and chargeMax; filled by GotJunk and emptied by Execute and MissionStart.
	/// </summary>
	private int charges;

	/// <summary>
	/// Charges needed before the ability can be used; the constructor sets it to 5.
	/// </summary>
	private int chargeMax;

	private float dmgReduction;

	/// <summary>
	/// Per-stack damage reduction, 0.01, 0.02 or 0.03 by rank.
	/// </summary>
	private float dmgShield;

	/// <summary>
	/// Highest stack an ally's Upgrade effect can reach: 3, 6 or 10 by rank.
	/// </summary>
	private int stackMax;

	/// <summary>
	/// Haste amount passed through GetTuModAmount from rank 2 on.
	/// </summary>
	private float tuBoost;

	/// <summary>
	/// One-turn damage boost copied to each new effect at rank 3.
	/// </summary>
	private float dmgImmediate;

	public Ability_Upgrade()
	{
		dmgBoost = 0.02f;
		chargeMax = 5;
		dmgReduction = 0.02f;
		dmgShield = 0.01f;
		stackMax = 3;
		tuBoost = 0.5f;
		dmgImmediate = 0.5f;
	}

	public override void GotJunk(int amount)
	{
		if (PointsInvested() > 0)
		{
			// Example: 4 charges plus 3 junk gives 7, clamped to 5; a negative amount cannot take
			// charges below 0.
			charges += amount;
			charges = Mathf.Clamp(charges, 0, chargeMax);
		}
	}

	public override void Init()
	{
		_name = "Upgrade!";
		_tuMod = 1f;
		_duration = 0;
		_dmgMod = 0f;
		_abilityCanCrit = false;
		_abilityCanMiss = false;
		SetLeveledStats(PointsInvested());
	}

	public override void MissionStart()
	{
		base.MissionStart();
		charges = 0;
	}

	public override void CombatStart()
	{
		// With no points invested, the ability stays unbound, and GotJunk ignores junk anyway.
		if (PointsInvested() <= 0)
		{
			return;
		}
		if (!CombatManagerScript)
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		// _caster is cleared first, so if no Engineer is found it stays null and nothing below is
		// registered.
		_caster = null;
		if ((bool)CombatManagerScript)
		{
			Character[] playerArray = CombatManagerScript.GetPlayerArray();
			int i = 0;
			int length = playerArray.Length;
			while (i < length)
			{
				// The first non-null player whose class is Engineer is taken, and the loop stops
				// there.
				if ((bool)playerArray[i] && (playerArray[i] as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Engineer)
				{
					_caster = playerArray[i];
					break;
				}
				i++;
			}
		}
		if ((bool)_caster && _caster.GetIsAlive())
		{
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			// Stores this ability on the junk component so that the component can reach it.
			junkScript.abil_upgrade = this;
		}
	}

	public override void AbilityIcon_Enable(AbilityIcon aI)
	{
		// The icon particle appears only at full charge, the same condition RequirementsAreMet
		// uses.
		if (charges >= chargeMax)
		{
			aI.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/ArmCannon/ArmCannon_Icon_Particle"));
		}
	}

	public override void SetLeveledStats(int points)
	{
		// Points above 3 match no branch and keep the previous values.
		if (points == 0 || points == 1)
		{
			dmgBoost = 0.05f;
			stackMax = 3;
			dmgShield = 0.01f;
		}
		else if (points == 2)
		{
			dmgBoost = 0.07f;
			stackMax = 6;
			dmgShield = 0.02f;
		}
		else if (points == 3)
		{
			dmgBoost = 0.1f;
			stackMax = 10;
			dmgShield = 0.03f;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Generate ", jigaWord), " to charge Upgrade!\nAt "), lC), chargeMax), lCe), " charges, apply Upgrade to all allies to "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("boost damage dealt ", lC), Mathf.Round(dmgBoost * 100f)), "%"), lCe), " and reduce damage taken "), lC), Mathf.Round(dmgShield * 100f)), "%"), lCe), " for the remainder of combat. "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Upgrade stacks up to ", lC), stackMax), lCe), " times."));
		if (PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nOn use, Upgrade grants you ", hasteWord), ", reducing the cost of your next action by "), lC), Mathf.Round(tuBoost * 100f)), "%"), lCe), " of the Time Unit value of your weapon"));
			if (PointsInvested() >= 3)
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(", and a ", lC), Mathf.Round(dmgImmediate * 100f)), "%"), lCe), " damage boost to all allies for 1 turn."));
			}
			else
			{
				text = RuntimeServices.op_Addition(text, ". ");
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
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "On use, Upgrade grants you Haste, reducing the cost of your next action by "), Mathf.Round(tuBoost * 100f)), "% of the Time Unit value of your weapon."), lCe));
		}
		if (PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "On use, all allies gain "), Mathf.Round(dmgImmediate * 100f)), "% damage boost for 1 turn."), lCe));
		}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Upgrade stacks up to ", lC), stackMax), lCe), " times. "));
		// Exactly 1 or 2 points appends the bonus the next rank unlocks.
		if (PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "On use, Upgrade grants you Haste, reducing the cost of your next action by "), Mathf.Round(tuBoost * 100f)), "% of the Time Unit value of your weapon."), lCe));
		}
		if (PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "On use, all allies gain "), Mathf.Round(dmgImmediate * 100f)), "% damage boost for 1 turn."), lCe));
		}
		return text;
	}

	public override int GetTuCost()
	{
		// Because _tuMod is 1, the cost is the weapon's cost snapped to a multiple of 5 plus the
		// caster modifier: a cost of 40 gives 8 times 5 = 40 TU, and the minimum is 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5f + _casterTuMod);
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		// Shows progress such as 3 / 5 under a CHARGES header in place of damage.
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(charges.ToString(), " / "), chargeMax.ToString());
		tooltip.SetDamageHeader("CHARGES");
		// At full charge the tooltip describes the effect; otherwise it tells the player to
		// generate more.
		if (charges >= chargeMax)
		{
			tooltip.text_special.text = "Boost team damage and reduce damage taken for the remainder of combat. ";
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Stacks to ", lC), stackMax), lCe), " charges. "));
		}
		else
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Generate ", jigaWord), " to build charges!");
		}
		tooltipCreated = tooltip;
		// Too few charges marks the ability as failing and names the required count.
		if (charges < chargeMax)
		{
			AbilityFail(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", chargeMax), " charges to activate"));
		}
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if (!junkScript)
		{
			junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
		}
		return charges >= chargeMax;
	}

	public override System.Collections.IEnumerator Execute()
	{
		DoShout();
		PlaySound("event:/abilities/engineer/upgrade");
		DoChromaEffect();
		// Effects are applied only after a 1.5 second pause that follows the shout, sound and
		// chroma effect.
		yield return new WaitForSeconds(1.5f);
		if (PointsInvested() >= 2)
		{
			// From rank 2, the caster hastes itself, with GetTuModAmount turning tuBoost into the
			// amount; the last argument passed is 2.
			ApplyHaste(_caster, _caster, GetTuModAmount(tuBoost), 2);
		}
		Character[] allies = CombatManagerScript.GetPlayerArray();
		int i = 0;
		for (int length = allies.Length; i < length; i++)
		{
			if (!allies[i])
			{
				continue;
			}
			// Starts at 1 for the stack this use adds, then absorbs the count of every existing
			// Upgrade effect on the ally.
			int stack = 1;
			EFFECT_Upgrade[] effects = allies[i].gameObject.GetComponents<EFFECT_Upgrade>();
			EFFECT_Upgrade effect = null;
			foreach (object item in effects)
			{
				effect = (EFFECT_Upgrade)((item is EFFECT_Upgrade) ? item : RuntimeServices.Coerce(item, typeof(EFFECT_Upgrade)));
				if ((bool)effect && effect.internal_name == "ENGINEER_UPGRADE")
				{
					stack += effect.GetStackCount();
					// Old effects are removed after their counts are read, so each ally carries a
					// single merged effect.
					effect.RemoveEffect();
				}
			}
			// Example at rank 2 (0.07 boost, 0.02 shield, cap 6): an ally at stack 2 becomes stack
			// 3 with a 0.21 boost and 0.06 shield, and an ally already at 6 computes 7 and is held
			// at 6.
			if (stack > stackMax)
			{
				stack = stackMax;
			}
			effect = allies[i].gameObject.AddComponent<EFFECT_Upgrade>();
			effect.internal_name = "ENGINEER_UPGRADE";
			// The display name shows the stack as a numeral from TextFormatter.IntToNumeral.
			effect.display_name = RuntimeServices.op_Addition("Upgrade ", TextFormatter.IntToNumeral(stack));
			effect.caster = _caster;
			effect.target = allies[i];
			effect.dmgBoost = dmgBoost * stack;
			effect.dmgShield = dmgShield * stack;
			effect.SetStackCount(stack);
			// dmgImmediate is copied only at rank 3; otherwise the effect keeps its own starting
			// value.
			if (PointsInvested() >= 3)
			{
				effect.dmgImmediate = dmgImmediate;
			}
			effect.level = PointsInvested();
		}
		// Charges are spent only after every ally has been processed, and then Complete ends the
		// action.
		charges = 0;
		Complete(0.1f);
	}
}
