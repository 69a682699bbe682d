/*
 * Changes the settings of another set-story-key effect. A value of -999 marks a field here as
 * unused, and each trigger applies only the first used field, checked in the order setTo,
 * adjustBy, modAdjustByTo.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EventEffect_ModSetStoryKeyEffect : EventEffect
{
    public EventEffect_SetStoryKey effect;
    public int adjustBy;
    public int setTo;
    public int modAdjustByTo;

	public EventEffect_ModSetStoryKeyEffect() {
        this.adjustBy = -999;
        this.setTo = -999;
        this.modAdjustByTo = -999;
	}

	public override void TriggerEffect(EventClass caller) {

        if (effect) {
            if (setTo != -999) {
                effect.setTo = setTo;
                Debug.Log("Moded adjustBy on " + effect.gameObject + " to " + effect.setTo);
            } else
            if (adjustBy != -999) {
                // Adds to the target's adjustBy, so a target value of 2 plus adjustBy 3 gives 5;
                // each repeated trigger adds again.
                effect.adjustBy = effect.adjustBy + adjustBy;
                Debug.Log("Moded adjustBy on " + effect.gameObject + " to " + effect.adjustBy);
            }
            else
            if (modAdjustByTo != -999) {
                // Replaces adjustBy outright, unlike the additive branch above.
                effect.adjustBy = modAdjustByTo;
                Debug.Log("adjustBy set to " + effect.gameObject + " to " + effect.adjustBy);
            }
        }

	}
}
