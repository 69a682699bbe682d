/*
 * Gives a chosen enemy a countdown that arms when its health falls to a fraction of max, runs for
 * duration turns, then damages every other valid target and destroys the owner. RareSelected marks
 * it as chosen. SM_TookDamage arms it: it fixes the damage from max health, shows the effect,
 * announces it and can lower the damage the owner takes. With activatedOnStart, Start arms it at
 * once by setting the threshold to 1 and sending a 1-point hit through SM_TookDamage. EffectUpdate
 * counts duration down, rewrites the description, and at zero plays the explosion, deals damage,
 * shield damage and burns, and kills the owner. An unselected effect destroys itself.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class EFFECT_SelfDestruct : Effect
{
    public float activateAt;

    /// <summary>
    /// Ensures arming happens once, which also ends the Start and SM_TookDamage call cycle.
    /// </summary>
    private bool activated;

    public float dmgPercent;

    private float dmg;

    public float dmgDelay;

    public GameObject dmgParticle;

    public GameObject xplodeParticle;

    private bool selected;

    public bool activatedOnStart;

    /// <summary>
    /// Any positive value is made negative at arming and passed to UpdateDamageTakenMod. Removal
    /// applies the opposite sign.
    /// </summary>
    public float option_damageReduction;

    public MobAbility_Combat reference;

    public string explodeEvent;

    public EFFECT_SelfDestruct()
    {
        activateAt = 0.9f;
        dmgPercent = 0.05f;
        dmgDelay = 0.5f;
        explodeEvent = string.Empty;
    }

    public override void RareSelected(EnemyMod e)
    {
        selected = true;
    }

    public override void Start()
    {
        if (!activatedOnStart)
        {
            if (!activated)
            {
                isHidden = true;
            }
        }
        else
        {
            // With a threshold of 1, a 1-point hit always qualifies at full health, so arming
            // depends only on RareSelected having run first.
            activateAt = 1f;
            // SM_TookDamage calls Start again, which calls back here; activated is already true by
            // then, so the second call returns at once.
            SM_TookDamage(1);
        }
        base.Start();
    }

    public override void SM_TookDamage(int amount)
    {
        if (!selected)
        {
            return;
        }
        if (!activated)
        {
            if (!target)
            {
                target = this.gameObject.GetComponent<Character>();
            }
            // With max 200 and a threshold of 0.9 the limit is 180, so a hit of 15 at 190 health
            // leaves 175 and the effect arms.
            if ((float)(target.GetHealth() - amount) <= (float)target.GetMaxHealth() * activateAt)
            {
                // For example, 200 max health at 0.05 gives 10 damage per target; the result is
                // rounded and at least 1.
                dmg = Mathf.Round((float)target.GetMaxHealth() * dmgPercent);
                if (dmg < 1f)
                {
                    dmg = 1f;
                }
                activated = true;
                isHidden = false;
                isBuff = true;
                if (display_name == string.Empty)
                {
                    display_name = "Self-Destruct";
                }
                if (display_nameShort == string.Empty)
                {
                    display_nameShort = display_name;
                }
                // Built from the configured duration, which EffectUpdate counts down.
                display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Preparing to self-destruct in ", duration), " turns...");
                if ((bool)dmgParticle)
                {
                    SpawnParticle(dmgParticle, target);
                }
                CombatManager.GetInstance().CreateMessage(RuntimeServices.op_Addition(target.GetName(), " begins to self-destruct!"), 4f);
                if (option_damageReduction != 0f)
                {
                    if (option_damageReduction > 0f)
                    {
                        // Because of this flip, 0.25 and -0.25 both become -0.25 and display as
                        // 25%.
                        option_damageReduction = 0f - option_damageReduction;
                    }
                    display_description = RuntimeServices.op_Addition(display_description, RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nDamage taken decreased by ", Mathf.Round(Mathf.Abs(option_damageReduction) * 100f)), "%."));
                    target.UpdateDamageTakenMod(option_damageReduction);
                }
                Start();
            }
        }
    }

    public override void RemoveEffect()
    {
        // Reverses the modifier only when it is not positive and the owner is still alive, by
        // applying its negation.
        if (!(option_damageReduction > 0f) && (bool)target && target.GetIsAlive())
        {
            target.UpdateDamageTakenMod(0f - option_damageReduction);
        }
        base.RemoveEffect();
    }

    public override float EffectUpdate()
    {
        if (!selected)
        {
            UnityEngine.Object.Destroy(this);
            return 0f;
        }
        if (activated)
        {
            if (!target)
            {
                target = this.gameObject.GetComponent<Character>();
            }
            // The decrement comes before the check, so a duration of 3 explodes on the third
            // update after arming.
            duration--;
            display_description = ((duration <= 1) ? "Preparing to self-destruct in 1 turn!!!" : RuntimeServices.op_Addition(RuntimeServices.op_Addition("Preparing to self-destruct in ", duration), " turns..."));
            if (option_damageReduction != 0f)
            {
                display_description = RuntimeServices.op_Addition(display_description, RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nDamage taken decreased by ", Mathf.Round(Mathf.Abs(option_damageReduction) * 100f)), "%."));
            }
            if (duration <= 0)
            {
                if ((bool)xplodeParticle)
                {
                    // The sound plays only when both an explosion particle and a reference ability
                    // are set; an empty explodeEvent falls back to the default event.
                    UnityEngine.Object.Instantiate(xplodeParticle, target.myHitFx.transform.position, Quaternion.identity);
                    if ((bool)reference)
                    {
                        if (explodeEvent != string.Empty)
                        {
                            reference.PlaySound(explodeEvent, target);
                        }
                        else
                        {
                            reference.PlaySound("event:/abilities/engineer/thumper_mortar_hit", target);
                        }
                    }
                }
                Character[] allValidTargets = CombatManager.GetInstance().GetAllValidTargets();
                foreach (Character character in allValidTargets)
                {
                    if ((bool)character && character != target)
                    {
                        // Sets the owner's damage source label before each hit.
                        target.SetDamageSource(display_name);
                        // Each hit runs as a coroutine on this component, followed by a fixed 20
                        // shield damage and, when a reference exists, a burn of one third of dmg
                        // (10 gives about 3.33).
                        StartCoroutine(character.TakeDamage(null, dmg, false, false, true, true, elementType));
                        character.ApplyShieldDamage(20, null);
                        if ((bool)reference)
                        {
                            reference.ApplyBurn(character, target, dmg / 3f, 3);
                        }
                    }
                }
                // Removes the damage reduction before the lethal hit so the hit is not lessened.
                if (option_damageReduction != 0f)
                {
                    target.UpdateDamageTakenMod(0f - option_damageReduction);
                }
                // Meta damage of twice max health, always more than the owner's full health.
                target.ApplyHealthDamage((int)((float)target.GetMaxHealth() * 2f), null, ElementType.Meta, false);
                // The explosion turn returns 3 rather than the usual 0.
                return 3f;
            }
        }
        return 0f;
    }
}
