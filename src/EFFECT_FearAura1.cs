/*
 * A simpler mob fear aura that pulses on every EffectUpdate without alternating turns or checking
 * for existing Fear. It sends the message, particle and screen shake and returns auraDelay whether
 * or not any fear was applied. Start, removal on a missing or dead caster, and the late update
 * countdown work the same way as in EFFECT_FearAura.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_FearAura1 : Effect
{
    private CombatManager cBtl;
    public bool canResist;
    public bool noStackingResist;
    public string combatMessageName;

    public bool isAura;
    public GameObject auraParticle;
    public float auraDelay;
    public int auraDuration;
    public Ability reference;

    public MobAbility_Combat referenceMob;
    public GameObject mobParticle;

    public EFFECT_FearAura1()
        : base()
    {
        canResist = true;
        combatMessageName = "fear";
        isAura = true;
        // Defaults: aura mode, 3 returned after each pulse, one-turn fear.
        auraDelay = 3;
        auraDuration = 1;
    }

    public override void Start()
    {
        isBuff = true;
        // In aura mode the effect is shown as a buff but isBuff is false.
        if (isAura)
        {
            isBuff = false;
            showAsBuff = true;
        }
        if (display_name == string.Empty) display_name = "Aura of " + TextFormatter.CapitalizeFirst(combatMessageName);
        if (display_description == string.Empty)
        {
            display_description = "Exuding an aura of unnatural " + combatMessageName + " each turn.";
        }
        origDescription = display_description;

        if (spawnedParticle == null)
        {
            if (caster == null) caster = gameObject.GetComponent<Character>();
            if (caster && caster.GetIsMob())
            {
                if (referenceMob == null) referenceMob = caster.gameObject.GetComponent<MobAbility_Combat>();
                if (referenceMob == null)
                {
                    // A mob without MobAbility_Combat cannot apply Fear, so the effect removes
                    // itself.
                    Destroy(this);
                }
                if (mobParticle) SpawnParticle(mobParticle, caster);
            }
        }
        base.Start();
    }

    public override float EffectUpdate()
    {
        if (!caster)
        {
            // The aura ends once its caster is missing or dead, before any pulse.
            RemoveEffect();
            return 0;
        }
        if (!caster.GetIsAlive())
        {
            RemoveEffect();
            return 0;
        }
        if (caster.GetIsMob())
        {
            if (referenceMob == null) referenceMob = caster.gameObject.GetComponent<MobAbility_Combat>();
            if (referenceMob == null)
            {
                RemoveEffect();
                return 0;
            }
            if (!cBtl) cBtl = CombatManager.GetInstance();
            if (referenceMob && cBtl)
            {
                // The message, particle and shake come before any ApplyFear call, so they appear
                // even when no one is feared.
                cBtl.CreateMessage(caster.GetName() + " expels a wave of " + combatMessageName + "!", 1);
                Character[] chars = cBtl.GetPlayerAndNpcArray();
                if (auraParticle) cBtl.AddToBattleBox(GameObject.Instantiate(auraParticle, caster.myHitFx.transform.position, Quaternion.identity));
                referenceMob.DoScreenShake(0.02f, 2);
                for (int i = 0; i < chars.Length; i++)
                {
                    if (chars[i])
                    {
                        // ApplyFear may return null; only fears that were created get the aura's
                        // settings and Init.
                        EFFECT_Fear f = referenceMob.ApplyFear(chars[i], caster);
                        if (f != null)
                        {
                            f.canResist = canResist;
                            f.noStackingResist = noStackingResist;
                            f.combatMessageName = combatMessageName;
                            // Each fear is started with the aura's amount and auraDuration.
                            f.Init(chars[i], caster, amount, auraDuration);
                        }
                    }
                }
                // auraDelay is returned after every pulse, even if no one was feared.
                return auraDelay;
            }
        }
        return 0;
    }

    /// <summary>
    /// The duration argument is ignored and the aura becomes persistent, so SM_EffectLateUpdate
    /// never counts it down.
    /// </summary>
    public override void Init(Character t, Character c, int a, int d)
    {
        target = t;
        caster = c;
        amount = a;
        isPersistent = true;
    }
    /// <summary>
    /// Sets a timed aura tied to a player Ability; isPersistent keeps whatever value it had.
    /// </summary>
    public override void Init(Character t, Character c, int a, int d, Ability refer)
    {
        target = t;
        caster = c;
        amount = a;
        duration = d;
        reference = refer;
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
}
