/*
 * Runs a charge-based team barrier ability. Barriers the caster creates add charges through
 * BarrierCreated, up to barrierMax. Activation spends every charge at once to put a health-scaled
 * barrier on each ally. At three points the activation also grants Force Energy from a reserve
 * that shrinks with each use for the rest of the mission. CombatStart attaches a
 * PASSIVE_ManifestDestiny to the Force Psyker, and that component calls back through its reference
 * to this ability.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[Serializable]
public class Ability_ManifestDestiny : Ability
{
	public PASSIVE_ForceEnergy forceEnergyEffect;

	public GameObject p_summon;

	private PASSIVE_ManifestDestiny _passiveEffect;

	private int barrierMax;

	/// <summary>
	/// Counted up by BarrierCreated, reset to zero by MissionStart and by Execute after spending.
	/// </summary>
	private int charges;

	private float barrierAmount;

	private float permBarrier;

	/// <summary>
	/// Remaining Force Energy to grant on the next use. It is refilled to forceReserveMax at
	/// mission start and lowered by forceDecrease after each grant.
	/// </summary>
	private int forceReserve;

	private int forceReserveMax;

	private int forceDecrease;

	public Ability_ManifestDestiny()
	{
		barrierMax = 10;
		barrierAmount = 0.01f;
		permBarrier = 0.03f;
		forceReserve = 50;
		forceReserveMax = 50;
		forceDecrease = 10;
	}

	public override void Init()
	{
		_name = "Manifest Destiny";
		_tuMod = 1f;
		_dmgMod = 0;
		_cooldown = 10;
		_abilityCanCrit = false;
		_abilityCanMiss = false;
		SetLeveledStats(PointsInvested());
	}

	public override void MissionStart()
	{
		forceReserve = forceReserveMax;
		charges = 0;
	}

	/// <summary>
	/// Charges only accrue once the ability has at least one point. The clamp keeps the count
	/// within 0..barrierMax, so extra barriers at the cap are lost.
	/// </summary>
	public virtual void BarrierCreated()
	{
		if (PointsInvested() > 0)
		{
			charges++;
			charges = Mathf.Clamp(charges, 0, barrierMax);
		}
	}

	/// <summary>
	/// Points above 3 or below 0 match no branch, so barrierMax keeps its previous value.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		if (points == 0 || points == 1)
		{
			barrierMax = 10;
		}
		else if (points == 2)
		{
			barrierMax = 20;
		}
		else if (points == 3)
		{
			barrierMax = 30;
		}
	}

	/// <summary>
	/// Caster lookup takes the first non-null player whose class is ForcePsyker. If that player is
	/// dead or none is found, no passive is attached and _caster stays null.
	/// </summary>
	public override void CombatStart()
	{
		if (PointsInvested() <= 0)
		{
			return;
		}
		if (!CombatManagerScript)
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		_caster = null;
		Character[] players;
		if ((bool)CombatManagerScript)
		{
			players = CombatManagerScript.GetPlayerArray();
			int i = 0;
			int length = players.Length;
			while (i < length)
			{
				Character character = players[i];
				if ((bool)character && (character as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.ForcePsyker)
				{
					_caster = character;
					break;
				}
				i++;
			}
		}
		if ((bool)_caster && _caster.GetIsAlive() == true)
		{
			_passiveEffect = _caster.gameObject.AddComponent<PASSIVE_ManifestDestiny>();
			_passiveEffect.permBarrier = permBarrier;
			_passiveEffect.abilityLevel = PointsInvested();
			_passiveEffect.reference = this;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = "Create or reinforce " + barrierWordAlt + " to charge this ability. Stores up to " + lC + barrierMax + lCe + " charges. ";
		text += "Activate to consume all charges and create a " + barrierWord + " on each ally for " + lC + Mathf.Round((barrierAmount + GetBarrierBoost()) * 100f) + "%" + lCe + " of your current health for each charge consumed.";
		if (PointsInvested() >= 3)
		{
			text += "\n\nOn use, generate " + oC + forceReserve + " " + forceWord + lCe + " immediately. This amount decreases by " + lC + forceDecrease + lCe + " for the remainder of your mission each time " + _name + " is activated.";
		}
		if (PointsInvested() >= 2)
		{
			text += "\n\nThe health of all " + barrierWordAlt + " you create is increased by " + lC + Mathf.Round(permBarrier * 100f) + "%" + lCe + " of your maximum health.";
		}
		return text;
	}

	public override string GetMenuText()
	{
		string descriptiveText = GetDescriptiveText();
		if (PointsInvested() < 1)
		{
			descriptiveText += "\n" + _rankTwoTextPreview + lG + "The health of all Barriers you create is increased by " + Mathf.Round(permBarrier * 100f) + "% of your maximum health." + lCe;
		}
		if (PointsInvested() < 2)
		{
			descriptiveText += "\n" + _rankThreeTextPreview + lG + "On use, gain " + forceReserve + " Force Energy immediately. This amount decreases by " + forceDecrease + " for the remainder of your mission each time " + _name + " is activated." + lCe;
		}
		return descriptiveText;
	}

	public override string GetMenuText_NextLevel()
	{
		string empty = string.Empty;
		empty += "Stores up to " + lC + barrierMax + lCe + " charges.";
		if (PointsInvested() == 1)
		{
			empty = empty + "\n" + _rankTwoText + lC + "The health of all Barriers you create is increased by " + Mathf.Round(permBarrier * 100f) + "% of your maximum health." + lCe;
		}
		if (PointsInvested() == 2)
		{
			empty = empty + "\n" + _rankThreeText + lC + "On use, gain " + forceReserve + " Force Energy immediately. This amount decreases by " + forceDecrease + " for the remainder of your mission each time " + _name + " is activated." + lCe;
		}
		return empty;
	}

	public override int GetTuCost()
	{
		int tuCost;
		// The weapon cost is scaled and snapped to a multiple of 5 before the caster modifier is
		// added. For example, TUCost 40 gives 40/5=8, then 8×1=8, then 8×5=40, plus _casterTuMod.
		// The result is floored at 5.
		tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5f + _casterTuMod);
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		// Execute grants Force Energy only if this field is non-null. Within this class it is
		// assigned only here, from the current caster.
		forceEnergyEffect = GetForceEnergy(_caster);
		int tuCost = -1;
		tuCost = GetTuCost();
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		if (charges > 0)
		{
			// Shown value per charge is Ceil(barrierAmount×health) + Round(permBarrier×maxHealth),
			// times the charge count. For example, health 250, max 300 and 10 charges give
			// (3+9)×10=120.
			tooltip.text_damage.text = (Mathf.Ceil(barrierAmount * (float)_caster.GetHealth()) + Mathf.Round(permBarrier * (float)_caster.GetMaxHealth())) * charges + string.Empty;
			tooltip.text_special.text = "Use " + charges + " charges ";
			tooltip.text_special.text += "to create a Barrier on each ally";
			if (PointsInvested() >= 3)
			{
				if (forceReserve > 0)
				{
					Text text_special = tooltip.text_special;
					text_special.text = text_special.text + " and generate Force Energy.";
				}
				else
				{
					Text text_special = tooltip.text_special;
					text_special.text = text_special.text + ". \nForce Energy reserve has been depleted for this mission!";
				}
			}
			else
			{
				Text text_special = tooltip.text_special;
				text_special.text = text_special.text + ".";
			}
			tooltip.SetDamageHeader("HEALTH PER BARRIER (" + charges + " / " + barrierMax + " CHARGES)");
		}
		else
		{
			tooltip.text_damage.text = "0 / " + barrierMax;
			tooltip.SetDamageHeader("CHARGES");
			tooltip.text_special.text = "Not enough charges to activate. Create or reinforce Barriers to charge!";
		}
		tooltipCreated = tooltip;
		// Marks the ability as failed when there are no charges, in step with RequirementsAreMet.
		if (charges <= 0)
		{
			AbilityFail("Not enough charges to activate");
		}
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		return charges > 0;
	}

	public override IEnumerator Execute()
	{
		DoChromaEffect();
		PlaySound("event:/abilities/force_psyker/manifest_destiny");
		Instantiate(p_summon, new Vector3(0f, 0.5f, 2f), Quaternion.identity);
		// The barriers are applied only after the summon effect has played for 3 seconds.
		yield return new WaitForSeconds(3f);
		Character[] allies = CombatManagerScript.GetPlayerArray();
		int i = 0;
		int length = allies.Length;
		while (i < length)
		{
			Character character = allies[i];
			if ((bool)character)
			{
				// Barrier size is Ceil(barrierAmount×current health)×charges. For example, health
				// 250 gives ceil(2.5)=3 per charge, so 10 charges give 30.
				CreateBarrierOn(character, _caster, (int)(Mathf.Ceil(barrierAmount * (float)_caster.GetHealth()) * charges));
			}
			i++;
		}
		charges = 0;
		if (PointsInvested() >= 3 && (bool)forceEnergyEffect && forceReserve > 0)
		{
			forceEnergyEffect.SM_AddForceEnergy(forceReserve);
			// With the defaults the reserve goes 50, 40, 30, 20, 10, 0. That gives five grants per
			// mission before the forceReserve > 0 check blocks further ones.
			forceReserve -= forceDecrease;
			if (forceReserve < 0)
			{
				forceReserve = 0;
			}
			yield return new WaitForSeconds(0.5f);
		}
		yield return new WaitForSeconds(1f);
		Complete(0.1f);
	}
}
