/*
 * Adds a TU cost modifier of amount to the target in Init, and takes it back off in RemoveEffect
 * once a use is reported that is not a quick strike.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_QuickStrikeStack : Effect{
    
    public bool isQuickStrikeAction;


    public EFFECT_QuickStrikeStack()
    {
    }

	public override void Init(Character tar, Character cas, int amo)
    {
    	amount = amo;
        target = tar;
        caster = cas;
        target.UpdateTuCostMod((int)amount);
        isQuickStrikeAction = true;
    }

    //remove effect once its used
    public virtual void SM_IsQuickStrikeAction(bool quickStrike)
    {
        bool isQuickStrike = true;
        isQuickStrikeAction = quickStrike;
        if (isQuickStrikeAction == isQuickStrike) 
        {
            return;
        }
        print("destroy the effect - max quickstrikes reached");
        RemoveEffect();
    }

    //some abilities dont call SM_IsQuickStrikeAction. on ability used call this function
    public override void SM_AbilityUse(Ability a)
    {
        bool isQuickStrike = true;
        // The first ability use clears the flag; a later use with the flag still clear removes the
        // effect, unless SM_IsQuickStrikeAction(true) set it again in between.
        if(!isQuickStrikeAction)
        {
            RemoveEffect();
        }
        else if(isQuickStrikeAction == isQuickStrike)
        {
            isQuickStrikeAction = false;
        }
    }

    public override void RemoveEffect()
    {
    	// Subtracts the same amount Init added, so Init must have run first to set target.
    	target.UpdateTuCostMod((int)-amount);
        GameObject.Destroy(this);
    }
    
}
