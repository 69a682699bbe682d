/*
 * Models an equippable shield whose capacity is counted in pips and whose absorb value is
 * DamageReduction scaled by a per-combat modifier. RemovePips takes pips away during combat. When
 * the shield empties it plays a break effect and may attach a damage-taken effect to the owner.
 * TuUsed, AddPips and RestorePip refill it. The text methods build tooltip strings from rarity,
 * category, capacity and resistances. Only category, max capacity and damage reduction pass
 * through ShieldItemData on save and load; current capacity, DamageMod and tuUsed live only at
 * runtime.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Save payload for a shield. Gap starts at 3 and RechargeRate at 0, since
/// SerializeTypeSpecificData fills neither.
/// </summary>
[Serializable]
internal class ShieldItemData
{
    public Item_Shield.ShieldCategory Category;


    public int MaxCapacity;


    public float DamageReduction;


    public int RechargeRate;


    public int Gap;

    public ShieldItemData()
    {
        Gap = 3;
    }
}

[Serializable]
public class Item_Shield : InventoryItem
{
    public ShieldCategory Category;


    public int MaxCapacity;


    public int CurrentCapacity;


    public float DamageReduction;


    public float DamageMod;


    private int _damageThisAttack;

    /// <summary>
    /// Time units counted toward the next regenerated pip. It is reset at combat start, and any
    /// excess past the threshold carries over.
    /// </summary>
    private int tuUsed;

    public ElementType workingElement;

    public Item_Shield()
    {
        this.workingElement = ElementType.Null;
    }

    public override void Awake()
    {
        Item_Shield item_Shield = this;
        // The owner may be null here. CheckDamageReduction then runs its scaling path, because
        // only a mob or NPC owner skips it.
        this.Type = ItemType.Shield;
        item_Shield.CheckDamageReduction(_owner);
    }

    [Serializable]
    public enum ShieldCategory
    {
        Lite,

        Medium,

        Heavy,

        Null,
    }



    public override void SetDamageReduction(float f)
    {
        // Rounds up, so 2.1 becomes 3.
        this.DamageReduction = Mathf.Ceil(f);
    }


    public virtual void ModMaxCapacity(int m)
    {
        int maxCapacity = this.MaxCapacity;
        this.MaxCapacity += m;
        // A negative m can't push the maximum below zero, and current capacity is then capped to
        // the new maximum.
        if (this.MaxCapacity < 0)
        {
            this.MaxCapacity = 0;
        }
        if (this.CurrentCapacity > this.MaxCapacity)
        {
            this.CurrentCapacity = this.MaxCapacity;
        }
        // Compares against the value before the change, so the break particle plays only when the
        // maximum shrank, and only if a ParticleManager exists.
        if (maxCapacity > this.MaxCapacity)
        {
            ParticleManager instance = ParticleManager.GetInstance();
            if (instance)
            {
                instance.CreateParticle("ShieldBreak", this._owner, this._owner.myShieldLocator);
            }
        }
    }


    public virtual int GetCurrentCapacity()
    {
        return this.CurrentCapacity;
    }


    /// <summary>
    /// Parameterless combat-start hook that clears the damage modifier; the Character overload
    /// further down resets tuUsed.
    /// </summary>
    public override void ItemEvent_OnCombatStart()
    {
        this.DamageMod = 0;
    }


    public virtual void SetFull()
    {
        this.CurrentCapacity = this.MaxCapacity;
    }


    public virtual void RestorePip(int a)
    {
        // Only the upper bound is enforced here; AddPips clamps at both ends.
        this.CurrentCapacity += a;
        if (this.CurrentCapacity > this.MaxCapacity)
        {
            this.CurrentCapacity = this.MaxCapacity;
        }
    }


    public override void UpdateDamageMod(float a)
    {
        // Accumulates additively within a combat until the parameterless ItemEvent_OnCombatStart
        // sets it back to 0.
        this.DamageMod += a;
    }


    public virtual float GetDamageAbsorb()
    {
        return this.GetDamageAbsorb(null);
    }


    public virtual float GetDamageAbsorb(Character c)
    {
        // Example: DamageReduction 10 with DamageMod 0.5 gives 10 + 5 = 15. The result depends
        // only on these two fields.
        float single = this.DamageReduction + this.DamageReduction * this.DamageMod;
        if (!c)
        {
            c = this._owner;
        }
        return single;
    }


    public override string GetUtilityTypeText()
    {
        string str = RuntimeServices.op_Addition(this.Rarity.ToString(), " ");
        // A Null rarity reads as "Poor" rather than the enum name.
        if (this.Rarity == RarityCategory.Null)
        {
            str = "Poor ";
        }
        return RuntimeServices.op_Addition(str, "Masking Utility");
    }


    public override string GetItemTypeText()
    {
        string str = RuntimeServices.op_Addition(this.Rarity.ToString(), " ");
        if (this.Rarity == RarityCategory.Null)
        {
            str = "Poor ";
        }
        // Lite displays as Light and Medium as Tactical; a Null category adds no category word
        // before " Shield".
        ShieldCategory category = this.Category;
        if (category == ShieldCategory.Lite)
        {
            str = RuntimeServices.op_Addition(str, "Light");
        }
        else if (category == ShieldCategory.Medium)
        {
            str = RuntimeServices.op_Addition(str, "Tactical");
        }
        else if (category == ShieldCategory.Heavy)
        {
            str = RuntimeServices.op_Addition(str, "Heavy");
        }
        return RuntimeServices.op_Addition(str, " Shield");
    }


    public override string GetMainStatText()
    {
        return this.GetMainStatText(null);
    }


    public override string GetMainStatText(Character c)
    {
        string str = null;
        if (!c)
        {
            c = this._owner;
        }
        // The absorb value is rounded to the nearest whole number, and the line starts with a
        // newline.
        float damageAbsorb = this.GetDamageAbsorb(c);
        return RuntimeServices.op_Addition(
            RuntimeServices.op_Addition("\nAbsorb : ", Mathf.Round(damageAbsorb)),
            " Damage"
        );
    }


    public override string GetDescriptiveText()
    {
        string str = string.Empty;
        // Starts with the charge count, then adds one line per nonzero resistance. Fractions show
        // as percentages, so 0.25 becomes 25%.
        str = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(str, this.MaxCapacity),
            " charges\n"
        );
        if (this.Resist_Energy != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "Energy Resistance : ",
                        Mathf.Round(this.Resist_Energy * 100)
                    )
                ),
                "%\n"
            );
        }
        if (this.Resist_Fire != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "Fire Resistance : ",
                        Mathf.Round(this.Resist_Fire * 100)
                    )
                ),
                "%\n"
            );
        }
        if (this.Resist_Chemical != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "Chemical Resistance : ",
                        Mathf.Round(this.Resist_Chemical * 100)
                    )
                ),
                "%\n"
            );
        }
        if (this.Resist_Nanite != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "Nanite Resistance : ",
                        Mathf.Round(this.Resist_Nanite * 100)
                    )
                ),
                "%\n"
            );
        }
        if (this.Resist_Void != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "Void Resistance : ",
                        Mathf.Round(this.Resist_Void * 100)
                    )
                ),
                "%\n"
            );
        }
        return str;
    }


    public override string GetSubStatText()
    {
        string str = string.Empty;
        // Same content as GetDescriptiveText, but each newline comes before its resistance line
        // instead of after, followed by the base class sub-stats.
        str = RuntimeServices.op_Addition(str, RuntimeServices.op_Addition("Charges : ", MaxCapacity));
        if (this.Resist_Energy != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "\nEnergy Resistance : ",
                        Mathf.Round(this.Resist_Energy * 100)
                    )
                ),
                "%"
            );
        }
        if (this.Resist_Fire != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "\nFire Resistance : ",
                        Mathf.Round(this.Resist_Fire * 100)
                    )
                ),
                "%"
            );
        }
        if (this.Resist_Chemical != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "\nChemical Resistance : ",
                        Mathf.Round(this.Resist_Chemical * 100)
                    )
                ),
                "%"
            );
        }
        if (this.Resist_Nanite != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "\nNanite Resistance : ",
                        Mathf.Round(this.Resist_Nanite * 100)
                    )
                ),
                "%"
            );
        }
        if (this.Resist_Void != 0)
        {
            str = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    str,
                    RuntimeServices.op_Addition(
                        "\nVoid Resistance : ",
                        Mathf.Round(this.Resist_Void * 100)
                    )
                ),
                "%"
            );
        }
        str = RuntimeServices.op_Addition(str, base.GetSubStatText());
        return str;
    }


    public virtual IEnumerator TakeDamage()
    {
        // The capacity and owner check happens before the one-frame wait and is not repeated after
        // it.
        if (this.CurrentCapacity > 0 && this._owner != null)
        {
            yield return null;
            if (this._owner.GetIsMob() == true)
            {
                ParticleManager.GetInstance()
                    .CreateParticle("EnemyShield", this._owner, this._owner.myShieldLocator);
            }
            else
            {
                ParticleManager.GetInstance()
                    .CreateParticle("PlayerShield", this._owner, Vector3.zero);
            }
        }
    }


    public virtual int GetDamageThisAttack()
    {
        // Read-and-reset: each call returns the stored total and clears it, so an immediate second
        // call returns 0.
        int damageThisAttack = this._damageThisAttack;
        this._damageThisAttack = 0;
        return damageThisAttack;
    }


    public virtual int RemovePips(int pips)
    {
        int removed = 0;
        if (this.CurrentCapacity > 0 && this._owner != null)
        {
            // removed ends up as the pips actually taken. With 2 left and 5 requested, 5 + (2 - 5)
            // = 2.
            removed = pips;
            if (this.CurrentCapacity - pips < 0)
            {
                removed += this.CurrentCapacity - pips;
            }
            this.CurrentCapacity -= pips;
            // The clamp keeps capacity within 0..MaxCapacity after the subtraction.
            this.CurrentCapacity = Mathf.Clamp(this.CurrentCapacity, 0, this.MaxCapacity);
            if (this.CurrentCapacity <= 0)
            {
                ParticleManager.GetInstance()
                    .CreateParticle("ShieldBreak", this._owner, this._owner.myShieldLocator);
                // When the shield empties and the item has a guard value, a living owner gets one
                // damage-taken effect named SHIELD_GUARD, initialised with the negated guard
                // value.
                if (this.Mod_ShieldGuard > 0)
                {
                    float mod_ShieldGuard = this.Mod_ShieldGuard;
                    if ((bool)this._owner && this._owner.GetIsAlive())
                    {
                        EFFECT_ModDamageTaken[] components = this._owner
                            .gameObject
                            .GetComponents<EFFECT_ModDamageTaken>();
                        // An existing SHIELD_GUARD effect prevents a second one from being added,
                        // and the removed count is still returned.
                        for (int i = 0; i < components.Length; i++)
                        {
                            if (
                                (bool)components[i]
                                && components[i].internal_name == "SHIELD_GUARD"
                            )
                            {
                                return removed;
                            }
                        }
                        EFFECT_ModDamageTaken guardEffect = this._owner
                            .gameObject
                            .AddComponent<EFFECT_ModDamageTaken>();
                        guardEffect.internal_name = "SHIELD_GUARD";
                        guardEffect.display_name = "Safeguard";
                        guardEffect.Init(
                            this._owner,
                            this._owner,
                            -mod_ShieldGuard,
                            0
                        );
                    }
                }
            }
        }
        return removed;
    }


    public virtual void AddPips(int pips)
    {
        // Clamped at both ends, so a negative pips value can't drop capacity below zero.
        this.CurrentCapacity += pips;
        this.CurrentCapacity = Mathf.Clamp(this.CurrentCapacity, 0, this.MaxCapacity);
    }


    public override void ItemEvent_OnCombatStart(Character target)
    {
        base.ItemEvent_OnCombatStart(target);
        // Clears regeneration progress so each combat starts counting time units from zero.
        this.tuUsed = 0;
    }


    public virtual void TuUsed(int t, Character p)
    {
        // Each call adds at most one pip. With a threshold of 50, 40 stored and t = 70, the total
        // of 110 drops to 60 and one pip is added; the remainder carries to later calls.
        if (this.Mod_ShieldRegen > 0)
        {
            this.tuUsed += t;
            if (this.tuUsed >= this.Mod_ShieldRegen)
            {
                this.tuUsed -= this.Mod_ShieldRegen;
                this.AddPips(1);
                if (p)
                {
                    p.UpdateTab();
                }
            }
        }
    }


    public override object SerializeTypeSpecificData()
    {
        // CurrentCapacity and DamageMod are not written here, so a loaded shield starts from the
        // constructor's defaults for those.
        ShieldItemData shieldItemData = new ShieldItemData();
        shieldItemData.Category = this.Category;
        shieldItemData.MaxCapacity = this.MaxCapacity;
        shieldItemData.DamageReduction = this.DamageReduction;
        return shieldItemData;
    }


    public override void DeserializeTypeSpecificData(object dataObject)
    {
        // dataObject must be a ShieldItemData. Any other type makes the cast return null, and the
        // next line then throws.
        ShieldItemData shieldItemData = dataObject as ShieldItemData;
        this.Category = shieldItemData.Category;
        this.MaxCapacity = shieldItemData.MaxCapacity;
        this.DamageReduction = shieldItemData.DamageReduction;
    }

    /// <summary>
    /// Mobs and NPCs keep their DamageReduction as set. For others, a value below 1 is multiplied
    /// by the scaled damage mean for RequiredLevel (raised to at least 1) and rounded up, so 0.25
    /// with a mean of 40 gives 10. Values of 1 or more are left unchanged.
    /// </summary>
    private void CheckDamageReduction(Character o)
    {
        if ((bool)o && (o.GetIsMob() == true || o.GetIsNpc() == true))
        {
            return;
        }
        if (!(this.DamageReduction >= 1))
        {
            if (this.RequiredLevel < 1)
            {
                this.RequiredLevel = 1;
            }
            int damageMean = LevelScaling.CalculateDamageMeanScaled(this.RequiredLevel);
            this.DamageReduction = Mathf.Ceil(this.DamageReduction * damageMean);
        }
    }

    public override void Main() { }
}
