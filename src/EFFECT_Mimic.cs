/*
 * Counts down turns on a character and, when they run out, replaces it in its mob slot with the
 * mimic character. Each EffectUpdate lowers the counter and updates the text. On reaching zero,
 * the caster's slot is freed, the mimic rejoins in that slot with amount passed as an int, and the
 * caster dies.
 */
using UnityEngine;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class EFFECT_Mimic : Effect
{
	public Character mimic;

	public EFFECT_Mimic()
	{
	}

	public override void Start()
	{
		this.display_name = "Mimic";
		this.isHidden = false;
		this.isSyndrome = true;
		this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Copying another program for ", this.duration), " turns...");
		base.Start();
	}

	public override void Init(Character t, Character c, int amo, int dur)
	{
		this.target = t;
		this.caster = c;
		this.amount = amo;
		this.duration = dur;
	}

	public override float EffectUpdate()
	{
		float delay;
		// A duration that starts at zero or below never triggers the swap.
		if (this.duration > 0)
		{
			this.duration--;
			if (this.duration <= 0)
			{
				Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Reveal ", this.mimic), "!!"));
				// The slot id is read before the slot is freed and the caster dies, because
				// afterwards the caster no longer occupies it.
				int slotId = CombatManager.GetInstance().GetMobSlotByOccupant(this.caster).SlotID;
				CombatManager.GetInstance().GetSlotByID(slotId).Unoccupy();
				CombatManager.GetInstance().RejoinMob(this.mimic, (int)this.amount, slotId);
				this.caster.DoDeath();
				this.RemoveEffect();
				delay = 1f;
				return delay;
			}
			// Singular wording is used for the last turn.
			if (this.duration == 1)
			{
				this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Copying another program for ", this.duration), " more turn...");
			}
			else
			{
				this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Copying another program for ", this.duration), " turns...");
			}
		}
		delay = 0f;
		return(float)delay;
	}
}
