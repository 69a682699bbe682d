/*
 * A debuff lasting five updates that, whenever it strips a buff from its target, adds a
 * damage-over-time effect in its place. The damage is either the fixed hackDmg as Void over 5
 * turns, or Corruption damage scaled to max health over 3 turns.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Corrupt : Effect {
	
	public bool isHacking = false;
	public int hackDmg;
public override void Init( Character t, Character c){
		target = t;
		caster = c;
		duration = 5;
		
		internal_name = "CORRUPT";
		effectType = EffectType.Corrupt;
		display_name = "Corrupt";
		origDescription = display_description = "Corrupting buffs on this target into a damaging debuff.";
			
		OnDestroy_destroyParticle=true;
		isDebuff = true;
	}
	
	
	public override void RefreshDuration(int d){
		// Sets the duration outright instead of adding to it.
		duration = d;
	}
	
	public override float EffectUpdate(){
		float animationCount = 0;
		
		if(!target){
			return 0;
		}
		
		if(!target.GetIsAlive()){
			this.RemoveEffect();
			return 0;
		}
		
		
		// PurgeBuff decides whether a buff was removed; only then is a DoT created.
		if(target.PurgeBuff()){
			target.DoFlinch();
			//play a sound
			this.PlaySound("event:/combat/general/dot_void", target);
			
			//create a new dot
			EFFECT_Generic_DoT dot = target.gameObject.AddComponent<EFFECT_Generic_DoT>();
			
			dot.display_name = "Corrupted"; //for displaying in the HUD
			if(isHacking == true){
				dot.elementType = ElementType.Void;
				
				dot.Init ( target, caster, hackDmg, 5);
				
			}else{
				dot.elementType = ElementType.Corruption;
				// Two percent of max health, rounded up. A target with 240 max health takes 4.8,
				// which becomes 5 per tick.
				float damage = target.GetMaxHealth() * 0.02f;
				damage = Mathf.Ceil(damage);
				dot.Init ( target, caster, damage, 3 );
			}
		}
		
		duration--;
		if(duration<=0){
			this.RemoveEffect();
		}else{
			this.RefreshDescription();
		}
		
		
		// Stays 0 in every path, so this update adds no animation wait.
		return animationCount;
	}
	
}
