/*
 * Heals one injured ally of the caster. CheckAvailability reports the ability as usable only when
 * another mob is at or below healThreshold of its max health. If validTargets_InternalNames is
 * non-empty, one such mob must also carry a listed name. Execute repeats that scan to choose the
 * ally missing the most health, shows a cast message and waits. It then restores healPercentage of
 * that ally's max health at once, or attaches an EFFECT_Heal for a heal over time. CastEvent
 * spawns the cast particle, which follows castBone when the particle has a FollowTransform.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MA_Heal : MobAbility_Combat
{
	public float castingDelay;
	public float healPercentage;
	public bool healOverTime = false;
	public bool hotHealsImmediately = false;
	public string hotDisplayName = string.Empty;
	public string hotDescription = string.Empty;
	public int hotDuration = 1;
	public List<string> validTargets_InternalNames = new List<string>();
	public float healThreshold = 0.7f;
	public bool doCastMessage = true;
	public string castMessage = string.Empty;
	/// <summary>
	/// Set during Execute's target scan: the chosen ally's heal amount and its missing health.
	/// </summary>
	private int healAmount = 0;
	private int hpLost = 0;
	public GameObject healParticle;
	public GameObject castParticle;
	public Transform castBone;

	public override bool CheckAvailability()
	{
		bool available = false;
		Character[] mobArray = this.CombatManagerScript.GetMobArray();
		bool anyInjured = false;
		// Fetches the caster from this object when it is not yet assigned, so the self-exclusion
		// below works.
		if (!(bool)this._caster)
		{
			this._caster = this.gameObject.GetComponent<Character>();
		}
		foreach (Character character in mobArray)
		{
			if (character != _caster)
			{
				float hpRatio = (float)character.GetCurrentHp() / (float)character.GetMaxHealth();
				// Example with the default 0.7: an ally at 70 of 100 health counts as injured, and
				// one at 71 does not.
				if ((double)hpRatio <= healThreshold)
				{
					anyInjured = true;
				}
			}
		}
		if (!anyInjured)
		{
			available = false;
		}
		else
		{
			// A non-empty name list narrows the check. If injured allies exist but none is listed,
			// the method logs and returns false.
			if (this.validTargets_InternalNames.Count > 0)
			{
				bool namedAllyFound = false;
				foreach (Character character in mobArray)
				{
					// The named ally must also be someone other than the caster and at or below the threshold.
					if ((bool)character && character != _caster && (double)((float)character.GetCurrentHp() / (float)character.GetMaxHealth()) <= healThreshold && this.validTargets_InternalNames.Contains(character.InternalName))
					{
						namedAllyFound = true;
						break;
					}
				}
				if (!namedAllyFound)
				{
					Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(this, " no valid ally names found to heal"));
					return false;
				}
			}
			available = true;
		}
		return available;
	}

	public override IEnumerator Execute()
	{
		// Reset so that the search for the largest missing health starts fresh on each cast.
		this.hpLost = 0;
		Character[] allies = this.CombatManagerScript.GetMobArray();
		foreach (Character character in allies)
		{
			if (character != _caster)
			{
				float hpRatio = (float)character.GetCurrentHp() / (float)character.GetMaxHealth();
				float missingHp = (float)character.GetMaxHealth() - (float)character.GetCurrentHp();
				if ((double)hpRatio <= healThreshold && (this.validTargets_InternalNames.Count == 0 || this.validTargets_InternalNames.Contains(character.InternalName)))
				{
					// Keeps the ally missing the most health, and a later ally with equal missing
					// health replaces an earlier one. Example: with allies missing 30 and 45, the
					// second becomes the target. Its heal is max health times healPercentage,
					// truncated to int.
					if (hpLost <= missingHp)
					{
						this.target = character;
						this.hpLost = (int)missingHp;
						this.healAmount = (int)((float)character.GetMaxHealth() * this.healPercentage);
					}
				}
			}
		}
		if (this.doCastMessage)
		{
			// An empty castMessage falls back to "caster uses ability on target". Otherwise
			// castMessage is appended directly to the caster's name.
			if (this.castMessage == string.Empty)
			{
				this.CreateMobAbilityMessage(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(this._caster.GetName(), " uses "), this._abilityName), " on "), this.target.GetName()), 1f);
			}
			else
			{
				this.CreateMobAbilityMessage(Boo.Lang.Runtime.RuntimeServices.op_Addition(this._caster.GetName(), this.castMessage), 1f);
			}
			yield return new WaitForSeconds(1f);
		}
		this.PlayCastSound();
		this.DoAbilityAnimation();
		yield return new WaitForSeconds(this.castingDelay);
		// With heal over time, health is restored at once only if hotHealsImmediately is set. The
		// effect below is given the same healAmount and hotDuration.
		if (this.healOverTime)
		{
			if (this.hotHealsImmediately)
			{
				this.target.RestoreHealth(this.healAmount, this._abilityName);
			}
		}
		else
		{
			this.target.RestoreHealth(this.healAmount, this._abilityName);
		}
		this.target.UpdateTab();
		if (this.healOverTime)
		{
			EFFECT_Heal effectHeal = this.target.gameObject.AddComponent<EFFECT_Heal>();
			effectHeal.isBuff = true;
			effectHeal.target = this.target;
			effectHeal.caster = this._caster;
			// The internal name is built from the caster object followed by "_HOT".
			effectHeal.internal_name = Boo.Lang.Runtime.RuntimeServices.op_Addition(_caster, "_HOT");
			if (this.hotDisplayName != string.Empty)
			{
				effectHeal.display_name = this.hotDisplayName;
			}
			if (!string.IsNullOrEmpty(this.hotDescription))
			{
				effectHeal.display_description = this.hotDescription;
			}
			effectHeal.duration = this.hotDuration;
			effectHeal.heal = this.healAmount;
			if ((bool)healParticle)
			{
				effectHeal.SpawnParticle(this.healParticle);
			}
		}
		else if ((bool)healParticle)
		{
			// Without heal over time, the particle is spawned once under the target's hit-effect
			// transform.
			GameObject gameObject = UnityEngine.Object.Instantiate(this.healParticle);
			gameObject.transform.parent = this.target.myHitFx.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
		}
		this.target.UpdateTab();
		yield return new WaitForSeconds(0.1f);
		this.StartCoroutine(this.Complete(0.1f));
		yield break;
	}

	private void DoCastParticle()
	{
		if ((bool)castParticle)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.castParticle);
			// The particle is parented to the battle box. With a castBone and a FollowTransform,
			// it tracks the bone and skips positioning. Otherwise it is placed at the caster's
			// hit-effect position.
			gameObject.transform.parent = this.CombatManagerScript.BattleBox.transform;
			if ((bool)castBone)
			{
				FollowTransform followTransform = gameObject.GetComponent<FollowTransform>();
				if ((bool)followTransform)
				{
					followTransform.targetTransform = this.castBone;
					return;
				}
				gameObject.transform.position = this._caster.myHitFx.transform.position;
			}
			else
			{
				gameObject.transform.position = this._caster.myHitFx.transform.position;
			}
		}
	}

	public override void CastEvent()
	{
		// The cast particle is spawned only while the ability is active.
		if (!this.IsActive)
		  return;
		this.DoCastParticle();
	}
}
