/*
 * Counts stacks on the target. Each ApplyStack raises the count and the particle emission, and
 * reaching stackMax (ten) calls SystemShockOn once. After that the triggered flag makes every
 * further call do nothing and return false. Start takes the target from the Character on the same
 * GameObject when none is set.
 */
using UnityEngine;

public class EFFECT_SystemShock : Effect {
	public int stack;
	public int stackMax;
	public Ability_SystemShock reference;
   public PASSIVE_SystemShock passive;

	bool triggered;

	ParticleSystem stackParticle;

 

//Constructor
	public EFFECT_SystemShock(){
		stackMax = 10;
	}
	
	public override void Start () {
		if(!target) target = gameObject.GetComponent<Character>();

		SpawnParticle((GameObject) Resources.Load ("Prefabs/EFX/Effects/Abilities/Hacker/SystemShock/SystemShock_Particle"));
		stackParticle = spawnedParticle.GetComponent<ParticleSystem>();

		isDebuff = true;
			display_name = "System Shock " + TextFormatter.IntToNumeral(stack);
		display_description = "My whims will become lightning bolts. ";
		
		base.Start ();
	}
	
	public virtual bool ApplyStack(){
		if(!triggered){
			stack ++;
			// The else belongs to the inner if, so emission is stack*10 up to ten stacks and
			// capped at 100 beyond, and it is set only when the particle exists.
			if(stackParticle) if(stack>10) stackParticle.emissionRate = 100;
			else stackParticle.emissionRate = stack*10;
			display_name = "System Shock " + stack;
			if(stack >= stackMax){
				triggered = true;
				if(reference) reference.SystemShockOn(target, caster, passive);
				// True is returned only on the single call that triggers the shock.
				return true;
			}
		} else return false;
		return false;
	}
}
