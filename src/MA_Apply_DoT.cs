/*
 * Attack that leaves a damage-over-time component on the target, optionally after dealing normal
 * hit damage. HitTarget computes the DoT amount and folds in any existing DoT from the same caster
 * and ability name. It removes those old copies and adds one fresh MA_EFFECT_DoT carrying the
 * summed stack count.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class MA_Apply_DoT : MA_Shoot_Generic
{
	public float DoT_DmgMod;

	public float DoT_DmgMaxHealth;

	public bool stacksDamage;

	public int DoT_Duration;

	public bool attackDealsDmg;

	public string DoT_internalName;

	public string Dot_displayName;

	public GameObject DoT_BattleIconParticle;

	public MA_Apply_DoT()
	{
		this.stacksDamage = (true);
		this.DoT_Duration = (3);
		this.attackDealsDmg = (true);
		this.DoT_internalName = ("DOT");
		this.Dot_displayName = ("Poison");
	}

	protected override void HitTarget(Character t, Character c)
	{
		bool con_true = true;
		if (this.attackDealsDmg)
		{
			base.HitTarget(t, c);
		}
		// Dead or missing targets receive no DoT, even when the base hit ran.
		if (t != null && t.GetIsAlive() == con_true)
		{
			float damage = 0;
			// A nonzero DoT_DmgMaxHealth uses a fraction of max health: 0.1 on 250 max health
			// gives 25. Otherwise a random roll is scaled: a roll of 10 with DoT_DmgMod 0.5 and
			// _casterDmgMod 0.2 gives 5, then 6.
			if (this.DoT_DmgMaxHealth != 0)
			{
				damage = (Mathf.Round(t.GetMaxHealth() * this.DoT_DmgMaxHealth));
			}
			else
			{
				damage = ((float)UnityEngine.Random.Range(this.dmgMin, this.dmgMax));
				damage *= DoT_DmgMod;
				damage += (float)damage * _casterDmgMod;
			}
			// Damage is floored at 1, so a DoT always deals something.
			if (!(damage >= 1)) damage = 1;
			int stacks = 0;
			MA_EFFECT_DoT[] dots = t.gameObject.GetComponents<MA_EFFECT_DoT>();
			MA_EFFECT_DoT SelectedDot;
			for (int i = 0; i < dots.Length; i++)
			{
				SelectedDot = dots[i];
				// The match key is the caster name plus "_" plus DoT_internalName, so DoTs from
				// different casters stay separate.
				if (SelectedDot && SelectedDot.internal_name == (c.GetName() + "_" + 
					this.DoT_internalName))
				{
					// With stacksDamage, the old damage is added: an old 6 plus a new 6 gives 12.
					if (stacksDamage) damage += SelectedDot.damage;
					stacks = (int)((float)stacks + SelectedDot.GetStackCount());
					SelectedDot.RemoveEffect();
				}
			}
			MA_EFFECT_DoT dot = t.gameObject.AddComponent<MA_EFFECT_DoT>();
			dot.display_name = (this.Dot_displayName);
			dot.elementType = (this.DamageType);
			dot.internal_name = ((c.GetName() + "_") + 
				this.DoT_internalName);
			dot.isDebuff = (true);
			dot.Init(t, c, (float)damage, DoT_Duration);
			// stacks is the sum of the removed copies' counts, or 0 when none existed.
			dot.SetStackCount(stacks);
			t.UpdateTab();
			if (this.DoT_BattleIconParticle != null)
			{
				StartCoroutine(dot.SpawnParticle(this.DoT_BattleIconParticle, t.GetBattleIcon()));
			}
		}
	}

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
