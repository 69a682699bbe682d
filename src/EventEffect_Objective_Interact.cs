using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Completes an interaction objective for a given prop. Both links are set from code and hidden in
/// the inspector.
/// </summary>
[System.Serializable]
public class EventEffect_Objective_Interact : EventEffect
{

    [HideInInspector]
    public Objective_Interact objective;

    [HideInInspector]
    public InteractiveProp prop;



    public EventEffect_Objective_Interact() {
    }

    // an effect that finishes these types of objectives.
    // all it needs is a link to the objective, and the prop you scanned

    public override void TriggerEffect(EventClass caller) {
        // Nothing happens unless both the objective and the prop are set.
        if (objective) {
            if (prop) {
                objective.TargetInteractionComplete(prop);
            }
        }
    }
}
