/*
 * A single-target hacking attack with one hit roll against HACK_hitChance. A hit rolls random
 * damage from HACK_dmgMin to HACK_dmgMax and adds an effect and screen shake, while a miss shows a
 * miss. The alarm rises by HACK_alarm either way. Complete is called before Execute returns an
 * empty enumerator, so the action finishes without waiting.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class HACK_Ability_Smash : Ability
{
	public int HACK_alarm = 2;
	public int HACK_dmgMin = 3;
	public int HACK_dmgMax = 5;
	public int HACK_hitChance = 85;
	public GameObject HACK_particle;
	public override void Init()
	{
	}

	public override string GetDescriptiveText()
	{
		return "Crush with the power of Mjolnir.EXE!";
	}

	public override string GetMenuText()
	{
		return "Crush with the power of Mjolnir.EXE!";
	}

	public override string GetMenuText_NextLevel()
	{
		return "Crush with the power of Mjolnir.EXE!";
	}

	public override int GetTuCost()
	{
		return (int)_tuMod;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		// Sets the inherited range so the tooltip's rounded values match the roll in Execute.
		dmgMin = HACK_dmgMin;
		dmgMax = HACK_dmgMax;
		string hitString = GetHitString(HACK_hitChance);
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin).ToString(), " - "), Mathf.Round(dmgMax).ToString());
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Crush the target program and generate ", HACK_alarm), " alarm");
		tooltipCreated = tooltip;
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}

	public override System.Collections.IEnumerator Execute()
	{
		// Rolls 1..100, so a chance of 85 hits on 85 of the 100 outcomes.
		if (UnityEngine.Random.Range(1, 101) <= HACK_hitChance)
		{
			// The particle is optional; damage is applied whether or not one is assigned.
			if ((bool)HACK_particle)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(HACK_particle);
				gameObject.transform.position = _target.myHitFx.transform.position;
			}
			// The upper bound gets +1 because the int maximum is exclusive, giving 3 to 5 with the
			// defaults.
			int damage = UnityEngine.Random.Range(HACK_dmgMin, HACK_dmgMax + 1);
			InflictDamage(_target, _caster, damage, true, true, true);
			DoScreenShake(0.01f, 1f);
		}
		else
		{
			DoAbility_Miss(_target, 0);
		}
		// The alarm is raised after both outcomes, not only on a hit.
		HackingControl.GetInstance().AdjustAlarmLevel(HACK_alarm);
		Complete(0.1f);
		return UnityRuntimeServices.EmptyEnumerator;
	}
}
