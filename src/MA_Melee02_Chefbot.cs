/*
 * Chef melee dice attack: Execute only announces, animates and waits castDelay before starting
 * Complete. The damage is dealt in DiceAttack, which runs when AttackEvent fires while the ability
 * is active. DiceAttack picks its own target through ChooseTarget and does nothing if no target
 * comes back.
 */
using System;
using System.Collections;
using UnityEngine;
using ModelShark;
using System.Collections.Generic;
[Serializable]
public class MA_Melee02_Chefbot : MobAbility_Combat
{
	public GameObject myMeleeEffect;

	public float castDelay;

	public MA_Melee02_Chefbot()
	{
		this.castDelay = 3f;
	}

	public override void SetStats()
	{
	}

	public override void FindLinks()
	{
		Component[] components = null;
		// Every child named MeleeEffect is hidden; if there are several, myMeleeEffect ends up as
		// the last one found.
		components = base.GetComponentsInChildren(typeof(Transform));
		int i = 0;
		int length = components.Length;
		Transform ts;
		while (i < length)
		{
			ts = (Transform)components[i];
			if (ts.name == "MeleeEffect")
			{
				myMeleeEffect = ts.gameObject;
				myMeleeEffect.SetActive(false);
			}
			i++;
		}
	}

	public override IEnumerator Execute()
	{
		base.PlayCastSound();
		base.CreateMobAbilityMessage(this._caster.GetName() + " dices! ", 1f);
		yield return new WaitForSeconds(0.4f);
		base.DoAbilityAnimation();
		yield return new WaitForSeconds(this.castDelay);
		this.StartCoroutine(this.Complete(0.1f));
	}

	public virtual void DiceAttack()
	{
		// The target chosen here replaces whatever target was set before, so each AttackEvent can
		// strike a different character.
		this.target = base.ChooseTarget();
		if (this.target)
		{
			if (this.CombatManagerScript.HitCheck(this._caster, this.target, _hitMod))
			{
				// Uses the same formula as the other abilities: the roll is scaled by _dmgMod,
				// then increased by _casterDmgMod as a fraction. For example, 20 with _dmgMod 1.5
				// and _casterDmgMod 0.2 gives 36.
				float damage = UnityEngine.Random.Range(this.dmgMin, this.dmgMax);
				damage *= this._dmgMod;
				damage += damage * this._casterDmgMod;
				base.InflictDamage(this.target, this.mob, damage, this._critChance, false, false);
				base.ApplyShieldDamage(this.target);
			}
			else
			{
				this.CombatManagerScript.CreatePopUpMessageFloating(this.target, "MISS");
			}
		}
	}

	public override void AttackEvent()
	{
		if (!base.IsActive)
		{
			return;
		}
		this.DiceAttack();
	}
}
