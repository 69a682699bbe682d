/*
 * Caustic Mist runs the same timed sequence of announce, sound and animation. On a hit it deals
 * rolled direct damage, shakes the screen and adds a damage-over-time component to the target; on
 * a miss it only shows MISS. The DoT's per-turn damage comes from a second, independent roll, so
 * it does not depend on the direct hit's value. MistSpray spawns the visual mist under myMister
 * while the ability is active, and Execute finishes by starting Complete.
 */
using System;
using System.Collections;
using UnityEngine;
using ModelShark;
using System.Collections.Generic;
[Serializable]
public class MA_CausticMist_CleanerBot : MobAbility_Combat
{
	public GameObject myMister;

	public float dotAmount;

	public int dotDuration;

	public GameObject mistPrefab;

	public MA_CausticMist_CleanerBot()
	{
		this.dotAmount = 0.2f;
		this.dotDuration = 5;
	}

	public override void SetStats()
	{
		this._abilityName = "Caustic Mist";
		this._animString = "rangedAttack";
	}

	public override IEnumerator Execute()
	{
		bool shouldHit = true;
		base.CreateMobAbilityMessage(this._caster.GetName() + " sprays " + this._target.GetName() + " with " + this._abilityName + "! ", 1f);
		yield return new WaitForSeconds(0.4f);
		base.PlayCastSound();
		base.DoAbilityAnimation();
		yield return new WaitForSeconds(0.8f);
		if (this.CombatManagerScript.HitCheck(this.mob, this.target, 0f) == shouldHit)
		{
			// The roll is scaled by _dmgMod, then raised by _casterDmgMod taken as a fraction. For
			// example, a roll of 10 with _dmgMod 1 and _casterDmgMod 0.5 gives 15.
			float damage = UnityEngine.Random.Range(this.dmgMin, this.dmgMax);
			damage *= base._dmgMod;
			damage += damage * base._casterDmgMod;
			base.InflictDamage(this.target, this.mob, damage, base._critChance, false, false);
			base.DoScreenShake(0.01f, 1f);
			this.ApplyEffect();
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			this.CombatManagerScript.CreatePopUpMessageFloating(this.target, "MISS");
		}
		this.StartCoroutine(this.Complete(0.1f));
	}

	private void ApplyEffect()
	{
		// AddComponent adds a new component on every hit and nothing checks for an existing one,
		// so repeated hits stack separate DoTs.
		MA_EFFECT_DoT cautus = this._target.gameObject.AddComponent<MA_EFFECT_DoT>();
		// A fresh roll is multiplied by dotAmount, increased by the caster bonus, rounded, and
		// floored at 1. A roll of 10 with no caster bonus gives 2 per tick; a roll of 2 gives 0.4,
		// which rounds to 0 and is raised to 1.
		float damage = UnityEngine.Random.Range(this.dmgMin, this.dmgMax);
		damage *= this.dotAmount;
		damage += damage * base._casterDmgMod;
		damage = Mathf.Round(damage);
		if (damage < 1f)
		{
			damage = 1f;
		}
		cautus.damage = damage;
		cautus.duration = this.dotDuration;
		cautus.Init(this._target, this._caster);
		cautus.display_name = "Caustic Mist";
		cautus.hitsShields = false;
		cautus.isDebuff = true;
	}

	public override void MistSpray()
	{
		if (!base.IsActive)
		{
			return;
		}
		GameObject tempMist = Instantiate(this.mistPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
		tempMist.transform.parent = this.myMister.transform;
		tempMist.transform.localPosition = Vector3.zero;
		tempMist.transform.localEulerAngles = Vector3.zero;
		tempMist.transform.localScale = Vector3.one;
		tempMist.SetActive(true);
	}
}
