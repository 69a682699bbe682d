/*
 * Once health after a hit would fall to the fraction health of max health or below, this calls the
 * ability's HealthLow and then removes itself.
 */
using UnityEngine;

public class EFFECT_InnerBalance : Effect {
	
	public Ability_InnerBalance reference;		
	public float health;
	
	public override void SM_TookDamage(int amount) {
		
		if (!target) {
			target = gameObject.GetComponent<Character> ();
		}

		// Example: max 200, health 0.3, current 80 and a hit of 25 give 55, which is at most 60
		// and so triggers.
		if (target.GetHealth () - amount <= target.GetMaxHealth () * health) {
			if(reference) {
				reference.HealthLow (target, caster);
			}
			
			RemoveEffect();
		}
	}

}
