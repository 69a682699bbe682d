/*
 * Adds modBy, 5 by default, to the weight of one outcome on a class option and of the same-indexed
 * result on a random option, keeping each weight at 1 or more.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EventEffect_ModResultWeight : EventEffect
{
    public EventOption_Class classOption;
    public EventOption_Random randomOption;
    public int optionToMod;
    public int modBy;

	public EventEffect_ModResultWeight() {
        modBy = 5;
	}

	public override void TriggerEffect(EventClass caller) {
        if (classOption) {
            // Only indexes from 1 up to Length - 1 pass these checks; 0, negatives and
            // out-of-range values leave the array unchanged.
            if (optionToMod > 0) {
                if (optionToMod < classOption.outcomes.Length) {
                    classOption.outcomes[optionToMod].Weight = classOption.outcomes[optionToMod].Weight + modBy;

                    // Weight 3 with modBy -5 gives -2, which is raised to 1.
                    if (classOption.outcomes[optionToMod].Weight < 1) {
                        classOption.outcomes[optionToMod].Weight = 1;
                    }
                }
            }
        }

        if (randomOption) {
            if (optionToMod > 0) {
                if (optionToMod < randomOption.randomEventResults.Length) {
                    randomOption.randomEventResults[optionToMod].Weight = randomOption.randomEventResults[optionToMod].Weight + modBy;

                    if (randomOption.randomEventResults[optionToMod].Weight < 1) {
                        randomOption.randomEventResults[optionToMod].Weight = 1;
                    }
                }
            }
        }
	}

}
