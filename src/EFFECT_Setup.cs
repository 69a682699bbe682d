using UnityEngine;
using System.Collections;

[System.Serializable]
public class EFFECT_Setup : Effect{
    private int stack;
    
    private int stackMax;

    public EFFECT_Setup()
    {
        stackMax = 10;
    }

    // initialize this effect's values
    public override void Start()
    {
    	isDebuff = true; // is a debuff
        Refresh(); // set display values

        base.Start(); // to handle internal particle gen
    }

    /// <summary>
    /// The hit bonus shown is amount times stack, e.g. 5 at 3 stacks reads 15%.
    /// </summary>
    private void Refresh()
    {
        display_name = "Setup " + TextFormatter.IntToNumeral(stack);
        display_description = "Hit chance of attacks against this target increased " + (amount*stack) + "%.";
        if(stack == 1)
            display_description = display_description + "\n" + stack + " stack. Loses 1 stack each turn.";
        else
            display_description = display_description + "\n" + stack + " stacks. Loses 1 stack each turn.";
        
    }

    // set values when the effect is initialized, may be overwritten by a higher skilled variant
    public virtual void Init(Character tar, Character cas, float amo)
    {
        amount = amo;
        target = tar;
        caster = cas;
        stack = 1;
        duration = 1;

        target.UpdateDodgeMod( -amount);
        
    }

    // when the debuff is triggered, apply its effect. Skill specific
    public override void Stack()
    {
        
        target.UpdateDodgeMod(amount * stack);
        stack += 1;
        if(stack > stackMax)
            stack = stackMax;

        target.UpdateDodgeMod(-(amount * stack));
        Refresh();
    }

    /// <summary>
    /// At 0 stacks no penalty is reapplied, so the dodge mod is back to neutral and RemoveEffect
    /// adds amount times 0.
    /// </summary>
    public override void LoseStack()
    {
        target.UpdateDodgeMod(amount * stack); // remove earlier debuff
                stack -= 1;
        if(stack > stackMax)
            stack = stackMax;

        if(stack <= 0)
        {
            stack = 0;
        }
        else
        {
            target.UpdateDodgeMod(-(amount * stack));// reapply next debuff
        }
    }

    // overload the abstract update
    public override float EffectUpdate()
    {
        return 0;
    }

    // At the end of each turn, Setup loses a stack and is removed once none are left
    public override void SM_EffectLateUpdate()
    {

        LoseStack();
        
        if(stack <= 0)
        {
            RemoveEffect();
        }   
        else
        {
           Refresh();
        }


    }

    // remove the status effect immediately
    public override void RemoveEffect()
    {
        //  revert to original stats before destoying
        if(target)
            target.UpdateDodgeMod(amount * stack);

        GameObject.Destroy(this);
    }
}
