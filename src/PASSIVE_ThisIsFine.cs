using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_ThisIsFine : Effect {
	/*
	Grants resistance to Fire. Inflicting Burn boosts critical chance for a few turns; the boost stacks up to a cap.
	
	AL2: When afflicted by Burn, damage is boosted.
	
	AL3: Burn inflicted on this character is negated, and it recovers HP each turn while afflicted by Burn.
	*/
	public float critBoost;
	public float critBoostMax = 0.1f;
	public float fireResist = 0.1f;
	public int durationBase;
	public float dmgBoost = 0.1f;
	public float heal = 0.05f;
	public int abilityLevel;
	private float critStack;
	public Ability_ThisIsFine reference;
	public MobAbility_Combat mobReference;
	public bool mobVersion;
	private int stack;
	private bool triggered;
	private bool resisting;
	
	private void Refresh () { Start(); }
	public override void Start(){
		if (abilityLevel <= 0) {
			isHidden = true;
			display_name = string.Empty;
			display_description = string.Empty;
			return;
		}
		if (!caster){
			caster = gameObject.GetComponent<Character>();
			target = caster;
		}
		if (mobVersion && mobReference == null)
			mobReference = gameObject.GetComponent<MobAbility_Combat>();
		showAsBuff = true;
		isHidden = false;
		if (display_name == string.Empty)
			display_name = "This Is Fine";
		display_description = string.Empty;
		if (dmgBoost > 0){
			if (caster.gameObject.GetComponent<EFFECT_Burn>())
				display_description = "WHOOO! I'm literally ON FIRE! Damage boosted " + Mathf.Round(dmgBoost * 100) + "%";
			else
				display_description = "When afflicted by Burn, damage is boosted " + Mathf.Round(dmgBoost * 100) + "%";
			if (abilityLevel >= 3)
				display_description += " and heal " + Mathf.Round(heal * 100) + "% health each turn.\n";
			else
				display_description += ".\n";
		} if (critStack > 0){
			display_description += "Crit chance boosted " + Mathf.Round(critStack * 100) + "% for ";
			if (duration > 1)
				display_description += duration + " turns. Stacks to " + Mathf.Round(critBoostMax * 100) + "%. ";
			else
				display_description += duration + " turn. Stacks to " + Mathf.Round(critBoostMax * 100) + "%. ";
		} else
			display_description = "Burning enemies boosts crit " + Mathf.Round(critBoost * 100) + "%. ";
		display_description += "Resistance to Fire boosted " + Mathf.Round(fireResist * 100) + "%."; 
		base.Start();
	}
	public override void IncomingBurn (EFFECT_Burn e) { //Negate Burn and update Effect display for AL3
		if (abilityLevel < 3) return;
		// Setting the amount to 0 keeps the Burn effect present, so HasBurn still reports it and
		// the AL2 and AL3 bonuses still apply.
		if (e)
			e.amount = 0;
		Refresh();
	}
	public override void SM_Init () { //Set the target and caster to itself, so the Effect VFX knows where to spawn the particle on the character
		if (abilityLevel <= 0) return;
		target = gameObject.GetComponent<Character>();
		caster = target;
		//This Is Fine gives resistance to fire
		if (!resisting) caster.ModResistance(ElementType.Fire, fireResist);
		resisting = true;
		triggered = false;
	}
	public override void SM_Inflict_Burn (Character c) {
		if (abilityLevel <= 0) return;
		//Remove the current crit boost, then apply the stacked one and restart the duration.
		Negate();
		stack++;
		// The crit boost grows linearly per Burn inflicted, e.g. 0.03 per stack reaches 0.09 after
		// three, and is capped at critBoostMax.
		critStack = critBoost * stack;
		if (critStack > critBoostMax)
			critStack = critBoostMax;
		caster.UpdateCritMod(critStack);
		// One is added because EffectUpdate decrements before testing, so the boost lasts
		// durationBase full turns.
		duration = durationBase + 1;
	}
	/// <summary>
	/// The boost is removed before critStack is zeroed so the crit mod does not keep a stale bonus.
	/// </summary>
	private void Negate () {
		if (!caster) return;
		//Only negate if still alive
		if (!caster.GetIsAlive()) return;
		//Negate bonus
		if (critStack > 0)
			caster.UpdateCritMod(-critStack);
		critStack = 0;
	}
	public override float EffectUpdate () {
		if (abilityLevel <= 0) return 0;
		if (!caster) return 0;
		if (!caster.GetIsAlive()) return 0;
		//'If currently afflicted with Burn, increase healing and damage. Otherwise, negate.'
		if (reference){
			if (reference.HasBurn(caster)){
				//AL2: damage bonus while burning
				if (abilityLevel >= 2 && !triggered){
					caster.UpdateDamageMod(dmgBoost);
					triggered = true;
				}
				//AL3: Recover HP each turn.
				if (abilityLevel >= 3)
					caster.RestoreHealth((int)(caster.GetMaxHealth() * heal), display_name);
			} else if (triggered == true){
				triggered = false;
				caster.UpdateDamageMod(-dmgBoost);
			}
		} else if (mobReference){
			if (mobReference.HasBurn(caster)){
				//AL2: damage bonus while burning
				if (abilityLevel >= 2 && !triggered){
					caster.UpdateDamageMod(dmgBoost);
					triggered = true;
				}
				//AL3: Recover HP each turn.
				if (abilityLevel >= 3)
					caster.RestoreHealth((int)(caster.GetMaxHealth() * heal), display_name);
			} else if (triggered == true){
				triggered = false;
				caster.UpdateDamageMod(-dmgBoost);
			}
		}
		if (duration > 0){
			duration--;
			if (duration <= 0){
				// The stack count resets when the boost expires, so the next Burn starts building
				// from one stack again.
				stack = 0;
				Negate();
				return 0;
			}
		}
		Refresh();
		return 0;
	}
	public override void RemoveEffect () { //Negate on removal
		Negate();
		if (abilityLevel <= 0 || !caster) return;
		if (triggered){
			triggered = false;
			caster.UpdateDamageMod(-dmgBoost);
		}
		if (resisting) caster.ModResistance(ElementType.Fire, -fireResist);
		resisting = false;
	}
}
