using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Negates all incoming damage and purges debuffs present when it starts or updates.
/// </summary>
[System.Serializable]
public class EFFECT_Invulnerable : Effect {

	public GameObject spawnThisParticleOnMob;
	private bool particleSpawned = false;

	public bool removeStatusEffect = true;

	// START
	public override void Start ()
	{
		if (display_name == string.Empty) display_name = "Invulnerable";
		if (display_description == string.Empty) display_description = "All incoming damage is negated.";

		//  Do not remove when we pop invisibility
		isSyndrome = true;

		// Find a target if none was explictly given
		if (!target)
		{
			target = this.gameObject.GetComponent<Character>();
		}

		// Check for no character or our character is dead
		if (!target)
		{
            // No character or a dead one means the effect removes itself before base.Start runs.
            RemoveEffect();
		}
		else if (!target.GetIsAlive())
		{
            RemoveEffect();
		}
		else
		{
			// We are already in combat
			if (CombatManager.GetInstance().GetInCombat() && spawnThisParticleOnMob)
			{
				// Entering mid-combat misses the combat-start message, so the particle is spawned
				// here instead.
				this.SM_CombatStart();
			}

			base.Start();
			// Runs once at start so debuffs applied before this effect are purged immediately.
			EffectUpdate();
		}
	}

	public override void SM_IncomingDebuff(Effect effect)
	{
		// Debuffs arriving later are removed as they come in.
		if (effect)
			effect.RemoveEffect();
	}

	public override float EffectUpdate()
	{
		Effect[] effectList = this.gameObject.GetComponents<Effect>();

		// Copied into a list first so purging cannot disturb the component array being scanned.
		List<Effect> debuffList = new List<Effect>();

		foreach (Effect effect in effectList)
		{
			if (effect.isDebuff)
				debuffList.Add(effect);
		}

		if (debuffList.Count > 0)
		{
			foreach (Effect debuff in debuffList)
			{
				if (debuff) {
					debuff.Purge ();
				}
			}
			// Returns 1 when any debuff was purged, 0 otherwise.
			return 1;
		}
		return 0;
	}

	// EFFECT COMBAT START
	public virtual void SM_CombatStart()
	{
		// Guards against a second particle when both Start and the combat-start message call this.
		if (particleSpawned)
			return;

		// Only mobs get the particle.
		if (spawnThisParticleOnMob && target.GetIsMob())
		{
			doParticleFollow = false;
			particleSpawned = true;
			SpawnParticle(spawnThisParticleOnMob, target);
		}
	}

	// EFFECT INCOMING DAMAGE
	public override float IncomingAttack (Character attacker, float amount, ElementType type)
	{
		// Makes the character immune to incoming damage
		return -amount;
	}

	public override void RemoveEffect()
	{
		// Destroys only this component, leaving the character's other effects in place.
		GameObject.Destroy(this);
	}
}
