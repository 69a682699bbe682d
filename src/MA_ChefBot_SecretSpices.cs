/*
 * Secret Spices is an area ability. After the sound, message, animation and castingDelay, it runs
 * a hit check against every character returned by GetPlayerAndNpcArray and applies repeated blinds
 * to each one that is hit; misses get a floating MISS. One screen shake plays if at least one
 * target was hit, then Complete is started. CastEvent spawns a spice particle at the caster's
 * hit-effect point while the ability is active.
 */
using System;
using System.Collections;
using UnityEngine;
using ModelShark;
using System.Collections.Generic;
[Serializable]
public class MA_ChefBot_SecretSpices : MobAbility_Combat
{
	public GameObject myShootEffect;

	public GameObject myShootBone;

	public float castingDelay;

	public float spicesHitReduction;

	public int spicesDuration;

	public GameObject spiceParticle;

	public float spiceShakeDelay;

	public MA_ChefBot_SecretSpices()
	{
		this.castingDelay = 2f;
		this.spicesHitReduction = -30;
		this.spicesDuration = 3;
		this.spiceShakeDelay = 0.5f;
	}

	public override void SetStats()
	{
	}

	public override IEnumerator Execute()
	{
		bool shouldHit = true;
		base.PlayCastSound();
		base.CreateMobAbilityMessage(this._caster.GetName() + " unleashes " + this._abilityName + "! ", 1f);
		yield return new WaitForSeconds(0.5f);
		base.DoAbilityAnimation();
		yield return new WaitForSeconds(this.castingDelay);
		Character[] targets = this.CombatManagerScript.GetPlayerAndNpcArray();
		bool hitTarget = false;
		for (int i = 0; i < targets.Length; i++)
		{
			Character target = targets[i];
			// _target is overwritten on each pass, so after the loop it holds the last array
			// entry.
			base._target = target;
			if (this.CombatManagerScript.HitCheck(this.mob, this._target, _hitMod) == shouldHit)
			{
				// The blind count is the absolute value of spicesHitReduction divided by
				// blindAmount in integer math. The default -30 with a blindAmount of 10 gives
				// three blinds.
				for (int debuffAmount = Mathf.Abs((int)this.spicesHitReduction) / this.blindAmount; debuffAmount > 0; debuffAmount--)
				{
					base.ApplyBlind(this._target, this.mob);
				}
				hitTarget = true;
			}
			else
			{
				this.CombatManagerScript.CreatePopUpMessageFloating(this._target, "MISS");
			}
		}
		if (hitTarget)
		{
			base.DoScreenShake(0.01f, 0.5f);
		}
		this.StartCoroutine(this.Complete(0.1f));
	}

	private void DoSpiceParticle()
	{
		if (this.spiceParticle)
		{
			// The particle is spawned in world space and not parented, so it stays where the
			// caster's hit point was when it spawned.
			GameObject tempFx = Instantiate(this.spiceParticle, this._caster.myHitFx.transform.position, Quaternion.identity);
		}
	}

	public override void CastEvent()
	{
		if (!base.IsActive)
		{
			return;
		}
		this.DoSpiceParticle();
	}
}
