/*
 * Makes the target taunt enemies and can give the caster a hidden barrier and a chance to regain
 * shields whenever the target is damaged. When barrierAmount is positive, Init first removes every
 * barrier on the caster named "Meaty Barrier" and then adds a fresh one, so reapplying the effect
 * does not stack barriers. SM_EffectLateUpdate counts the duration down and rebuilds the text.
 * RemoveEffect takes the barrier down with the effect.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class EFFECT_MeatShield : Effect
{
	
	public int shieldRegenChance;
	
	public Ability_MeatShieldImproved reference;
	
	public float barrierAmount;
	EFFECT_Barrier barrier;
	
	public EFFECT_MeatShield(){}
	
	public override void Start(){
		isBuff = true;
		display_name = "Meat Shield";
		Refresh();
		base.Start();
	}
	
	public override void TookDamage(float d, ElementType e){
		if(shieldRegenChance > 0){
			// Unity's integer Range excludes the upper bound, so the roll is 1 to 100. A chance of
			// 25 succeeds on rolls 1–25, and 100 or more always succeeds.
			int i = UnityEngine.Random.Range(1,101);
			if(i <= shieldRegenChance)
				if(caster && caster.GetIsAlive()){
					// The shield point goes to the caster, not to the damaged target, and only
					// while the caster is alive.
					caster.RestoreShields(1, false);
					if(reference)
						reference.MeatRegen(this);
				}
		}
	}
	
	void Refresh(){
		display_description = "Taunting enemies to attack";
		if(shieldRegenChance > 0)
			display_description +=  " with a "+shieldRegenChance+ "% chance to regenerate shields when damaged";
		// A duration of 0 or less means no countdown: the text leaves out turns and the late
		// update never removes the effect.
		if(duration > 0 )
			display_description += ". "+ duration + " turn duration.";
		else
			display_description += ". ";
	}
	
	public override void Init(Character tar, Character cas, float amo, int dur){
		duration = dur;
        amount = amo;
        target = tar;
        caster = cas;
        if(barrierAmount > 0){
        	EFFECT_Barrier[] bs = caster.gameObject.GetComponents<EFFECT_Barrier>();
        	for(int b =0; b<bs.Length;b++)
				if(bs[b] && bs[b].display_name == "Meaty Barrier")
					bs[b].RemoveEffect();
        	barrier = caster.gameObject.AddComponent<EFFECT_Barrier>();
        	barrier.showBarrier = false;
        	barrier.display_name = "Meaty Barrier";
        	barrier.refreshPhrase = "Absorbs up to {AMOUNT} damage. Lasts until destroyed or Meathshield ends.";
        	// The barrier sits on the caster's object. Its Init receives caster first, then
        	// target, with a duration of 999.
        	barrier.Init(caster, target, barrierAmount,999);
        }
	}
	
	public override  void SM_EffectLateUpdate(){
		
		if (duration > 0) {
            // With duration 2: the first late update gives 1 and refreshes the text; the next
            // gives 0 and removes the effect.
            duration--;
            if(duration <= 0){
            	RemoveEffect();
            	return;
            }
        }
        Refresh();
	}
	
	public override float EffectUpdate(){
        return 0;
    }
	
    public override void RemoveEffect() {
		if(barrier) barrier.RemoveEffect();
		
        Destroy(this);
    }
	
}
