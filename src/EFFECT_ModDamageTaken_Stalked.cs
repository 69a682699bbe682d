using UnityEngine;

[System.Serializable]
public class EFFECT_ModDamageTaken_Stalked : Effect{
    

    /// <summary>
    /// Set once triggered; later attacks by the caster no longer get the bonus.
    /// </summary>
    private bool markForRemove = false; // set once the next incoming attack by the caster triggers this effect
    public EFFECT_ModDamageTaken_Stalked removeThisEffect; // when triggered, will destroy any other instances of this class on the target
    /// <summary>
    /// Starts true so the first late update never removes anything.
    /// </summary>
    private bool skip = true; // used to remove the higher skill level fakeout stalked

    public int stun; // how many turns to stun the character this buffs for

    public Ability_Vanish reference;

    // Don't want a higher skilled ability to remove the fakeout stalked immediately, so skip the first iteration of the update
    public EFFECT_ModDamageTaken_Stalked()
    {
        skip = true;
    }

    // initialize this effect's values
    public override void Start()
    {
    	showAsDebuff = true;
        display_name = "Stalked";
        display_description = caster.GetName() + " is stalking this target... ";
        display_description =  display_description + "\nDamage of next attack by " + caster.GetName() + " on this target is increased " + (Mathf.Round(amount*100)) + "%";
        
        if(stun > 0)
            display_description = display_description + " and Stuns for " + stun + " Time Units.";
        else
            display_description = display_description + ".";
        
        // The caster's own copy exists only to clear the target copies, so it is kept out of the
        // effect list.
        if(caster == target) // hide effect if it's garbage (subsequent hits by a higher ranked stalked)
            isHidden = true;

        base.Start();
    }

    // If the attacker matches the caster of this buff, trigger it
    public override float IncomingAttack(Character attacker, float damage, ElementType type)
    {
        // Callers are matched by name, not by reference, so any attacker sharing the caster's name
        // also triggers the bonus and stun.
        if(!markForRemove && attacker && attacker.GetIsAlive() && attacker.GetName() == caster.GetName()) // Only apply effect if caster
        {
            markForRemove = true; 
            
            // stun the caster for the specified number of turns
            if(stun > 0 && reference)
                reference.ApplyStun(target, caster, stun);
            
            // Returns only the extra damage, e.g. 40 damage at amount 0.25 adds 10.
            return Mathf.Round(damage * amount); 
        }
        else
            return 0;
    }

    public override float EffectUpdate()
    {
        return 0;
    }

    /// <summary>
    /// From the second late update on, the caster's copy removes its linked target copy and then
    /// itself.
    /// </summary>
    public override void SM_EffectLateUpdate()
    {
        if(!skip && caster == target && removeThisEffect) // Remove the caster's EFFECT_Stalked that removes the target versions of itself
        {
            removeThisEffect.RemoveEffect();
            RemoveEffect(); 
        }    
        skip = false;
    }

    public override void RemoveEffect()
    {
        
        GameObject.Destroy(this);
    }
}
