/*
 * Damage-over-time effect. Init stores the target, the caster, a rounded-up per-tick damage and
 * the duration, picks a particle and tells the caster through SM_Inflict_Burn. Start lets the
 * other effects on the target react through IncomingBurn. Each EffectUpdate deals one tick and
 * counts down.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Burn : Effect 
{
	CombatManager cm;
	public Ability reference;
	public MobAbility_Combat mobReference;
	public GameObject particleOverride;

	public float dealPercentDmg;

	public int baseDuration;
	
	bool initiated = false;

	public virtual void RefreshDuration ()
	{
		duration = baseDuration;
	}

	public override void Init (Character tar, Character cas, float dam, int dur)
	{
		if (!cm)
			cm = CombatManager.GetInstance();
		duration = dur;
		baseDuration = dur;
		// Ceil rounds the per-tick damage up, so 12.2 becomes 13.
		amount = Mathf.Ceil(dam);
		target = tar;
		initiated = true;
		caster = cas;
		effectType = EffectType.Burn;
		if (!spawnedParticle && target)
		{
			if (target.GetIsMob())
			{
				if (!particleOverride)
					SpawnParticle("Prefabs/EFX/Effects/Abilities/Soldier/Grenade/Soldier_FireEffect");
				else
					SpawnParticle(particleOverride);
			}
			else
			{
				if (!particleOverride)
					StartCoroutine(SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_Burn_Particle_BattleIcon"), target.GetBattleIcon()));
				else
					SpawnParticle(particleOverride);
			}
		}
		if (caster && target && caster.GetIsAlive())
			caster.gameObject.SendMessage("SM_Inflict_Burn", target, SendMessageOptions.DontRequireReceiver);
	}

	public override void Start ()
	{
		if (!target)
			return;
		if (!target.GetIsAlive())
			return;
		// Percent burns size themselves from their host: 0.05 of 400 max health gives 20 per tick,
		// with the target acting as its own caster.
		if (dealPercentDmg > 0)
		{
			target = gameObject.GetComponent(typeof(Character)) as Character;
			if (target && !initiated)
				Init(target, target, dealPercentDmg*target.GetMaxHealth(), duration);
		}
		var allFX = target.GetEffects();
		foreach (Effect item in allFX)
		{
			if (item && item != this)
			{
				item.IncomingBurn(this);
			}
		}
		isDebuff = true;
		Refresh();
		base.Start();
	}

	public override void Refresh ()
	{
		display_description = "Deals " + Mathf.Round(amount) + " damage every turn. " + duration + " turn duration. ";
		if (effectType == EffectType.Burn)
			display_description += "\nTargets can only be affected by 1 Burn effect.";
	}

	public override float EffectUpdate ()
	{
		if (target)
		{
			// A dead target ends the burn without a further tick.
			if (!target.GetIsAlive())
			{
				RemoveEffect();
				return 0;
			}
			if (amount > 0)
			{
				if (elementType == ElementType.Fire && target != null)
					PlaySound("event:/combat/general/dot_fire", target);
				target.SetDamageSource(display_name);
				// Damage goes through the Ability, else through the mob ability, else straight to
				// TakeDamage.
				if (reference)
					reference.InflictDamageOverTime(target, caster, amount, false, false, true, elementType);
				else if (mobReference)
					mobReference.InflictDamageOverTime(target, caster, amount, elementType);
				else
					StartCoroutine(target.TakeDamage(caster, amount, false, false, false, true, elementType));
			}
		}
		// Damage comes before the countdown, so a duration of 3 deals three ticks and the effect
		// is removed on the third call.
		duration--;
		
		if (duration <= 0)
		{
			RemoveEffect();
			return 0;
		}
		else
		{
			Refresh();
			return 0.5f;
		}
	}
}
