/*
 * Adds _dmgMod to the target's damage modifier on Init and takes the same amount back in
 * RemoveEffect, so those two calls must pair up. Each late update counts duration down by one and
 * rebuilds the tooltip text. When duration reaches zero, it tells the owning ability if the target
 * is still alive, then removes itself. The getters expose the arm, thunder and malProof flags to
 * other code.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class EFFECT_ProtoBerserk : Effect
{
	public bool arm;

	public bool thunder;

	public bool malProof;

	public float _dmgMod;

	public float dmgBoost;

	public int level;

	public Ability_RAM reference;

	public virtual bool GetArmEnhanced()
	{
		return arm;
	}

	public virtual bool GetThunderEnhanced()
	{
		return thunder;
	}

	public virtual bool GetMalProof()
	{
		return malProof;
	}

	public override void Init()
	{
		internal_name = "PROTOTYPE_BERSERK";
		// RemoveEffect undoes this with 0 - _dmgMod at that time, so a change to _dmgMod in
		// between leaves a leftover modifier on the target.
		target.UpdateDamageMod(_dmgMod);
		Refresh();
		StartCoroutine(this.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/Ram/Prototype_Berserk_BattleIcon"), caster.GetBattleIcon()));
	}

	public override void Start()
	{
		Refresh();
		base.Start();
	}

	public override void SM_IncomingDebuff(Effect effect)
	{
		// At level 3 or higher, each debuff passed in here is cleansed as it arrives.
		if (level >= 3)
		{
			effect.Cleanse();
		}
	}

	public override float EffectUpdate()
	{
		float result = 0f;
		return result;
	}

	public override void SM_EffectLateUpdate()
	{
		duration--;
		if (duration <= 0)
		{
			// RAMEnded is skipped when the reference or target is gone or the target is dead, but
			// the effect is removed either way.
			if ((bool)reference && (bool)target && target.GetIsAlive())
			{
				reference.RAMEnded();
			}
			RemoveEffect();
		}
		else
		{
			Refresh();
		}
	}

	public override void Refresh()
	{
		showAsBuff = true;
		display_name = "Berserk!";
		display_description = "You do not feel pity or remorse or fear and absolutely will not stop. Ever. ";
		display_description += "\nAll damage caused increased by " + Mathf.Round(_dmgMod * 100f) + "%. ";
		if (arm)
		{
			display_description += "\nYour Arm Cannon ability has no cooldown or charge time. ";
		}
		if (thunder)
		{
			display_description += "\nYour Thunderclap ability has no cooldown or charge time. ";
		}
		if (malProof)
		{
			display_description += "\nAaaand you're immune to malfunction! WHAT?!";
		}
		display_description = display_description + "\n" + duration + " turn duration. ";
	}

	public override void RemoveEffect()
	{
		if ((bool)target)
		{
			target.UpdateDamageMod(0f - _dmgMod);
		}
		UnityEngine.Object.Destroy(this);
	}
}
