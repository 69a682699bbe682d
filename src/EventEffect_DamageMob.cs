/*
 * Applies damage from an event to the monsters of the caller's encounter. It attaches an
 * ExploreEffect_Damage to the encounter AI's object and registers it with that AI's character. The
 * damage is summed over a random number of attacks, can come from a party member's weapon and can
 * be set to kill outright, and GetCharacterScript(1) is used as the caster.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System;
using Random = UnityEngine.Random;

[Serializable]
public class EventEffect_DamageMob : EventEffect
{
    public float DamageMin;
    public float DamageMax;
    public int ShieldDamageMin;
    public int ShieldDamageMax;
    public bool IsCritical;
    public bool[] TargetSlots;
    public bool UsePlayerWeapon;
    Item_Weapon w;
    public CharacterClass.ClassName Player;
    public int AttacksMin;
    public int AttacksMax;
    public bool killTargetMobs;
    public EventEffect_DamageMob()
    {
        DamageMin = 50f;
        DamageMax = 50f;
        TargetSlots = new bool[5];
        AttacksMin = 1;
        AttacksMax = 1;
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (caller)
        {
            bool usePlayerWeapon = UsePlayerWeapon;
            // The weapon's range overwrites the DamageMin and DamageMax fields, so it stays in
            // effect on later triggers even if no member or weapon is found then.
            if (usePlayerWeapon)
            {
                PlayerCharacter playerCharacter = null;
                w = null;
                bool classChosen = Player != CharacterClass.ClassName.Null;
                if (classChosen)
                {
                    // With the class left at Null a random living member is used; if no member or
                    // weapon is found, the configured range stays.
                    playerCharacter = Game.GetPlayerInfo().Party.GetPartyMember_ByClass_Living(Player);
                }
                else
                {
                    playerCharacter = Game.GetPlayerInfo().Party.GetRandomPartyMember_Living();
                }
                if (playerCharacter)
                {
                    w = playerCharacter.Inventory.GetWeapon();
                    if (w)
                    {
                        DamageMin = w.DamageMin;
                        DamageMax = w.DamageMax;
                    }
                }
            }
            Enemy_AI_Explore encounterAI = caller.GetEncounterAI();
            bool hasEncounter = encounterAI != null;
            // Without an encounter AI nothing is applied.
            if (hasEncounter)
            {
                ExploreEffect_Damage exploreEffect_Damage = encounterAI.gameObject.AddComponent<ExploreEffect_Damage>();
                float totalDamage = 0f;
                // The integer Range excludes its max, so the +1 makes AttacksMax reachable: min 1
                // and max 3 gives 1 to 3 attacks. When the two are equal, it gives exactly that many.
                for (int i = Random.Range(AttacksMin, AttacksMax + 1); i > 0; i--)
                {
                    // Float Range includes both ends, so each attack adds a value from DamageMin
                    // to DamageMax + 1. With the defaults of 50 and 50, two attacks total between
                    // 100 and 102.
                    totalDamage += Random.Range(DamageMin, DamageMax + 1);
                }
                exploreEffect_Damage.Damage = totalDamage;
                exploreEffect_Damage.instaKill = killTargetMobs;
                // Integer Range with +1 is inclusive: min 0 and max 2 give 0, 1 or 2 shield
                // damage.
                int shieldDamage = Random.Range(ShieldDamageMin, ShieldDamageMax + 1);
                exploreEffect_Damage.ShieldDamage = shieldDamage;
                // The effect gets this same bool array instance, with one entry per slot; by
                // default it has five slots, all false.
                exploreEffect_Damage.TargetSlots = TargetSlots;
                exploreEffect_Damage.SetCaster(PlayerMain.GetInstance().GetCharacterScript(1));
                encounterAI.GetCharacter().AddExploreModeEffect(exploreEffect_Damage);
            }
        }
        else
        {
            Debug.Log(RuntimeServices.op_Addition("Event Effect triggered but caller was null: ", this));
        }
    }

}
