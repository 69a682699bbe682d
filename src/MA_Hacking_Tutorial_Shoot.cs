/*
 * Drives a scripted tutorial attack that advances one step each time it resolves. SM_Init shows
 * the intro panel once. Each Resolve then picks the damage element from the phase counter, hits
 * the target, replaces the on-screen panel with the next step's panel and increments phase before
 * completing. Phase 0 deals health damage and phase 1 drains the HACK_MP key. From phase 2 on, the
 * panel is removed and a living caster is made mortal and dropped to 1 health. The tut field holds
 * whichever panel is currently shown, so each step can destroy the previous one.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class MA_Hacking_Tutorial_Shoot : MA_Shoot_Generic
{
	/// <summary>
	/// Read by both Resolve and HitTarget, so HitTarget must run before phase is incremented at the
	/// end of Resolve.
	/// </summary>
	private int phase = 0;
	public GameObject Tutorial_Intro;
	public GameObject Tutorial_HP_Damage;
	public GameObject Tutorial_MP_Damage;
	private GameObject tut;
	private bool isInitOk;
	/// <summary>
	/// Fraction of the target's current health, or of HACK_MP, that is dealt per hit.
	/// </summary>
	public float dmgFlatMod = 0.2f;

	public override void SM_Init()
	{
		bool initialized = true;
		base.SM_Init();
		// isInitOk stops a second intro panel from being spawned if SM_Init runs again.
		if (this.isInitOk != initialized)
		{
			this.isInitOk = true;
			this.tut = UnityEngine.Object.Instantiate(this.Tutorial_Intro);
			this.CombatManagerScript.AddToBattlebox(this.tut);
			this.tut.transform.localPosition = Vector3.zero;
			this.tut.transform.localScale = Vector3.one;
		}
	}

	protected override IEnumerator Resolve()
	{
		bool alive = true;
		if (this.phase == 1)
		{
			this.DamageType = ElementType.Masking;
			this.dealMaskingDamage = true;
		}
		else
		{
			this.DamageType = ElementType.Corruption;
			this.dealMaskingDamage = false;
		}
		if (this.FMOD_impactSound != string.Empty)
		{
			this.PlaySound(this.FMOD_impactSound);
		}
		this.HitTarget(this.target, this.mob);
		if (this.postDelay > 0f)
		{
			yield return new WaitForSeconds(this.postDelay);
		}
		if (this.phase == 0)
		{
			if (tut != null)
			{
				UnityEngine.Object.Destroy(tut);
			}
			this.tut = UnityEngine.Object.Instantiate(this.Tutorial_HP_Damage);
			this.CombatManagerScript.AddToBattlebox(this.tut);
			this.tut.transform.localPosition = Vector3.zero;
			this.tut.transform.localScale = Vector3.one;
		}
		else if (this.phase == 1)
		{
			if (tut != null)
			{
				UnityEngine.Object.Destroy(tut);
			}
			this.tut = UnityEngine.Object.Instantiate(this.Tutorial_MP_Damage);
			this.CombatManagerScript.AddToBattlebox(this.tut);
			this.tut.transform.localPosition = Vector3.zero;
			this.tut.transform.localScale = Vector3.one;
		}
		else if (this.phase >= 2)
		{
			if (tut != null)
			{
				UnityEngine.Object.Destroy(tut);
			}
			// The caster loses immortality and is cut to 1 health, and only when it has more than
			// 1 does it play the sound, shout and wait.
			if (_caster != null && this._caster.GetIsAlive() == alive)
			{
				this._caster.isImmortal = false;
				if (this._caster.GetHealth() > 1)
				{
					this._caster.SetHealth(1);
					this._caster.UpdateTab();
					this.PlaySound("event:/abilities/prototype/mut_exe", this._caster);
					this.DoShout(0);
					this._dmgMod = 0;
					yield return new WaitForSeconds(this.shoutOutExecuteDelay);
				}
			}
		}
		// Incremented after the wait and the panel swap, so the next Resolve uses the next step's
		// element and panel.
		this.phase++;
		this.StartCoroutine(this.Complete(0.1f));
		yield break;
	}

	protected override void HitTarget(Character t, Character c)
	{
		float damage = 0f;
		if (this.phase != 1)
		{
			// Example with dmgFlatMod 0.2: 50 health gives 10 damage, and 3 health gives 0.6,
			// which is raised to 1. At 1 health, 1 - 1 falls below 1, so damage becomes 0 and the
			// target is never taken below 1.
			damage = (float)t.GetHealth() * this.dmgFlatMod;
			if ((double)damage < 1.0)
			{
				damage = 1f;
			}
			if ((double)((float)t.GetHealth() - damage) < 1.0)
			{
				damage = 0f;
			}
		}
		else
		{
			damage = Game.GetPlayerInfo().GetKey("HACK_MP") * this.dmgFlatMod;
			if ((double)damage < 1.0)
			{
				damage = 1f;
			}
			if ((double)(Game.GetPlayerInfo().GetKey("HACK_MP") - damage) < 1.0)
			{
				damage = 0f;
			}
		}
		this.InflictDamage(t, c, damage, 0, false, false);
		if (this.impactShake > 0f)
		{
			this.DoScreenShake(this.impactShake, 1f);
		}
	}
}
