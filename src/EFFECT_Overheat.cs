/*
 * A fire virus debuff that deals a flat amount each update through the ability's
 * InflictDamageOverTime and counts down its duration. When the duration runs out and stunAmount is
 * positive, it stuns the still-living target for that many TU. Start records the current amount,
 * stun and duration as base values, spawns the fire particle once, and registers with a
 * PASSIVE_Shareware on the caster unless isShareware is set. Reinfect restores the base values and
 * runs Start again.
 */
using UnityEngine;

public class EFFECT_Overheat : Effect {
	public int stunAmount;
	public Ability_Overheat reference;
	ParticleSystem fireParticle;

	PASSIVE_Shareware shareware;

	public int base_dmg;
	public int base_stunAmount;
	public int base_duration;
	public bool isShareware;

	public override void Reinfect(){
		base.Reinfect();
		amount = base_dmg;
		stunAmount = base_stunAmount;
		duration = base_duration;
		// Start writes the base values again, but since they were just restored, they stay the
		// same across repeated Reinfects.
		Start();
	}

	public override void Start () {

		isVirus = true;

		base_stunAmount = stunAmount;
		// The cast truncates, so an amount of 7.8 is stored as 7, and Reinfect then restores the
		// amount as 7.
		base_dmg = (int)amount;
		base_duration = duration;

		isDebuff = true;
		elementType = ElementType.Fire;
		effectType = EffectType.Virus;
		display_name = "Virus: Overheat";
		origDescription = "Deals " + amount + " damage each turn. ";
		DoVirusParticle();
		RefreshDescription();
		base.Start ();

		if(!isShareware && caster){
			shareware = caster.gameObject.GetComponent<PASSIVE_Shareware>();
			if(shareware) shareware.Infect(this);
		}
		isShareware = false;
	}

	protected override void RefreshDescription()
	{

		base.RefreshDescription ();

		if (stunAmount > 0) 
			display_description += " Upon terminates, Stuns for " + stunAmount + " Time Units.";
	
	}

	public override void RemoveEffect () {
		Destroy (this);
	}

	public override float EffectUpdate () {
		if (!target) return 0f;
		else if(!target.GetIsAlive()){ 
			RemoveEffect();
			return 0f;
		}

		if (caster)
				caster.gameObject.SendMessage ("SM_HackerOverheat", this, SendMessageOptions.DontRequireReceiver);

		if(reference)
			reference.InflictDamageOverTime (target, caster, amount, false, false, true);

		duration--;
		if(duration <= 0){
			// Termination runs before RemoveEffect and checks on its own that the target is alive
			// before adding the stun.
			Termination();
			RemoveEffect();
			return 0f;
		} else{
			RefreshDescription();
			// The 0.5 delay is returned only while the effect continues; removal or a missing
			// target gives 0.
			return 0.5f;
		
		}
	}


	public virtual void Termination()
	{		
		if(stunAmount > 0 && target && target.GetIsAlive()){
			EFFECT_Stun stun = target.gameObject.AddComponent<EFFECT_Stun>();
			stun.Init(target, caster, stunAmount);
		}
	}


	
	void DoVirusParticle(){
		// spawnedParticle is checked first so that the Start call from Reinfect does not spawn a
		// second fire particle.
		if(!spawnedParticle) {
			SpawnParticle((GameObject) Resources.Load ("Prefabs/EFX/Effects/Abilities/Hacker/Overheat/Hacker_Overheat_Particle"));
			
			if(spawnedParticle) fireParticle = spawnedParticle.GetComponent<ParticleSystem>();
			
		}
	}
}
