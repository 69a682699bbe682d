/*
 * Defines a healing item whose strength comes from its category enum, whose values are the heal
 * percentages themselves, or from GenericString_A when that is set. ActivateCombatUse is the
 * combat coroutine: it announces the use, attaches a heal effect and restores a share of the
 * target's maximum health. UsedInCombat spends a charge and plays the sound. UsedOn plays the
 * sound and applies any syndrome named in GenericString_B. OnAddToBackpack stacks a newly added
 * kit into an identical one when the charges fit. The category, use flags and sound event
 * round-trip through MedkitItemData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Item_Medkit : InventoryItem
{
    /// <summary>
    /// Its numeric value doubles as the heal percent (see MedkitCategory).
    /// </summary>
    public MedkitCategory Category;

    public float healAmount;

    public bool humanCanUse;

    public bool protoCanUse;

    public string consumeFMODEvent;

    /// <summary>
    /// Fixed at 200 in the constructor and returned by GetTuCost; it is not written by
    /// SerializeTypeSpecificData.
    /// </summary>
    private int TuCost;

    public Item_Medkit()
    {
        Category = MedkitCategory.Small;
        TuCost = 200;
        humanCanUse = true;
        consumeFMODEvent = string.Empty;
    }

    public override void Awake()
    {
        // Type and rarity are forced on every Awake, overriding any configured values.
        Type = ItemType.Medkit;
        Rarity = RarityCategory.Common;
    }

    public override int GetTuCost()
    {
        return TuCost;
    }

    public override bool ValidForCombatUse()
    {
        return true;
    }

    public override void OnAddToBackpack()
    {
        base.OnAddToBackpack();
        // Stacking is attempted only for a kit that still has charges.
        if (GetCharges() >= 1)
        {
            PlayerInventory inventory = Game.GetPlayerInfo().Inventory;
            PlayerStash stash = Game.GetPlayerInfo().Stash;
            List<InventoryItem> matches = inventory.WhereIsItem(this);
            if (!RuntimeServices.EqualityOperator(matches, null))
            {
                // Stacking is tried only when WhereIsItem returns more than one entry.
                if (matches.Count > 1)
                {
                    foreach (InventoryItem other in matches)
                    {
                        // A match is another item with the same display name and the same type.
                        if (
                            other != this
                            && other.GetDisplayName() == GetDisplayName()
                            && other.Type == Type
                        )
                        {
                            Debug.Log(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(other, " is the same as "),
                                    this
                                )
                            );
                            // Merges only when the combined total fits the other kit's maximum.
                            // For example, 2 + 1 with a maximum of 3 merges, while 2 + 2 does not
                            // and the else branch logs the refusal.
                            if (other.GetCharges() + GetCharges() <= other.GetMaxCharges())
                            {
                                Debug.Log(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition(
                                            RuntimeServices.op_Addition(
                                                RuntimeServices.op_Addition(
                                                    other.GetCharges(),
                                                    " + "
                                                ),
                                                GetCharges()
                                            ),
                                            " <= "
                                        ),
                                        other.GetMaxCharges()
                                    )
                                );
                                // The charges move onto the other kit. This kit is then removed
                                // from whichever container holds it, its GameObject is destroyed,
                                // and the matching UI is refreshed.
                                other.AdjustCharges(GetCharges());
                                if (inventory.Contains(this))
                                {
                                    Debug.Log(
                                        RuntimeServices.op_Addition(
                                            RuntimeServices.op_Addition(
                                                RuntimeServices.op_Addition(
                                                    "Removing ",
                                                    this
                                                ),
                                                " as it was stacked with "
                                            ),
                                            other
                                        ),
                                        other.gameObject
                                    );
                                    inventory.RemoveItem(this);
                                    UnityEngine.Object.Destroy(gameObject);
                                    if (UIBackpack.GetInstance())
                                        UIBackpack.GetInstance().Refresh();
                                }
                                else if (stash.Contains(this))
                                {
                                    stash.RemoveItem(this, null);
                                    UnityEngine.Object.Destroy(gameObject);
                                    stash.Refresh();
                                }
                                // Stops after the first merge, so the charges are not added to a
                                // second matching kit.
                                break;
                            }
                            else
                            {
                                Debug.Log(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition(
                                            RuntimeServices.op_Addition(
                                                RuntimeServices.op_Addition(
                                                    RuntimeServices.op_Addition(
                                                        RuntimeServices.op_Addition(
                                                            "!!!",
                                                            other.GetCharges()
                                                        ),
                                                        " + "
                                                    ),
                                                    GetCharges()
                                                ),
                                                " > "
                                            ),
                                            other.GetMaxCharges()
                                        ),
                                        " - not stacking"
                                    )
                                );
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Allows every character here; because it is virtual, a subclass can narrow it.
    /// </summary>
    public virtual bool CanBeUsedOn(PlayerCharacter pc)
    {
        return true;
    }

    public override void UsedInCombat(PlayerInventory pi)
    {
        if (MusicPlayer.GetInstance())
        {
            // A configured FMOD event replaces the generic consume preset; when there is no
            // MusicPlayer, no sound plays.
            if (consumeFMODEvent != string.Empty)
                MusicPlayer.GetInstance().PlayUiSound(consumeFMODEvent);
            else
                MusicPlayer.GetInstance().PlayUiPreset("consume");
        }

        // The kit is removed from the passed inventory once its charges reach zero or below.
        AdjustCharges(-1);
        if (GetCharges() <= 0)
            pi.RemoveItem(this);
    }

    public virtual void UsedOn(Character c)
    {
        if (MusicPlayer.GetInstance())
        {
            if (consumeFMODEvent != string.Empty)
                MusicPlayer.GetInstance().PlayUiSound(consumeFMODEvent);
            else
                MusicPlayer.GetInstance().PlayUiPreset("consume");
        }

        // A non-empty GenericString_B names a syndrome that is applied to the character.
        if (GenericString_B != string.Empty)
            SyndromeManager.GetInstance().ApplySyndrome(GenericString_B, c);
    }

    public override string GetItemTypeText()
    {
        return "Medkit";
    }

    public override string GetMainStatText()
    {
        // Builds the text by concatenation; for example, Medium with no override reads "Heal for
        // 30% max health".
        return RuntimeServices.op_Addition(
            RuntimeServices.op_Addition("\nHeal for ", Mathf.Round(GetHealAmount() * 100)),
            "% max health"
        );
    }

    public virtual string GetAmount()
    {
        // Returns the raw category number, such as "20" for Small, and ignores any GenericString_A
        // override.
        return ((int)Category).ToString();
    }

    public virtual float GetHealAmount()
    {
        // The category value is the percent. A non-empty GenericString_A replaces it and must
        // parse as an int. For example, Large gives 40 and therefore 0.4, while "55" gives 0.55.
        int healPercent = (int)Category;
        if (GenericString_A != string.Empty)
            healPercent = int.Parse(GenericString_A);
        float healAmount = healPercent * 1f;
        healAmount /= 100f;
        return healAmount;
    }

    public override IEnumerator ActivateCombatUse(Character c, Character t)
    {
        // The heal fraction is read before the 0.5 s delay.
        float kitHeal = GetHealAmount();
        MedkitCategory cat = Category;
        yield return new WaitForSeconds(0.5f);
        // The message names the target only when the kit is used on someone else.
        if (c != t)
            CombatManager.GetInstance()
                .CreateMessage(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(c.GetName(), " uses "),
                                GetDisplayName()
                            ),
                            " on "
                        ),
                        t.GetName()
                    ),
                    1.5f
                );
        else
            CombatManager.GetInstance()
                .CreateMessage(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(c.GetName(), " uses "),
                        GetDisplayName()
                    ),
                    1.5f
                );
        // The effect is given zero heal and zero duration, so the health change comes from the
        // RestoreHealth call below.
        EFFECT_Heal effect = t.gameObject.AddComponent<EFFECT_Heal>();
        effect.display_name = "Heal";
        StartCoroutine(effect.IsTemporary());
        effect.target = t;
        effect.heal = 0;
        effect.duration = 0;
        effect.isBuff = true;
        StartCoroutine(
            effect.SpawnParticle(
                Resources.Load(
                        "Prefabs/EFX/Effects/Abilities/Engineer/Bolty/BoltyHeal_BattleIcon_Particle"
                    )
                    as GameObject,
                t.GetBattleIcon()
            )
        );
        // Heals a fraction of max health, truncated to an int; for example, 0.3 of 125 restores
        // 37.
        t.RestoreHealth((int)(kitHeal * t.hP_max), GetDisplayName());
        t.UpdateTab();
        if (GenericString_B != string.Empty)
            SyndromeManager.GetInstance().ApplySyndrome(GenericString_B, t);
        // Keeps the coroutine running another 1.5 s, the same length as the combat message.
        yield return new WaitForSeconds(1.5f);
    }

    public override string GetDescriptiveText()
    {
        // Appends the consumed-on-use note to the flavor text.
        return RuntimeServices.op_Addition(FlavorText, "\n\nConsumed on use");
    }

    public override object SerializeTypeSpecificData()
    {
        MedkitItemData medkitItemData = new MedkitItemData();
        medkitItemData.Category = Category;
        medkitItemData.protoCanUse = protoCanUse;
        medkitItemData.humanCanUse = humanCanUse;
        medkitItemData.consumeFMODEvent = consumeFMODEvent;
        return medkitItemData;
    }

    public override void DeserializeTypeSpecificData(object dataObject)
    {
        // dataObject must be a MedkitItemData; otherwise the next line throws a
        // NullReferenceException.
        MedkitItemData medkitItemData = dataObject as MedkitItemData;
        Category = medkitItemData.Category;
        protoCanUse = medkitItemData.protoCanUse;
        humanCanUse = medkitItemData.humanCanUse;
        consumeFMODEvent = medkitItemData.consumeFMODEvent;
        // Any kit whose display name contains "Medkit" is usable by humans, whatever the saved
        // flag says.
        if (GetDisplayName().Contains("Medkit"))
            humanCanUse = true;
    }

    public override void Main() { }

    [Serializable]
    public enum MedkitCategory
    {
        /// <summary>
        /// These values are the heal percentages read by GetHealAmount and GetAmount.
        /// </summary>
        Small = 20,

        Medium = 30,

        Large = 40,
    }
}
