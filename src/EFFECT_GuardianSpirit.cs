/*
 * One effect serves two roles. On an ally, it stops a killing blow and tells the linked ability.
 * On the caster, it counts down its turns and refreshes its description. Only removing the
 * caster's copy reports to the ability that the construct has ended.
 */
using UnityEngine;

public class EFFECT_GuardianSpirit : Effect {

    public Ability_ManifestSpirit reference;

    public override float IncomingAttack(Character attacker, float amount, ElementType type) {
        // Example: with health 20 and an attack of 25, the result is -5, so the ability is told
        // and -25 is returned.
        if (target != caster && target.GetHealth() - amount <= 0) {

			if (reference) {
				reference.GuardianSpirit();
			}
			return -amount;
		}
        else {
			return 0;
		}

    }

	public override void Start() {

		if (target != caster) {
			showAsBuff = true;
			display_name = "Guardian Spirit";
			display_description = "Warded against death by a Guardian Spirit.";
		}
		else {
			showAsBuff = true;
			display_name = "Guardian Spirit";
			display_description = "Warding allies against death and smiting foes. " + duration + " turn duration. ";
		}
		 
		base.Start();
	}

	public override float EffectUpdate() {
		if (target == caster) {
			duration--;
			Start();
		}
		return 0f;
	}

    public override void RemoveEffect() {

		if (removed) {
			return;
		}

		removed = true;

        if (caster == target && reference) {
			reference.ConstructEnded();
        }

		Destroy(this);
    }

}
