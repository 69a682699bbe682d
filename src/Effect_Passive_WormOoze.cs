/*
 * A hidden passive whose effects fire once, when the target reported to TargetDied dies, and are
 * keyed off that target's last attacker. Depending on its flags, it slows a non-mob killer with a
 * stacking time-unit penalty and enrages every worm-type mob. It can also give a random mob a heal
 * scaled from the dead target's maximum health and mark a random player with a worm-attracting
 * debuff. The slow and enrage steps fold the values of same-named effects already on a unit into
 * one replacement effect.
 */
using System;
using UnityEngine;

[Serializable]
public class Effect_Passive_WormOoze : Effect
{
    public bool slows;
    public GameObject slowParticle;
    public int slowAmount;
    public int slowSyndromeStack;
    public bool enrages;
    public GameObject enrageParticle;
    public float enrageAmount;
    public bool heal;
    public float healAmount;
    /// <summary>
    /// Set from the dead target in TargetDied and clamped at zero; a zero value skips the heal
    /// step.
    /// </summary>
    private int maxHealth;
    public bool summons;
    public MA_Summon summonRef;
    public int summonDuration;
    private int summonChance;
    private int summonBoost;
    private CombatManager cm;
    private SyndromeManager sm;
    /// <summary>
    /// Latches after the first TargetDied, so later deaths reported to this effect do nothing.
    /// </summary>
    private bool executed;

    /// <summary>
    /// Defaults give a slow of 50 time units per hit, the syndrome at the third stack, +10% damage
    /// per enrage and a heal of 10% of max health. They also set an attract debuff with duration 5,
    /// chance 20 and boost 5.
    /// </summary>
    public Effect_Passive_WormOoze()
    {
        slows = true;
        slowAmount = 50;
        slowSyndromeStack = 3;
        enrageAmount = 0.1f;
        healAmount = 0.1f;
        summonDuration = 5;
        summonChance = 20;
        summonBoost = 5;
    }

    public override void Start()
    {
        // Managers are cached here, but each step below fetches them again if they are still
        // missing.
        cm = CombatManager.GetInstance();
        sm = SyndromeManager.GetInstance();
        isHidden = true;
        base.Start();
    }

