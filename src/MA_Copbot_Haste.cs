/*
 * Combat ability that, when enough other mobs are above a TU threshold, announces a rally and runs
 * CombatManagerScript.BI_Pull with tuPull on each other mob in turn.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MA_Copbot_Haste : MobAbility_Combat
{
	public GameObject myShootEffect;
	public GameObject myShootBone;
	public float castingDelay;
	public int tuPull;
	/// <summary>
	/// Value that another mob's GetTu must exceed to count toward availability; set to 50 in the
	/// constructor.
	/// </summary>
	private int tuCutOff;

	public MA_Copbot_Haste()
	{
		tuCutOff = 50;
	}

	public override void SetStats()
	{
		_abilityName = "Rally the troops";
	}

	public override bool CheckAvailability()
	{
		if (useLimit <= 0)
		{
			return false;
		}
		if (!_caster)
		{
			_caster = gameObject.GetComponent<Character>();
		}
		int mobsCountMinusSelf = CombatManagerScript.GetMobArray().Length - 1;
		int tuOkayCount = 0;
		Character[] mobs = CombatManagerScript.GetMobArray();
		// The Length > 1 check keeps the divisor at least 1. Example: five mobs including the
		// caster, with two others above 50, gives 2/4 = 0.5, so the ability is available; with
		// one, 0.25 fails.
		if (mobs.Length > 1)
		{
			Character mob;
			int i = 0;
			int length = mobs.Length;
			while (i < length)
			{
				mob = mobs[i];
				if (mob != _caster)
				{
					int tu = mob.GetTu();
					if (tu > tuCutOff)
					{
						tuOkayCount++;
					}
				}
				i++;
			}
			float percent = (float)tuOkayCount / mobsCountMinusSelf;
			return percent > 0.4f;
		}
		return false;
	}

	public override IEnumerator Execute()
	{
		CreateMobAbilityMessage(_caster.GetName() + " rallies the troops! ", 1f);
		PlayCastSound();
		DoAbilityAnimation();
		yield return new WaitForSeconds(castingDelay);
		Character[] allies = CombatManagerScript.GetMobArray();
		int i = 0;
		Character ally;
		int length = allies.Length;
		while (i < length)
		{
			ally = allies[i];
			if (ally != _caster)
			{
				StartCoroutine(CombatManagerScript.BI_Pull(ally, tuPull));
				// One-second pause after each other mob, so the pulls start staggered rather than
				// all at once.
				yield return new WaitForSeconds(1f);
			}
			i++;
		}
		StartCoroutine(Complete(0.1f));
	}
}
