/*
 * Runs a channeled mob ability that puts one persistent buff effect on its single target or on
 * each ally, optionally filtered by internal name, and keeps the channel going turn after turn.
 * Execute runs once per channel turn. On turn zero it animates, waits, spawns a caster-following
 * particle and applies the effects. On later turns it checks that at least one applied effect
 * still exists and refreshes the particle. The effects list links ApplyEffect, Execute and
 * EndEffects. Stun, death and Interrupt reset the turn count and TU cost and remove every tracked
 * effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class MA_BoostChanneled : MobAbility_Combat
{
    /// <summary>
    /// Each value makes ApplyEffect add one matching EFFECT_ component to the target.
    /// </summary>
    public enum BoostType { Hit, Dodge, Crit, Damage, DamageReduction };
    public BoostType Boost = BoostType.Hit;
    public string ChannelingEvent = string.Empty;
    /// <summary>
    /// Passed as the magnitude argument of Effect.Init for every applied effect.
    /// </summary>
    public float boostAmount = 1.0f;
    public GameObject boostCastParticle;
    public float boostCastDelay = 1.0f;
    public GameObject boostParticle;
    public GameObject boostEndedParticle;
    /// <summary>
    /// Serves as both the shown name and the duplicate key: CheckAvailability and ApplyEffect
    /// refuse when an Effect with this display_name is already present.
    /// </summary>
    public string boostEffectName = string.Empty;
    public string boostEffectDesc = string.Empty;
    public Sprite boostSprite;
    public bool boostCanStack = false;
    public GameObject CasterChannelParticle;
    /// <summary>
    /// The live instance of CasterChannelParticle, kept so later turns and EndEffects can destroy
    /// it.
    /// </summary>
    private GameObject channelParticle;
    public bool doEffectMessage = false;
    public string effectMessage = string.Empty;
    public bool doCastMessage = false;
    public bool doChannelMessage = false;
    public bool doEndMessage = false;
    /// <summary>
    /// When non-empty, all-allies casts only buff mobs whose InternalName is listed, and the
    /// ability is unavailable unless such a mob is present.
    /// </summary>
    public List<string> onlyAffects = new List<string>();

    /// <summary>
    /// Effects added by this cast; Execute checks it for survivors, and EndEffects removes and then
    /// clears it.
    /// </summary>
    private List<Effect> effects = new List<Effect>();

    /// <summary>
    /// Self-only wins when both flags are set: with TargetsSelfOnly and TargetsAllAllies true, the
    /// first block clears TargetsAllAllies, so the second block is skipped.
    /// </summary>
    public override void SetStats()
    {
        _animString = "castAttack";
        isChanneled = true;
        TargetsOpponents = false;

        if (TargetsSelfOnly)
        {
            TargetsAllAllies = false;
            TargetsAlly = false;
        }
        if (TargetsAllAllies)
        {
            TargetsSelfOnly = false;
        }
    }

    public override bool CheckAvailability()
    {
        // When the mob array holds a single entry and the caster is excluded, no ally is left to
        // target.
        if (TargetsAlly && !IncludeCaster && CombatManagerScript.GetMobArray().Length == 1)
        {
            return false;
        }
        if (TargetsAllAllies && !IncludeCaster && CombatManagerScript.GetMobArray().Length == 1)
        {
            return false;
        }

        // The true argument includes inactive children, so even a disabled copy of the boost on
        // this object blocks reuse.
        Effect[] efs = gameObject.GetComponentsInChildren<Effect>(true);
        foreach (Effect ef in efs)
        {
            if (ef && ef.display_name == boostEffectName)
            {
                return false;
            }
        }

        if (onlyAffects.Count > 0)
        {
            bool valid = false;
            // One listed mob is enough to make the ability usable.
            foreach (Character chara in CombatManagerScript.GetMobArray())
            {
                if (chara && onlyAffects.Contains(chara.InternalName))
                {
                    valid = true;
                    break;
                }
            }

            if (!valid)
            {
                return false;
            }
        }

        return true;
    }

    public override IEnumerator Execute()
    {
        IsActive = true;
        // turnCount counts finished channel turns; once it reaches channelTurnCount the ability
        // ends instead of channeling again.
        if (turnCount < channelTurnCount)
        {
            if (turnCount == 0)
            {
                if (doCastMessage)
                {
                    CreateMobAbilityMessage(_caster.GetName() + " activates " + _abilityName, 2);
                }
                DoAbilityAnimation();
                PlayCastSound();
                // The channel cost applies while channeling; EndImmediately and Interrupt restore
                // initTuCost.
                _tuCost = channelTuCost;
                // Waits one frame after starting the animation before raising the charging flag.
                yield return null;
                SetBool("isCharging", true);
                yield return new WaitForSeconds(boostCastDelay);

                if (CasterChannelParticle)
                {
                    // The particle is parented to the battle box and, if it has a FollowTransform,
                    // tracks the caster's hit effect point.
                    channelParticle = Instantiate(CasterChannelParticle, _caster.myHitFx.transform.position, Quaternion.identity);
                    channelParticle.transform.SetParent(CombatManagerScript.BattleBox.transform);
                    FollowTransform follow = channelParticle.GetComponent<FollowTransform>();

                    if (follow)
                    {
                        follow.targetTransform = _caster.myHitFx.transform;
                    }
                }


                // With onlyAffects = ["A"], targets "A" and "B" get one effect, on "A" only; with
                // an empty list both get one.
                if (TargetsAllAllies)
                {
                    foreach (var tar in _targets)
                    {
                        var chara = tar;
                        if (chara)
                        {
                            if (onlyAffects.Count > 0)
                            {
                                if (onlyAffects.Contains(chara.InternalName))
                                {
                                    ApplyEffect(chara);
                                }
                            }
                            else
                            {
                                ApplyEffect(chara);
                            }
                        }
                    }
                }
                else
                {
                    ApplyEffect(_target);
                }
            }
            else
            {
                if (ChannelingEvent != string.Empty)
                    PlaySound(ChannelingEvent, _caster);

                // Destroyed effects compare false under Unity's null check, so the channel ends
                // early once every buff has been removed.
                bool valid = false;
                foreach (var eff in effects)
                {
                    Effect ef = eff;
                    if (ef)
                    {
                        valid = true;
                        break;
                    }
                }

                if (!valid)
                {
                    StartCoroutine(EndImmediately());
                    yield break;
                }

                if (doChannelMessage)
                {
                    CreateMobAbilityMessage(_caster.GetName() + " is channeling " + _abilityName, 2);
                }
                // Only rebuilt if the earlier instance still exists, so a destroyed particle is
                // not brought back.
                if (CasterChannelParticle && channelParticle)
                {
                    GameObject old = channelParticle;
                    Destroy(old);
                    channelParticle = Instantiate(CasterChannelParticle, _caster.myHitFx.transform.position, Quaternion.identity);
                    channelParticle.transform.SetParent(CombatManagerScript.BattleBox.transform);
                    FollowTransform follow = channelParticle.GetComponent<FollowTransform>();

                    if (follow)
                    {
                        follow.targetTransform = _caster.myHitFx.transform;
                    }
                }
                SetBool("isCharging", true);
                _tuCost = channelTuCost;
            }

            // Turn bookkeeping happens after the pause, then Complete hands control back after 0.1
            // seconds.
            yield return new WaitForSeconds(0.5f);
            turnCount++;
            StartCoroutine(Complete(0.1f));
            
        }
        else
        {
            StartCoroutine(EndImmediately());
        }
    }

    /// <summary>
    /// Ends the channel without removing the applied effects here; it resets state, cancels the AI
    /// channel and completes after one second.
    /// </summary>
    IEnumerator EndImmediately()
    {
        if (doEndMessage)
        {
            CreateMobAbilityMessage(_caster.GetName() + " ends " + _abilityName, 2);
        }
        SetBool("isCharging", false);
        turnCount = 0;
        _tuCost = initTuCost;
        if (_caster && _caster.GetMobBattleAi())
            _caster.GetMobBattleAi().CancelChannel();

        yield return new WaitForSeconds(1);
        StartCoroutine(Complete(0));
    }

    /// <summary>
    /// Waits 0.1 seconds after each end particle, so removals are staggered; the list is then
    /// replaced so a later cast starts empty.
    /// </summary>
    IEnumerator EndEffects()
    {
        if (channelParticle)
        {
            Destroy(channelParticle);
        }

        foreach (var eff in effects)
        {
            Effect ef = eff;
            if (ef)
            {
                if (boostEndedParticle && ef.target)
                {
                    Instantiate(boostEndedParticle, ef.target.myHitFx.transform.position, Quaternion.identity);
                    yield return new WaitForSeconds(0.1f);
                }
                ef.RemoveEffect();
            }
        }

        effects = new List<Effect>();
        
    }

    public override void SM_Stunned()
    {
        Interrupt();
    }

    /// <summary>
    /// Shared by stun and death: resets channel state and starts effect removal as a separate
    /// coroutine.
    /// </summary>
    public override void Interrupt()
    {
        base.Interrupt();
        SetBool("isCharging", false);
        turnCount = 0;
        _tuCost = initTuCost;
        StartCoroutine(EndEffects());
    }

    public override void SM_Died()
    {
        Interrupt();
    }

    /// <summary>
    /// Returns early if the target already has an effect with the same display name, so the boost
    /// never stacks from repeated casts or other casters.
    /// </summary>
    void ApplyEffect(Character tar)
    {
        Effect ef = null;
        Effect[] efs = tar.gameObject.GetComponentsInChildren<Effect>(true);
        foreach (Effect e in efs)
        {
            if (e.display_name == boostEffectName)
            {
                return;
            }
        }

        switch (Boost)
        {
            case BoostType.Hit:
                ef = tar.gameObject.AddComponent<EFFECT_ModHitChance>();
                break;
            case BoostType.Dodge:
                ef = tar.gameObject.AddComponent<EFFECT_ModDodge>();
                break;
            case BoostType.Crit:
                ef = tar.gameObject.AddComponent<EFFECT_ModCrit>();
                break;
            case BoostType.Damage:
                ef = tar.gameObject.AddComponent<EFFECT_ModDamageCaused>();
                break;
            case BoostType.DamageReduction:
                ef = tar.gameObject.AddComponent<EFFECT_ModDamageTaken>();
                break;
        }

        // ef stays null only if Boost matches no case, in which case nothing is tracked.
        if (ef)
        {
            ef.Init(tar, _caster, boostAmount, 1);
            ef.isBuff = true;
            ef.display_name = boostEffectName;
            ef.display_description = boostEffectDesc;
            ef.display_icon = boostSprite;
            ef.isPersistent = true;

            if (doEffectMessage && effectMessage != string.Empty)
            {
                CombatManagerScript.CreatePopUpMessageFloating(tar, effectMessage);
            }

            if (boostParticle)
                ef.SpawnParticle(boostParticle);

            // Only effects that were actually added are tracked for the survival check and
            // removal.
            effects.Add(ef);
        }
    }

    void DoCastParticle()
    {
        if (boostCastParticle)
        {
            GameObject go = Instantiate(boostCastParticle, _caster.myHitFx.transform.position, Quaternion.identity);
            go.transform.SetParent(CombatManagerScript.BattleBox.transform);
            go.transform.position = _caster.myHitFx.transform.position;
        }
    }

    /// <summary>
    /// IsActive is set at the start of Execute, so animation cast events before the first run spawn
    /// no particle.
    /// </summary>
    public override void CastEvent()
    {
        if (!IsActive)
            return;

        DoCastParticle();
    }
}
