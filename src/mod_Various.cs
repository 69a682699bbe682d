/*
 * Grants configured buffs when chosen combat events fire. Each handler checks its On_ flag and
 * calls Check, which finds the item, rolls Chance through RollCheck, stores the item, victim,
 * attacker and hit details, then applies every configured effect or one picked at random. The Do
 * methods read those fields, so they depend on Check having set attacker first. Effects land on
 * the attacker, which is the item's owner unless a handler names one. Repeat triggers stack by
 * folding earlier effects tagged with this game object's name into one new component, and
 * triggered effects can be bundled into one EFFECT_Aggregate.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Mod_Various : Mod
{
    /// <summary>
    /// Passed with the item to RollCheck, which gates every Check.
    /// </summary>
    public int Chance;
    /// <summary>
    /// Each On_ flag lets one matching handler call Check; a cleared flag makes that handler return
    /// at once.
    /// </summary>
    public bool On_CombatStart;
    public bool On_NewTurn;
    public bool On_DeathBlow;
    public bool On_TakeCrit;
    public bool On_TakeDamage;
    public bool On_TakeShieldDamage;
    public bool On_CauseCrit;
    public bool On_CauseDamage;
    public bool On_Miss;
    public bool On_Dodge;
    public bool On_CombatEnd;
    /// <summary>
    /// When set, Check applies one random configured effect instead of all of them.
    /// </summary>
    public bool ChooseRandomBuff;
    public float expMod;
    public string effect_display_name_xp;
    /// <summary>
    /// The accuracy boost is an int added to stacked copies, and a duration of 0 or less makes the
    /// effect last the whole combat, as with the other durations below.
    /// </summary>
    public int accuracyBoost;
    public int accuracyDuration;
    public string effect_display_name_accuracy;
    /// <summary>
    /// A fraction of the attacker's maximum HP, spread over healDuration turns when that is
    /// positive; see DoHealing.
    /// </summary>
    public float healAmount;
    public float healDuration;
    public GameObject healParticle;
    public string effect_display_name_heal;
    public float dmgBoost;
    public int dmgBoostDuration;
    public GameObject dmgBoostParticle;
    public string effect_display_name_dmgBoost;
    /// <summary>
    /// Any non-zero value, positive or negative, triggers DoDmgTaken.
    /// </summary>
    public float dmgTaken;
    public int dmgTakenDuration;
    public GameObject dmgTakenParticle;
    public string effect_display_name_dmgTaken;
    public float dodgeMod;
    public int dodgeDuration;
    public GameObject dodgeParticle;
    public string effect_display_name_dodge;
    /// <summary>
    /// An integer change to action costs; any non-zero value triggers DoTuMod.
    /// </summary>
    public int tuMod;
    public int tuModDuration;
    public GameObject tuModParticle;
    public string effect_display_name_tuMod;
    /// <summary>
    /// Check applies the crit effect when either critMod or critDmgMod is positive.
    /// </summary>
    public float critMod;
    public float critDmgMod;
    public int critModDuration;
    public GameObject critModParticle;
    public string effect_display_name_critMod;
    /// <summary>
    /// Any non-zero value triggers DoThreat; the sign picks the increased or decreased wording.
    /// </summary>
    public float threatMod;
    public int threatDuration;
    public GameObject threatParticle;
    public string effect_display_name_threat;
    /// <summary>
    /// Context from the last successful Check, written before any Do method runs.
    /// </summary>
    private float damage;
    private bool isCritical;
    private Character victim;
    private Character attacker;
    /// <summary>
    /// Effects created by one Check, reset at its start and handed to the aggregate.
    /// </summary>
    private List<Effect> triggeredEffects;
    /// <summary>
    /// Aggregate settings; an aggDuration of 0 or less makes the aggregate persistent.
    /// </summary>
    public bool useAggregateEffect;
    public int aggDuration;
    public bool agg_isBuff;
    public bool agg_isDebuff;
    public string effect_display_name_aggregate;
    public string effect_display_description_aggregate;

    /// <summary>
    /// DoExpMod tests its name field against string.Empty, so the names start empty rather than
    /// null.
    /// </summary>
    public Mod_Various()
    {
        this.effect_display_name_xp = string.Empty;
        this.effect_display_name_accuracy = string.Empty;
        this.effect_display_name_heal = string.Empty;
        this.effect_display_name_dmgBoost = string.Empty;
        this.effect_display_name_dmgTaken = string.Empty;
        this.effect_display_name_dodge = string.Empty;
        this.effect_display_name_tuMod = string.Empty;
        this.effect_display_name_critMod = string.Empty;
        this.effect_display_name_threat = string.Empty;
        this.triggeredEffects = new List<Effect>();
        this.effect_display_name_aggregate = string.Empty;
        this.effect_display_description_aggregate = string.Empty;
    }

    /// <summary>
    /// A miss carries no damage, and the null attacker makes Check fall back to the item's owner.
    /// </summary>
    public override void Event_OnMiss(InventoryItem ite, Character target)
    {
        if (!this.On_Miss)
            return;
        this.Check(ite, (Character)RuntimeServices.Coerce(target, typeof(Character)), null, 0.0f, false);
    }

    public override void Event_OnCrit(InventoryItem ite, Character target, float damage)
    {
        if (!this.On_CauseCrit)
            return;
        this.Check(ite, target, null, damage, true);
    }

    public override void Event_OnDodge(InventoryItem ite, Character target)
    {
        if (!this.On_Dodge)
            return;
        this.Check(ite, target, null, 0.0f, false);
    }

    /// <summary>
    /// The second character and element type are dropped, and null is passed as attacker, so the
    /// effects go to the item's owner.
    /// </summary>
    public override void Event_OnTakeDamage(InventoryItem ite, Character target, Character v, float damage, bool isCrit, ElementType type)
    {
        if (!this.On_TakeDamage)
            return;
        this.Check(ite, target, null, damage, isCrit);
    }

    public override void Event_OnTakeShieldDamage(InventoryItem ite, Character target, Character v, float damage, bool isCrit)
    {
        if (!this.On_TakeShieldDamage)
            return;
        this.Check(ite, target, null, damage, isCrit);
    }

    public override void Event_OnCombatStart(InventoryItem ite, Character target)
    {
        // Mod_Exp on this object's item is cleared at every combat start, before the flag check,
        // so a bonus set by DoExpMod in one combat is reset at the next.
        InventoryItem component = this.gameObject.GetComponent<InventoryItem>();
        if (component)
            component.Mod_Exp = 0;
        if (!this.On_CombatStart)
            return;
        // With no item or characters, Check uses this object's own InventoryItem and its owner.
        this.Check(null, null, null, 0.0f, false);
    }

    public override void Event_NewTurn()
    {
        if (!this.On_NewTurn)
            return;
        this.Check(null, null, null, 0.0f, false);
    }

    public override void Event_DeathBlow(InventoryItem ite, Character vic, Character att)
    {
        // This is the one handler that passes an attacker, so effects go to att; if att is null,
        // Check still falls back to the owner.
        if (!this.On_DeathBlow)
            return;
        this.Check(ite, vic, att, 0.0f, false);
    }

    public virtual void Check(InventoryItem ite, Character vic, Character att, float dmg, bool isCrit)
    {
        // A handler without an item falls back to the InventoryItem on this mod's own game object;
        // if there is none, or RollCheck fails, nothing is changed.
        if (ite == null)
            ite = this.gameObject.GetComponent<InventoryItem>();
        if (!(ite != null) || !this.RollCheck(ite, Chance))
            return;
        this._item = ite;
        this.victim = vic;
        // A null att becomes the item's owner, which then receives every effect component.
        if (att == null)
            att = this._item.GetOwner();
        this.attacker = att;
        this.damage = dmg;
        this.isCritical = isCrit;
        // A fresh list per trigger keeps the aggregate limited to effects made by this call.
        this.triggeredEffects = new List<Effect>();
        if (!this.ChooseRandomBuff)
        {
            // Every configured effect applies in this fixed order, and the tests differ: dmgTaken,
            // tuMod, expMod and threatMod fire on any non-zero value, while the rest need a
            // positive one.
            if (healAmount > 0.0)
                this.DoHealing();
            if (this.accuracyBoost > 0)
                this.DoAccBoost();
            if (dmgBoost > 0.0)
                this.DoDmgBoost();
            if (dmgTaken != 0.0)
                this.DoDmgTaken();
            if (dodgeMod > 0.0)
                this.DoDodge();
            if (this.tuMod != 0)
                this.DoTuMod();
            if (expMod != 0.0)
                this.DoExpMod(ite);
            if (critMod > 0.0 || critDmgMod > 0.0)
                this.DoCritMod();
            if (threatMod != 0.0)
                this.DoThreat();
        }
        else
        {
            // The candidates use the same tests, except EXP, which needs a positive expMod here.
            List<string> stringList = new List<string>();
            if (this.accuracyBoost > 0)
                stringList.Add("ACC");
            if (healAmount > 0.0)
                stringList.Add("HEAL");
            if (dmgBoost > 0.0)
                stringList.Add("DMG");
            if (dmgTaken != 0.0)
                stringList.Add("DMGRES");
            if (dodgeMod > 0.0)
                stringList.Add("DODGE");
            if (this.tuMod != 0)
                stringList.Add("TUMOD");
            if (critMod > 0.0 || critDmgMod > 0.0)
                stringList.Add("CRIT");
            if (expMod > 0.0)
                stringList.Add("EXP");
            if (threatMod != 0.0)
                stringList.Add("THREAT");
            if (stringList.Count > 0)
            {
                // Integer Random.Range excludes its maximum, so with three candidates each index
                // 0, 1 or 2 has a one-in-three chance; an empty list applies nothing.
                string str = stringList[UnityEngine.Random.Range(0, stringList.Count)];
                if (str == "ACC")
                    this.DoAccBoost();
                else if (str == "HEAL")
                    this.DoHealing();
                else if (str == "DMG")
                    this.DoDmgBoost();
                else if (str == "DMGRES")
                    this.DoDmgTaken();
                else if (str == "DODGE")
                    this.DoDodge();
                else if (str == "TUMOD")
                    this.DoTuMod();
                else if (str == "CRIT")
                    this.DoCritMod();
                else if (str == "EXP")
                    this.DoExpMod(ite);
                else if (str == "THREAT")
                    this.DoThreat();
            }
        }
        // No aggregate is made unless it is enabled and something was added. DoExpMod and instant
        // heals never add to triggeredEffects, so those alone create none.
        if (!this.useAggregateEffect || this.triggeredEffects.Count <= 0)
            return;
        // The aggregate is added to the same attacker that received the effects and takes the
        // configured name, description and buff or debuff flags.
        EFFECT_Aggregate efectAggregate = this.attacker.gameObject.AddComponent<EFFECT_Aggregate>();
        efectAggregate.display_name = this.effect_display_name_aggregate;
        efectAggregate.display_description = this.effect_display_description_aggregate;
        efectAggregate.showAsBuff = this.agg_isBuff;
        efectAggregate.showAsDebuff = this.agg_isDebuff;
        if (this.aggDuration <= 0)
            efectAggregate.isPersistent = true;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(triggeredEffects);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            // Null entries are skipped; every other triggered effect is handed to the aggregate
            // before Init.
            Effect effect = (Effect)RuntimeServices.Coerce(current, typeof(Effect));
            if (effect != null)
            {
                efectAggregate.AddEffect(effect);
                UnityRuntimeServices.Update(enumerator, effect);
            }
        }
        // Init runs last, after all effects were added, with the attacker passed for both
        // character arguments and aggDuration as the length.
        efectAggregate.Init(this.attacker, this.attacker, this.aggDuration);
    }

    /// <summary>
    /// Adds a persistent Effect describing the bonus and writes expMod to the item's Mod_Exp, so
    /// 0.25 reads "increased 25%.". Unlike the other Do methods, it neither merges earlier copies
    /// nor joins triggeredEffects, and Mod_Exp is overwritten, not summed.
    /// </summary>
    private void DoExpMod(InventoryItem i)
    {
        Effect effect = this.attacker.gameObject.AddComponent<Effect>();
        // An empty name field falls back to "Wisdom".
        if (this.effect_display_name_xp != string.Empty)
            effect.display_name = this.effect_display_name_xp;
        else
            effect.display_name = "Wisdom";
        effect.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Experience gained from combat increased ", Mathf.Round(this.expMod * 100f)), "%.");
        effect.isPersistent = true;
        effect.showAsBuff = true;
        i.Mod_Exp = this.expMod;
    }

    /// <summary>
    /// Every EFFECT_ThreatBoost on the attacker whose internal_name matches this mod's game object
    /// name is summed and removed, then one new boost carries the total. For example, two earlier
    /// 0.1 boosts plus a threatMod of 0.1 give 0.3, shown as "Threat increased by 30%".
    /// </summary>
    private void DoThreat()
    {
        // GetComponents returns an array, so removing effects inside the loop does not change what
        // is walked.
        EFFECT_ThreatBoost[] existing = this.attacker.gameObject.GetComponents<EFFECT_ThreatBoost>();
        float stacked = 0.0f;
        foreach (EFFECT_ThreatBoost effectThreatBoost in existing)
        {
            if (effectThreatBoost.internal_name == this.gameObject.name)
            {
                stacked += effectThreatBoost.threatMod;
                effectThreatBoost.RemoveEffect();
            }
        }
        float threatMod = stacked + this.threatMod;
        EFFECT_ThreatBoost component = this.attacker.gameObject.AddComponent<EFFECT_ThreatBoost>();
        // Tagging the new component with the game object name lets the next trigger find and fold
        // it in; mods on objects with the same name share one stack.
        component.internal_name = this.gameObject.name;
        if (this.threatDuration <= 0)
        {
            component.isPersistent = true;
            if ((double)threatMod > 0.0)
                component.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Threat increased by ", Mathf.Round(Mathf.Abs(threatMod) * 100f)), "% for the duration of combat. ");
            else
                component.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Threat decreased by ", Mathf.Round(Mathf.Abs(threatMod) * 100f)), "% for the duration of combat. ");
        }
        component.display_name = this.effect_display_name_threat;
        component.threatMod = threatMod;
        component.Init(this.attacker, this.attacker, threatMod, this.threatDuration);
        // The particle is optional and spawns at the attacker's battle icon.
        if (threatParticle != null)
            this.StartCoroutine(component.SpawnParticle(this.threatParticle, this.attacker.GetBattleIcon()));
        this.triggeredEffects.Add(component);
    }

    /// <summary>
    /// Follows the same stack-and-replace steps as DoThreat, for dodge.
    /// </summary>
    private void DoDodge()
    {
        EFFECT_ModDodge[] existing = this.attacker.gameObject.GetComponents<EFFECT_ModDodge>();
        float stacked = 0.0f;
        foreach (EFFECT_ModDodge efectModDodge in existing)
        {
            if (efectModDodge.internal_name == this.gameObject.name)
            {
                stacked += efectModDodge.amount;
                efectModDodge.RemoveEffect();
            }
        }
        float amount = stacked + this.dodgeMod;
        EFFECT_ModDodge component = this.attacker.gameObject.AddComponent<EFFECT_ModDodge>();
        component.internal_name = this.gameObject.name;
        if (this.dodgeDuration <= 0)
        {
            component.isPersistent = true;
            // The dodge total is printed as is, not times 100, so two stacks of 5 read "increased
            // by 10%".
            component.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Dodge chance increased by ", amount), "% for the duration of combat. ");
        }
        component.display_name = this.effect_display_name_dodge;
        component.Init(this.attacker, this.attacker, amount, this.dodgeDuration);
        if (dodgeParticle != null)
            this.StartCoroutine(component.SpawnParticle(this.dodgeParticle, this.attacker.GetBattleIcon()));
        this.triggeredEffects.Add(component);
    }

    /// <summary>
    /// Uses the same stacking as DoThreat but in ints; accuracy spawns no particle.
    /// </summary>
    private void DoAccBoost()
    {
        EFFECT_ModHitChance[] existing = this.attacker.gameObject.GetComponents<EFFECT_ModHitChance>();
        int amount = 0;
        foreach (EFFECT_ModHitChance modHitChance in existing)
        {
            if (modHitChance.internal_name == this.gameObject.name)
            {
                // Each stacked amount is added, and the sum is cast back to int.
                amount = (int)(amount + modHitChance.amount);
                modHitChance.RemoveEffect();
            }
        }
        int total = amount + this.accuracyBoost;
        EFFECT_ModHitChance component = this.attacker.gameObject.AddComponent<EFFECT_ModHitChance>();
        component.internal_name = this.gameObject.name;
        if (this.accuracyDuration <= 0)
        {
            component.isPersistent = true;
            // This text shows the single boost, not the stacked total.
            component.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Hit chance increased ", Mathf.Abs(this.accuracyBoost)), "% for the duration of combat. ");
        }
        component.display_name = this.effect_display_name_accuracy;
        // Init receives the stacked total.
        component.Init(this.attacker, this.attacker, total, this.accuracyDuration);
        this.triggeredEffects.Add(component);
    }

    /// <summary>
    /// Stacks damage-taken effects like DoThreat; the total may be of either sign.
    /// </summary>
    private void DoDmgTaken()
    {
        EFFECT_ModDamageTaken[] existing = this.attacker.gameObject.GetComponents<EFFECT_ModDamageTaken>();
        float stacked = 0.0f;
        foreach (EFFECT_ModDamageTaken modDamageTaken in existing)
        {
            if (modDamageTaken.internal_name == this.gameObject.name)
            {
                stacked += modDamageTaken.amount;
                modDamageTaken.RemoveEffect();
            }
        }
        float amount = stacked + this.dmgTaken;
        EFFECT_ModDamageTaken component = this.attacker.gameObject.AddComponent<EFFECT_ModDamageTaken>();
        component.internal_name = this.gameObject.name;
        if (this.dmgTakenDuration <= 0)
        {
            component.isPersistent = true;
            // The magnitude is printed, so totals of 0.15 and -0.15 both read "decreased by 15%".
            component.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Damage taken decreased by ", Mathf.Round(Mathf.Abs(amount) * 100f)), "% for the duration of combat. ");
        }
        component.display_name = this.effect_display_name_dmgTaken;
        component.Init(this.attacker, this.attacker, amount, this.dmgTakenDuration);
        if (dmgTakenParticle != null)
            this.StartCoroutine(component.SpawnParticle(this.dmgTakenParticle, this.attacker.GetBattleIcon()));
        this.triggeredEffects.Add(component);
    }

    /// <summary>
    /// Stacks damage-caused boosts like DoThreat.
    /// </summary>
    private void DoDmgBoost()
    {
        EFFECT_ModDamageCaused[] existing = this.attacker.gameObject.GetComponents<EFFECT_ModDamageCaused>();
        float stacked = 0.0f;
        foreach (EFFECT_ModDamageCaused modDamageCaused in existing)
        {
            if (modDamageCaused.internal_name == this.gameObject.name)
            {
                stacked += modDamageCaused.amount;
                modDamageCaused.RemoveEffect();
            }
        }
        float amount = stacked + this.dmgBoost;
        EFFECT_ModDamageCaused component = this.attacker.gameObject.AddComponent<EFFECT_ModDamageCaused>();
        component.internal_name = this.gameObject.name;
        if (this.dmgBoostDuration <= 0)
        {
            component.isPersistent = true;
            // The total is printed without Abs, so 0.1 stacked with a new 0.1 reads "increased by
            // 20%".
            component.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Damage caused increased by ", Mathf.Round(amount * 100f)), "% for the duration of combat. ");
        }
        component.display_name = this.effect_display_name_dmgBoost;
        component.Init(this.attacker, this.attacker, amount, this.dmgBoostDuration);
        if (dmgBoostParticle != null)
            this.StartCoroutine(component.SpawnParticle(this.dmgBoostParticle, this.attacker.GetBattleIcon()));
        this.triggeredEffects.Add(component);
    }

    /// <summary>
    /// Stacks crit chance and crit damage separately from earlier copies, then passes both totals
    /// to one new EFFECT_ModCrit.
    /// </summary>
    private void DoCritMod()
    {
        EFFECT_ModCrit[] existing = this.attacker.gameObject.GetComponents<EFFECT_ModCrit>();
        float stackedCrit = 0.0f;
        float stackedCritDmg = 0.0f;
        foreach (EFFECT_ModCrit efectModCrit in existing)
        {
            if (efectModCrit.internal_name == this.gameObject.name)
            {
                stackedCrit += efectModCrit.amount;
                stackedCritDmg += efectModCrit.critDmgBoost;
                efectModCrit.RemoveEffect();
            }
        }
        float amount = stackedCrit + this.critMod;
        float critDmgBoost = stackedCritDmg + this.critDmgMod;
        EFFECT_ModCrit component = this.attacker.gameObject.AddComponent<EFFECT_ModCrit>();
        component.internal_name = this.gameObject.name;
        if (this.critModDuration <= 0)
        {
            component.isPersistent = true;
            // Only the crit chance total appears in the description; crit damage is not shown.
            component.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Chance to critically hit increased by ", Mathf.Round(Mathf.Abs(amount) * 100f)), "% for the duration of combat. ");
        }
        component.display_name = this.effect_display_name_critMod;
        component.Init(this.attacker, this.attacker, amount, critDmgBoost, this.critModDuration);
        if (critModParticle != null)
            this.StartCoroutine(component.SpawnParticle(this.critModParticle, this.attacker.GetBattleIcon()));
        this.triggeredEffects.Add(component);
    }

    /// <summary>
    /// Stacks integer action-cost changes like DoThreat; tuMod may be negative.
    /// </summary>
    private void DoTuMod()
    {
        EFFECT_ModTuCosts[] existing = this.attacker.gameObject.GetComponents<EFFECT_ModTuCosts>();
        int stacked = 0;
        foreach (EFFECT_ModTuCosts modTuCosts in existing)
        {
            if (modTuCosts.internal_name == this.gameObject.name)
            {
                stacked = (int)(stacked + modTuCosts.amount);
                modTuCosts.RemoveEffect();
            }
        }
        int total = stacked + this.tuMod;
        EFFECT_ModTuCosts component = this.attacker.gameObject.AddComponent<EFFECT_ModTuCosts>();
        component.internal_name = this.gameObject.name;
        if (this.tuModDuration <= 0)
        {
            component.isPersistent = true;
            // Shows the magnitude of the total with no percent sign, so -2 reads "decreased by 2".
            component.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Time Unit cost of actions decreased by ", Mathf.Abs(total)), " for the duration of combat. ");
        }
        component.display_name = this.effect_display_name_tuMod;
        component.Init(this.attacker, this.attacker, total, this.tuModDuration);
        if (tuModParticle != null)
            this.StartCoroutine(component.SpawnParticle(this.tuModParticle, this.attacker.GetBattleIcon()));
        this.triggeredEffects.Add(component);
    }

    /// <summary>
    /// Heals the attacker by a share of hP_max, either at once or as an EFFECT_Heal over
    /// healDuration turns.
    /// </summary>
    private void DoHealing()
    {
        int heal = 0;
        // Over time the share is split per turn: hP_max 200, healAmount 0.3 and healDuration 3
        // give Round(60 / 3) = 20; with healDuration 0 or less, the whole 60 applies at once.
        heal = healDuration <= 0.0 ? (int)Mathf.Round(attacker.hP_max * this.healAmount) : (int)Mathf.Round(attacker.hP_max * this.healAmount / this.healDuration);
        // Heals of 1 point or less are dropped entirely.
        if (heal <= 1)
            return;
        EFFECT_Heal[] existing = this.attacker.gameObject.GetComponents<EFFECT_Heal>();
        EFFECT_Heal merged = null;
        foreach (EFFECT_Heal existingHeal in existing)
        {
            // An existing heal from this mod with the same duration absorbs the new amount and is
            // restarted through Start instead of adding a component; that path spawns no particle
            // and adds nothing to triggeredEffects.
            if (existingHeal != null && existingHeal.internal_name == this.gameObject.name && existingHeal.duration == this.healDuration)
            {
                existingHeal.heal += heal;
                merged = existingHeal;
                merged.Start();
                break;
            }
        }
        if (merged != null)
            return;
        EFFECT_Heal component = this.attacker.gameObject.AddComponent<EFFECT_Heal>();
        component.target = this.attacker;
        bool sameName = component.internal_name == this.gameObject.name;
        component.heal = heal;
        component.isBuff = true;
        component.display_name = this.effect_display_name_heal;
        // Without a configured particle, a default prefab is loaded from Resources by path.
        if (healParticle != null)
            this.StartCoroutine(component.SpawnParticle(this.healParticle, this.attacker.GetBattleIcon()));
        else
            this.StartCoroutine(component.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/Bolty/BoltyHeal_BattleIcon_Particle"), this.attacker.GetBattleIcon()));
        // An instant heal restores health directly and starts the component's IsTemporary
        // coroutine; it is not added to triggeredEffects.
        if (healDuration <= 0.0)
        {
            this.attacker.RestoreHealth(heal);
            this.StartCoroutine(component.IsTemporary());
        }
        else
        {
            // The float duration is truncated, so 2.5 turns becomes 2.
            component.duration = (int)this.healDuration;
            this.triggeredEffects.Add(component);
        }
    }
}
