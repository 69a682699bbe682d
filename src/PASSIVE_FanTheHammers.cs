/*
 * Passive effect that builds stacking damage, crit and dodge bonuses each time a gunslinger
 * ability is used, up to stackMax stacks, while the character holds a pistol and abilityLevel is
 * above zero. Any other ability, or an incoming stun, removes all bonuses through Negate. Each new
 * stack first removes the previous totals and then applies freshly computed ones, so the modifiers
 * carry the current total rather than a sum of every earlier total.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class PASSIVE_FanTheHammers : Effect
{
    public int abilityLevel;
    public Ability_FanTheHammers reference;
    public int stackMax;
    public int stack;
    public float dmgStack;
    public int dodgeStack;
    public int tuStack;
    public float critStack;
    public float crit;
    public int tuMod;
    public float _dmgMod; //how much extra damage our gun should do while in effect
    public int dodge;
    private Item_Weapon casterWeapon;
    public PASSIVE_FanTheHammers()
    {
        stackMax = 5;
    }

    public override void SM_Init()
    {
        // The weapon is read once at init, so the pistol check below uses the weapon held at that
        // time.
        casterWeapon = gameObject.GetComponent<Character>().Inventory.GetWeapon();

        target = gameObject.GetComponent<Character>();
        caster = target;

        //start with no stacks
        stack = 0;

    }

    public override int IncomingStun(EFFECT_Stun e)
    {
        // When the ability is leveled, a stun clears all stacks.
        if (abilityLevel != 0) Negate();
        return 0; //we want to allow the stun as well
    }

    public override void SM_AbilityUse(Ability used)
    {
        const bool B = true;
        if (abilityLevel == 0) return;
        if (casterWeapon.Category != Item_Weapon.WeaponCategory.Pistol) return;
        //if we are using something other than a gunslinger ability, remove everything
        if (used._isGunslingerAbility == B)
        {
            // Every third gunslinger use sets tuStack to tuMod. It stays set until another kind of
            // ability resets it, so that stack and each later one add a TU cost effect.
            atks++;
            if (atks == 3)
            {
                atks = 0;
                tuStack = tuMod;
            }
            Stack();
        }
        else
        {
            Fannin(false);
            atks = 0;
            tuStack = 0;
            Negate();
        }

    }

    private void Fannin(bool t)
    {
        if (t)
        {
            isHidden = false;
            isBuff = true;
            display_name = "Fan The Hammers";
            if (critStack > 0)
                display_description = "Damage and critical chance increased by " + Mathf.Round(critStack * 100) + "%.\n";
            else if (dmgStack > 0)
                display_description = "Damage increased by " + Mathf.Round(dmgStack * 100) + "%.\n";
            // When both apply, the dodge text replaces the damage text rather than following it.
            if (dodgeStack > 0)
                display_description = "Dodge chance is increased " + dodgeStack + "%.";
        }
        else
        {
            isHidden = true;
            isBuff = false;
        }

        // Start is called again so that the new visibility and text take effect.
        Start();
    }

    private int atks;

    /// <summary>
    /// At stackMax, further uses change nothing. Otherwise the old totals are removed and
    /// recomputed from the new count: with _dmgMod 0.1, going from 2 to 3 stacks removes 0.2 and
    /// applies 0.3.
    /// </summary>
    private void Stack()
    {
        if (stack < stackMax)
        {
            if (dmgStack > 0)
                target.UpdateDamageMod(-dmgStack);
            if (critStack > 0)
                target.UpdateCritMod(-critStack);
            if (dodgeStack > 0)
                target.UpdateDodgeMod(-dodgeStack);

            stack++;

            dmgStack = (_dmgMod * stack);
            
            if(tuStack > 0)
            {
                // Each such stack adds a separate EFFECT_ModTuCosts that lowers TU costs by
                // tuStack.
                var tuMod = target.gameObject.AddComponent<EFFECT_ModTuCosts>();
                tuMod.display_name = "Fan The Hammers";
                tuMod.Init(target, target, -tuStack, 1);
                tuMod.ignoreFirst = true;
            }
            target.UpdateDamageMod(dmgStack);
            if (crit > 0)
            {
                critStack = crit * stack;
                target.UpdateCritMod(critStack);
            }
            
            if(dodge > 0)
            {
                dodgeStack = dodge * stack;
                target.UpdateDodgeMod(dodgeStack);
            }
            
            Fannin(true);
        }
    }

    private void Negate()
    {
        if (target)
        {
            stack = 0;
            if (dmgStack > 0)
            {
                target.UpdateDamageMod(-dmgStack);
                dmgStack = 0;
            }
            if (critStack > 0)
            {
                target.UpdateCritMod(-critStack);
                critStack = 0;
            }
                
            
            if(dodgeStack > 0)
            {
                target.UpdateDodgeMod(-dodgeStack);
                dodgeStack = 0;
            }
        }
    }

    public override void RemoveEffect()
    {
        // Bonuses are only removed for a leveled ability, matching the check in IncomingStun.
        if (abilityLevel > 0) Negate();
    }
}
