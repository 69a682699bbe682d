/*
 * A passive that, when abilityLevel is above zero and heal is positive, gives regeneration each
 * update through the ability's ApplyRegen. The recipient is the living, injured party member with
 * the lowest health, and if no player is injured, the search repeats over players and NPCs
 * together. SM_Init sets both target and caster to the Character on the same object. RemoveEffect
 * does nothing, so the component is not destroyed through it.
 */
using UnityEngine;

public class PASSIVE_HackerTimedRelease : Effect {

	public int buffBoost;
	public int debuffBoost;
	public int recharge;
	public int timeTracker;
	
	public CombatManager cm;

	public int abilityLevel;

	public Ability_TimedRelease reference;
	
	public float heal;
	
	//Constructor
	public PASSIVE_HackerTimedRelease(){
		recharge=1;
	}
	
	public override void SM_Init(){
		cm = CombatManager.GetInstance();
		timeTracker = 0;
		target = gameObject.GetComponent<Character>();
		caster = gameObject.GetComponent<Character>();
	}
	
	public override float EffectUpdate () {
      if(abilityLevel <= 0) return 0f;
		if(heal > 0){
			Character[] partyMB;
			partyMB = CombatManager.GetInstance().GetPlayerArray();
			
			Character healTarget=null;
			foreach (Character b in partyMB) {
				if(b && b.GetIsAlive() && b.GetHealth() < b.GetMaxHealth()){ 
					// Only strictly lower health replaces the choice, so ties keep the earlier
					// member in the array.
					if(!healTarget) healTarget=b;
					else if(b.GetHealth() < healTarget.GetHealth()) healTarget=b;
				}
			}
			
			if(!healTarget){
				partyMB = CombatManager.GetInstance().GetPlayerAndNpcArray();
				foreach (Character b in partyMB) {
					if(b && b.GetIsAlive() && b.GetHealth() < b.GetMaxHealth()){ 
						if(!healTarget) healTarget=b;
						else if(b.GetHealth() < healTarget.GetHealth()) healTarget=b;
					}
				}
			}
	
			// Nothing is applied when every candidate is dead or at full health, or when no
			// ability reference is set.
			if(healTarget && reference) reference.ApplyRegen(healTarget, caster, heal);
		}
		return 0;
	}
	public override void RemoveEffect () {
	
	}
}