    public override void TargetDied(Character tar)
    {
        if (!this.enabled)
            return;
        if (executed)
            return;
        executed = true;
        Character character = null;
        // Without a dead target or a recorded last attacker, the effect removes itself and returns
        // before base.TargetDied.
        if (tar)
        {
            if (tar.lastAttacker)
            {
                this.maxHealth = (int)tar.GetMaxHealth();
                if (this.maxHealth < 0)
                    this.maxHealth = 0;
                character = tar.lastAttacker;
            }
            else
            {
                this.RemoveEffect();
                return;
            }
        }
        else
        {
            this.RemoveEffect();
            return;
        }
        // Only a non-mob killer is slowed; a mob killer leaves character null, which skips the
        // slow step but not enrage, heal or summon.
        if (character && character.GetIsMob())
            character = null;
        if (this.slows && character)
        {
            if (!cm)
                this.cm = CombatManager.GetInstance();
            if (cm)
                this.cm.CreateMessage(character.GetName() + " is showered with slime!", 2f);
            EFFECT_ModTuCosts[] existing =
                character.gameObject.GetComponents<EFFECT_ModTuCosts>();
            // Each existing WORM_OOZE_SLOW adds its amount to slowAmount and is removed, and x
            // takes the stack count of the last one found. For example, one prior slow with amount
            // 50 and stack 1 yields a new slow of 100 at stack 2.
            int slowTotal = this.slowAmount;
            int x = 0;
            for (int i = 0; i < existing.Length; i++)
            {
                EFFECT_ModTuCosts ef = existing[i];
                if (ef && ef.internal_name == "WORM_OOZE_SLOW")
                {
                    slowTotal = (int)(slowTotal + ef.amount);
                    x = ef.GetStackCount();
                    ef.RemoveEffect();
                }
            }
            x++;
            // With slowSyndromeStack 3, the syndrome is applied on the hit that brings the stack
            // to 3 and on each later hit while the stack lasts.
            if (x >= this.slowSyndromeStack)
            {
                if (!sm)
                    this.sm = SyndromeManager.GetInstance();
                if (sm)
                    this.sm.ApplySyndrome("WORM_OOZE", character);
            }
            EFFECT_ModTuCosts tu =
                character.gameObject.AddComponent<EFFECT_ModTuCosts>();
            tu.internal_name = "WORM_OOZE_SLOW";
            tu.display_name = "Slimed";
            tu.display_description =
                "Covered in sticky slime. Cost of actions increased by "
                + Mathf.Abs(slowTotal) + " Time Units.\nAlso, you smell terrible.";
            tu.Init(character, null, (float)slowTotal, 8);
            tu.isPersistent = true;
            tu.SetStackCount(x);
            if (slowParticle)
                this.StartCoroutine(tu.SpawnParticle(this.slowParticle,
                    character.GetBattleIcon()));
        }
        if (this.enrages)
        {
            if (!cm)
                this.cm = CombatManager.GetInstance();
            if (cm)
            {
                bool anyEnraged = false;
                Character[] mobArray = this.cm.GetMobArray();
                for (int i = 0; i < mobArray.Length; i++)
                {
                    Character mob = mobArray[i];
                    if (!mob)
                        continue;
                    // Only mobs named WORM, WORM_HATCHLING or WORM_GIGA are enraged, and the
                    // message below shows only if at least one matched.
                    if (mob.InternalName != "WORM" && mob.InternalName != "WORM_HATCHLING" &&
                        mob.InternalName != "WORM_GIGA")
                        continue;
                    EFFECT_ModDamageCaused[] existing =
                        mob.gameObject.GetComponents<EFFECT_ModDamageCaused>();
                    // Each matching mob's existing enrage amounts are summed onto enrageAmount;
                    // for example, one prior 0.1 gives 0.2, shown as 20% after rounding the ×100
                    // value.
                    float enrageTotal = this.enrageAmount;
                    for (int x = 0; x < existing.Length; x++)
                    {
                        EFFECT_ModDamageCaused ef = existing[x];
                        if (ef && ef.internal_name == "WORM_OOZE_ENRAGE")
                        {
                            enrageTotal += ef.amount;
                            ef.RemoveEffect();
                        }
                    }
                    anyEnraged = true;
                    EFFECT_ModDamageCaused en =
                        mob.gameObject.AddComponent<EFFECT_ModDamageCaused>();
                    en.internal_name = "WORM_OOZE_ENRAGE";
                    en.isBuff = true;
                    en.display_name = "Enraged";
                    en.display_description =
                        "Enraged by the death of a hatchling. Damage caused increased by "
                        + Mathf.Round(enrageTotal * 100f) + "%.";
                    en.Init(mob, null, enrageTotal, 8);
                    en.isPersistent = true;
                    if (enrageParticle)
                        en.SpawnParticle(this.enrageParticle, mob);
                }
                if (anyEnraged)
                    this.cm.CreateMessage(
                        "The dead hatchling enrages the worms!", 2f);
            }
        }
        if (this.heal && this.maxHealth > 0)
        {
            if (!cm)
                this.cm = CombatManager.GetInstance();
            if (cm)
            {
                Character randomMob = this.cm.GetRandomMob(tar);
                if (randomMob)
                {
                    this.cm.CreateMessage(
                        randomMob.GetName() + " is splashed with ooze...", 2f);
                    // The heal is healAmount times the dead target's max health plus any existing
                    // WORM_OOZE_HEAL heal, with a floor of 1; for example, max health 5 gives 0.5,
                    // raised to 1.
                    float healTotal = this.healAmount * maxHealth;
                    EFFECT_Heal[] existing =
                        randomMob.gameObject.GetComponents<EFFECT_Heal>();
                    for (int i = 0; i < existing.Length; i++)
                    {
                        EFFECT_Heal ef = existing[i];
                        if (ef && ef.internal_name == "WORM_OOZE_HEAL")
                        {
                            healTotal += ef.heal;
                            ef.RemoveEffect();
                        }
                    }
                    EFFECT_Heal heal =
                        randomMob.gameObject.AddComponent<EFFECT_Heal>();
                    heal.isBuff = true;
                    heal.target = randomMob;
                    heal.duration = 5;
                    heal.heal = healTotal;
                    if (heal.heal < 1f)
                        heal.heal = 1f;
                    heal.display_name = "Regenerative Ooze";
                }
            }
        }
        if (this.summons)
        {
            if (!cm)
                this.cm = CombatManager.GetInstance();
            if (cm)
            {
                // character is reused for a random player, so the debuff can land on someone other
                // than the killer.
                character = this.cm.GetRandomPlayer(null);
                if (character)
                {
                    this.cm.CreateMessage(
                        character.GetName() + " is showered with stinking ooze!", 2f);
                    EFFECT_AttractMob effectAttractMob =
                        character.gameObject.AddComponent<EFFECT_AttractMob>();
                    effectAttractMob.isDebuff = true;
                    effectAttractMob.display_name = "Worm Pheromones";
                    effectAttractMob.display_description =
                        "You smell irresistable to worms in the area...";
                    effectAttractMob.duration = this.summonDuration;
                    effectAttractMob.summonChance = this.summonChance;
                    effectAttractMob.summonBoost = this.summonBoost;
                    effectAttractMob.reference = this.summonRef;
                }
            }
        }
        // Reached only when neither early return above fired.
        base.TargetDied(tar);
    }
}
