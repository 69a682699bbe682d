/*
 * A debuff that calls the ability's SnowcrashOn on its target each update for duration turns and
 * removes itself at zero or when the target is dead. ApplyImmediate runs one update at once and
 * adds one to the duration first, so that run does not shorten the count.
 */
using UnityEngine;

public class EFFECT_Snowcrash : Effect {
	
	public Ability_Snowcrash reference;

	public override void Start () {
		SpawnParticle((GameObject) Resources.Load ("Prefabs/EFX/Effects/Abilities/Hacker/SnowCrash/Hacker_SnowCrash_Effect"));
		isDebuff = true;
		display_name = "Snowcrash";
		display_description = "Afflicted with Charm, Confuse, Slow, or Stun at start of turn. " + duration + " turn duration. ";
		base.Start ();
	}
	
	public virtual void ApplyImmediate(){
		duration++;
		EffectUpdate();
	}
	
	public override float EffectUpdate () {
		if(target && !target.GetIsAlive()){ 
			RemoveEffect();
			return 0f;
		}

		if(reference) reference.SnowcrashOn(target);

		duration--;
		if(duration <= 0){
			RemoveEffect();
			return 0f;

		} else display_description = "Afflicted with Charm, Confuse, Slow, or Stun at start of turn. " + duration + " turn duration. ";
			// The 1-second delay is returned only while turns remain.
			return 1f;
	}
}
