/*
 * A summon accessory with a fixed number of uses per mission; each use either runs the inherited
 * summon or, if the reputation check fails, hurts its own caster. Charges are refilled at mission
 * start, checked in RequirementsAreMet, shown in the tooltip and spent in Execute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class Ability_Accessory_DablueBlackHole : Ability_Accessory_Summon
{
	public bool useRepCheck = true;
	public Faction repFaction;
	public int repCutoff;
	public string abilityDescriptionText = String.Empty;
	/// <summary>
	/// These are fractions of the caster's max health that bound the backfire damage. With 0.5 and
	/// 0.75 and a max health of 80, the hit falls between 40 and 60.
	/// </summary>
	public float casterDamageMin = (float)0.5;
	public float casterDamageMax = (float)0.75;

	public override void Init()
	{
		_name = item.DisplayName;
		_abilityCanMiss = false;
		_abilityCanCrit = false;
		DealsDamage = false;
	}

	public override void ItemEvent_OnMissionStart(Character t)
	{
		// Refills the charges before the base handler runs, so every mission starts with
		// useCountMission uses.
		useLeftMission = useCountMission;
		base.ItemEvent_OnMissionStart(t);
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// The ability is usable only while at least one charge remains and deployed is false.
		return (((useLeftMission <= 0) || deployed) ? false : true);
	}

	public override string GetDescriptiveText()
	{
		return abilityDescriptionText;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		tuCost = base.GetTuCost();
		tooltip.text_title.text = _name;
		if (useLeftMission > 0)
		{
			tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
			tooltip.text_damage.text = "???? - !!!!";
			tooltip.SetDamageHeader("DAMAGE TO ALL TARGETS");
			tooltip.text_special.text = GetDescriptiveText();
			// One charge gets the singular wording, as in "1 use left for this mission." Any other
			// positive count reads "uses".
			if (useLeftMission == 1) tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", useLeftMission), " use left for this mission."));
			else tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", useLeftMission), " uses left for this mission."));
		}
		else tooltip.text_special.text = "ALL CHARGES EXPENDED";
		tooltipCreated = tooltip;
		return tuCost;
	}

	public override IEnumerator Execute()
	{
		useLeftMission--;
		if (useLeftMission < 0) useLeftMission = 0;
		bool backfire = false;
		// A backfire needs the check enabled, a faction set and its reputation strictly below
		// repCutoff. Reputation equal to the cutoff still runs the summon.
		if (useRepCheck && (bool) repFaction && repFaction.Reputation < repCutoff) backfire = true;
		Game.PlayBattleCamAnim("BattleCam_Dablue_BlackHole");
		PlaySound("event:/abilities/void_psyker/rifts_open");
		if (backfire)
		{
			IEnumerator enumerator = AltExecute();
			StartCoroutine(enumerator);
		}
		else
		{
			IEnumerator enumerator = base.Execute();
			StartCoroutine(enumerator);
		}
		// The chosen path runs as its own coroutine, so this returns at once without waiting for
		// it.
		return UnityRuntimeServices.EmptyEnumerator;
	}

	private IEnumerator AltExecute()
	{
		CombatManagerScript.CreateMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition("The fail safe on ", item.DisplayName), " has triggered!"), 2);
		yield return new WaitForSeconds(1);
		DoShout();
		DoScreenShake(0.1f, 3);
		yield return new WaitForSeconds(0.5f);
		float damageToDeal = 0;
		dmgMin = _caster.GetMaxHealth() * casterDamageMin;
		dmgMax = _caster.GetMaxHealth() * casterDamageMax;
		damageToDeal = UnityEngine.Random.Range(dmgMin, dmgMax);
		_caster.SetDamageSource("Dablue Yutaki Failsafe");
		InflictDamage(_caster, _caster, damageToDeal, false, false, true);
		DoScreenShake(0.2f, 3);
		Complete(0.5f);
	}
}
