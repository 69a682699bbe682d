/*
 * When applied, removes one debuff per point of absorb. While active, it passes every new debuff
 * and stun to the linked ability to be purified. With reflect on, each cleansed debuff of a listed
 * type is applied back to a random mob. The prism copy (isPrism) shatters on its first effect
 * update.
 */
using UnityEngine;
using System;

public class EFFECT_Prism_Purify : Effect {
	
	public Ability_PurifyingPrism reference;
	public int absorb;
	public bool reflect = false;
	public bool isPrism = false;
	bool isShattered;
	
	
	public override void Init(){
		// If the target is currently stunned, that stun uses up one point of absorb before the
		// debuff loop starts.
		if(target && target.GetIsStunned()){
			absorb--;
			if(reference){
				reference.Purify(target.GetStunEffect(), target);
			}
		}
		
		while(absorb > 0){
			absorb--;
			// CleanseDebuff runs before reflect is checked, so debuffs are cleansed even when
			// nothing is reflected.
			if(target && target.CleanseDebuff() && reference && reflect && target.lastCleanseEffectType != EffectType.None){
				Character secondTarget = CombatManager.GetInstance().GetRandomMob();
				if (secondTarget) {
					Debug.Log("Type cleansed : "+target.lastCleanseEffectType);
					switch(target.lastCleanseEffectType) {
					case EffectType.Burn:
						// Example: a mob with 250 max health gets Mathf.Ceil(12.5) = 13 as its
						// damage value.
						reference.ApplyBurn(secondTarget, caster, Mathf.Ceil(secondTarget.GetMaxHealth() * 0.05f), 3);
						break;
					case EffectType.Poison:
						reference.ApplyPoison(secondTarget, caster, Mathf.Ceil(secondTarget.GetMaxHealth() * 0.05f), 3);
						break;
					case EffectType.Blind:
						reference.ApplyBlind(secondTarget, caster);
						break;
					case EffectType.Corrupt:
						reference.ApplyCorrupt(secondTarget, caster);
						break;
					case EffectType.Shock:
						reference.ApplyShock(secondTarget, caster);
						break;
					default:
						break;
					}
				}
			}
		}
		
	}

	public override void DebuffGained(Effect e) {
		if(reference) {
			reference.Purify(e, target);
		}
	}

	public override int IncomingStun(EFFECT_Stun e){
		reference.Purify(e, target);
		return 100;
		
	}

	public override float EffectUpdate () {
		if (isPrism) {
			if (!isShattered) {
				TargetDied (target);
			}
		}
		return 0;
	}

	public override void TargetDied (Character t){
		if (isPrism) {
			if (!isShattered) {
				reference.PlaySound("event:/abilities/force_psyker/mirror_prism_shatter");
				isShattered = true;
				reference.PrismDied();
				RemoveEffect();
			}
		}
	}
	
}
