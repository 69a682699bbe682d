/*
 * Chef cleaver toss: on a hit, Execute deals direct damage and shield damage, then derives a bleed
 * from that same damage and applies it as a damage-over-time component. The bleed amount passes
 * from Execute to ApplyEffect through the damage field. FindLinks locates the bone that carries
 * the knife. AttachKnife instantiates the knife on that bone, and ThrowKnife launches it through
 * its KnifeTossController, so ThrowKnife does nothing until AttachKnife has created a knife. Both
 * knife hooks return early while the ability is inactive.
 */
using System;
using System.Collections;
using UnityEngine;
using ModelShark;
using System.Collections.Generic;
[Serializable]
public class MA_KnifeToss_Chefbot : MobAbility_Combat
{
	private GameObject myKnife;

	private GameObject myKnifeBone;

	public GameObject myKnifePrefab;

	public GameObject DoT_particle;

	public int DoT_duration;

	public float DoT_damageMod;

	public bool DoT_hitsShields;

	public bool DoT_hitsArmor;

	public bool DoT_hitsHealth;

	public bool DoT_canCrit;

	public int DoT_critChance;

	/// <summary>
	/// Holds the per-turn bleed damage; Execute writes it just before ApplyEffect reads it.
	/// </summary>
	private float damage;

	public MA_KnifeToss_Chefbot()
	{
		this.DoT_duration = 3;
		this.DoT_damageMod = 0.2f;
		this.DoT_hitsHealth = true;
		this.DoT_canCrit = true;
		this.DoT_critChance = 5;
	}

	public override void SetStats()
	{
	}

	public override void FindLinks()
	{
		Component[] components = null;
		// Takes the first child transform named SprayFX. If none exists, myKnifeBone stays null
		// and AttachKnife creates nothing.
		components = base.GetComponentsInChildren(typeof(Transform));
		int i = 0;
		int length = components.Length;
		Transform ts;
		while (i < length)
		{
			ts = (Transform)components[i];
			if (ts.name == "SprayFX")
			{
				myKnifeBone = ts.gameObject;
				break;
			}
			i++;
		}
	}

	public override IEnumerator Execute()
	{
		bool shouldHit = true;
		base.PlayCastSound();
		base.CreateMobAbilityMessage(this._caster.GetName() + " tosses his cleaver at " + this._target.GetName() + "!", 1f);
		yield return new WaitForSeconds(0.4f);
		base.DoAbilityAnimation();
		yield return new WaitForSeconds(0.8f);
		if (this.CombatManagerScript.HitCheck(this.mob, this.target, _hitMod) == shouldHit)
		{
			float damage = UnityEngine.Random.Range(this.dmgMin, this.dmgMax);
			damage *= base._dmgMod;
			damage += damage * base._casterDmgMod;
			base.InflictDamage(this.target, this.mob, damage, base._critChance, false, false);
			base.ApplyShieldDamage(this.target);
			// The bleed is a fraction of the computed hit damage, not of whatever InflictDamage
			// finally dealt, with a floor of 1 and no rounding. A hit of 12 times 0.2 gives 2.4
			// per turn, while 3 gives 0.6 and is raised to 1.
			damage *= this.DoT_damageMod;
			if (damage < 1f)
			{
				damage = 1f;
			}
			// The local variable shadows the field, so the explicit this.damage is what hands the
			// value to ApplyEffect.
			this.damage = damage;
			this.ApplyEffect(this.target);
		}
		else
		{
			this.CombatManagerScript.CreatePopUpMessageFloating(this.target, "MISS");
		}
		this.StartCoroutine(this.Complete(0.1f));
	}

	private void ApplyEffect(Character target)
	{
		// GetComponent returns a single DoT, so only that one is checked for CHEF_BLEED. A match
		// is removed so the new bleed replaces it instead of stacking; any other DoT is left in
		// place, and a new component is added alongside it.
		MA_EFFECT_DoT effect = target.gameObject.GetComponent<MA_EFFECT_DoT>();
		if (effect != null)
		{
			if (effect.internal_name == "CHEF_BLEED")
			{
				effect.RemoveEffect();
			}
			effect = target.gameObject.AddComponent<MA_EFFECT_DoT>();
		}
		else
		{
			effect = target.gameObject.AddComponent<MA_EFFECT_DoT>();
		}
		if (this.DoT_particle)
		{
			effect.SpawnParticle(this.DoT_particle, target);
		}
		effect.internal_name = "CHEF_BLEED";
		effect.display_name = "Bleeding";
		// The description shows the unrounded value, for example "Bleeding for 2.4 damage every
		// turn".
		effect.display_description = "Bleeding for " + this.damage + " damage every turn";
		effect.duration = this.DoT_duration;
		effect.damage = this.damage;
		effect.hitsShields = this.DoT_hitsShields;
		effect.hitsArmor = this.DoT_hitsArmor;
		effect.hitsHealth = this.DoT_hitsHealth;
		effect.canCrit = this.DoT_canCrit;
		effect.critChance = this.DoT_critChance;
		effect.Init(target, this.mob);
	}

	public virtual void AttachKnife()
	{
		if (!base.IsActive)
		{
			return;
		}
		if (this.myKnifePrefab != null && this.myKnifeBone != null)
		{
			this.myKnife = Instantiate(this.myKnifePrefab);
			this.myKnife.transform.parent = this.myKnifeBone.transform;
			this.myKnife.transform.localPosition = Vector3.zero;
			this.myKnife.transform.localScale = Vector3.one;
			this.myKnife.transform.localEulerAngles = Vector3.zero;
		}
	}

	public virtual void ThrowKnife()
	{
		if (!base.IsActive)
		{
			return;
		}
		if (this.myKnife != null)
		{
			KnifeTossController krc = this.myKnife.GetComponent <KnifeTossController>();
			// When the parent's local x is positive, the horizontal toss direction is negated so
			// the knife flies the other way.
			if (0f < transform.parent.transform.localPosition.x)
			{
				krc.tossDirection.x = -krc.tossDirection.x;
			}
			krc.Pull();
		}
	}
}
