/*
 * A mob ability that targets the player or NPC with the lowest current health and, on a hit, makes
 * every mob add threat toward that character. Execute chooses the target itself, overwriting any
 * earlier one, and CastEvent spawns the optional cast particle while the ability is active.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class MA_FindWeakness : MobAbility_Combat
{
	public bool doMessage;
	public float threatMod;
	public GameObject castParticle;
	public Transform castFrom;
	public float attackDelay;

	public MA_FindWeakness()
	{
		doMessage = true;
		threatMod = 1.0f;
		attackDelay = 1.0f;
	}

	public override bool CheckAvailability()
	{
		var players = CombatManagerScript.GetPlayerArray();
		if (players.Length == 1)
		{
			return false;
		}

		CombatManagerScript.GetMobArray();
		return false;
	}

	public override IEnumerator Execute()
	{
		var shouldHit = true;
		Character[] characters = CombatManagerScript.GetPlayerAndNpcArray();
		float lowest = float.PositiveInfinity;

		for (int i = 0; i < characters.Length; i++)
		{
			Character ch = characters[i];
			if ((bool)ch)
			{
				// Strict less-than keeps the first character on ties.
				if (ch.GetHealth() < lowest)
				{
					lowest = ch.GetHealth();
					target = ch;
				}
			}
		}
		if (doMessage)
		{
			CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1f);
			yield return new WaitForSeconds(0.4f);
		}
		PlayCastSound();
		DoAbilityAnimation();
		yield return new WaitForSeconds(attackDelay);
		Character[] allies = CombatManagerScript.GetMobArray();
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == shouldHit)
		{
			CreateMobAbilityMessage("The enemy is drawn to " + _target.GetName() + "!", 1f);
			for (int j = 0; j < allies.Length; j++)
			{
				Character cha = allies[j];
				if ((bool)cha)
				{
					// Threat scales with the caster's max health: 200 max health and threatMod 1.5
					// add 300 for each mob.
					cha.AddThreat(target, (int)(mob.GetMaxHealth() * threatMod));
				}
			}
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}

		StartCoroutine(Complete(0f));
	}

	private void DoCastParticle()
	{
		if ((bool)castParticle)
		{
			// Falls back to the caster's hit-effect transform and keeps it in castFrom for later
			// casts.
			if (!castFrom)
			{
				castFrom = _caster.myHitFx.transform;
			}

			var particle = Instantiate(castParticle, castFrom.position, Quaternion.identity);
			particle.transform.position = castFrom.position;
		}

		return;
	}

	public override void CastEvent()
	{
		MA_FindWeakness _this = this;


		if (!IsActive)
		{
			return;
		}

		_this.DoCastParticle();
	}
}
