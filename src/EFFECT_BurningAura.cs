/*
 * Gives its holder a chance to set Burn on anyone it damages, through either a player Ability or a
 * mob's MobAbility_Combat. Start builds the description and, for a mob with no particle yet, finds
 * the mob component and marks the aura persistent. ExecutingAttack rolls on each hit, and
 * SM_EffectLateUpdate counts duration down only for non-persistent auras.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_BurningAura : Effect
{

    public Ability reference;
    public float burnDmg;
    public int burnDmgDuration;

    public MobAbility_Combat referenceMob;
    public GameObject mobParticle;

    public EFFECT_BurningAura():base()
    {
        // Defaults: total burn equals 100% of the hit, spread over 3 turns.
        burnDmg = 1;
        burnDmgDuration = 3;
    }

    public override void Start()
    {
        isBuff = true;
        if (display_name == string.Empty) display_name = "Burning Aura";
        if (display_description == string.Empty)
        {
            display_description = "When dealing damage, " + Mathf.Round(amount) + "% chance to Burn target ";
            display_description += "for " + Mathf.Round(burnDmg * 100) + "% damage over " + burnDmgDuration + " turns.";
        }
        origDescription = display_description;

        if (spawnedParticle == null)
        {
            if (caster == null) caster = gameObject.GetComponent<Character>();
            if (caster && caster.GetIsMob())
            {
                isPersistent = true;
                if (referenceMob == null) referenceMob = caster.gameObject.GetComponent<MobAbility_Combat>();
                if (referenceMob == null)
                {
                    // A mob without MobAbility_Combat has no way to apply Burn, so the effect
                    // removes itself.
                    Destroy(this);
                }
                if (mobParticle) SpawnParticle(mobParticle, caster);
            }
        }
        base.Start();
    }
    public override void Init(Character t, Character c, int a, int d)
    {
        target = t;
        caster = c;
        amount = a;
        // This overload leaves duration unset and makes the aura persistent, so it never expires
        // on its own.
        isPersistent = true;
    }
    /// <summary>
    /// Sets a timed aura with its burn figures; isPersistent is left as it was.
    /// </summary>
    public virtual void Init(Character t, Character c, int a, int d, Ability refer,float dmg,int dmgDur)
	{
		target = t;
		caster = c;
		amount = a;
		duration = d;
        reference = refer;
        burnDmg = dmg;
        burnDmgDuration = dmgDur;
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
            // Random.Range with int arguments excludes the upper bound, so roll is 1 to 100 and
            // amount works as a percent: 25 procs when roll is 25 or below.
            int roll = Random.Range(1,101);
            if (roll <= amount)
            {
                if (reference)
                {
                    // Per-turn burn is dmg * burnDmg / burnDmgDuration, rounded. A 50 damage hit
                    // with defaults gives 50 * 1 / 3 = 16.67, so 17 per turn for 3 turns. The
                    // player Ability is used before the mob component.
                    reference.ApplyBurn(victim, caster, Mathf.Round(dmg * burnDmg / burnDmgDuration), burnDmgDuration);
                }
                else if (referenceMob)
                {
                    referenceMob.ApplyBurn(victim, caster, Mathf.Round(dmg * burnDmg / burnDmgDuration), burnDmgDuration);
                }
            }
        }
        return 0;
    }
}
