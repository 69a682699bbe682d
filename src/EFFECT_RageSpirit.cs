/*
 * Plays one of two roles, depending on whether the target is the caster. The caster's copy adds up
 * the damage it deals into dmg and keeps an optional crit bonus until its second late update. A
 * copy on another character calls the ability's Rage when it dies or on its first effect update,
 * then removes itself and reports that the construct ended. The removed flag stops this from
 * running twice.
 */
using UnityEngine;

public class EFFECT_RageSpirit : Effect {

    public Ability_ManifestRage reference;

    public int dmg = 0;

	public float critBoost = 0;

	bool firstTurn;

	public EFFECT_RageSpirit() {
		firstTurn = true;
	}

	public override void Start() {
		
		if (target != caster) {
			showAsBuff = true;
			display_name = "Rage";
			display_description = "Absorbing damage caused by " + caster.GetName()+".";
		}
		else {
			showAsBuff = true;
			display_name = "Rage";
			display_description = "Damage dealt is absorbed by Raging Spirit. ";
			if(critBoost > 0) {
				display_description = display_description+"Crit chance boosted "+Mathf.Round(critBoost*100)+"% for 1 turn.";
			}
		}
		
		base.Start();
	}

    public override void Init() {
		if (critBoost > 0 && caster == target) {
			caster.UpdateCritMod(critBoost);
		}
    }

    public override void SM_CausedDamage(float d) {
        if (caster == target) {
            // The total is truncated each time, so dmg 10 plus 3.7 becomes 13.
            dmg = (int)(dmg + d);
        }
    }

    public override void TargetDied(Character t) {

		if (removed) {
			return;
		}
		
        if (caster != target) {
			if (reference) {
				reference.Rage();
			}
            RemoveEffect();
        }
    }

	public override float EffectUpdate() {
		if (caster != target) {
			if (reference) {
				reference.Rage();
			}
			RemoveEffect();
		}
		return 0;
	}

	public override void SM_EffectLateUpdate() {
		if(firstTurn) {
			firstTurn = false;
		}
		else {
			if(critBoost > 0 && caster == target) {
				// Takes back the critBoost added in Init, then sets it to zero so it is never
				// removed twice.
				caster.UpdateCritMod(-critBoost);
				critBoost = 0;
			}
		}
	}

    public override void RemoveEffect() {

		if (removed) {
			return;
		}
		
		removed = true;
		
        if (caster != target) {
			if(reference) {
				reference.ConstructEnded();
			}
        }

        Destroy(this);
    }
}
