using UnityEngine;

// This passive a poisonous passive that gets applied to all ninja's allies
// Checks if the ally dodges a melee attack by a mob, and starts a counter if there is one
[System.Serializable]
public class PASSIVE_Ambush : Effect{
	
	public Ability_Ambush reference; // Reference to this ability to get to its current level and other values
	
	/// <summary>
	/// Counts triggers within a turn; reset in EffectUpdate so triggerCount limits retaliations per
	/// update cycle.
	/// </summary>
	public int _chance; // Modified ShadowTalent value so the ally can retaliate
	public int abilityLevel; 
	
	public CombatManager cms;
	private int _amount=1;

	public int triggerCount;// The number of times to trigger before it stops
	private int triggered;
    
    public override void SM_Init()
    {
    	triggered = 0;
        
        caster = gameObject.GetComponent<Character>();
        
        if(caster.GetIsAlive())
        {   
            if(abilityLevel > 0)
            {   
                CheckAllies();
            }
        }
        
    }

    public override float EffectUpdate()
    {
        if(abilityLevel > 0)
        {
            if(caster == null)
                caster = gameObject.GetComponent<Character>();
            
            if(caster.GetIsAlive())
            {
                triggered = 0; 
                CheckAllies();
            }
        }
        
        return 0;
    }
    
    /// <summary>
    /// Gives every other combatant, allies and enemies alike, one EFFECT_Ambush; existing ones are
    /// never re-initialised.
    /// </summary>
    private void CheckAllies()
    {
        if(cms == null)
            cms = CombatManager.GetInstance();
        
        if(caster == null)
            caster = gameObject.GetComponent<Character>();
        
        var charArray = cms.GetPlayerAndNpcArray(); 
        EFFECT_Ambush _effect = null; // Poisonous armament

        foreach(var item in charArray)
        {
            if(item && item != caster)
            {
                _effect = item.gameObject.GetComponent<EFFECT_Ambush>();
                
                // If the effect is not yet applied, add it and set it up
                if(_effect == null)
                {
                    _effect = item.gameObject.AddComponent<EFFECT_Ambush>();
                    _effect.Init(this);
                }
                
            }
            
        }
        
    }

	/// <summary>
	/// The checks run in order: trigger cap, living caster, level, melee weapon, then a living mob
	/// attacker; any failure leaves the counter untouched.
	/// </summary>
	public virtual void AllyDodged (Character attacker)
    {

        if(triggered >= triggerCount)
        {
            return;
        }

        if(caster && caster.GetIsAlive())
        {
        	if(abilityLevel <= 0)
				return;
			//Make sure weapon is melee
			if(!caster.Inventory.GetWeapon().isMelee)
				return;
			// Make sure the attacker taking the dodge is a character or mob

			if(!attacker)
				return;
			
			// Make sure the attacker is a mob, and not someone else attacking the target already
			if(!attacker.GetIsMob())
				return;
			
			if(!attacker.GetIsAlive())
				return;
			
			// Counted before the combo point and retaliation, so a missing reference still uses up
			// a trigger.
			triggered ++;
			AddComboPoint(attacker);

			if(reference)
			{
                // At level 3 and above the retaliating attacker is also set up, but only when
                // reference exists.
                StartCoroutine(reference.Retaliate(caster, attacker));

                // If one's addded make a special attempt to SETUP the attacker
                if(abilityLevel >= 3)
                    reference.NinjaSetup(attacker);
            }

        }
    }

    /// <summary>
    /// Adds one point to the target's combo effect, creating it with this caster if it does not
    /// exist.
    /// </summary>
    public virtual void AddComboPoint(Character t)
    {
		if(t == null)
			return;
		
		if(!t.GetIsAlive())
			return;
			
    	var _comboFx = ComboCheck(t);
        _comboFx.AddComboPoint(_amount);
    }

    // Used to check if the target has a comboEffect, and if they dont' add one
    // then return the comboEffect
    private EFFECT_ComboPoint ComboCheck(Character t)
    {
        EFFECT_ComboPoint _comboFx=null;
        
            _comboFx = t.gameObject.GetComponent<EFFECT_ComboPoint>();
            if(_comboFx == null)
            {
                _comboFx = t.gameObject.AddComponent<EFFECT_ComboPoint>();
                _comboFx.Init(caster);
            }
            

        return _comboFx;
    }

    public override void RemoveEffect()
    {
        
        
        
    }
}
