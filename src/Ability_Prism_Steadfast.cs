/*
 * Implements a summonable prism ability that spends the caster's force energy, places a prism NPC
 * into the timeline and makes every living player character route stuns to that prism's effect.
 * SetLeveledStats derives the summon TU multiplier, force cost and stun share from points
 * invested, and the text, tooltip and cost methods read those results. GetTooltip or
 * RequirementsAreMet must run before Execute, since Execute reads the cached force-energy
 * component they fill in. The _steadfastIsActive flag is set by Execute and cleared by
 * SteadfastEnded or SteadfastDied, and while it is set the tooltip reports the ability as
 * unusable.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class Ability_Prism_Steadfast : Ability
{
	public PASSIVE_ForceEnergy forceEnergyEffect;
	public int forceEnergy;
	private float _tuSummonMod;
	private float _tuSummonMod_base;
	private float _tuSummonMod_perPoint;
	public AI_Prism_Mirror prismAi;
	public EFFECT_Prism_Steadfast prismEffect;
	private int _forceCost;
	private int _forceCost_base;
	private int _forceCost_perPoint;
	private int _forceRestore;
	private float _stunAbsorb;
	private float _stunAbsorb_base;
	private float _stunAbsorb_perPoint;
	/// <summary>
	/// Set at the start of Execute and checked in GetTooltip to block a second prism while one
	/// exists.
	/// </summary>
	private bool _steadfastIsActive;

	public GameObject npcObject;

	public Ability_Prism_Steadfast()
	{
		_tuSummonMod_base = 1f;
		_tuSummonMod_perPoint = 0.33f;
		_forceCost_base = 60;
		_forceCost_perPoint = -10;
		_forceRestore = 5;
		_stunAbsorb_perPoint = 0.167f;
	}

	public override void Init()
	{
		_name = "Steadfast Prism";
		_icon = "ForcePsyker_A2";
		_cooldown = 0;
		_tuMod = 1f;
		_duration = 0;
		_dmgMod = 0;
		// Must run before the requirement text is built, so the text shows the cost for the
		// current level.
		SetLeveledStats(PointsInvested());
		_useReqMetText = ((("Requires " + _forceCost)
					+ " Force Energy ")
					+ "");
	}

	public override void SetLeveledStats(int points)
	{
		// Zero points is treated as one point, so an uninvested ability still gets first-level
		// numbers.
		if (points == 0)
		{
			_tuSummonMod = _tuSummonMod_base + _tuSummonMod_perPoint * 1;
			_forceCost = _forceCost_base + _forceCost_perPoint * 1;
			_stunAbsorb = _stunAbsorb_base + _stunAbsorb_perPoint * 1;
			return;
		}
		else
		{
			switch (points)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					// Linear per point; at 3 points the multiplier is 1 + 0.33*3 = 1.99, the cost
					// is 60 - 10*3 = 30 and the stun share is 0 + 0.167*3 = 0.501, since
					// _stunAbsorb_base is never assigned and stays 0.
					_tuSummonMod = _tuSummonMod_base + _tuSummonMod_perPoint * points;
					_forceCost = _forceCost_base + _forceCost_perPoint * points;
					_stunAbsorb = _stunAbsorb_base + _stunAbsorb_perPoint * points;
					return;
			}
			// Above 5 or below 0 the stats keep their earlier values and only this log runs.
			Debug.Log((("ERROR: Could not find a case for PointsInvested() = "
						+ points)
						+ ""));
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = text + (((((("Manifest a "
					+ _name)
					+ " which enters the timeline at ")
					+ GetSummonCost())
					+ ". ")
					+ ""));
		text = text + (((_name
					+ " will absorb all Stuns directed at allies. When the Prism shatters, ")
					+ ""));
		text = text + (((("it will Stun all enemies and the caster for "
					+ Mathf.Round(_stunAbsorb * 100))
					+ "% of the absorbed Stun TU, divided among all targets. ")
					+ ""));
		// Tells the caller how many lines to reserve for the text above.
		_descriptionLineCount = 6;
		return text;
	}

	public override string GetMenuText()
	{
		string text = string.Empty;
		text = text + (((((((("Expend "
					+ _forceCost)
					+ " Force Energy to manifest a ")
					+ _name)
					+ ". The Prism enters the timeline at ")
					+ Mathf.Round(_tuSummonMod * 100))
					+ "% the TU value of your weapon. ")
					+ ""));
		text = text + (((_name
					+ " will absorb all Stuns directed at allies. When the Prism shatters, ")
					+ ""));
		text = text + (((("it will Stun all enemies and the caster for "
					+ Mathf.Round(_stunAbsorb * 100))
					+ "% of the absorbed Stun TU, divided among all targets. ")
					+ ""));
		text = text + ((("The Prism cannot be targeted by enemies or allies. \n"
					+ "")
					+ ""));
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		// Same text as GetMenuText, but the leveled numbers are wrapped in lC and lCe.
		text = text + ((((((((((((("Expend "
					+ lC)
					+ _forceCost)
					+ lCe)
					+ " Force Energy to manifest a ")
					+ _name)
					+ ". The Prism enters the timeline at ")
					+ lC)
					+ Mathf.Round(_tuSummonMod * 100))
					+ "%")
					+ lCe)
					+ " the TU value of your weapon. ")
					+ ""));
		text = text + (((_name
					+ " will absorb all Stuns directed at allies. When the Prism shatters, ")
					+ ""));
		text = text + (((((("it will Stun all enemies and the caster for "
					+ lC)
					+ Mathf.Round(_stunAbsorb * 100))
					+ "%")
					+ lCe)
					+ " of the absorbed Stun TU, divided among all targets. "));
		text = text + ((("The Prism cannot be targeted by enemies or allies. \n"
					+ "")
					+ ""));
		return text;
	}

	public override int GetTuCost()
	{
		// The weapon TU cost is divided by 5, scaled, rounded and multiplied by 5 so it lands on a
		// step of 5 before the caster's modifier is added.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetSummonCost()
	{
		// Same rounding as GetTuCost but with the leveled summon multiplier; a weapon cost of 30
		// at 1.33 gives 30/5*1.33 = 7.98, rounded to 8, times 5 = 40, plus _casterTuMod, with 5 as
		// the floor.
		int summonCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuSummonMod) * 5 + _casterTuMod);
		if (summonCost < 5)
		{
			summonCost = 5;
		}
		return summonCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		// Refreshes the cached component on every tooltip build, which Execute later relies on.
		forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		forceEnergy = forceEnergyEffect.forceEnergy;
		int tuCost = -1;
		tuCost = GetTuCost();
		tooltip.text_TU.text = ((tuCost).ToString()
					+ " Time Units");
		tooltip.text_title.text = _name;
		tooltip.text_special.text = ((("Manifest a prism to absorb Stuns "
					+ "")
					+ ""));
		tooltipCreated = tooltip;
		// Both checks run separately, so an active prism with too little energy triggers
		// AbilityFail twice.
		if (forceEnergy < _forceCost)
		{
			AbilityFail(_useReqMetText);
		}
		if ((_steadfastIsActive == true))
		{
			AbilityFail(((_name
						+ " already active ")
						+ ""));
		}
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if (!forceEnergyEffect)
		{
			forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		}
		forceEnergy = forceEnergyEffect.forceEnergy;
		// Only energy is checked here; the active-prism block lives in GetTooltip.
		return ((forceEnergy >= _forceCost) ? 1 : 0) != 0;
	}

	public override IEnumerator Execute()
	{
		// Raised before the summon so the ability counts as in use from the start.
		_steadfastIsActive = true;
		forceEnergy = forceEnergyEffect.forceEnergy;
		UseForceEnergy(_forceCost);
		var prism = CombatManagerScript.AddNpc(npcObject, GetSummonCost(), false);
		// Waits one frame before the prism's components are read.
		yield return null;
		prism.gameObject.name = "Steadfast Prism";
		prismEffect = prism.gameObject.GetComponent<EFFECT_Prism_Steadfast>();
		var myCharges = new UnityScript.Lang.Array();
		Character[] friendlies = CombatManagerScript.GetPlayerArray();
		foreach (var item in friendlies)
		{
			// Dead characters get no redirect and are left out of the charge list handed to the
			// effect.
			if ((item.GetIsAlive() == true))
			{
				myCharges.Push(item);
				var redirect = item.gameObject.AddComponent<EFFECT_Stun_Redirect>();
				redirect.spell = prismEffect;
			}
		}
		// Gives the effect a reference back to this ability.
		prismEffect.spell = this;
		prismEffect.Init(_caster, prism, myCharges);
		// Assigned after Init, so Init does not see the stun share.
		prismEffect._reduction = _stunAbsorb;
		prismAi = prism.gameObject.GetComponent<AI_Prism_Mirror>();
		Complete(0.4f);
	}

	private void UseForceEnergy(int amount)
	{
		_caster.gameObject.SendMessage("SM_LoseForceEnergy", amount, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void SteadfastEnded()
	{
		_steadfastIsActive = false;
	}

	public virtual void SteadfastDied()
	{
		_steadfastIsActive = false;
		EFFECT_ForceEnergy_Regen energy = _caster.gameObject.AddComponent<EFFECT_ForceEnergy_Regen>();
		// Integer division spreads the refund over turns; a cost of 30 with a restore of 5 gives
		// duration 6, amount 5. Every cost from levels 1 to 5 is a multiple of 5.
		energy.duration = _forceCost / _forceRestore;
		energy.amount = _forceRestore;
		energy.SM_Init();
	}
}
