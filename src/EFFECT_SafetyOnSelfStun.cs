/*
 * Self-stun shown as "Malfunction Shutdown". Init adds up stun resist from equipped gear and from
 * each current effect's IncomingStun reply, then rolls against that total. On a successful roll it
 * shows RESIST! and destroys itself; otherwise it adds amount to the target's stun count. The
 * safetyOn flag lets the first late update pass untouched, so the stun lasts at least one cycle.
 * The second late update removes it and subtracts the same amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class EFFECT_SafetyOnSelfStun : EFFECT_Stun
{
	public bool safetyOn;

	public EFFECT_SafetyOnSelfStun()
	{
		safetyOn = true;
	}

	public override void Init(Character tar, Character cas, int amo)
	{
		base.amount = amo;
		base.target = tar;
		base.caster = cas;
		internal_name = "PROTO_SELFSTUN";
		// Percent chance to resist; gear and effect contributions simply add together.
		int stunResist = 0;
		if ((bool)base.target)
		{
			StartCoroutine(this.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_StunEffectParticle_BattleIcon"), base.target._battleIconScript));
			InventoryItem inventoryItem = default(InventoryItem);
			IEnumerator gearEnumerator = UnityRuntimeServices.GetEnumerator(base.target.Inventory.GetEquippedGear());
			while (gearEnumerator.MoveNext())
			{
				object currentGear = gearEnumerator.Current;
				if (!(currentGear is InventoryItem))
				{
					currentGear = RuntimeServices.Coerce(currentGear, typeof(InventoryItem));
				}
				inventoryItem = (InventoryItem)currentGear;
				if ((bool)inventoryItem)
				{
					stunResist += inventoryItem.Mod_StunResist;
					try
					{
					}
					finally
					{
						UnityRuntimeServices.Update(gearEnumerator, inventoryItem);
					}
				}
			}
			List<Effect> effects = base.target.GetEffects();
			Effect effect = default(Effect);
			IEnumerator effectEnumerator = UnityRuntimeServices.GetEnumerator(effects);
			while (effectEnumerator.MoveNext())
			{
				object currentEffect = effectEnumerator.Current;
				if (!(currentEffect is Effect))
				{
					currentEffect = RuntimeServices.Coerce(currentEffect, typeof(Effect));
				}
				effect = (Effect)currentEffect;
				if ((bool)effect)
				{
					stunResist += effect.IncomingStun(this);
					try
					{
					}
					finally
					{
						UnityRuntimeServices.Update(effectEnumerator, effect);
					}
				}
			}
		}
		// Random.Range(1, 100) on ints yields 1 to 99, so a total of 99 or more always resists.
		// For example, a total of 30 resists when the roll is 1 to 30.
		if (stunResist > 0 && UnityEngine.Random.Range(1, 100) <= stunResist)
		{
			CombatManager.GetInstance().CreatePopUpMessageFloating(base.target, "RESIST!");
			UnityEngine.Object.Destroy(this);
			return;
		}
		// RemoveEffect passes the negative of this same cast value, which keeps the target's stun
		// count balanced.
		base.target.SetIsStunned((int)base.amount);
	}

	public override void Start()
	{
		showAsDebuff = true;
		// Listed with debuffs for display while isDebuff stays false, so checks on isDebuff do not
		// count it.
		isDebuff = false;
		display_name = "Malfunction Shutdown";
		display_description = "The Prototype has shutdown to reboot and clear malfunctions. Please stand by...\n";
		display_description = display_description + "Stunned for " + Mathf.Abs(amount) + " Time Units. ";
		base.Start();
	}

	public override float EffectUpdate()
	{
		float result = 0f;
		return result;
	}

	public override void SM_EffectLateUpdate()
	{
		if (safetyOn)
		{
			safetyOn = false;
		}
		else
		{
			RemoveEffect();
		}
	}

	public override void RemoveEffect()
	{
		base.target.SetIsStunned((int)(0f - base.amount));
		UnityEngine.Object.Destroy(this);
	}
}
