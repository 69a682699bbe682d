using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PASSIVE_TrapCard : Effect
{
    public int level;
    private bool triggered;
    public Ability_TrapCard reference;

    //We only need to trigger once per combat, don't want to be fishing for the cards we want, right?

    public override void SM_Init()
    {
        triggered = false;
    }

    public override float EffectUpdate()
    {
        if (level > 0 && !triggered)
        {
            // The flag is set before Trigger, so the ability cannot fire a second time even if
            // reference is missing.
            triggered = true;
            if (reference)
                reference.Trigger(caster, level);

            // Returns 1 only on the update that fired; later updates return 0.
            return 1f;
        }
        return 0f;
    }

    public override void RemoveEffect()
    {
    }
}
