/*
 * Adds fixed deltas to the weights of chosen outcomes on a random-result option and on a class
 * option, using one list of index and delta pairs for both. Each changed weight is kept at 1 or
 * more.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public partial class EventEffect_ModRandomClassOutcome : EventEffect
{
    /// <summary>
    /// One entry: Result is the index into the option's result or outcome array, and ModBy is the
    /// amount added to that weight, 1 by default.
    /// </summary>
    [System.Serializable]
    private class OptionMod {
        public int Result;
        public int ModBy;
    	public OptionMod() {
          ModBy = 1;
    	}
    }

    [SerializeField]
    private OptionMod[] onSelectModResults;

    public EventOption_Random eventOption_Random;
    public EventOption_Class eventOption_Class;

	public EventEffect_ModRandomClassOutcome() {
	}

	public override void TriggerEffect(EventClass caller) {
        // The two options are handled independently, so when both are set the same pairs change
        // both arrays.
        if (eventOption_Random) {
            foreach (EventEffect_ModRandomClassOutcome.OptionMod mod in onSelectModResults) {
                if (mod != null) {
                    if (eventOption_Random.randomEventResults[mod.Result] != null) {
                        eventOption_Random.randomEventResults[mod.Result].Weight = eventOption_Random.randomEventResults[mod.Result].Weight + mod.ModBy;

                        // Weight 2 with ModBy -4 gives -2, which is raised to 1, so a result can
                        // be made less likely but never drops below weight 1.
                        if (eventOption_Random.randomEventResults[mod.Result].Weight < 1) {
                            eventOption_Random.randomEventResults[mod.Result].Weight = 1;
                        }
                    }
                }
            }
        }

        if (eventOption_Class) {
            foreach (EventEffect_ModRandomClassOutcome.OptionMod mod in onSelectModResults) {
                if (mod != null) {
                    if (eventOption_Class.outcomes[mod.Result] != null) {
                        eventOption_Class.outcomes[mod.Result].Weight = eventOption_Class.outcomes[mod.Result].Weight + mod.ModBy;

                        if (eventOption_Class.outcomes[mod.Result].Weight < 1) {
                            eventOption_Class.outcomes[mod.Result].Weight = 1;
                        }
                    }
                }
            }
        }
    }
}
