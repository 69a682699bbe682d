/*
 * A ranged attack ability deals weapon damage and, if the target is stunned, gives the shot extra
 * critical chance and lengthens the stun. Init sets fixed stats, then SetLeveledStats picks the
 * bonuses for the points invested. GetTooltip previews cost, damage and hit chance, and caches the
 * dual-wield and stunned flags in fields. Execute starts the DoExploitWeakness coroutine, which
 * reads those cached flags, so the tooltip must be built for the same target before execution.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_CheapShot : Ability {
    float _critBoost;
    float _critBoost_base;
    float _critBoost_perPoint;

    float _stunBoost;
    bool isStunned;

    PASSIVE_DualWield smuggler;
    bool isDualWield;

    PASSIVE_FanTheHammers fanTheHammers;

    public Ability_CheapShot() {
        _critBoost_perPoint = 0.33f;
    }
    
    public override void Init() {
        base._name = "Cheap Shot";
        base._icon = "Smuggler_B3";
        base._cooldown = 3;
        _dmgMod = 1.0f;
        _tuMod = 0.5f;
        _useReqMetText = "Requires Ranged Weapon";
        _useCasterWeapon = true;
        _isGunslingerAbility = true;
        
        SetLeveledStats(PointsInvested());
    }

    /// <summary>
    /// Zero and one point give the same 10% bonuses, two give 30% and three give 50%. Any other
    /// count only logs, leaving both bonuses at their previous values.
    /// </summary>
    public override void SetLeveledStats(int points) {
        switch(points) {
            case 0: //0 points invested.
                _critBoost = 0.10f; _stunBoost = 0.10f;
                    break;
            case 1: //1 points invested.
				_critBoost = 0.10f; _stunBoost = 0.10f;
                    break;
            case 2: //2 points invested.
				_critBoost = 0.30f; _stunBoost = 0.30f;
                    break;
            case 3: //3 points invested.
                _critBoost = 0.50f; _stunBoost = 0.50f;
                    break;
            default:
                Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
                    break;
        }
    }

    public override string GetDescriptiveText() {
        string debugString = string.Empty;

        debugString += "Shoot an enemy with your weapon for " + Mathf.Round(_dmgMod * 100) + "% damage. If the target is Stunned, ";
        debugString += "the duration of the Stun is increased by " + Mathf.Round(_stunBoost * 100) + "% and ";
        debugString += "the critical strike chance of " + _name + " is increased by ";
        debugString += Mathf.Round(_critBoost * 100) + "%. ";
		   
        _descriptionLineCount = 5;
        return debugString;
    }

    public override string GetMenuText() {
        string debugString = string.Empty;

        debugString += "Shoot an enemy with your weapon for " + Mathf.Round(_dmgMod * 100) + "% damage. If the target is Stunned, ";
		debugString += "the duration of the Stun is increased by " + Mathf.Round(_stunBoost * 100) + "% and ";
        debugString += "the critical strike chance of " + _name + " is increased by ";
        debugString += Mathf.Round(_critBoost * 100) + "%. \n";
        
        return debugString;
    }

    public override string GetMenuText_NextLevel() {
        string debugString = string.Empty;

        debugString += "Shoot an enemy with your weapon for " + Mathf.Round(_dmgMod*100) + "% damage. If the target is Stunned, ";
        debugString += "the duration of the Stun is increased by " + lC + Mathf.Round(_stunBoost *100) + "%" + lCe + " and ";
        debugString += "the critical strike chance of " + _name + " is increased by " + lC + Mathf.Round(_critBoost * 100) + "%" + lCe + ".";
		
        return debugString;
    }

    public override int GetTuCost() {
        int tu = (int) (Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 +  _casterTuMod);        
        if (tu < 5) tu = 5;

        return tu;
    }

    public virtual int GetStunBoost(int stun) {
        // stun is an int, so stun / 5 drops the remainder. For example, stun 23 at 0.3 gives 4*0.3
        // = 1.2, which rounds to 1, for 5 TU. Stun 40 at 0.5 gives 20. The result is always a
        // multiple of 5 and at least 5.
        int tu = (int) (Mathf.Round(stun / 5 * _stunBoost));
        tu = tu * 5;
        if (tu < 5) {
            tu = 5;
        }
        return tu;
    }

    public override int GetTooltip(FloatingTooltipController tooltip) {
        // Dual wield is recomputed on every preview. It needs the passive at a level above zero
        // and a pistol equipped.
        isDualWield = false;
        smuggler = _caster.gameObject.GetComponent<PASSIVE_DualWield>();
        if (smuggler && smuggler.abilityLevel > 0 && _caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol) {
            isDualWield = true; 
        }

        fanTheHammers = _caster.gameObject.GetComponent<PASSIVE_FanTheHammers>();

        int tu = -1;
        // This snapshot decides the crit and stun bonuses when the attack runs, even if the stun
        // changes before then.
        isStunned = _target.GetIsStunned();

        tu = GetTuCost();

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;
        
        // The preview scales by _dmgMod, then adds the caster modifier as a fraction. A 10-20
        // weapon with _casterDmgMod 0.2 shows 12-24.
        dmgMin *= _dmgMod;
        dmgMax *= _dmgMod;

        if (_casterDmgMod != 0) {
            dmgMin += dmgMin * _casterDmgMod;
            dmgMax += dmgMax * _casterDmgMod;
        }

        hC = GetHitChance();
        string hitString = GetHitString(hC);

        tooltip.text_TU.text = tu + " Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
        tooltip.text_hit.text = hitString;

        if (isStunned) tooltip.text_special.text = "+ " + Mathf.Round(_critBoost * 100) + "% crit vs. this target and boost Stun duration by " + Mathf.Round(_stunBoost * 100) + "% ";
        else tooltip.text_special.text = "Bonus vs. Stunned targets. Target is not Stunned!";

        tooltipCreated = tooltip;   

        // A non-ranged weapon still fills the tooltip but marks the ability as failed with the
        // requirement text.
        if (!_casterWeapon.isRanged) {
            AbilityFail(_useReqMetText);
        }
        
        CombatTargetingScript.CreateElipse(_target, true);

        return tu;
    }

    public override bool RequirementsAreMet(Character caster, Character target) {
        if (caster.Inventory.GetWeapon().isRanged) {
            return true;
        }
        else return false;
    }

    public override IEnumerator Execute() {
        _completeDelay = 0.1f;

        // StartCoroutine runs DoExploitWeakness up to its first yield right away. That adds the
        // shot timing to _completeDelay before the wait below reads it.
        StartCoroutine(DoExploitWeakness());

        yield return new WaitForSeconds(_completeDelay);
        Complete(0.1f);
    }
    
    IEnumerator DoExploitWeakness() {
        float damage = new float();
        bool hit = true;

        int attackCount = 1;
        float attackDelay = 0;

        // Dual wield fires the whole shot sequence twice, with 0.2 seconds after each pass.
        if (isDualWield) {
            attackCount = 2;
            attackDelay = 0.20f;
        }

        bool stunBoosted = false;

        int counter = _caster.Inventory.GetWeapon().ShotCount;
        float shotTotal = counter;
        float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;
        bool playSingleAttackSound = false;
        string sfxString = null;

        // With no delay between shots, one sound plays for the whole burst instead of one per hit.
        if (shotTimer == 0) playSingleAttackSound = true;

        // For example, 3 shots at 0.1 seconds with dual wield add 2*(0.3+0.2) = 1.0, for a total
        // delay of 1.1.
        _completeDelay += (attackCount * ( (shotTimer * shotTotal)  + attackDelay));
        
        _damageCaused = 0;
        _hitTarget = false;

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;
        
        if (playSingleAttackSound) {
            PlayWeaponSoundEvent(0);
        }

        while (attackCount > 0) {
            counter = _caster.Inventory.GetWeapon().ShotCount;
            bool attackHit = false;

            while (counter > 0) {
                if (CombatManagerScript.HitCheck(_caster, _target, 0) == hit) {
                    ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target); 
                    
                    damage = Random.Range(dmgMin, dmgMax);
                    damage *= _dmgMod;
                    // One damage roll is split across the weapon's shots. A roll of 12 with 3
                    // shots gives 4 per hit.
                    damage = Mathf.Round(damage / shotTotal);
                    _damageCaused += damage;
                    
                    if (damage < 1) damage = 1;
                    
                    _hitTarget = true;
                    attackHit = true;

                    // Event 1 plays for each shot that has more shots after it, and event 0 plays
                    // for the final shot.
                    if (!playSingleAttackSound) {
                        if (counter > 1) 
                            PlayWeaponSoundEvent(1);
                        else
                            PlayWeaponSoundEvent(0);
                    }

                    // The crit modifier is reset on every hit and set only when the target was
                    // stunned at preview time.
                    _critChanceMod = 0;
                    if (isStunned == true) _critChanceMod = _critBoost;
                    
                    InflictDamage(_target, _caster, damage, true, true, true);

                }
                else { //MISS
                    // The miss receives the last hit's damage, or 0 if no shot has hit yet.
                    DoAbility_Miss(_target, (int) damage);
                }

                counter--;
                // The wait happens only between shots, never after the last one.
                if (shotTimer > 0 && counter > 0) yield return new WaitForSeconds(shotTimer);
            }
                    
            // Shield damage is applied only for an attack in which at least one shot landed.
            if (attackHit == true) {
                ApplyShieldDamage(_target);

                // The stun boost and impact effect happen at most once per use, on the first
                // attack pass that hits.
                if (!stunBoosted) {
                    stunBoosted = true;
                    GameObject impact = null;

                    if (isStunned == true) { 
                        EFFECT_Stun stun = _target.gameObject.GetComponent<EFFECT_Stun>();
                        // A target flagged as stunned but without an EFFECT_Stun component gets
                        // neither the boost nor an impact effect.
                        if (stun) {

                            impact = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Smuggler/CheapShot/CheapShotImpact_Stun")) as GameObject;
                            impact.transform.position = _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f);

                            stunBoosted = true;
                            // The stun amount is truncated to an int before GetStunBoost computes
                            // the added TU.
                            int stunAmount = (int) stun.amount;
                            int boost = GetStunBoost(stunAmount);
                            print(_name + " boosted Stun on " + _target + " from " + stunAmount + " by " + boost + " TU! ");
                            stun.IncreaseStun(boost);
                        }
                    }
                    else {
                        impact = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Smuggler/CheapShot/CheapShotImpact_NoStun")) as GameObject;
                        impact.transform.position = _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f);
                    }
                }
            }
            attackCount--;
            // The delay also runs after the final pass. It is zero unless dual wielding.
            yield return new WaitForSeconds(attackDelay);
        }
    }

}
