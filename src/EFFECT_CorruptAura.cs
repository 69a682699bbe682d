/*
 * Gives its holder a chance to Corrupt anyone it damages, through either a player Ability or a
 * mob's MobAbility_Combat. Start sets the description and, for a mob with no particle yet, finds
 * the mob component or destroys the effect. ExecutingAttack rolls on each hit; SM_EffectLateUpdate
 * counts duration down only while the aura is not persistent.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_CorruptAura : Effect
{

    public Ability reference;

    public MobAbility_Combat referenceMob;
    public GameObject mobParticle;

    public EFFECT_CorruptAura() : base()
    {
        
    }

    public override void Start()
    {
        isBuff = true;
        if (display_name == string.Empty) display_name = "Corrupt Aura";
        if (display_description == string.Empty)
        {
            display_description = "When dealing damage, " + Mathf.Round(amount) + "% chance to Corrupt target, ";
            display_description += "converting buffs into damaging debuffs";
        }
        origDescription = display_description;

        if (spawnedParticle == null)
        {
            if (caster == null) caster = gameObject.GetComponent<Character>();
            // Unlike the mob path in EFFECT_BurningAura, this one does not set isPersistent, so a
            // mob aura only becomes permanent through the four-argument Init.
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
    /// <summary>
    /// The duration argument is ignored; the aura is made persistent instead.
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

    public override float EffectUpdate()
    {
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
    public override float ExecutingAttack(Character victim, float dmg)
    {
        if (victim)
        {
            // roll is 1 to 100, since the int upper bound is exclusive, so amount is a percent
            // chance per damaging hit.
            int roll = Random.Range(1, 101);
            if (roll <= amount)
            {
                if (reference)
                {
                    // The player Ability is tried first; the mob component is used only when no
                    // Ability is set.
                    reference.ApplyCorrupt(victim, caster);
                }
                else if (referenceMob)
                {
                    referenceMob.ApplyCorrupt(victim, caster);
                }
            }
        }
        return 0;
    }
}
