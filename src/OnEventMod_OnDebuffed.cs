using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnDebuffed : OnEventMod
{
    public bool onSlow;
    public bool onBlind;
    public bool onBurn;

    public override void Event_OnDebuffed(InventoryItem i, Character target, Effect effect)
    {
        bool isSet = true;
        if (!(Reference != null) || !(effect != null))
            return;
        if (!effect.isDebuff)
            return;
        // The flags combine with OR, so one match is enough.
        bool condition = false;
        if (this.onSlow == isSet && effect as EFFECT_ModTuCosts != null && (effect as EFFECT_ModTuCosts).amount > 0.0)
            condition = true;
        if (this.onBlind == isSet && effect as EFFECT_ModHitChance != null && (effect as EFFECT_ModHitChance).effectType == EffectType.Blind)
            condition = true;
        if (this.onBurn == isSet && effect.effectType == EffectType.Burn)
        {
            Debug.Log("Incoming burn!");
            condition = true;
        }
        if (!condition)
            return;
        // The item passed on is the Item field, not the incoming item i.
        this.Reference.Event_OnDebuffed(this.Item, target, effect);
    }
}
