using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_Defiance : Effect {
	/*
	When you take damage, increase the damage you deal. This damage boost is capped.
	
	Damage you take from taunted foes is reduced.
	
	AL3: If a damaging attack would kill you, there is a chance you will survive with 1 health. Each time you cheat death, this chance is reduced.
	*/
	public Character character;
	public float _triggerChance;
	public float _dmgReduction;
	public float dmgBoost;
	public float dmgBoostCap;
	private float damageStack;
	public float _hpBoost;
	private int boostApplied;
	private bool triggered;
	public int deathblowResist;
	public int deathblowResistDrop;
	public int abilityLevel;
	private void Refresh() => Start();
	public override void Start () {
		if (abilityLevel <= 0) {
			isHidden = true;
			showAsBuff = false;
			display_name = string.Empty;
			display_description = string.Empty;
			base.Start();
			return;
		}
		isHidden = false;
		showAsBuff = true;
		display_name = "Defiance";
		display_description = "Taking damage boosts damage you deal " + Mathf.Round(dmgBoost * 100) + "%. ";
		display_description += "Damage from Taunted foes is reduced " + Mathf.Round(_dmgReduction * 100) + "%. ";
		if (abilityLevel >= 3 && deathblowResist > 0){
			display_description += "\nIf a damaging attack would kill you, there is a " + deathblowResist + "% chance you will survive with 1 health.";
			display_description += "\nEach time you cheat death, this chance is reduced " + deathblowResistDrop + "%.";
		}
		base.Start();
	}
	public override int IncomingDeath (Character c) {
		if (abilityLevel <= 0) return 0;
		if (abilityLevel >= 3 && deathblowResist > 0){	//AL3: chance to survive a killing blow with 1 health; the chance drops each time it succeeds.
			// Random.Range with int arguments excludes the upper bound, so the roll is 1 to 99; a
			// deathblowResist of 99 or more always succeeds.
			int chance = Random.Range(1, 100);
			if (chance <= deathblowResist){
				Debug.Log( c.GetName() + " evades death with a roll of " + chance + " vs. " + deathblowResist);
				// Each successful cheat lowers the chance by deathblowResistDrop, clamped at 0, so
				// 50 with a drop of 20 goes 50, 30, 10, 0 and then never triggers again.
				deathblowResist = deathblowResist - deathblowResistDrop;
				if (deathblowResist < 0) deathblowResist = 0;
				return 1;
			} else
				Debug.Log( c.GetName() + " FAILED to evade death with a roll of " + chance + " vs. " + deathblowResist);
		}
		return 0;
	}
	public override void SM_Init (){
		if (abilityLevel <= 0) return;
		damageStack = 0;
		character = gameObject.GetComponent<Character>();
		target = character;
		caster = character;
		if (abilityLevel >= 2){	//AL2: boost max health
			// triggered keeps the max health boost from being applied twice if SM_Init runs again
			// before RemoveEffect.
			if (!triggered){
				triggered = true;
				if (_hpBoost > 0){
					// The boost is rounded once and stored so that RemoveEffect takes back exactly
					// the same amount.
					boostApplied = (int)Mathf.Round(character.GetMaxHealth() * _hpBoost);
					character.hP_max += boostApplied;
					character.RestoreHealth(boostApplied, display_name);
				}
			}
		}
	}
	public override void SM_EffectLateUpdate () {
		if (abilityLevel <= 0) return;
		// The accumulated boost is cleared at each late update, so it only lasts until the end of
		// the current step.
		if (target && damageStack > 0){
			target.UpdateDamageMod(-damageStack);
			damageStack = 0;
		}
		Refresh();
	}
	public override void RemoveEffect (){
		if (abilityLevel <= 0) return;
		//AL2: remove the max health boost
		if (triggered){
			triggered = false;
			if (character){
				if (_hpBoost > 0){
					character.hP_max -= boostApplied;
					if (character.GetIsAlive()){
						// Current health is only reduced for living characters and is kept at 1 or
						// more, so removing the boost never kills.
						character.hP_current -= boostApplied;
						if (character.hP_current < 1)
							character.hP_current = 1;
					}
					// After max health shrinks, current health is clamped so it cannot exceed the
					// new maximum.
					if (character.hP_current > character.hP_max)
						character.hP_current = character.hP_max;
				}
			}
		}
		if (target && damageStack > 0){
			target.UpdateDamageMod(-damageStack);
			damageStack = 0;
		}
	}
	public override void SM_TookDamage (float d) {
		if (abilityLevel <= 0) return;
		if (!target) return;
		//Stack the damage boost on each hit taken
		if (damageStack > 0)
			target.UpdateDamageMod(-damageStack);
		// The old boost is removed before the new total is applied, so the damage mod only ever
		// carries one copy of damageStack; e.g. dmgBoost 0.05 with cap 0.15 gives 0.05, 0.10,
		// 0.15, 0.15.
		damageStack += dmgBoost;
		damageStack = Mathf.Clamp(damageStack, 0, dmgBoostCap);
		if (target)
			target.UpdateDamageMod(damageStack);
	}
	public override float IncomingAttack (Character attacker, float damage, ElementType type){
		if (abilityLevel <= 0) return 0;
		if (_dmgReduction <= 0) return 0;
		if (attacker && attacker.GetIsMob()){
			EFFECT_Taunt tauntEFX = attacker.gameObject.GetComponent<EFFECT_Taunt>();
			// Only taunts cast by this character count; a taunt from another character gives no
			// reduction.
			if (tauntEFX && tauntEFX.caster && tauntEFX.caster == caster){
				if (spawnedParticle) Destroy(spawnedParticle);
				// A negative return reduces the incoming damage; Ceil rounds the reduction up,
				// e.g. 0.25 of 10 damage removes 3.
				return -Mathf.Ceil(_dmgReduction * damage);
			}
		}
		return 0;
	}
}
