/*
 * A debuff that raises the target's TU cost each time the target uses an ability and counts down
 * once per late-update call. Init stores the target, caster, amount and duration, then spawns a
 * particle at the target. SM_AbilityUse adds to the cost modifier and keeps a running total in
 * slowStack. RemoveEffect takes that total back off.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_ClingingSpores : Effect {

	public int slowStack;

	private GameObject myParticle;
	private ParticleManager ParticleManagerScript;

	public int base_duration;
	public int base_amount;

	public EFFECT_ClingingSpores (){
		
	}

	public override void Init(Character tar, Character cas, int amo, int dur){

		isDebuff = true;
		ParticleManagerScript = GameObject.Find("BattleBits").GetComponent<ParticleManager>();

		duration = dur;
		amount = amo;

		target = tar;
		caster = cas;

		// Keeps the starting values apart from duration and amount, since duration is counted down
		// later.
		base_duration = duration;
		base_amount = (int)amount;
		
		CreateParticle ();

	}

	public override void CreateParticle(){

		myParticle = (GameObject) Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/TarPit/Hacker_TarEffect"), target.transform.position, Quaternion.identity);
	}

	public override void DestroyParticle(){
		if (myParticle) {
			Destroy(myParticle);
		}
	}

	public override void SM_AbilityUse(Ability a){
		print("Target has acted! Increasing TU costs by: " + amount);
			target.UpdateTuCostMod((int)amount);
			// slowStack holds everything added so far. For example, an amount of 10 over three
			// actions gives 30, which RemoveEffect later subtracts in one call.
			slowStack = (int)(slowStack + amount);
	}

	public override void SM_EffectLateUpdate(){
		
		// With a duration of 3, the effect is removed on the third call.
		duration--;
		if (duration <= 0)
			RemoveEffect ();

	}

	public override float EffectUpdate(){
		return 0;
	}

	public override void RemoveEffect(){

		DestroyParticle();
		// Passes the negated total so every increase made in SM_AbilityUse is undone together.
		target.UpdateTuCostMod(-slowStack);

		Destroy (this);
		print ("EFFECT ModTuCosts has expired on " + target.gameObject.name);
	}

}
