/*
 * Builds charges from critical hits. Each crit queues chargeGain into chargesToAdd, capped at
 * _chargeCap, and EffectUpdate folds the queue into charges. Silent mode blocks gains and is
 * cleared each late update. An abilityLevel of 0 skips initialisation and gains.
 */
using System;
using UnityEngine;

[Serializable]
public class PASSIVE_FistsOfFury : Effect
{
    public int abilityLevel;
    public Ability_FistsOfFury reference;
    public Character _caster;
    public int charges;
    public int _chargeCap;
    public int chargeGain;
    public int chargesToAdd;
    public int DEBUG_Charges;
    private bool silentMode;

    public PASSIVE_FistsOfFury()
    {
        // With -1 the debug override stays off, since Update copies it only when above zero.
        DEBUG_Charges = -1;
    }

    public override void Update()
    {
        if (DEBUG_Charges > 0)
            charges = DEBUG_Charges;
    }

    public virtual void SetSilentMode(bool b)
    {
        silentMode = b;
    }

    public override void SM_EffectLateUpdate()
    {
        SetSilentMode(false);
    }

    public override void SM_Init()
    {
        if (abilityLevel == 0)
            return;
        charges = 0;
        chargesToAdd = 0;
        if (!_caster)
            _caster = gameObject.GetComponent<Character>();
    }

    public virtual float EffectUpdate()
    {
        // The queue is folded in and cleared. With chargeGain 2 and cap 5, three crits queue 2, 4,
        // then 6 capped to 5, and this adds 5.
        charges += chargesToAdd;
        chargesToAdd = 0;
        return 0;
    }

    public virtual void AddCharge()
    {
        if (abilityLevel == 0)
            return;
        if (!silentMode)
        {
            chargesToAdd += chargeGain;
            // The cap limits only the pending queue, not the running charges total, which can grow
            // across calls.
            if (chargesToAdd >= _chargeCap)
                chargesToAdd = _chargeCap;
        }
        return;
    }

    public virtual void UseCharges()
    {
        // Clearing the queue too keeps crits from before spending from reappearing at the next
        // EffectUpdate.
        charges = 0;
        chargesToAdd = 0;
        return;
    }

    public override void SM_CriticalDamage(Character critter)
    {
        if (abilityLevel == 0)
            return;
        if (!silentMode)
            AddCharge();
    }

    public virtual void RemoveEffect()
    {
    }
}
