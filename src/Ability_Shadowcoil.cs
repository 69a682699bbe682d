/*
 * Runs a chained shadow attack. Execute sets up state and sends one reusable projectile through
 * JumpTo, and each arrival reported to SM_SlerpControlComplete resolves that attack. The
 * projectile then goes to a random enemy, until three attacks per initial target are used up or no
 * enemy remains. Void Energy from hits builds up in voidGathered, and EndEffect pays it out once,
 * then destroys the projectile and completes the ability. The tooltip and menu text methods report
 * the per-rank stats that SetLeveledStats sets.
 */
using Boo.Lang;
using Corale.Colore.Razer.Mouse;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Ability_Shadowcoil : Ability {
    int voidGain;
    int voidMin = 1;
    float _critBoost = 0.05f;
    Vector3 _lastPosition = new Vector3(0, 0, -1);
    /// <summary>
    /// Attacks per initial target; Execute multiplies this by the target count, so two targets give
    /// six attacks in total.
    /// </summary>
    int jumpMax = 3;
    int jumpCount;
    int jumpCountMax;
    int voidEnergy;
    PASSIVE_VoidEnergy ve;
    SlerpControl attackParticle;
    public GameObject p_attack;
    public GameObject p_impact;
    public GameObject p_end;
    private bool singleTarget;
    private int singleTargetGain = 7;
    private int hitBoost = 30;
    PASSIVE_Misery MISERY;
    /// <summary>
    /// Void Energy earned by hits during one cast; Execute resets it and EndEffect grants it in a
    /// single call.
    /// </summary>
    private int voidGathered;

    public override void Init() {
        _name = "Shadowcoil";
        _tuMod = 0.5f;
        _cooldown = 2;
        SetLeveledStats(PointsInvested());
    }

    /// <summary>
    /// Points 0 and 1 give the same stats; any other value leaves the previous stats in place.
    /// </summary>
    public override void SetLeveledStats(int points) {
        switch (points) {
            case 0:
                _dmgMod = 0.10f;
                voidGain = 1;
                break;
            case 1:
                _dmgMod = 0.10f;
                voidGain = 1;
                break;
            case 2:
                _dmgMod = 0.13f;
                voidGain = 2;
                break;
            case 3:
                _dmgMod = 0.15f;
                voidGain = 3;
                break;
        }
    }

    public override string GetDescriptiveText() {
        string description = string.Empty;
        description += "Call shadows to attack " + lC + jumpMax + lCe + " times for each target.\n";
        description += "Each attack deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to a random enemy and " + "generates " + vC + voidGain + lCe + " " + voidWord + ".";
        if (PointsInvested() >= 2) {
            description += "\n\n" + _name + " attacks with a bonus " + lC + "+" + hitBoost + "%" + lCe + " hit chance";
            if (PointsInvested() >= 3) description += " and if the target is alone, generates " + vC + singleTargetGain + lCe + " " + voidWord + " with each attack.";
            else description += ".";
        }
        return description;
    }

    public override string GetMenuText() {
        string s = GetDescriptiveText();
        s += "\n";
        s += voidEnergyDisclaimer;
        // Rank previews appear only for ranks not yet reached, while GetMenuText_NextLevel shows
        // each bonus only at the rank just before it.
        if (PointsInvested() < 1) s += "\n" + _rankTwoTextPreview + lG + _name + " gains a bonus +" + hitBoost + "% hit chance." + lCe;
        if (PointsInvested() < 2) s += "\n" + _rankThreeTextPreview + lG + "If the target is alone, generate " + singleTargetGain + " Void Energy with each attack." + lCe;
        return s;
    }

    public override string GetMenuText_NextLevel() {
        string s = string.Empty;
        s += "Each attack deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and " + "generates " + lC + voidGain + lCe + " energy.";
        if (PointsInvested() == 1) s += "\n" + _rankTwoText + lC + _name + " gains a bonus +" + hitBoost + "% hit chance." + lCe;
        if (PointsInvested() == 2) s += "\n" + _rankThreeText + lC + "If the target is alone, generate " + singleTargetGain + " Void Energy with each attack." + lCe;
        return s;
    }

    public override int GetTuCost() {
        // Scales the weapon cost by the modifier and rounds to a multiple of 5 before adding the
        // caster modifier; a cost of 40 gives 40/5 = 8, times 0.5 = 4, times 5 = 20.
        int tu = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        if (tu < 5) tu = 5;
        return tu;
    }

    public override int GetTooltip(FloatingTooltipController tooltip) {
        PASSIVE_VoidEnergy ve = GetVoidEnergy(_caster);
        TargetAllMobs();
        jumpCountMax = jumpMax * _targets.Count;
        _hitMod = 0;
        if (PointsInvested() >= 2) _hitMod = hitBoost;
        int tuCost = -1;
        tuCost = GetTuCost();
        _critChanceMod = 0;

        // Scales the per-attack range by the full attack count, as if every attack landed; three
        // targets give nine attacks and nine times the range.
        CalculateDamageRange(_dmgMod);
        dmgMin *= jumpCountMax;
        dmgMax *= jumpCountMax;

        hC = GetHitChance();
        string hs = GetHitString(hC);
        tooltip.text_TU.text = tuCost.ToString() + " Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
        tooltip.SetDamageHeader("TOTAL DAMAGE (" + (_targets.Count * jumpMax) + " ATTACKS)");
        tooltip.text_hit.text = hs;
        tooltip.text_special.text = "Attack multiple times and gain Void Energy for each attack.";
        tooltipCreated = tooltip;
        return tuCost;
    }

    /// <summary>
    /// Returns an empty enumerator at once; the attack sequence goes on through projectile
    /// callbacks rather than inside this coroutine.
    /// </summary>
    public override IEnumerator Execute() {
        if (!MISERY) MISERY = _caster.gameObject.GetComponent<PASSIVE_Misery>();
        ve = GetVoidEnergy(_caster);
        voidGathered = 0;
        _hitMod = 0;
        if (PointsInvested() >= 2) _hitMod = hitBoost;
        // The first flight starts from one of two fixed points, x = 1 or x = -1, picked with even
        // odds.
        _lastPosition = new Vector3(1, -0.2f, -1);
        if (Random.Range(0, 100) < 50) _lastPosition.x = -1;
        jumpCountMax = jumpMax * _targets.Count;
        // Counts the launch about to happen as attack 1, so the check in the callback allows
        // exactly jumpCountMax attacks; bounces do not add to the count.
        jumpCount = 1;
        _critChanceMod = 0;
        PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_atk", _target);
        DoChromaEffect(0);
        DoChromaEffect(1);
        // Decided from the initial target list only, so it holds for the whole chain even if
        // enemies die.
        if (_targets.Count == 1) singleTarget = true;
        else singleTarget = false;
        JumpTo(_target, false);
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }

    /// <summary>
    /// The hit is rolled before the flight, so the projectile already knows whether to strike the
    /// target or fly past it.
    /// </summary>
    void JumpTo(Character victim, bool isBounce) {
        _target = victim;
        bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
        DoAttackParticle(_target, _lastPosition, _target.myHitFx.transform.position, isHit, isBounce);
    }

    public override void SM_SlerpControlComplete(SlerpControl slerp) {
        if (slerp.tagPhrase != "SHADOWCOIL_BOUNCE" && slerp.tagPhrase != "SHADOWCOIL") return;
        // A bounce flight ends by launching a new non-bounce attack at the same character, with a
        // fresh hit roll.
        if (slerp.tagPhrase == "SHADOWCOIL_BOUNCE") JumpTo(slerp.targetCharacter, false);
        else {
            Character victim = slerp.targetCharacter;
            bool shieldsDamaged = false;

            // A dead target takes no damage and gives no energy, but the attack still counts and
            // the chain continues.
            if (victim.GetIsAlive()) {
                if (slerp.isHit) {
                    DoChromaEffect(UnityEngine.Random.Range(2, 9));
                    GameObject impactFx = Instantiate(p_impact, victim.myHitFx.transform.position, Quaternion.identity);
                    DoScreenShake(0.01f, 2);
                    // Rolls raw weapon damage, scales it by the rank modifier, raises anything
                    // under 1 to 1, then adds the caster bonus; a roll of 20 at 0.15 gives 3, and
                    // a 0.2 caster modifier lifts that to 3.6.
                    dmgMin = _casterWeapon.DamageMin;
                    dmgMax = _casterWeapon.DamageMax;
                    float dmg = Random.Range(dmgMin, dmgMax);
                    dmg *= _dmgMod;
                    if (dmg < 1) dmg = 1;
                    dmg += dmg * _casterDmgMod;
                    InflictDamage(victim, _caster, dmg, true, true, true);

                    // With a lone initial target, each hit applies shield damage and yields
                    // singleTargetGain in place of voidGain; shieldsDamaged is local, so it resets
                    // on every callback.
                    if (singleTarget) {
                        if (!shieldsDamaged) {
                            shieldsDamaged = true;
                            ApplyShieldDamage(victim);
                        }
                        voidGathered += singleTargetGain;
                    } else voidGathered += voidGain;
                } else {
                    CombatManagerScript.CreatePopUpMessageFloating(victim, "MISS");
                }
            }

            // The next flight starts where this one ended.
            _lastPosition = slerp.transform.position;

            if (jumpCount < jumpCountMax) {
                jumpCount++;
                // At rank 3, crit chance rises by 0.05 for each further attack, so the sixth
                // attack of a chain carries +0.25.
                if (PointsInvested() >= 3) _critChanceMod += _critBoost;
                Character newTarget = CombatManagerScript.GetRandomMob();
                if (newTarget == null) {
                    // The sound's "final" parameter is 1 when the chain ends here and 0 when it
                    // continues.
                    PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_hit", victim, "final", 1);
                    StartCoroutine(EndEffect(victim));
                } else {
                    PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_hit", victim, "final", 0);
                    // Picking the same character again sends a bounce flight first, so the
                    // projectile swings away before striking again.
                    if (newTarget == victim) JumpTo(newTarget, true);
                    else JumpTo(newTarget, false);
                }

            } else {
                PlayPositionalFMODEvent("event:/abilities/void_psyker/shadowcoil_hit", victim, "final", 1);
                StartCoroutine(EndEffect(victim));
            }
        }
    }

    IEnumerator EndEffect(Character lastVictim) {
        // Grants all gathered energy in one call, credited at the last victim.
        AddVoidEnergy(voidGathered, lastVictim, false);
        if (attackParticle) {
            if (p_end) Instantiate(p_end, attackParticle.gameObject.transform.position, Quaternion.identity);
            Destroy(attackParticle.gameObject);
        }
        yield return new WaitForSeconds(0.5f);
        // After a half-second pause, completion is skipped when HeadExplodeCheck returns true.
        if (!HeadExplodeCheck(_caster)) Complete(0.1f);
    }

    /// <summary>
    /// Creates the projectile on first use and reuses it for every jump; Listener is set to this
    /// object so the projectile can report its completion here.
    /// </summary>
    public override void DoAttackParticle(Character victim, Vector3 spawnPoint, Vector3 targetLoc, bool isHit, bool isBounce) {
        if (!attackParticle) {
            GameObject o = Instantiate(p_attack, spawnPoint, Quaternion.identity);
            attackParticle = o.GetComponent<SlerpControl>();
            attackParticle.Listener = gameObject;
        }

        if (isBounce) attackParticle.tagPhrase = "SHADOWCOIL_BOUNCE";
        else attackParticle.tagPhrase = "SHADOWCOIL";
        attackParticle.isHit = isHit;

        attackParticle.startLoc = spawnPoint;
        attackParticle.targetLoc = targetLoc;
        attackParticle.targetCharacter = victim;
        // Misses and bounces aim at a point shifted by up to 0.5 up or down and by 0.5 to one
        // side, so the projectile passes the target instead of striking its hit point.
        if (!isHit || isBounce) {
            attackParticle.targetLoc.y += Random.Range(-0.5f, 0.5f);
            if (UnityEngine.Random.Range(0, 100) <= 50) attackParticle.targetLoc.x += -0.5f;
            else attackParticle.targetLoc.x += 0.5f;
        }
        attackParticle.SetBounce();

        // Set last, after all flight data is filled in.
        attackParticle.go = true;
    }
}
