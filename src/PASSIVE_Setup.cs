using UnityEngine;

// What the ninja dodges, he then retaliates

//Retaliation causes a combo point to target dodges melee attacks made by mobs that are not attacking another player character.
[System.Serializable]
public class PASSIVE_Setup : MonoBehaviour{
    public Character caster; // The character to get the effect
    public Character target; // the character doing the dodging

    public Ability_Ambush reference; // Reference to this ability to get to its current level and other values

    public int _chance; // Modified ShadowTalent value so the ally can retaliate
    public int abilityLevel;

    /// <summary>
    /// Compared to a roll from 1 to 99, so -1 means no retaliation ever happens.
    /// </summary>
    public int retaliationChance = -1; // how often a retaliation will occur over dodges

    private int _amount=1; // amount of comboPoints to add

    public CombatManager cms;

    // setup about an Initialize, since we need some stuff to load up
    public virtual void SM_Init()
    {
        caster = gameObject.GetComponent<Character>();
        
        if(caster.GetIsAlive() && abilityLevel > 0)
        {
            if(cms == null)
                cms = CombatManager.GetInstance();
        }
    }
    
    // When dodged by a monster, gain an ally combo point
    public virtual void SM_Dodge(Character attacker)
    {

        if(caster && caster.GetIsAlive())
        {
            if(abilityLevel <= 0)
                return;
            
            // Make sure the attacker taking the dodge is a character or mob
            if(!attacker)
                return;
            
            // Make sure the attacker is a mob, and not someone else attacking the target already
            if(!attacker.GetIsMob())
                return;
                
            // Make sure it passes the hit chance roll depending on Shadow Talents
            var hitChance = Random.Range(1,100);
            
            if(hitChance <= _chance)
            {
                // Stores the attacker so ComboCheck adds the point to them; target is overwritten
                // on each successful roll.
                target = attacker;
                AddComboPoint();
            }
            
            // make a shadow ally retaliate
            if(abilityLevel >= 3)
            {
                hitChance = Random.Range(1,100);

                if(hitChance <= retaliationChance)
			        if(reference)
                        StartCoroutine(reference.Retaliate(caster, attacker));
            }
        }
    }
    //ALLY VERSION OF ON DODGE
    public virtual void AllyDodged(Character attacker)
    {
        SM_Dodge(attacker);
    }

    public virtual void AddComboPoint()
    {
        var _comboFx = ComboCheck();
        _comboFx.AddComboPoint(_amount);
    }

    // Used to check if the target has a comboEffect, and if they dont' add one
    // then return the comboEffect
    private EFFECT_ComboPoint ComboCheck()
    {
        EFFECT_ComboPoint _comboFx=null;
        
            _comboFx = target.gameObject.GetComponent<EFFECT_ComboPoint>();
            if(_comboFx == null)
            {
                _comboFx = target.gameObject.AddComponent<EFFECT_ComboPoint>();
                _comboFx.Init(caster);
            }
            

        return _comboFx;
    }

    public virtual void  Main(){}
}
