/*
 * An infected scientist makes a single melee attack on its current target. FindLinks finds and
 * hides a child object named Melee. Execute marks both this ability and the Stomp ability as no
 * longer selectable, then rolls to hit. On a hit it adds caster-scaled damage and shield damage.
 * DoMeleeSwipeEffect briefly shows the hidden object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MA_Melee_InfectedScientist : MobAbility_Combat
{
	public GameObject myMeleeEffect;

	private MA_Stomp_InfectedScientist Ability_Stomp;

	public override void SetStats()
	{
		_abilityName = "Hack";
		_cooldown = 0;
		_animString = "meleeAttack";
		_tuCost = 150;
		_dmgMod = 1f;
	}

	public override void FindLinks()
	{
		Component[] componentsInChildren = null;
		componentsInChildren = this.GetComponentsInChildren(typeof(Transform));
		int i = 0;
		for (int length = componentsInChildren.Length; i < length; i++)
		{
			// Every match is deactivated, and the last child named Melee stays cached.
			if (componentsInChildren[i].name == "Melee")
			{
				this.myMeleeEffect = componentsInChildren[i].gameObject;
				this.myMeleeEffect.SetActive(false);
			}
		}
	}

	public override IEnumerator Execute()
	{
		bool isHit = true;
		if (!this.Ability_Stomp)
		{
			this.Ability_Stomp = this.gameObject.GetComponent<MA_Stomp_InfectedScientist>();
		}
		// Both flags are set before the attack, so neither Hack nor Stomp can be picked again.
		this.Ability_Stomp.NotSelectable = true;
		NotSelectable = true;
		CreateMobAbilityMessage(this._caster.GetName() + " hacks at " + this.target.GetName() + "! ", 1f);
		yield return new WaitForSeconds(0.4f);
		this.DoAbilityAnimation();
		yield return new WaitForSeconds(1f);
		if (CombatManagerScript.HitCheck(this.mob, this.target, _hitMod) == isHit)
		{
			float damage = Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			// The caster modifier adds a fraction of the rolled damage. With a roll of 10 and a
			// modifier of 0.5, the result is 15.
			damage += damage * _casterDmgMod;
			this.InflictDamage(this.target, this.mob, damage, _critChance, false, false);
			this.ApplyShieldDamage(this.target);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(this.target, "MISS");
		}
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(Complete(0.1f));
	}

	public override IEnumerator DoMeleeSwipeEffect()
	{
		// The swipe object shows for 0.1 seconds, and only while the ability is active.
		if (base.IsActive)
		{
			this.myMeleeEffect.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			this.myMeleeEffect.SetActive(false);
		}
	}
}
