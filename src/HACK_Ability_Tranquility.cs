/*
 * A hacking ability that lowers the alarm by a random amount between HACK_alarmMin and
 * HACK_alarmMax. It also deals 1 damage to one random non-null mob. Execute is a coroutine that
 * spawns the effect, waits one second, and then picks the target and the size of the alarm drop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class HACK_Ability_Tranquility : Ability
{
	public int HACK_alarmMin = 3;
	public int HACK_alarmMax = 4;
	public GameObject HACK_particle;
	public override void Init()
	{
	}

	public override string GetDescriptiveText()
	{
		return "Spread peace with the power of Freya.EXE!";
	}

	public override string GetMenuText()
	{
		return "Spread peace with the power of Freya.EXE!";
	}

	public override string GetMenuText_NextLevel()
	{
		return "Spread peace with the power of Freya.EXE!";
	}

	public override int GetTuCost()
	{
		return (int)_tuMod;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("REDUCE ALARM BY ", HACK_alarmMin), " - "), HACK_alarmMax);
		tooltip.SetDamageHeader("INFLICT 1 DAMAGE");
		tooltip.text_special.text = "Damage a random enemy and reduce the alarm level";
		tooltipCreated = tooltip;
		return tuCost;
	}

	public override System.Collections.IEnumerator Execute()
	{
		UnityEngine.Object.Instantiate(HACK_particle);
		yield return new UnityEngine.WaitForSeconds(1f);
		// +1 because the int maximum is exclusive; the defaults give 3 or 4.
		int alarm = UnityEngine.Random.Range(HACK_alarmMin, HACK_alarmMax + 1);
		Character[] mobArray = CombatManagerScript.GetMobArray();
		// Only mobs still present in the array can be picked.
		List<Character> mobs = new List<Character>();
		foreach (Character mob in mobArray)
		{
			if (mob != null)
			{
				mobs.Add(mob);
			}
		}
		// With no mobs left, the damage is skipped, but the shake and the alarm drop still happen.
		if (mobs.Count > 0)
		{
			_target = mobs[UnityEngine.Random.Range(0, mobs.Count)];
			InflictDamage(_target, _caster, 1f, true, true, true);
		}
		DoScreenShake(0.01f, 1f);
		// Negated so AdjustAlarmLevel lowers the alarm.
		HackingControl.GetInstance().AdjustAlarmLevel(-alarm);
		Complete(0.1f);
	}
}
