/*
 * Grants a configurable effect to an item's owner when a chosen combat event fires. Activate
 * attaches one event-listener component to the item's object, picked by the first trigger flag
 * that is set, and links that component back to this mod. Each Event_ handler checks its trigger
 * flag, ClassCheck and RollCheck against Chance, stores the item in tempItem, and calls
 * TriggerBuff. TriggerBuff passes either the owner's combat clone or every player and NPC to
 * DoBuff, which reads the BUFF_, REGEN_ and GAIN_ flags to add effects, restore resources or
 * adjust TU. Crit and incoming-death triggers have their own special cases.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Mod_OnEvent_Buff : Mod
{
    /// <summary>
    /// Element used only by BUFF_Resistance, as the element whose resistance is changed.
    /// </summary>
    public ElementType ElementType;
    /// <summary>
    /// Passed to RollCheck on every trigger; the constructor default of 100 is the value given for
    /// an unconditional buff.
    /// </summary>
    public int Chance;
    public bool OnMiss;
    public bool OnHit;
    public bool OnCrit;
    public bool OnGetHit;
    public bool OnCombatStart;
    public bool OnDodge;
    public bool OnLoseShield;
    public bool OnIncomingDeath;
    /// <summary>
    /// ElementType.Null turns this trigger off; any other value fires only on damage of exactly
    /// that type.
    /// </summary>
    public ElementType OnDealElementalDamage;
    /// <summary>
    /// Same rule as OnDealElementalDamage. When this trigger fires, the damage taken is also stored
    /// for barrier and heal sizing.
    /// </summary>
    public ElementType OnTakeElementalDamage;
    public bool BUFF_Crit;
    public bool BUFF_Hit;
    public bool BUFF_TuCosts;
    public bool BUFF_TuInstant;
    public bool BUFF_TuInstantPercent;
    public bool BUFF_Dodge;
    public bool BUFF_Threat;
    public bool BUFF_DmgTaken;
    public bool BUFF_DmgDealt;
    public bool BUFF_Resistance;
    public bool REGEN_Shield;
    public bool REGEN_Health;
    public bool GAIN_VoidEnergy;
    public bool GAIN_ForceEnergy;
    public bool GAIN_LifeSave;
    public bool GAIN_Barrier;
    public bool GAIN_Stealth;
    public bool GAIN_Regeneration;
    public bool REGEN_WeakestAlly;
    public bool BUFF_LEGENDARY_MaxAttacks;
    public bool BUFF_LEGENDARY_FreeAttack;
    /// <summary>
    /// Prefab spawned as an extra NPC on each DoBuff when it is set, independent of the other buff
    /// flags.
    /// </summary>
    public GameObject BUFF_LEGENDARY_AddNpc;
    public bool REQ_Burn;
    public bool REQ_Stealth;
    /// <summary>
    /// Base amount for the effect, heal fraction, energy or TU change. Flags that use the stacked
    /// value read appliedAmount in DoBuff instead.
    /// </summary>
    public float buff_amount;
    public string buff_displayName;
    public string buff_displayNameShort;
    /// <summary>
    /// Effects with this internal name are merged and replaced on each new buff. An empty name
    /// turns stacking off.
    /// </summary>
    public string buff_internalName;
    public int buff_duration;
    public bool buff_isPersistent;
    public bool buff_stacks;
    /// <summary>
    /// Limit on the stacked amount in DoBuff, and on the stack count and extra shots in
    /// BuffMaxAttacks. For negative buffs it acts as a lower bound.
    /// </summary>
    public float buff_stackAmountMax;
    public bool buffAllies;
    /// <summary>
    /// CombatManager instance cached on the first ally-wide buff.
    /// </summary>
    private CombatManager CM;
    /// <summary>
    /// Damage of the last elemental hit that passed the OnTakeElementalDamage check. It keeps its
    /// value between triggers and is only overwritten on that path.
    /// </summary>
    private float incomingDamage;
    /// <summary>
    /// Item from the last event that passed its checks. ApplyRegen and the NPC-spawn branch read
    /// its owner, so a handler must set it before calling TriggerBuff.
    /// </summary>
    private InventoryItem tempItem;

    /// <summary>
    /// Defaults give physical resistance, a certain roll, both elemental triggers off, a one-turn
    /// duration, and stacking capped at 1.
    /// </summary>
    public Mod_OnEvent_Buff()
    {
        ElementType = ElementType.Physical;
        Chance = 100;

        OnDealElementalDamage = ElementType.Null;
        OnTakeElementalDamage = ElementType.Null;

        buff_displayName = string.Empty;
        buff_displayNameShort = string.Empty;
        buff_internalName = string.Empty;
        buff_duration = 1;
        buff_stacks = true;
        buff_stackAmountMax = 1;
    }

    /// <summary>
    /// Only one listener is created even if several trigger flags are set, so a flag later in the
    /// chain gets no component while an earlier one is set. OnCrit is checked last.
    /// </summary>
    public override void Activate(InventoryItem ite)
    {
        base.Activate(ite);
        if (ite)
        {
            OnEventMod onEventMod = null;

            // OnIncomingDeath uses the plain OnEventMod component, and OnTakeElementalDamage
            // reuses the OnGetHit component because Event_OnGetHit handles both triggers.
            if (OnMiss)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnMiss");
            else if (OnHit)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnHit");
            else if (OnCombatStart)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnCombatStart");
            else if (OnDodge)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnDodge");
            else if (OnGetHit)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnGetHit");
            else if (OnLoseShield)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnReducePips");
            else if (OnIncomingDeath)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod");
            else if (OnDealElementalDamage != ElementType.Null)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnDealDamage");
            else if (OnTakeElementalDamage != ElementType.Null)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnGetHit");
            else if (OnCrit)
                onEventMod = AddModComponent(_item.gameObject, "OnEventMod_OnCrit");

            // When no trigger flag is set, no component exists and the failure is only logged.
            if (onEventMod)
            {
                // Links the new component to this mod and to the item it belongs to.
                onEventMod.Reference = this;
                onEventMod.Item = _item;
            }
            else
                Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " "), gameObject), " failed to create an _onEventMod for item "), ite), ": "), _item.GetDisplayName()), " ("), _item.gameObject), ")"), _item.gameObject);
        }
    }

    /// <summary>
    /// Loading runs the same setup, so the listener component is recreated for a loaded item.
    /// </summary>
    public override void OnLoad(InventoryItem ite)
    {
        Activate(ite);
    }

    /// <summary>
    /// Gives a weapon extra shots while tracking them in an EFFECT_ModWeaponAttacks component on
    /// the target. The first call records the weapon's current ShotCount as resetAmount. Later
    /// calls raise the stack and ShotCount, each held under its cap. For example, ShotCount 2 with
    /// a cap of 3 goes to 3 on the first call, then 4 and 5, and stays at 5 after that while the
    /// stack stays at 3.
    /// </summary>
    private void BuffMaxAttacks(InventoryItem i, Character target)
    {
        Item_Weapon itemWeapon = i as Item_Weapon;
        if (!itemWeapon)
            return;
        if (!target)
            return;
        if (!target.GetIsAlive())
            return;
        int stackCount = 1;
        EFFECT_ModWeaponAttacks component = target.gameObject.GetComponent<EFFECT_ModWeaponAttacks>();
        if (component)
        {
            stackCount = component.GetStackCount() + 1;
            if (stackCount > buff_stackAmountMax)
                stackCount = (int) buff_stackAmountMax;
            // The cap is measured from resetAmount, the ShotCount recorded when the component was
            // added, not from the current value.
            itemWeapon.ShotCount = itemWeapon.ShotCount + 1;
            if (itemWeapon.ShotCount > component.resetAmount + buff_stackAmountMax)
                itemWeapon.ShotCount = (int) (component.resetAmount + buff_stackAmountMax);
            component.SetStackCount(stackCount);
            component.amount = stackCount;
            // Display texts are rebuilt with the new stack as a numeral, so the name shows the
            // current stack level.
            component.display_name = RuntimeServices.op_Addition(RuntimeServices.op_Addition(buff_displayName, " "), TextFormatter.IntToNumeral(stackCount));
            component.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Maximum attacks increased by ", component.amount), ". Stacks up to "), buff_stackAmountMax), " times.");
            component.display_nameShort = RuntimeServices.op_Addition(RuntimeServices.op_Addition(buff_displayNameShort, " "), TextFormatter.IntToNumeral(stackCount));
        }
        else
        {
            component = target.gameObject.AddComponent<EFFECT_ModWeaponAttacks>();
            component.showAsBuff = true;
            component.target = target;
            component.caster = itemWeapon.GetOwnerCombatClone();
            component.item = itemWeapon;
            component.resetAmount = itemWeapon.ShotCount;
            stackCount = 1;
            component.amount = stackCount;
            component.SetStackCount(stackCount);
            component.display_name = RuntimeServices.op_Addition(buff_displayName, " I");
            component.display_nameShort = RuntimeServices.op_Addition(buff_displayNameShort, " I");
            itemWeapon.ShotCount = itemWeapon.ShotCount + 1;
        }
    }

    /// <summary>
    /// The flag, class and roll checks come first. Only then is the item stored, so a failed roll
    /// leaves tempItem from an earlier event.
    /// </summary>
    public override void Event_OnCrit(InventoryItem item, Character target, float damage)
    {
        bool isSet = true;
        Mod_OnEvent_Buff modOnEventBuff = this;
        if (!OnCrit || !ClassCheck(item) || !RollCheck(item, Chance))
            return;
        tempItem = item;
        // With REQ_Burn set, the crit counts only when the hit target already has EFFECT_Burn; a
        // missing target also stops the buff.
        if (REQ_Burn == isSet)
        {
            if (target)
            {
                if (target.gameObject.GetComponent<EFFECT_Burn>() == null)
                {
                    Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " requires Burn on target and "), target), " is NOT burning"), target.gameObject);
                    return;
                }
            }
            else
            {
                Debug.Log(RuntimeServices.op_Addition(this, " requires Burn on target and no target was found!"));
                return;
            }
        }
        // The two legendary effects take priority over the normal buff and are mutually exclusive,
        // with MaxAttacks checked first. All three go to the owner's combat clone, not the crit
        // target.
        if (BUFF_LEGENDARY_MaxAttacks == isSet)
            modOnEventBuff.BuffMaxAttacks(item, item.GetOwnerCombatClone());
        else if (BUFF_LEGENDARY_FreeAttack == isSet)
            BuffFreeAttack(item, item.GetOwnerCombatClone());
        else
            modOnEventBuff.TriggerBuff(item.GetOwnerCombatClone());
    }

    /// <summary>
    /// Gives the caster one EFFECT_FreeAttack and does nothing while one is already present. The
    /// component is added before the owner lookup, so with no owner it stays on the caster with no
    /// reference.
    /// </summary>
    public virtual void BuffFreeAttack(InventoryItem i, Character caster)
    {
        if (!caster)
            return;
        if (!caster.GetIsAlive())
            return;
        EFFECT_FreeAttack freeAttack = caster.gameObject.GetComponent<EFFECT_FreeAttack>();
        if (freeAttack)
            return;
        freeAttack = caster.gameObject.AddComponent<EFFECT_FreeAttack>();
        if (!i.GetOwner())
            return;
        // Prefers the owner's Ability_Shoot and falls back to Ability_Strike only when no shoot
        // ability is found.
        freeAttack.reference = i.GetOwner().gameObject.GetComponent<Ability_Shoot>();
        if (freeAttack.reference)
            return;
        freeAttack.reference = i.GetOwner().gameObject.GetComponent<Ability_Strike>();
    }

    /// <summary>
    /// Heals through the first Ability found on the owner or its children, using the raw
    /// buff_amount and the owner's combat clone as caster. A null target means the owner heals
    /// itself. It reads tempItem, so an event must have stored an item first.
    /// </summary>
    public virtual void ApplyRegen(Character target)
    {
        if (target == null)
            target = tempItem.GetOwner();
        if (tempItem.GetOwner())
        {
            Ability component = tempItem.GetOwner().gameObject.GetComponentInChildren<Ability>();
            if (component)
                component.ApplyRegen(target, tempItem.GetOwnerCombatClone(), buff_amount);
            else
                Debug.Log(RuntimeServices.op_Addition("no abil to use found on ", tempItem.GetOwner()), tempItem.GetOwner());
        }
        else
            Debug.Log(RuntimeServices.op_Addition("Could not find owner of ", tempItem), tempItem.gameObject);
    }

    /// <summary>
    /// Fires only for damage of the configured element. Unlike the other handlers, it stores the
    /// item before the roll, so tempItem changes even when the roll fails.
    /// </summary>
    public override void Event_OnDealDamage(
      InventoryItem item,
      Character victim,
      float damage,
      bool isCritical,
      ElementType type)
    {
        Mod_OnEvent_Buff modOnEventBuff = this;
        if (OnDealElementalDamage == ElementType.Null || OnDealElementalDamage != type || !ClassCheck(item))
            return;
        tempItem = item;
        if (!RollCheck(item, Chance))
            return;
        modOnEventBuff.TriggerBuff(item.GetOwnerCombatClone());
    }

    /// <summary>
    /// Two independent checks run here. When OnGetHit is set and an elemental trigger matches the
    /// damage type, one hit can roll and buff twice.
    /// </summary>
    public override void Event_OnGetHit(
      InventoryItem item,
      Character target,
      float damage,
      bool isCritical,
      ElementType type)
    {
        Mod_OnEvent_Buff modOnEventBuff = this;
        if (OnGetHit && ClassCheck(item) && RollCheck(item, Chance))
        {
            tempItem = item;
            modOnEventBuff.TriggerBuff(item.GetOwnerCombatClone());
        }
        if (OnTakeElementalDamage == ElementType.Null || OnTakeElementalDamage != type || !ClassCheck(item) || !RollCheck(item, Chance))
            return;
        tempItem = item;
        // Only this path records the damage, which barrier and heal amounts then scale from.
        incomingDamage = damage;
        modOnEventBuff.TriggerBuff(item.GetOwnerCombatClone());
    }

    public override void Event_OnMiss(InventoryItem item, Character target, float damage, Ability a)
    {
        Mod_OnEvent_Buff modOnEventBuff = this;
        if (!OnMiss || !ClassCheck(item) || !RollCheck(item, Chance))
            return;
        tempItem = item;
        modOnEventBuff.TriggerBuff(item.GetOwnerCombatClone());
    }

    public override void Event_OnHit(InventoryItem item, Character target, float damage)
    {
        Mod_OnEvent_Buff modOnEventBuff = this;
        if (!OnHit || !ClassCheck(item) || !RollCheck(item, Chance))
            return;
        tempItem = item;
        modOnEventBuff.TriggerBuff(item.GetOwnerCombatClone());
    }

    public override void Event_OnCombatStart(InventoryItem item, Character target)
    {
        Mod_OnEvent_Buff modOnEventBuff = this;
        if (!OnCombatStart || !ClassCheck(item) || !RollCheck(item, Chance))
            return;
        tempItem = item;
        modOnEventBuff.TriggerBuff(item.GetOwnerCombatClone());
    }

    public override void Event_OnDodge(InventoryItem item, Character target)
    {
        Mod_OnEvent_Buff modOnEventBuff = this;
        if (!OnDodge || !ClassCheck(item) || !RollCheck(item, Chance))
            return;
        tempItem = item;
        modOnEventBuff.TriggerBuff(item.GetOwnerCombatClone());
    }

    /// <summary>
    /// OnLoseShield listens to the pip-reduction event, so the buff fires whenever shield pips are
    /// lost.
    /// </summary>
    public override void Event_OnReducePips(InventoryItem item, Character target, float pips)
    {
        Mod_OnEvent_Buff modOnEventBuff = this;
        if (!OnLoseShield || !ClassCheck(item) || !RollCheck(item, Chance))
            return;
        tempItem = item;
        modOnEventBuff.TriggerBuff(item.GetOwnerCombatClone());
    }

    /// <summary>
    /// Returns the health to survive with, where 0 means no rescue. A rescue needs OnIncomingDeath,
    /// GAIN_LifeSave, a victim and no CHEAT_DEATH syndrome on the owner's clone. For example, max
    /// health 200 with buff_amount 0.25 returns 50, and any result below 1 becomes 1.
    /// </summary>
    public override float Event_IncomingDeath(
      InventoryItem item,
      Character victim,
      Character attacker)
    {
        if (OnIncomingDeath && ClassCheck(item) && RollCheck(item, Chance))
        {
            tempItem = item;
            if (GAIN_LifeSave)
            {
                if (!victim)
                    return 0;
                if (!item.GetOwnerCombatClone().HasSyndrome("CHEAT_DEATH"))
                {
                    // The syndrome is applied before the amount is returned, and while it stays on
                    // the clone, later calls return 0.
                    SyndromeManager.GetInstance().ApplySyndrome("CHEAT_DEATH", item.GetOwnerCombatClone());
                    float health = victim.GetMaxHealth() * buff_amount;
                    if (health < 1)
                        health = 1;
                    return health;
                }
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// With buffAllies, every non-null player and NPC is passed to DoBuff and c is ignored. DoBuff
    /// then skips dead characters.
    /// </summary>
    private void TriggerBuff(Character c)
    {
        Mod_OnEvent_Buff modOnEventBuff = this;
        if (buffAllies)
        {
            if (!CM)
                CM = CombatManager.GetInstance();
            Character[] characterArray = CM.GetPlayerAndNpcArray();
            int i = 0;
            for (int index = characterArray.Length; i < index; ++i)
            {
                if (characterArray[i])
                    modOnEventBuff.DoBuff(characterArray[i]);
            }
        }
        else
            modOnEventBuff.DoBuff(c);
    }

    /// <summary>
    /// Runs once per target. It checks the target, may spawn an NPC, merges same-name effects into
    /// appliedAmount, and then applies either regeneration or the other flags, never both.
    /// </summary>
    private void DoBuff(Character c)
    {
        bool isSet = true;
        if (!c)
            Debug.Log(RuntimeServices.op_Addition(c, " is null"));
        else if (!c.GetIsAlive())
            Debug.Log(RuntimeServices.op_Addition(c, " is dead"));
        else if (REQ_Stealth == isSet && c.gameObject.GetComponent<EFFECT_Stealth>() == null)
        {
            Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " requires Stealth on caster and "), c), " is NOT Stealthed"), c.gameObject);
        }
        else
        {
            if (BUFF_LEGENDARY_AddNpc != null && CombatManager.GetInstance())
            {
                // The new NPC enters at the buffed character's current TU position.
                Character character = CombatManager.GetInstance().AddNpc(BUFF_LEGENDARY_AddNpc, c.GetBattleIcon().GetTu(), true);
                if (character)
                {
                    // This is a direct cast, so the owner of tempItem must be a PlayerCharacter
                    // for the sprite copy to run.
                    PlayerCharacter owner = (PlayerCharacter) tempItem.GetOwner();
                    if (owner)
                    {
                        character.SetBattleSprite(owner.GetBattleSprite());
                        character.GetBattleIcon().SetBattleSprite(owner.GetBattleSprite());
                    }
                    // Each mob gets the same threat for the new NPC as it has for the buffed
                    // character, so the NPC draws attention like its source.
                    Character[] mobArray = CombatManager.GetInstance().GetMobArray();
                    int i = 0;
                    for (int index = mobArray.Length; i < index; ++i)
                    {
                        if (mobArray[i] && mobArray[i].GetMobBattleAi())
                            mobArray[i].GetMobBattleAi().SetThreatFor(character, mobArray[i].GetMobBattleAi().GetThreatForTarget(c));
                    }
                }
            }
            // appliedAmount is the amount actually applied. When stacking, it adds the amounts of existing
            // effects with the same internal name, clamped to buff_stackAmountMax. For example,
            // 0.1 on top of 0.2 with a cap of 0.25 gives 0.25.
            float appliedAmount = buff_amount;
            Effect effect = null;
            // An empty buff_internalName skips merging, so each trigger adds a separate effect.
            if (buff_internalName != string.Empty)
            {
                Effect[] components = c.gameObject.GetComponents<Effect>();
                int i = 0;
                for (int index = components.Length; i < index; ++i)
                {
                    // Every matching effect is removed, even without stacking, so a non-stacking
                    // buff replaces the old one. Only stacking adds the old amounts.
                    if (components[i] && components[i].internal_name != string.Empty && components[i].internal_name == buff_internalName)
                    {
                        if (buff_stacks)
                        {
                            appliedAmount += components[i].amount;
                            if (buff_amount > 0)
                            {
                                if (appliedAmount >= buff_stackAmountMax)
                                    appliedAmount = buff_stackAmountMax;
                            }
                            else if (buff_amount < 0 && appliedAmount <= buff_stackAmountMax)
                                appliedAmount = buff_stackAmountMax;
                        }
                        components[i].RemoveEffect();
                    }
                }
            }
            if (GAIN_Stealth)
            {
                // Stealth is initialised on its own here and is never used for effect's later
                // Init, because effect is overwritten or left only in the regeneration branch.
                EFFECT_Stealth effectStealth = c.gameObject.AddComponent<EFFECT_Stealth>();
                effect = effectStealth;
                effectStealth.caster = c;
                effectStealth.target = c;
                effectStealth.ignoreDamageFirstTurn = true;
                effectStealth.Init();
            }
            // Regeneration skips the whole else branch, so barrier, stat, resource and TU flags
            // set alongside it are not applied.
            if (GAIN_Regeneration)
            {
                // Outside combat the method returns here, so nothing is regenerated.
                if (!CombatManager.GetInstance() || !CombatManager.GetInstance().GetInCombat())
                    return;
                // Picks the living player with the lowest absolute health among the wounded. Only
                // when no player is wounded does it search players and NPCs together.
                if (REGEN_WeakestAlly)
                {
                    Character[] playerArray = CombatManager.GetInstance().GetPlayerArray();
                    Character character = null;
                    int i = 0;
                    for (int index = playerArray.Length; i < index; ++i)
                    {
                        if (playerArray[i] && playerArray[i].GetIsAlive())
                        {
                            if (playerArray[i].GetHealth() < playerArray[i].GetMaxHealth())
                            {
                                if (!character)
                                    character = playerArray[i];
                                else if (playerArray[i].GetHealth() < character.GetHealth())
                                    character = playerArray[i];
                            }
                        }
                    }
                    if (!character)
                    {
                        Character[] playerAndNpcArray = CombatManager.GetInstance().GetPlayerAndNpcArray();
                        int j = 0;
                        for (int index = playerAndNpcArray.Length; j < index; ++j)
                        {
                            if (playerAndNpcArray[j] && playerAndNpcArray[j].GetIsAlive() && playerAndNpcArray[j].GetHealth() < playerAndNpcArray[j].GetMaxHealth())
                            {
                                if (!character)
                                    character = playerAndNpcArray[j];
                                else if (playerAndNpcArray[j].GetHealth() < character.GetHealth())
                                    character = playerAndNpcArray[j];
                            }
                        }
                    }
                    // If nobody is wounded, character stays null and ApplyRegen heals the item's
                    // owner.
                    ApplyRegen(character);
                }
                else
                    ApplyRegen(null);
            }
            else
            {
                // Barriers only come from elemental-damage triggers and are sized as damage taken
                // times appliedAmount. For example, 40 damage times 0.5 gives a barrier of 20.
                if (GAIN_Barrier && OnTakeElementalDamage != ElementType.Null)
                    CreateBarrierOn(c, (int) (incomingDamage * appliedAmount));
                // When several stat flags are set, only the last effect added is kept in effect
                // and initialised. Earlier ones stay on the character uninitialised.
                if (BUFF_Hit)
                    effect = c.gameObject.AddComponent<EFFECT_ModHitChance>();
                if (BUFF_TuCosts)
                    effect = c.gameObject.AddComponent<EFFECT_ModTuCosts>();
                if (BUFF_Crit)
                    effect = c.gameObject.AddComponent<EFFECT_ModCrit>();
                if (BUFF_Dodge)
                    effect = c.gameObject.AddComponent<EFFECT_ModDodge>();
                if (BUFF_Threat)
                    effect = c.gameObject.AddComponent<EFFECT_ThreatBoost>();
                if (BUFF_DmgTaken)
                    effect = c.gameObject.AddComponent<EFFECT_ModDamageTaken>();
                if (BUFF_DmgDealt)
                    effect = c.gameObject.AddComponent<EFFECT_ModDamageCaused>();
                if (BUFF_Resistance)
                {
                    effect = c.gameObject.AddComponent<EFFECT_ModResistance>();
                    (effect as EFFECT_ModResistance).ModResistanceTo(ElementType, appliedAmount);
                }
                // Each resource or heal flag destroys any stat effect added above, so these flags
                // are used instead of a stat effect, not together with one.
                if (REGEN_Shield)
                {
                    if (effect)
                        UnityEngine.Object.Destroy(effect);
                    // Uses the raw buff_amount, not the stacked appliedAmount.
                    c.Inventory.GetShield().RestorePip((int) buff_amount);
                    c.UpdateTab();
                }
                if (REGEN_Health)
                {
                    if (effect)
                        UnityEngine.Object.Destroy(effect);
                    // For example, max health 120 with appliedAmount 0.1 heals 12. An elemental
                    // trigger instead scales from the stored damage, and every heal is at least 1.
                    int healAmount = (int) (c.GetMaxHealth() * appliedAmount);
                    if (OnTakeElementalDamage != ElementType.Null)
                        healAmount = (int) (incomingDamage * appliedAmount);
                    if (healAmount < 1)
                        healAmount = 1;
                    c.RestoreHealth(healAmount, buff_displayName);
                    c.UpdateTab();
                }
                if (GAIN_VoidEnergy)
                {
                    if (effect)
                        UnityEngine.Object.Destroy(effect);
                    PASSIVE_VoidEnergy component = c.gameObject.GetComponent<PASSIVE_VoidEnergy>();
                    // Energy is added only when the character already has the matching passive.
                    // The amount is truncated to a whole number.
                    if (component)
                        component.SM_AddVoidEnergy_Safe((int) appliedAmount);
                }
                if (GAIN_ForceEnergy)
                {
                    if (effect)
                        UnityEngine.Object.Destroy(effect);
                    PASSIVE_ForceEnergy component = c.gameObject.GetComponent<PASSIVE_ForceEnergy>();
                    if (component)
                        component.SM_AddForceEnergy((int) appliedAmount);
                }
                if (BUFF_TuInstant)
                {
                    // buff_amount is truncated and added directly to the battle icon's TU.
                    c.GetBattleIcon().AdjustTu((int) buff_amount);
                    c.GetBattleIcon().UpdateTuDisplay();
                }
                if (BUFF_TuInstantPercent)
                {
                    // Scales the weapon's TU cost and rounds to a multiple of 5. For example, a
                    // TUCost of 60 with 0.3 gives 12 times 0.3, or 3.6, which rounds to 4 and then
                    // becomes 20.
                    c.GetBattleIcon().AdjustTu((int) (Mathf.Round(c.Inventory.GetWeapon().TUCost / 5 * buff_amount) * 5));
                    c.GetBattleIcon().UpdateTuDisplay();
                }
                // The stored internal name lets the next trigger find and merge this effect.
                // Display names are only replaced when configured, and the character is both
                // caster and target.
                if (effect)
                {
                    effect.internal_name = buff_internalName;
                    if (buff_displayName != string.Empty)
                        effect.display_name = buff_displayName;
                    if (buff_displayNameShort != string.Empty)
                        effect.display_nameShort = buff_displayNameShort;
                    effect.isPersistent = buff_isPersistent;
                    effect.Init(c, c, appliedAmount, buff_duration);
                }
            }
        }
    }

    /// <summary>
    /// Amounts of 0 or less are ignored. An existing barrier grows by the new amount; otherwise a
    /// new one is added and the forming sound plays. Caster and Init are set again in both cases.
    /// </summary>
    public virtual void CreateBarrierOn(Character c, int a)
    {
        if (a <= 0)
            return;
        EFFECT_Barrier effectBarrier = c.gameObject.GetComponent<EFFECT_Barrier>();
        if (effectBarrier)
            effectBarrier.amount += a;
        else
        {
            effectBarrier = c.gameObject.AddComponent<EFFECT_Barrier>();
            MusicPlayer.GetInstance().PlayUiSound("event:/abilities/force_psyker/barrier_form");
            effectBarrier.amount = a;
        }
        effectBarrier.caster = c;
        effectBarrier.Init();
    }
}
