/*
 * An engineer ability that spends junk to arm the caster for a later explosion against all
 * enemies. Init sets base stats and applies the rank tier through SetLeveledStats. GetTooltip and
 * RequirementsAreMet both refuse the cast while an EFFECT_SpecialDelivery component is already on
 * the caster or junk is below _junkCost, and both lazily cache junkScript, which Execute then
 * relies on. Execute spends the junk, attaches a fresh effect that carries copies of the damage,
 * stun and improved values plus a reference back to this ability, and skips the cooldown.
 * SpecialDeliveryActivated later does the hit rolls, damage, stun and rank-two ailments, and only
 * then starts the cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ability_SpecialDelivery : Ability
{
    public AI_Engineer_Construct construct;

    /// <summary>
    /// Stun length in Time Units for each hit; also the push amount used for the daze ailment.
    /// SetLeveledStats overwrites the constructor default of 30.
    /// </summary>
    private int stun;

    /// <summary>
    /// True only at 3 points; handed to the effect, matching the "or destroyed" wording shown at
    /// that rank.
    /// </summary>
    private bool improved;

    private int _junkCost;

    /// <summary>
    /// Last junk amount read from junkScript, refreshed by GetTooltip and RequirementsAreMet.
    /// </summary>
    private int junkCount;

    /// <summary>
    /// Cached on first use from the caster's components; Execute, SpecialDeliveryApplied and the
    /// checks all share it.
    /// </summary>
    private PASSIVE_EngineerJunk junkScript;

    /// <summary>
    /// Optional prefab; when unset, targets still take damage but no explosion object is spawned.
    /// </summary>
    public GameObject p_explosion;

    public Ability_SpecialDelivery()
    {
        stun = 30;
        _junkCost = 1;
    }

    public override void Init()
    {
        _name = "Special Delivery";
        _cooldown = 6;
        _tuMod = 0.25f;
        _dmgMod = 0;
        // Replaces the zero damage modifier just set with the tier value for the current points.
        SetLeveledStats(PointsInvested());
        // Built once at Init from _junkCost, e.g. "Costs 1 " followed by jigaWord and " to
        // activate "; later changes to _junkCost would not update it.
        _useReqMetText = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition("Costs ", _junkCost),
                    " "
                ),
                jigaWord
            ),
            " to activate "
        );
    }

    public override void SetLeveledStats(int points)
    {
        // Zero and one point share the first tier. Example: 2 points gives _dmgMod 2.5 (250%) and
        // 65 TU stun. Any other point count leaves the previous values in place.
        if (points == 0 || points == 1)
        {
            this._dmgMod = 2f;
            this.stun = 50;
            this.improved = false;
        }
        else if (points == 2)
        {
            this._dmgMod = 2.5f;
            this.stun = 65;
            this.improved = false;
        }
        else if (points == 3)
        {
            this._dmgMod = 3f;
            this.stun = 90;
            this.improved = true;
        }
    }

    public override string GetDescriptiveText()
    {
        // Assembled piece by piece: rank 3 or more inserts "or destroyed", rank 2 or more appends
        // the list of random ailments.
        string empty = string.Empty;
        empty = RuntimeServices.op_Addition(
            empty,
            "Your next construct deployed is full of explosives.\nIf deconstructed"
        );
        if (PointsInvested() >= 3)
        {
            empty = RuntimeServices.op_Addition(empty, " or destroyed, ");
        }
        else
        {
            empty = RuntimeServices.op_Addition(empty, ", ");
        }

        // The percentage is _dmgMod times 100 rounded, e.g. 2.5 shows as 250%, wrapped in the
        // lC/lCe markers.
        empty = RuntimeServices.op_Addition(
            empty,
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("deal ", lC),
                            Mathf.Round(_dmgMod * 100)
                        ),
                        "%"
                    ),
                    lCe
                ),
                " weapon damage to all enemies "
            )
        );
        empty = RuntimeServices.op_Addition(
            empty,
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("and ", stunWord),
                            " for "
                        ),
                        lC
                    ),
                    stun
                ),
                lCe
            )
        );
        empty = RuntimeServices.op_Addition(empty, " Time Units. ");
        if (PointsInvested() >= 2)
        {
            empty = RuntimeServices.op_Addition(
                empty,
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition(
                                            RuntimeServices.op_Addition(
                                                RuntimeServices.op_Addition(
                                                    RuntimeServices.op_Addition(
                                                        RuntimeServices.op_Addition(
                                                            "\n\nDamaged targets are randomly afflicted by ",
                                                            dazeWord
                                                        ),
                                                        ", "
                                                    ),
                                                    confuseWordAlt
                                                ),
                                                ", "
                                            ),
                                            burnWord
                                        ),
                                        ", "
                                    ),
                                    blindWord
                                ),
                                ", or "
                            ),
                            shockWord
                        ),
                        "."
                    )
            );
        }

        return empty;
    }

    public override string GetMenuText()
    {
        string text = GetDescriptiveText();
        // Locked-rank previews: at 0 points both previews are appended, at 1 point only the
        // rank-three preview, at 2 or more none.
        if (PointsInvested() < 1)
        {
            text = RuntimeServices.op_Addition(
                text,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("\n", _rankTwoTextPreview),
                            lG
                        ),
                        "Damaged targets will randomly be Dazed, Confused, Burned, Blinded or Shocked."
                    ),
                    lCe
                )
            );
        }

        if (PointsInvested() < 2)
        {
            text = RuntimeServices.op_Addition(
                text,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("\n", _rankThreeTextPreview),
                            lG
                        ),
                        "Explosives also trigger if construct is destroyed."
                    ),
                    lCe
                )
            );
        }

        return text;
    }

    public override string GetMenuText_NextLevel()
    {
        string text = string.Empty;
        // Built from the current _dmgMod and stun; the rank text is added only when points are
        // exactly 1 or 2, so at 0 or 3 only the stat lines appear.
        text = RuntimeServices.op_Addition(
            text,
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("The explosives deal ", lC),
                            Mathf.Round(_dmgMod * 100)
                        ),
                        "%"
                    ),
                    lCe
                ),
                " weapon damage and "
            )
        );
        text = RuntimeServices.op_Addition(
            text,
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(stunWord, " targets for "),
                            lC
                        ),
                        stun
                    ),
                    lCe
                ),
                " Time Units each."
            )
        );
        if (PointsInvested() == 1)
        {
            text = RuntimeServices.op_Addition(
                text,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("\n", _rankTwoText),
                            lC
                        ),
                        "Damaged targets will randomly be Dazed, Confused, Burned, Blinded or Shocked."
                    ),
                    lCe
                )
            );
        }

        if (PointsInvested() == 2)
        {
            text = RuntimeServices.op_Addition(
                text,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("\n", _rankThreeText),
                            lC
                        ),
                        "Explosives also trigger if construct is destroyed."
                    ),
                    lCe
                )
            );
        }

        return text;
    }

    public override int GetTuCost()
    {
        // Weapon TU cost is scaled by _tuMod and snapped to a multiple of 5 before the caster
        // modifier is added. Example: TUCost 40, _tuMod 0.25 gives 40/5=8, 8*0.25=2, 2*5=10, plus
        // _casterTuMod.
        int tuCost = (int)(
            Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod
        );
        // Floor of 5 so the ability never costs less, even with a negative caster modifier.
        if (tuCost < 5)
        {
            tuCost = 5;
        }

        return tuCost;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int tuCost = GetTuCost();
        // Caches the junk component on first tooltip so the junk check below and a later Execute
        // can use it.
        if (!junkScript)
        {
            junkScript =
                
                    _caster
                .gameObject.GetComponent<PASSIVE_EngineerJunk>();
        }

        junkCount = junkScript.GetJunk();
        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;
        // Range is weapon damage times the tier multiplier, then raised by the caster modifier.
        // Example: weapon 10–20, _dmgMod 2 gives 20–40; _casterDmgMod 0.1 gives 22–44.
        dmgMin *= _dmgMod;
        dmgMax *= _dmgMod;
        dmgMin += dmgMin * _casterDmgMod;
        dmgMax += dmgMax * _casterDmgMod;
        tooltip.text_title.text = _name;
        tooltip.text_TU.text = RuntimeServices.op_Addition(
            tuCost.ToString(),
            " Time Units"
        );
        tooltip.text_special.text =
            "The next construct you deploy is packed with explosives that detonate when the construct deconstructs";
        if (PointsInvested() >= 3)
        {
            tooltip.text_special.text = RuntimeServices.op_Addition(
                tooltip.text_special.text,
                " or is destroyed."
            );
        }
        else
        {
            tooltip.text_special.text = RuntimeServices.op_Addition(
                tooltip.text_special.text,
                "."
            );
        }

        // At rank 2 or more the special text is replaced, not appended, so the detonation sentence
        // is dropped.
        if (PointsInvested() >= 2)
        {
            tooltip.text_special.text =
                "Damaged targets will randomly be Dazed, Confused, Burned, Blinded or Shocked.";
        }

        tooltip.text_damage.text = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(Mathf.Round(dmgMin).ToString(), " - "),
            Mathf.Round(dmgMax).ToString()
        );
        tooltip.SetDamageHeader("DAMAGE PER TARGET");
        tooltip.ShowJunkCost(_junkCost);
        hC = GetHitChance();
        string hitString = GetHitString(hC);
        tooltip.text_hit.text = hitString;
        // Kept so other ability code can reach the tooltip this call filled.
        tooltipCreated = tooltip;
        EFFECT_SpecialDelivery eFFECT_SpecialDelivery =
            
                _caster
            .gameObject.GetComponent<EFFECT_SpecialDelivery>();
        // Same two conditions as RequirementsAreMet, reported as failure messages on the tooltip
        // instead of a bool.
        if (eFFECT_SpecialDelivery)
        {
            AbilityFail("Special Delivery is already prepared.");
        }
        if (junkCount < _junkCost)
        {
            AbilityFail(_useReqMetText);
        }

        // Marks every enemy as a target for the preview, since the explosion hits all of them.
        TargetAllMobs();
        return tuCost;
    }

    /// <summary>
    /// Returns false while an effect is already on the caster; otherwise true only when junk covers
    /// _junkCost. The target argument is not consulted.
    /// </summary>
    public override bool RequirementsAreMet(Character caster, Character target)
    {
        EFFECT_SpecialDelivery eFFECT_SpecialDelivery =
            
                caster
            .gameObject.GetComponent<EFFECT_SpecialDelivery>();
        bool result;
        if (eFFECT_SpecialDelivery)
        {
            result = false;
        }
        else
        {
            // Caches from the caster passed in rather than _caster, so this check alone is enough
            // to prepare junkScript for Execute.
            if (!junkScript)
            {
                junkScript =
                    
                        caster
                    .gameObject.GetComponent<PASSIVE_EngineerJunk>();
            }

            junkCount = junkScript.GetJunk();
            result = junkCount >= _junkCost;
        }

        return result;
    }

    public override IEnumerator Execute()
    {
        DoChromaEffect();
        PlaySound("event:/abilities/engineer/special_delivery");
        // Junk is spent before the effect is attached; junkScript must already be cached by one of
        // the checks above.
        junkScript.SM_LoseJunk(_junkCost);
        EFFECT_SpecialDelivery eFFECT_SpecialDelivery =
            
                _caster
            .gameObject.GetComponent<EFFECT_SpecialDelivery>();
        // Any leftover effect is removed first so the caster carries only one armed charge.
        if (eFFECT_SpecialDelivery)
        {
            eFFECT_SpecialDelivery.RemoveEffect();
            Debug.Log("You should never see this");
        }

        // The new effect receives copies of the current tier values, so later point changes do not
        // alter a charge already armed.
        eFFECT_SpecialDelivery =
            
                _caster
            .gameObject.AddComponent<EFFECT_SpecialDelivery>();
        eFFECT_SpecialDelivery.caster = _caster;
        eFFECT_SpecialDelivery.reference = this;
        eFFECT_SpecialDelivery.dmgMod = _dmgMod;
        eFFECT_SpecialDelivery.stun = stun;
        eFFECT_SpecialDelivery.improved = improved;
        // listenMode makes the effect wait; the reference lets it call SpecialDeliveryActivated or
        // SpecialDeliveryApplied on this ability.
        eFFECT_SpecialDelivery.listenMode = true;
        // Cooldown is held back here and started by SpecialDeliveryActivated once the charge goes
        // off.
        Override_IgnoreCooldown = true;
        Complete(0.1f);
        // No frame-by-frame work; the ability finishes through Complete(0.1f) above.
        return UnityRuntimeServices.EmptyEnumerator;
    }

    /// <summary>
    /// Gives back _junkCost junk through the cached junk component.
    /// </summary>
    public virtual void SpecialDeliveryApplied()
    {
        junkScript.RegenJunk(_junkCost);
    }

    public virtual void SpecialDeliveryActivated()
    {
        // Retargets every enemy; the true argument is passed through to TargetAllMobs for this
        // detonation pass.
        TargetAllMobs(true);
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_targets);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Character))
            {
                // Entries in _targets that are not already Character are coerced before the cast
                // below.
                current = RuntimeServices.Coerce(current, typeof(Character));
            }

            Character character = (Character)current;
            // Destroyed or null characters fail the Unity bool check and are skipped with no hit
            // roll.
            if (!character)
            {
                continue;
            }

            if ((bool)p_explosion)
            {
                // The explosion spawns at each target's hit-effect point and is registered with
                // the battle box, whether or not the hit lands.
                GameObject go = UnityEngine.Object.Instantiate<GameObject>(
                    p_explosion,
                    character.myHitFx.transform.position,
                    Quaternion.identity
                );
                UnityRuntimeServices.Update(enumerator, character);
                CombatManagerScript.AddToBattleBox(go);
            }

            _target = character;
            UnityRuntimeServices.Update(enumerator, character);
            // Each target gets its own hit roll; a miss only shows a popup and applies nothing.
            if (CombatManagerScript.HitCheck(_caster, _target, 0) == true)
            {
                // Damage is rolled per target within the weapon range, then scaled like the
                // tooltip. Example: roll 15, _dmgMod 2 gives 30, _casterDmgMod 0.1 gives 33.
                float damage = UnityEngine.Random.Range(_casterWeapon.DamageMin, (float)_casterWeapon.DamageMax);
                damage *= _dmgMod;
                damage += damage * _casterDmgMod;
                InflictDamage(_target, _caster, damage, true, true, true);
                ApplyStun(_target, _caster, stun);
                if (PointsInvested() >= 2)
                {
                    // Integer Random.Range excludes the upper bound, so this picks 1 to 5 with
                    // equal chance and applies exactly one ailment.
                    int ailment = UnityEngine.Random.Range(1, 6);
                    if (ailment == 1)
                    {
                        // Daze is a TU push equal to the stun length.
                        TuPushFast(_target, stun);
                    }
                    else if (ailment == 2)
                    {
                        ApplyConfusion(_target, _caster, 100, 2);
                    }
                    else if (ailment == 3)
                    {
                        // Burn per tick is damage spread over burnDmgDuration, rounded up.
                        // Example: 44 damage over 3 gives ceil(14.67)=15 per tick.
                        ApplyBurn(_target, _caster, Mathf.Ceil(damage / burnDmgDuration), burnDmgDuration);
                    }
                    else if (ailment == 4)
                    {
                        ApplyBlind(_target, _caster);
                    }
                    else if (ailment == 5)
                    {
                        ApplyShock(_target, _caster);
                    }
                }

                // Skips the MISS popup that follows for failed hit rolls.
                continue;
            }

            CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
        }

        // Cooldown starts only after every target has been processed.
        StartCooldown();
    }
}
