/*
 * Keeps a damage boost on every other mob in combat while the caster is present and alive. Init
 * and each EffectUpdate call RefreshDamage. RefreshDamage removes the boosts it added last time,
 * raises the stack by amount up to a cap of 1, and adds a fresh one-turn EFFECT_ModDamageCaused to
 * each other mob at the new stack. Start runs again after every refresh, so the description shows
 * the current percentage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EFFECT_CommandAura : Effect
{
	private CombatManager cm;
	public GameObject mobParticle;

	public List<EFFECT_ModDamageCaused> effects;

	/// <summary>
	/// Running boost fraction that grows by amount on each refresh and is capped at 1. With amount
	/// 0.1 it reads 0.1, 0.2 and so on, and stops at 1, which is shown as 100%.
	/// </summary>
	private float dmgStack;

	public EFFECT_CommandAura()
    {
		this.effects = new List<EFFECT_ModDamageCaused > ();
	}

	public override void Start ()
	{
		this.isBuff = true;
		if (this.display_name == string.Empty)
		{
			this.display_name = "Aura of Command";
		}
		this.display_description = "Boosting damage of allies " + Mathf.Round(this.dmgStack * 100) + "%. Boost increases each turn.";
		this.origDescription = this.display_description;
		if (!this.caster)
		{
			this.caster = this.gameObject.GetComponent<Character> ();
		}
		if (this.caster && this.caster.GetIsMob() && (bool)this.mobParticle)
		{
			this.SpawnParticle(this.mobParticle, this.caster);
		}
		base.Start ();
	}

	public override void Init (Character tar, Character cas, float amo, int dur)
	{
		this.duration = dur;
		this.amount = amo;
		this.target = tar;
		this.caster = cas;
		
		if (!this.cm)
		{
			this.cm = CombatManager.GetInstance();
		}
		// RefreshDamage reads the mob list through cm, so no boost is applied until a
		// CombatManager instance is found.
		if (this.cm)
		{
			this.RefreshDamage();
		}
	}

	public override float EffectUpdate ()
	{
		if (!this.caster)
		{
			this.RemoveEffect ();
			return 0f;
		}
		if (!this.caster.GetIsAlive())
		{
			this.RemoveEffect ();
			return 0f;
		}

		this.RefreshDamage ();
		// Rerunning Start rebuilds the description text from the raised dmgStack.
		this.Start ();
		return 0f;
	}
	
	private void RefreshDamage ()
	{
		if (!this.caster)
		{
			this.RemoveEffect ();
			return;
		}
		if (!this.caster.GetIsAlive())
		{
			this.RemoveEffect ();
			return;
		}

		//Clear all previous
		foreach (EFFECT_ModDamageCaused x in this.effects)
		{
			if (x)
			{
				x.RemoveEffect ();
			}
		}

		this.dmgStack += this.amount;
		if (this.dmgStack > 1f)
			this.dmgStack = 1f;

		//Add damage boosted
		Character[] charlist = this.cm.GetMobArray();
		EFFECT_ModDamageCaused item;
		foreach (Character x2 in charlist)
		{
			if (x2)
			{
				// The caster is skipped, so only the other mobs receive the boost.
				if (x2 != this.caster)
				{
					item = x2.gameObject.AddComponent<EFFECT_ModDamageCaused>();
					item.display_name = this.display_name;
					item.isPersistent = true;
					item.Init(x2, this.caster, this.dmgStack, 1);
					this.effects.Add(item);
				}
			}
		}
	}

	public override void TargetDied (Character t)
	{
		//Clear all previous
		foreach (EFFECT_ModDamageCaused x in this.effects)
		{
			if (x)
			{
				x.RemoveEffect();
			}
		}
		base.TargetDied(t);
	}

}
