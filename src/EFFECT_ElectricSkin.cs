/*
 * Runs one of three modes. As a mob aura it shocks every player and NPC on each EffectUpdate. As a
 * mob healing aura it counts Shock stacks on those characters and heals all mobs by that count.
 * Otherwise it is a reactive skin, and PreDamageDelay may shock an attacker, capped by
 * procMaxPerTurn. Start picks the name and text for the mode and finds the mob's
 * MobAbility_Combat. EffectUpdate resets the per-turn proc counter and runs the aura modes, and
 * SM_EffectLateUpdate counts duration down for effects that are not persistent.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_ElectricSkin : Effect
{
    private CombatManager cBtl;

    public Ability reference;

    public MobAbility_Combat referenceMob;
    public GameObject mobParticle;
    public bool isMobAura;
    public float auraDelay;
    public GameObject auraParticle;
    public bool isMobHealingAura;
    public GameObject absorbParticle;
    public float mobShockHeal;

    public bool isMobVersion;

    public int procMaxPerTurn;
    /// <summary>
    /// Shocks left this turn; refilled from procMaxPerTurn in Start and in each EffectUpdate that
    /// passes the caster checks.
    /// </summary>
    int procMax;

    public EFFECT_ElectricSkin()
        : base()
    {
        auraDelay = 3;
        mobShockHeal = 0.05f;
    }

    public override void Start()
    {
        if (procMaxPerTurn > 0) procMax = procMaxPerTurn;

        if (caster && caster.GetIsMob())
        {
            isMobVersion = true;
            if (referenceMob == null) referenceMob = caster.gameObject.GetComponent<MobAbility_Combat>();
            // Without MobAbility_Combat a mob caster cannot apply Shock, so the effect removes
            // itself and stops Start at once.
            if (referenceMob == null)
            {
                Destroy(this);
                return;
            }
        }
        if (!showAsBuff) isBuff = true;
        if (display_name == string.Empty) display_name = "Electric Skin";
        if (isMobAura)
        {
            display_name = "Electric Aura";
            display_description = "Shocking all enemies each turn.";
            if (referenceMob) display_description = "Shocking all enemies each turn, reducing Energy resistance " + Mathf.Round(referenceMob.GetShockAmount() * 100) +
                "% for " + referenceMob.GetShockDuration() + " turns.";
            // Both aura modes set showAsBuff and clear isBuff; the reactive skin keeps isBuff true
            // unless showAsBuff was already set.
            showAsBuff = true;
            isBuff = false;
        }
        else if (isMobHealingAura)
        {
            display_name = "Voltaic Absorption";
            display_description = "Each stack of Shock on enemies heals allies for " + Mathf.Round(mobShockHeal * 100) + "% health each turn.";
            showAsBuff = true;
            isBuff = false;
        }
        else if (display_description == string.Empty)
        {
            display_description = "When damaged, " + Mathf.Round(amount) + "% chance to Shock attacker, ";
            if (reference) display_description += "reducing Energy resistance " + Mathf.Round(reference.GetShockAmount() * 100) +
                "% for " + reference.GetShockDuration() + " turns.";
            else if (referenceMob) display_description += "reducing Energy resistance " + Mathf.Round(referenceMob.GetShockAmount() * 100) +
              "% for " + referenceMob.GetShockDuration() + " turns.";
        }
        // Kept as the base text that RefreshDescription can rebuild from later.
        origDescription = display_description;

        if (spawnedParticle == null)
        {
            if (caster == null) caster = gameObject.GetComponent<Character>();
            if (caster && caster.GetIsMob())
            {
                isMobVersion = true;
                if (referenceMob == null) referenceMob = caster.gameObject.GetComponent<MobAbility_Combat>();
                if (referenceMob == null)
                {
                    Destroy(this);
                }
                if (mobParticle) SpawnParticle(mobParticle);
            }
        }
        base.Start();
    }
    public override void Init(Character t, Character c, int a, int d)
    {
        Init(t, c, a, d, null);
    }
    public override void Init(Character t, Character c, int a, int d, Ability refer)
    {
        target = t;
        caster = c;
        // A mob that applies the skin to itself gets a permanent effect that SM_EffectLateUpdate
        // never counts down.
        if (caster && target && caster == target && caster.GetIsMob())
        {
            isMobVersion = true;
            isPersistent = true;
        }
        amount = a;
        duration = d;
        reference = refer;
    }

    public override float EffectUpdate()
    {
        if (!caster) return 0;
        if (!caster.GetIsAlive()) return 0;
        // A stunned caster returns here, before procMax is refilled, so attacks taken while
        // stunned draw on whatever procs were left.
        if (caster.GetIsStunned())
        {
            Debug.Log(caster + " is Stunned and will not trigger!");
            return 0;
        }
        // Refilling at the start of each turn's update is what makes procMaxPerTurn a per-turn
        // cap.
        procMax = procMaxPerTurn;
        if (!cBtl) cBtl = CombatManager.GetInstance();
        if (isMobAura && referenceMob && cBtl)
        {
            cBtl.CreateMessage(caster.GetName() + " expels a wave energy!", 1);
            Character[] chars = cBtl.GetPlayerAndNpcArray();
            if (auraParticle) cBtl.AddToBattleBox(GameObject.Instantiate(auraParticle, caster.myHitFx.transform.position, Quaternion.identity));
            referenceMob.DoScreenShake(0.02f, 2);
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i])
                {
                    referenceMob.ApplyShock(chars[i], caster);
                }
            }
            // auraDelay (3 by default) is returned after a pulse; the healing branch returns 1.
            return auraDelay;
        }
        else if (isMobHealingAura && cBtl)
        {
            Character[] chars = cBtl.GetPlayerAndNpcArray();
            int count = 0;
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i])
                {
                    // Only the first Shock-type EFFECT_ModResistance on each character counts,
                    // because of the break below, and its stack count is added.
                    EFFECT_ModResistance[] res = chars[i].gameObject.GetComponents<EFFECT_ModResistance>();
                    for (int x = 0; x < res.Length; x++)
                    {
                        if (res[x] && res[x].effectType == EffectType.Shock)
                        {
                            count += res[x].GetStackCount();
                            break;
                        }
                    }
                }
            }
            if (count > 0)
            {
                cBtl.CreateMessage(caster.GetName() + " draws power from Shocked enemies!", 1);
                if (absorbParticle) cBtl.AddToBattleBox(GameObject.Instantiate(absorbParticle, caster.myHitFx.transform.position, Quaternion.identity));
                Character[] mobs = cBtl.GetMobArray();
                for (int i = 0; i < mobs.Length; i++)
                {
                    // Heal is max health * mobShockHeal * stacks, truncated: 200 max health, 0.05
                    // and 3 stacks give 200 * 0.15 = 30.
                    if (mobs[i]) mobs[i].RestoreHealth((int)(mobs[i].GetMaxHealth() * (mobShockHeal * count)), caster.GetName() + "'s " + display_name);
                }
                // With no Shock stacks anywhere, nothing is shown and 0 is returned.
                return 1;
            }
            else return 0;
        }
        return 0;
    }

    public override void SM_EffectLateUpdate()
    {
        if (!isPersistent)
        {
            duration--;
            if (duration <= 0)
            {
                RemoveEffect();
            }
            else RefreshDescription();
        }
    }

    public override float PreDamageDelay(Character attacker)
    {
        if (isMobAura) return 0;

        // When procMaxPerTurn is 0 there is no cap. With 2, the first two successful rolls shock,
        // and later attacks this turn skip the roll.
        if (procMaxPerTurn > 0 && procMax <= 0) return 0;
        if (attacker)
        {
            int roll = Random.Range(1, 101);
            // roll is 1 to 100, so amount is a percent chance per incoming attack.
            if (roll <= amount)
            {
                // procMax only goes down while it is positive, so an uncapped skin never has its
                // counter touched.
                if (procMax > 0)
                {
                    procMax--;
                    Debug.Log(this + " can trigger " + procMax + " more times this turn");
                }
                if (reference)
                {
                    reference.ApplyShock(attacker,caster);
                }
                else if (referenceMob)
                {
                    referenceMob.ApplyShock(attacker, caster);
                }
            }
        }
        return 0;
    }
}
