using UnityEngine;

// A special Marked for Death just for the target of Marked for Death
// This handles all the accuracy boosting and the actual teleporting once the target takes their next action
[System.Serializable]
public class EFFECT_MarkedForDeath : Effect{
   
    /// <summary>
    /// Set only on the target's copy; each late update after the target acts calls its Teleport,
    /// and its RemoveEffect runs only when the target has died.
    /// </summary>
    public EFFECT_MarkedForDeath casterBuff; // A MarkedForDeath casterBuff to reference for the caster so they lose their effect after 1 turn and go on cooldown

    public int boost;
    public float critBoost;

    public Ability_MarkedForDeath reference; // reference to the ability
    public Character victim;                // the target that triggered the teleport, aka the target of the ninja's initial strike (passed from the ability script)
    
    /// <summary>
    /// Only the target's debuff copy adds accuracy, and only against attacks from the caster; every
    /// other attacker gets 0.
    /// </summary>
    public override int HitCheckOn(Character t, Character attacker)
    {
        if(target != caster && isDebuff == true && attacker == caster) // So all other enemies in combat don't also get the accuracy buff put on them
            return boost;
        else
            return 0;
    }

    /// <summary>
    /// Unlike the hit bonus, this applies whenever the caster is the attacker, whichever copy is
    /// asked.
    /// </summary>
    public override float CritCheck(Character t, Character c)
    {
        
        if(caster && c == caster)
            return critBoost;
        else
            return 0;
    }

    /// <summary>
    /// The target's copy shows as a debuff while duration is positive and hides itself at 0; the
    /// caster's own copy always shows as a buff.
    /// </summary>
    private void RefreshDisplay()
    {
        display_name = "Marked for Death";
        if(target != caster)
        {
            if(duration > 0)
            {
                isDebuff = true;
                display_description = "Accuracy of attacks made by " + caster.GetName() + " against this target are increased " + boost + "%";
                if(critBoost > 0)
                    display_description += " and crit chance boosted " + Mathf.Round(critBoost*100) + "%";
                display_description += ".\n" + duration + " turn duration. ";
                
            }
            else{
                isDebuff = false;
                isHidden = true;
            }
        }
        else{
            showAsBuff = true;
            isDebuff = false;
            isHidden = false;
            // Reads victim, so the caster's copy must have victim set before Start or
            // RefreshDisplay.
            display_description = "Teleport to intercept " + victim.GetName() + " when they take action. ";
        }
    }

    // When initializing, just handle display values
    public override void Start()
    {
        if(target != caster)
            SpawnParticle("Prefabs/EFX/Effects/Abilities/Ninja/PhaseBinder/Ninja_PhaseBinder");
        RefreshDisplay();
        base.Start();
    }

    public override void Init()
    {
    
    }

    /// <summary>
    /// Without a reference the teleport is skipped, but the display still refreshes.
    /// </summary>
    public virtual void Teleport(Character t)
    {
        if(reference)
            reference.Teleport(t, this); // teleport character
        RefreshDisplay();


    }
    

    public override float EffectUpdate()
    {
        

        return 0;
    }

    /// <summary>
    /// Each late update while the target lives drives the caster's teleport, then counts one turn
    /// down; it stops ticking once the target is dead.
    /// </summary>
    public override void SM_EffectLateUpdate()
    {
        bool isAlive = true;

        if(target && target != caster && target.GetIsAlive() == isAlive)
        {
            if(casterBuff)
                casterBuff.Teleport(target);

            duration = duration - 1;
            
            RefreshDisplay();
            
            if(duration <= 0)
            {
                RefreshDisplay();
            }
        }
    }

    /// <summary>
    /// The caster's copy is removed through here only when the target has died, so it goes once
    /// rather than on every removal.
    /// </summary>
    public override void RemoveEffect()
    {
        // Hack to get the caster to only lose their effect once
        if(target && target != caster && target.GetIsAlive() == false && casterBuff){
            casterBuff.RemoveEffect();
        }
        GameObject.Destroy(this);
    }
}
