/*
 * Attaches an ExploreEffect_Damage to the calling event's encounter AI and registers it with that
 * AI's character, with GetCharacterScript(1) as the caster. The damage is summed over a random
 * number of attacks and can take its range from a living party member's weapon. Unlike
 * EventEffect_DamageMob, it has no instant-kill option.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System;
using Random = UnityEngine.Random;

[Serializable]
public class EventEffect_DamageMob_PlayerWeapon : EventEffect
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
    public EventEffect_DamageMob_PlayerWeapon()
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
            // The weapon's range overwrites the DamageMin and DamageMax fields, so it persists
            // into later triggers even if no member or weapon is found then.
            if (usePlayerWeapon)
            {
                PlayerCharacter playerCharacter = null;
                w = null;
                bool classChosen = Player != CharacterClass.ClassName.Null;
                if (classChosen)
                {
                    playerCharacter = Game.GetPlayerInfo().Party.GetPartyMember_ByClass_Living(Player);
                }
                else
                {
                    // A random living member is used when Player is Null; with no member or no
                    // weapon, the configured range stays.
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
            if (hasEncounter)
            {
                ExploreEffect_Damage exploreEffect_Damage = encounterAI.gameObject.AddComponent<ExploreEffect_Damage>();
                float totalDamage = 0f;
                // The integer Range excludes its max, so the +1 makes AttacksMax reachable: min 1
                // and max 3 gives 1 to 3 attacks.
                for (int i = Random.Range(AttacksMin, AttacksMax + 1); i > 0; i--)
                {
                    // Float Range includes both ends, so each attack adds a value from DamageMin
                    // to DamageMax. With 50 and 50 every attack adds exactly 50, and three attacks
                    // give 150.
                    totalDamage += Random.Range(DamageMin, DamageMax);
                }
                exploreEffect_Damage.Damage = totalDamage;
                // Integer Range with +1 is inclusive, so min 0 and max 2 give 0, 1 or 2.
                int shieldDamage = Random.Range(ShieldDamageMin, ShieldDamageMax + 1);
                exploreEffect_Damage.ShieldDamage = shieldDamage;
                // Passes this same array instance to the effect, one entry per slot; by default it
                // has five slots, all false.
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
