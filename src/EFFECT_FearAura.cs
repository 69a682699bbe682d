/*
 * A mob aura that puts Fear on every player and NPC during EffectUpdate. It skips the pulse if
 * anyone already has Fear, and with alternateTurns on it pulses only every other update. Each
 * EFFECT_Fear that ApplyFear returns gets the aura's resist settings, message name, amount and
 * auraDuration. The effect removes itself when the caster is gone, dead, or a mob without
 * MobAbility_Combat. SM_EffectLateUpdate counts duration down only when the aura is not
 * persistent.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_FearAura : Effect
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

    public bool alternateTurns;
    /// <summary>
    /// Pulses since the last skipped update; only successful pulses raise it.
    /// </summary>
    int turnCount;

    public EFFECT_FearAura() : base()
    {
        canResist = true;
        combatMessageName = "fear";
        // Defaults: aura mode, 3 returned after a pulse, one-turn fear, alternating turns.
        isAura = true;
        auraDelay = 3;
        auraDuration = 1;
        alternateTurns = true;
    }

    public override void Start()
    {
        isBuff = true;
        // In aura mode it is listed as a buff on screen but isBuff is false.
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
                    Destroy(this);
                }
                if (mobParticle) SpawnParticle(mobParticle, caster);
            }
        }
        base.Start();
    }

    public override float EffectUpdate()
    {
        bool turnsSkip = true;
        // turnsSkip is fixed at true, so the skip only applies when alternateTurns is set. Update
        // 1 pulses and sets turnCount to 1, update 2 resets it and returns 0, and update 3 pulses
        // again.
        if (alternateTurns == turnsSkip)
        {
            if (turnCount >= 1)
            {
                turnCount = 0;
                return 0;
            }
        }
        if (!caster)
        {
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
                int count = 0;
                Character[] team = cBtl.GetPlayerAndNpcArray();
                for (int y = 0; y < team.Length; y++)
                {
                    // One character who already has Fear cancels the whole pulse, and turnCount is
                    // not raised.
                    if (team[y] && team[y].HasEffect("Fear")) return 0;
                }
                for(int i = 0; i < team.Length; i++)
                {
                    if (team[i])
                    {
                        // Characters with this effect are passed over and get no Fear.
                        if (team[i].HasEffect("PIRATE_LORD_POSSESSION")) continue;
                        EFFECT_Fear f = referenceMob.ApplyFear(team[i], caster);
                        // ApplyFear can return null, so only fears that were actually created are
                        // set up and counted.
                        if (f != null)
                        {
                            count++;
                            f.canResist = canResist;
                            f.noStackingResist = noStackingResist;
                            f.combatMessageName = combatMessageName;
                            // Init runs after the fields are copied over, and uses auraDuration,
                            // not the aura's own duration.
                            f.Init(team[i], caster, amount, auraDuration);
                        }
                    }
                }
                // With nobody feared there is no message, particle, shake or turnCount increase,
                // so the next update tries again.
                if (count > 0)
                {
                    turnCount++;
                    cBtl.CreateMessage(caster.GetName() + " expels a wave of " + combatMessageName + "!", 1);
                    if (auraParticle) cBtl.AddToBattleBox(GameObject.Instantiate(auraParticle, caster.myHitFx.transform.position, Quaternion.identity));
                    referenceMob.DoScreenShake(0.02f, 2);
                    return auraDelay;
                }
                else return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// The duration argument is ignored and the aura is made persistent.
    /// </summary>
    public override void Init(Character t, Character c, int a, int d)
    {
        target = t;
        caster = c;
        amount = a;
        isPersistent = true;
    }
    /// <summary>
    /// Sets a timed aura tied to a player Ability; isPersistent is left as it was.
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
