/*
 * A hacking ability that heals the most wounded living ally and raises the alarm. Execute spawns
 * the effect and waits one second. It then lets SetHealTarget pick the ally with the lowest
 * hP_current/hP_max and restores between HACK_healMin and HACK_healMax inclusive. Finally it
 * adjusts the alarm and calls Complete.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class HACK_Ability_Heal : Ability
{
	public int HACK_alarm = 1;
	public int HACK_healMin = 3;
	public int HACK_healMax = 5;
	public GameObject HACK_particle;
	public override void Init()
	{
	}

	public override string GetDescriptiveText()
	{
		return "Heal with the power of Freya.EXE!";
	}

	public override string GetMenuText()
	{
		return "Heal with the power of Freya.EXE!";
	}

	public override string GetMenuText_NextLevel()
	{
		return "Heal with the power of Freya.EXE!";
	}

	public override int GetTuCost()
	{
		return (int)_tuMod;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		dmgMin = HACK_healMin;
		dmgMax = HACK_healMax;
		string hitString = GetHitString(100);
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		// The damage field is reused to show the heal range, for example "RESTORE 3 - 5".
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RESTORE ", HACK_healMin), " - "), HACK_healMax);
		tooltip.SetDamageHeader("HITPOINTS");
		tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Restore health to the weakest program and generate ", HACK_alarm), " alarm");
		tooltipCreated = tooltip;
		return tuCost;
	}

	private void SetHealTarget()
	{
		Character[] playerArray = CombatManagerScript.GetPlayerArray();
		// Starting above 1.0 lets even a full-health ally beat the first comparison, so any living
		// ally can be chosen.
		float lowestHealthFraction = 1.1f;
		foreach (Character character in playerArray)
		{
			// Multiplying by 1f forces float division. Only a strictly lower fraction replaces the
			// pick, so ties keep the earlier ally; with 2/10 and 5/10, the 0.2 ally wins.
			if ((bool)character && character.GetIsAlive() && !(character.hP_current / (character.hP_max * 1f) >= lowestHealthFraction))
			{
				_target = character;
				lowestHealthFraction = character.hP_current / (character.hP_max * 1f);
			}
		}
	}

	public override System.Collections.IEnumerator Execute()
	{
		UnityEngine.Object.Instantiate(HACK_particle);
		yield return new UnityEngine.WaitForSeconds(1f);
		Character[] allies = CombatManagerScript.GetPlayerArray();
		SetHealTarget();
		// SetHealTarget leaves _target unchanged when no living ally qualifies, so this only
		// checks that some target is set.
		if ((bool)_target)
		{
			// +1 because the int Range maximum is exclusive; the defaults heal 3, 4 or 5.
			_target.RestoreHealth(UnityEngine.Random.Range(HACK_healMin, HACK_healMax + 1));
		}
		HackingControl.GetInstance().AdjustAlarmLevel(HACK_alarm);
		Complete(0.1f);
	}
}
