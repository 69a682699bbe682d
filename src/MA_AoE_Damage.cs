/*
 * Attack that rolls a hit on the primary target and then splashes onto up to targetCount other
 * player characters picked at random. Resolve hits the primary or shows MISS. It then plays the
 * impact sound and runs ApplyAoe, either always or only after a primary hit, depending on
 * requiresHitPrimary. Finally it starts Complete. Each splash target gets its own HitCheck with
 * the same hit modifier.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;
using System.Collections.Generic;

[Serializable]
public class MA_AoE_Damage : MA_Shoot_Generic
{
	public float AoE_DmgMod;

	public int targetCount;

	public bool requiresHitPrimary;

	public MA_AoE_Damage()
	{
		this.targetCount = (2);
		this.requiresHitPrimary = (true);
	}

	protected override IEnumerator Resolve()
	{
		bool primaryHit;
		primaryHit = this.CombatManagerScript.HitCheck(this.mob, this.target, _hitMod);
		if (primaryHit)
		{
			this.HitTarget(this.target, this.mob);
		}
		else
		{
			this.CombatManagerScript.CreatePopUpMessageFloating(this.target, ("MISS"));
		}
		// With requiresHitPrimary true, a missed primary ends the attack with no impact sound and
		// no splash.
		if (this.requiresHitPrimary)
		{
			if (primaryHit)
			{
				if (this.FMOD_impactSound != string.Empty)
				{
					this.PlaySound(this.FMOD_impactSound);
				}
				this.ApplyAoe();
			}
		}
		else
		{
			if (this.FMOD_impactSound != string.Empty)
			{
				this.PlaySound(this.FMOD_impactSound);
			}
			this.ApplyAoe();
		}
		this.StartCoroutine(this.Complete(0f));
		return UnityRuntimeServices.EmptyEnumerator;
	}

	protected virtual void ApplyAoe()
	{
		Character[] playerArray;
		List<Character> eligibleTargets;
		Character value;
		// A targetCount of zero or less disables the splash entirely.
		if (this.targetCount > 0)
		{
			playerArray = (this.CombatManagerScript.GetPlayerArray());
			eligibleTargets = (new List<Character>());
			for (int i = 0; i < playerArray.Length; i++)
			{
				if (playerArray[i] != null)
				{
					eligibleTargets.Add(playerArray[i]);
				}
			}
			// The primary target is excluded so it cannot be hit a second time by the splash.
			if (eligibleTargets.Contains(this.target))
			{
				eligibleTargets.Remove(this.target);
			}
			int remaining = this.targetCount;
			List<Character> picked = new List<Character>();
			// Each pick is removed from the pool, so no character is chosen twice. Example:
			// targetCount 2 with three other non-null players hits two distinct ones; with only
			// one, the loop picks it and then breaks on the empty pool.
			while (remaining > 0)
			{
				remaining--;
				if (eligibleTargets.Count == 0)
				{
					break;
				}
				value = eligibleTargets[UnityEngine.Random.Range(0, eligibleTargets.Count)];
				if (value != null)
				{
					picked.Add(value);
					eligibleTargets.Remove(value);
				}
			}
			bool hitCheckResult=default(bool);
			IEnumerator enumerator = (UnityRuntimeServices.GetEnumerator(picked));
			while (enumerator.MoveNext())
			{
				object item = enumerator.Current;
				if (!(item is Character))
				{
					item = (Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Character)));
				}
				Character current = (Character)item;
				if (current != null)
				{
					// A miss on one splash target only shows MISS over that character and does not
					// stop the others.
					hitCheckResult = (this.CombatManagerScript.HitCheck(this.mob, current, _hitMod));
					UnityRuntimeServices.Update(enumerator, current);
					if (hitCheckResult)
					{
						this.HitTarget(current, this.mob);
						UnityRuntimeServices.Update(enumerator, current);
					}
					else
					{
						this.CombatManagerScript.CreatePopUpMessageFloating(current, ("MISS"));
						UnityRuntimeServices.Update(enumerator, current);
					}
				}
			}
		}
	}

	/// <summary>
	/// The attack particle spawns from the animation event only when timing follows the animation
	/// and the ability is still active.
	/// </summary>
	public override void CastEvent()
	{
		if (this.useAnimForTiming)
		{
			if (!this.IsActive)
			{
				return;
			}
			this.DoAttackParticle();
		}
	}

	public override void DoBrush()
	{
		if (this.useAnimForTiming)
		{
			if (!this.IsActive)
			{
				return;
			}
			this.DoAttackParticle();
		}
	}
}
