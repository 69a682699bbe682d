/*
 * Resolves a melee, armor-piercing strike whose damage grows with the combo points on the target,
 * with bonuses from Death Note stacks at rank 2 and above and doubled damage on low-health targets
 * at rank 3. CombatStart attaches an EFFECT_DeathNote component to the first Cyberninja in the
 * party and points it back at this ability. GetTooltip previews the damage range and hit chance,
 * and Execute is a coroutine that rebuilds the same numbers, rolls the damage, applies it and
 * restores the room's lighting. A target at or below the health cutoff is always hit in both
 * paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Ability_Assassinate : Ability {

    /// <summary>
    /// Combo points on the target, read again at the start of GetTooltip and of Execute rather than
    /// kept between calls.
    /// </summary>
    private int cp;
    private float cpDmg;
    /// <summary>
    /// Fraction of max health at or below which IsVulnerable holds. SetLeveledStats sets it to
    /// 0.20, 0.25 or 0.30 by rank.
    /// </summary>
    private float cutoff;
    private float cutoffDmg;

    public bool direc;

    List<Ability> abils;

    /// <summary>
    /// Seconds Execute waits after dimming the lights before the attack visuals start.
    /// </summary>
    float lightDelay;

    /// <summary>
    /// The value Execute passes to Game.SetTimeScale for the slice, and the waits that follow the
    /// slice.
    /// </summary>
    float slowTimeScale;
    float attackDelay;
    float sliceDelay;
    float postDmgDelay;

    public Color ambientColor;

    public GameObject particleAssassin; 

    public GameObject particleMale;
    public GameObject particleFemale;

    public Ability_Assassinate() {
        cutoff = 0.20f;
        cutoffDmg = 0.05f;

        direc = true;
        abils = new List<Ability>();

		lightDelay = 1.00f;

        slowTimeScale = 0.20f;
        attackDelay = 0.20f; 
        sliceDelay = 0.02f;
        postDmgDelay = 0.80f;

        dmgModHidden = 1.00f;

        chargeBoost = 0.05f;
	}

    /// <summary>
    /// Passed alongside _dmgMod to the combo point damage helpers for both the text and the damage
    /// math.
    /// </summary>
    float dmgModHidden;
    int charges;
    float chargeBoost;

    EFFECT_DeathNote _passiveEffect;

    /// <summary>
    /// Adds a charge only when at least one point is invested in this ability.
    /// </summary>
    public virtual void DeathNoteAdded(Character t) {
        if (PointsInvested() <= 0)
            return;

        Debug.Log("Death Note added a charge to " + this);

        charges++;
    }

    public override void Init()
    {
        _name = "Assassinate";

        _useReqMetText = "Requires Melee Weapon";

        _useCasterWeapon = true;

        _cooldown = 7;

        _tuMod = 1.00f;

        Pierce_Armor = true;
        
        // Runs last, so the rank values replace the constructor defaults for cutoff and
        // chargeBoost.
        SetLeveledStats(PointsInvested());
    }

    public override void CombatStart() {
        if(PointsInvested() <= 0) return;

        // Removes the passive from an earlier combat before a new one is added, so the components
        // do not pile up.
        if(_passiveEffect) _passiveEffect.RemoveEffect();

        if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();

        // Cleared first, so if no Cyberninja is found the caster stays null and no passive is
        // attached.
        _caster = null;

        if (CombatManagerScript) {
            Character[] playerArray = CombatManagerScript.GetPlayerArray();

            foreach(Character c in playerArray) {
                if (c && (c as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Cyberninja) {
                    _caster = c;
                    break;
                }
            }
        }

        if (_caster && _caster.GetIsAlive() == true) {
            _passiveEffect = _caster.gameObject.AddComponent<EFFECT_DeathNote>();
            _passiveEffect.reference = this;
            _passiveEffect.caster = _caster;
            // The passive takes whatever _target holds when combat starts.
            _passiveEffect.target = _target;
        }
    }

    public override void SetLeveledStats(int points)
    {
        // Points 0 and 1 share the rank-1 values. Any value outside 0 to 3 leaves the current
        // fields as they are.
        switch (points)
        {
            case 0:
            case 1:
                _dmgMod = 1.00f;

                cutoff = 0.20f;

                chargeBoost = 0.05f;

                break;
            case 2:
                _dmgMod = 1.25f;

                cutoff = 0.25f;

                chargeBoost = 0.05f;

                break;
            case 3:
                _dmgMod = 1.50f;

                cutoff = 0.30f;

                chargeBoost = 0.10f;

                break;
		}
    }

    public override string GetDescriptiveText()
    {
        string newString = string.Empty;

        newString += ("Strike from the shadows with an armor-piercing attack for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage plus " + lC + ComboPointDamageDisplay(_dmgMod, dmgModHidden) + lCe + " per point. ");

        // The Death Note sentence only appears once rank 2 is reached, matching the damage code.
        if (PointsInvested() >= 2)
            newString += ("Applying " + deathNoteWords + " adds charges to " + _name + ", boosting damage " + lC + Mathf.Round(chargeBoost * 100) + "%" + lCe + " per charge.");
            
        newString += ("\n\nIf the target is below " + lC + Mathf.Round(cutoff * 100) + "%" + lCe + " health, " + _name + " cannot miss or be dodged");
        
        if(PointsInvested() >= 3)
            newString += (" and deals " + lC + "2x" + lCe + " damage.");
        else
            newString += (".");

        return newString;
    }

    public override string GetMenuText()
    {
        string retString = GetDescriptiveText();

        if (PointsInvested() < 1) retString += "\n" + _rankTwoTextPreview + lG + "Death Notes boost damage." + lCe;
        if (PointsInvested() < 2) retString += "\n" + _rankThreeTextPreview + lG + "Deals 2x damage to targets near death." + lCe;
        return retString;
    }

    public override string GetMenuText_NextLevel()
    {
        string retString = string.Empty;

        retString += ("Deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage plus " + lC + ComboPointDamageDisplay(_dmgMod, dmgModHidden) + lCe + " per point. ");

        if (PointsInvested() >= 2)
            retString += (deathNoteWords + " boost base damage " + lC + Mathf.Round(chargeBoost * 100) + "%" + lCe + ".");
       
        if (PointsInvested() == 1) retString += "\n" + _rankTwoText + lC + "Death Notes boost damage." + lCe;
        if (PointsInvested() == 2) retString += "\n" + _rankThreeText + lC + "Deals 2x damage to targets near death." + lCe;

        return retString;
    }

    bool IsVulnerable(Character t) {
        // For example, with 200 max health and a cutoff of 0.25, the target is vulnerable at 50
        // health or less.
        return (t.GetCurrentHealth() <= t.GetMaxHealth() * cutoff);
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int tuCost = GetTuCost();

        cp = GetComboPointsOnTarget(_target, _caster);

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

        
        // Each combo point adds the per-point bonus from ComboPointDamageFor on top of the base
        // multiplier. With no points, only the base multiplier is used.
        if (cp > 0)
            CalculateDamageRange(_dmgMod + (ComboPointDamageFor(_dmgMod, dmgModHidden, cp) * cp));
        else
            CalculateDamageRange(_dmgMod);

        if(PointsInvested() >= 2) {
            EFFECT_DeathNote note = _target.gameObject.GetComponent<EFFECT_DeathNote>();

            if(note) {
                // Each Death Note stack adds chargeBoost of the current value. With a chargeBoost
                // of 0.10 and 3 stacks, a minimum of 40 becomes 52.
                dmgMin += dmgMin * (chargeBoost * note.GetStackCount());
                dmgMax += dmgMax * (chargeBoost * note.GetStackCount());
            }
        }

        if(PointsInvested() >= 3 && IsVulnerable(_target)) {
            dmgMin *= 2;
            dmgMax *= 2;
        }

        // The caster modifier is a fraction applied last. A value of 0.2 raises 52 to 62.4.
        if (_casterDmgMod != 0) {
            dmgMin += (dmgMin * _casterDmgMod);
            dmgMax += (dmgMax * _casterDmgMod);
        }

        hC = GetHitChance();
        // Overrides the rolled hit chance so the preview agrees with Execute, where a vulnerable
        // target cannot be missed.
        if (IsVulnerable(_target)) hC = 100;

        string hitString = GetHitString(hC);
        
        tooltip.text_TU.text = tuCost.ToString() + " Time Units";
        tooltip.text_title.text = _name;
        tooltipCreated = tooltip;

        tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - "  + Mathf.Round(dmgMax).ToString();
        tooltip.SetDamageHeader("DAMAGE " + ComboPointDamageText(cp));
        tooltip.text_hit.text = hitString;
        tooltip.text_special.text = "Strike from the shadows to deliver an armor-piercing fatal blow.";

        // The failure reasons are reported, but the tooltip is still filled in and the cost is
        // still returned.
        if (cp <= 0)
            AbilityFail("Requires Combo Points on target. ");

        if (_casterWeapon.Category != Item_Weapon.WeaponCategory.Melee)
            AbilityFail(_useReqMetText );
        
        CombatTargetingScript.CreateElipse(_target, true);

        return tuCost;
    }

	public override int GetTuCost()
	{
		// Rounds the scaled weapon cost to a multiple of 5 before adding the caster modifier. A
		// TUCost of 50 with _tuMod 1 gives 50 plus that modifier.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        if (tuCost < 5) tuCost = 5;
        return tuCost; 
    }

	public override bool RequirementsAreMet(Character caster, Character target)
	{
        // Needs a melee weapon and at least one combo point on the target.
        if (!caster.Inventory.GetWeapon().isMelee || GetComboPointsOnTarget(target, caster) == 0)
            return false;

        return true;
    }

    public override IEnumerator Execute()
    {
        Game.PlayBattleCamAnim("BattleCam_Ninja_Assassinate");

        _completeDelay = 0.1f; 

        // Combo points are read before any waits, so the damage uses the count from the moment the
        // ability began.
        cp = GetComboPointsOnTarget(_target, _caster);

        BattleRoomScript.GetInstance().DimLights(2.0f); 

        BattleRoomScript.GetInstance().ChangeAmibent(ambientColor, 3.0f); 
        
        _hitTarget = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
        // A vulnerable target turns a failed hit check into a hit.
        if (IsVulnerable(_target)) _hitTarget = true; 

        // The last argument passes 1 for a hit and 0 for a miss to the sound event's "hit"
        // parameter.
        if(_hitTarget) 
            PlaySound("event:/abilities/cyber_ninja/assassinate", "hit", 1);
        else
            PlaySound("event:/abilities/cyber_ninja/assassinate", "hit", 0);

        yield return new WaitForSeconds(lightDelay);

        DoChromaEffect(); 
        DoAttackParticle();
        yield return new WaitForSeconds(attackDelay);
        
        Game.SetTimeScale(slowTimeScale);

        yield return new WaitForSeconds(sliceDelay);

        // dmgMin and dmgMax are shared fields that GetTooltip also writes, so they are rebuilt
        // from the weapon's base values here.
        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

        if (cp > 0)
            CalculateDamageRange(_dmgMod + (ComboPointDamageFor(_dmgMod, dmgModHidden, cp) * cp));
        else
            CalculateDamageRange(_dmgMod);

        if (PointsInvested() >= 2) {
            EFFECT_DeathNote deathNote = _target.gameObject.GetComponent<EFFECT_DeathNote>();

            if (deathNote) {
                dmgMin += dmgMin * (chargeBoost * deathNote.GetStackCount());
                dmgMax += dmgMax * (chargeBoost * deathNote.GetStackCount());
            }
        }

        if (_casterDmgMod != 0) {
            dmgMin += (dmgMin * _casterDmgMod);
            dmgMax += (dmgMax * _casterDmgMod);
        }

        float damage = UnityEngine.Random.Range(dmgMin, dmgMax);

        // Doubling happens after the random roll, which scales the result the same way as doubling
        // both ends of the range in the tooltip.
        if (PointsInvested() >= 3 && IsVulnerable(_target)) {
            Debug.Log("ATK Vulnerable target boosts damage min from " + damage + " -> " + (damage * 2));
            damage *= 2;
        }

        if (_hitTarget)
        {
            // Combo points are only used up on a hit, so a miss leaves them on the target.
            ConsumeComboPoint(_target, _caster, 5);

            GameObject hitFX;

            hitFX = Instantiate(particleAssassin);
            hitFX.transform.localPosition = _target.myHitFx.transform.position;

            InflictDamage(_target, _caster, damage, true, true, true);

            ApplyShieldDamage(_target);
        }
        else
        {
            DoAbility_Miss(_target, (int)damage);

        }

        yield return new WaitForSeconds(postDmgDelay);

        // Slow motion ends after the post-damage pause. The lights are then restored after a
        // further half second, reversing the dimming and ambient change from the start.
        Game.ReleaseTimeScale();

        yield return new WaitForSeconds(0.5f);

        BattleRoomScript.GetInstance().UpLights(2.0f);
        BattleRoomScript.GetInstance().ResetAmibent(1.0f);

        Complete(0.1f); 
    }

    public override void DoAttackParticle()
    {
        GameObject particle = null;

        // Any gender string other than "Male" gets the female particle.
        if (casterGender == "Male")
            particle = Instantiate(particleMale, _target.transform.position, Quaternion.identity);
        else
            particle = Instantiate(particleFemale, _target.transform.position, Quaternion.identity);

        int flip = 0;

        if (_hitTarget)
            flip = 1;
        else
            flip = 0;
    }

}
