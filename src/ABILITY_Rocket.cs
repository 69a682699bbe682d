/*
 * A rocket attack with a standard form and a "Shredder" form chosen by isRiggo. Init sets base
 * stats, then SetLeveledStats fills damage, crit and hit bonuses from the points invested, and the
 * text and tooltip methods read those fields. Execute decides hit or miss at once and launches a
 * rocket projectile that carries the result. SM_SlerpControlComplete runs when that projectile
 * arrives and applies damage, burn, shield damage and armor shredding or bomblets before calling
 * Complete. attackParticle links the launch to the callback.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Rocket : Ability {

    /// <summary>
    /// Crit chance added only against a target without a shield.
    /// </summary>
    float _critBoost;
    /// <summary>
    /// Added on top of _dmgMod only against a target without a shield.
    /// </summary>
    float _dmgBoost;
    int hitBoost = 15;

    /// <summary>
    /// The rocket spawned by DoAttackParticle; SM_SlerpControlComplete acts only on callbacks from
    /// this instance.
    /// </summary>
    SlerpControl attackParticle;
    
    /// <summary>
    /// Switches to the Shredder form: lower damage, a 0.75 TU modifier, and armor destruction
    /// instead of bomblets at 3 points.
    /// </summary>
    public bool isRiggo = false;
    /// <summary>
    /// Fraction of target armor destroyed; 0.3 is shown as 30%.
    /// </summary>
    public float riggoShredder = 0.3f;

    //Constructor
    public Ability_Rocket () {
        hitBoost = 15;
        riggoShredder = 0.3f;
    }
    
    
    public override void Init () {
        _name = "Rocket Strike";
        _tuMod = 1;
        _cooldown = 4;
        _dmgMod = 0;
        _hitMod = 0;
    
        // Runs after the defaults so the variant values win; the cooldown stays 4 either way.
        if ( isRiggo ) {
            _name = "Shredder Rocket";
            _tuMod = 0.75f;
            _cooldown = 4;
        }
        
        
        // Must come after the variant block because SetLeveledStats reads isRiggo.
        SetLeveledStats(PointsInvested());
    }
    
    

    
    public override void SetLeveledStats ( int points ) {
        
        // Points 0 and 1 share stats; any value outside 0 to 3 leaves every field unchanged.
        switch( points ){
        case 0:
        case 1:
            _dmgMod = 1.25f;
            
            if ( isRiggo ) _dmgMod = 0.5f;
            
            
            _dmgBoost = 0.25f;
            _critBoost = 0.1f;
            // _hitMod goes to HitCheck; hitBoost holds the same number for the text.
            _hitMod = 15;
            hitBoost = 15;
            break;
        
        case 2:
           // Example at 2 points against an unshielded target: 1.35 + 0.5 = 1.85x weapon damage,
           // or 0.75 + 0.5 = 1.25x for the Shredder form.
           _dmgMod = 1.35f;
            
            if ( isRiggo ) _dmgMod = 0.75f;
                
            
            _dmgBoost = 0.5f;
            _critBoost = 0.15f;
            _hitMod = 20;
            hitBoost = 20;
            break;
        
        case 3:
            _dmgMod = 1.5f;
            
            if ( isRiggo ) _dmgMod = 1;
            
            
            _dmgBoost = 0.75f;
            _critBoost = 0.2f;
            _hitMod = 30;
            hitBoost = 30;
            break;
        }
    }
    
    
    
    
    public override void DoHitShake() {
        DoScreenShake(0.04f, 2 );
    }
    
    public override void DoMissShake() {
        DoScreenShake(0.01f, 0.5f );
    }
        
    
    
    public override string GetDescriptiveText () {
        
        var _string = string.Empty;
    
        _string += "Fire a rocket that deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage.\n";
        _string += "If the target has no shield, crit chance is boosted " + lC + Mathf.Round(_critBoost*100) + "%" + lCe + " and damage by " + lC + Mathf.Round(_dmgBoost*100) + "%" + lCe + ". ";
     
        _string += "\n\n" + _name + " has a bonus " + lC + "+" + hitBoost + "%" + lCe + " chance to hit";
    
        // Burn text appears from 2 points, matching the ApplyBurn condition in
        // SM_SlerpControlComplete.
        if ( PointsInvested() >= 2 ) _string += " and will "+ burnWord + " for " + lC + Mathf.Round(burnDmg*100) + "%" + lCe + " of damage over " + burnDmgDuration + " turns.";
        else _string += ".";
    
        if ( isRiggo ) {
            if ( PointsInvested() >= 3 ) _string += "\n\n" + "If the target has no active shield, "  + _name + " destroys " + lC + Mathf.Round(riggoShredder*100) + "%" + lCe + " of target armor.";
        }
        
        else {
            
            if ( PointsInvested() >= 3 ) {
                
                _string += "\n\n"+GetBombletsText(false);
                _string += " " + _name + " drops a bomb if it deals damage.";

            }
        }
     
        return _string;
    
    }
    

    
    public override string GetMenuText () {
                
        // Menu text is the current description plus previews that depend on how many points are
        // invested.
        var _string = GetDescriptiveText();
    
        // Appended only while no points are invested.
        if ( PointsInvested() < 1 ) _string += "\n" + _rankTwoTextPreview + lG + "Upon impact, Burn for " + Mathf.Round(burnDmg*100) + "%" + " of damage over " + burnDmgDuration + " turns."+ lCe;
        
        if ( isRiggo ) {
            if ( PointsInvested() < 2 ) _string += "\n" + _rankThreeTextPreview + lG + "If the target has no active shield, "  + _name + " destroys " + Mathf.Round(riggoShredder*100) + "%" + " of target armor." + lCe;
        }
        
        else {
            
            // Appended while fewer than 2 points are invested.
            if ( PointsInvested() < 2 ) {
            
                _string += "\n" + _rankThreeTextPreview + lG + GetBombletsText(true);
                _string += " " + _name + " drops a bomb if it deals damage."+ lCe;
            }
            
        }
       
        return _string;
    
    }
    

    
    public override string GetMenuText_NextLevel () {
    
        var _string = string.Empty;
    
        _string += "Rocket deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage. ";
     
        _string += "If target has no shield, crit chance is boosted " + lC + Mathf.Round(_critBoost*100) + "%" + lCe + " and damage by " + lC + Mathf.Round(_dmgBoost*100) + "%" + lCe + ". ";
     
        _string += "Bonus " + lC + "+" + hitBoost + "%" + lCe + " chance to hit.";

        if ( PointsInvested() == 1 ) _string += "\n" + _rankTwoText + lC+ "Upon impact, Burn for " + Mathf.Round(burnDmg*100) + "%" + " of damage over " + burnDmgDuration + " turns."+ lCe;

        // For the Shredder form this line is added whatever the point count.
        if ( isRiggo ) _string += "\n" + _rankThreeText + lC + "If the target has no active shield, "  + _name + " destroys " + Mathf.Round(riggoShredder*100) + "%" + " of target armor." + lCe;
        else if ( PointsInvested() == 2 ){
            _string += "\n" + _rankThreeText + lC + GetBombletsText(false);
            _string += " " + _name + " drops a bomb if it deals damage."+ lCe;
        }
        
        return _string;
    }

    
    
    public override int GetTuCost () {
        
        // Weapon TU cost divided by 5, scaled by _tuMod, rounded, times 5, plus the caster's
        // modifier. For example, TUCost 40 with _tuMod 0.75 gives 8 * 0.75 = 6, then 30. The
        // result is floored at 5.
        int _tuCost = (int)( ( Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 ) + _casterTuMod );
        if ( _tuCost < 5 ) _tuCost = 5;
        return _tuCost;
    }
        
    
    
    public override int GetTooltip ( FloatingTooltipController tooltip ) {
        
        if ( BombletControl.GetInstance() ) BombletControl.GetInstance().CleanList();
        
        int _tu = -1;
        
        _tu = GetTuCost();
        
        tooltip.text_special.text = "" ;
        
        // Uses the same shield test as SM_SlerpControlComplete, so the displayed range uses the
        // same multiplier as the hit.
        if ( !_target.GetIsShielded() ) {
            
            if ( PointsInvested() >= 2 ) tooltip.text_special.text = "Burn and b";
            else tooltip.text_special.text = "B" ;
            
            tooltip.text_special.text += "onus damage and critical hit vs target with no shield. ";
            
            CalculateDamageRange( _dmgMod + _dmgBoost );
        }
        else {
            CalculateDamageRange( _dmgMod );
            tooltip.text_special.text += "No bonus vs target with shield. ";
        }
        
        if ( isRiggo ){
            if ( !_target.GetIsShielded() && PointsInvested() >= 3 ) tooltip.text_special.text += "Destroys target armor.";
        }

        
        hC = GetHitChance();

        string _stringHC = GetHitString(hC);
        
        tooltip.text_TU.text = _tu.ToString() + " Time Units";
        
        tooltip.text_title.text = _name;
        
        // dmgMin and dmgMax are read here after CalculateDamageRange has been called above.
        tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
        tooltip.text_hit.text = _stringHC;
        
        tooltipCreated = tooltip;
        
        // Draws the targeting ellipse around the current target.
        CombatTargetingScript.CreateElipse( _target, true );
        
        return _tu;
    }
    
    
    /// <summary>
    /// Returns an empty enumerator straight away; damage is applied later, when the rocket reaches
    /// its target.
    /// </summary>
    public override IEnumerator Execute () {
        
        DoMissShake();
        
        PlayPositionalFMODEvent("event:/abilities/soldier/rocket_strike", _target);
        
        // The hit is decided before launch, and the projectile only carries the result.
        bool _hit = CombatManagerScript.HitCheck( _caster, _target, _hitMod );
        
        DoAttackParticle( _hit );
        
        return new object[0].GetEnumerator();
        
    }
    
    
    public override void SM_SlerpControlComplete ( SlerpControl slerp ) {

        if ( slerp != attackParticle ) return;

        bool _hit = slerp.isHit;

        // Resets to the raw weapon range, replacing whatever the tooltip left in these fields.
        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;
        
        
        // The explosion spawns at the rocket's position on both hit and miss.
        GameObject instance = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Rocket/Rocket_Explosion"),slerp.transform.position,Quaternion.identity);
        GameObject impact = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Rocket/Soldier_Rocket_Impact"),Vector3.zero,Quaternion.identity);

        float _dmgRoll = 0;

        if (_hit == true) {
    
            DoChromaEffect();
            
            DoHitShake();
			
            // Example: a weapon roll of 16 at 3 points against an unshielded target gives 16 *
            // (1.5 + 0.75) = 36. A _casterDmgMod of 0.1 then adds 3.6, for 39.6.
            _dmgRoll = UnityEngine.Random.Range(dmgMin,dmgMax); 
            
            // Reset on each hit so a crit bonus from an earlier use does not carry over.
            _critChanceMod = 0;
            
            if ( !_target.GetIsShielded() ) {
                _critChanceMod += _critBoost;
                _dmgRoll *= _dmgMod + _dmgBoost;
                
                if ( isRiggo && PointsInvested() >= 3 ) DestroyArmor( _target, riggoShredder );
            }
            else {
                _dmgRoll *= _dmgMod;
            }
            
            _dmgRoll += _dmgRoll*_casterDmgMod;
            
            
            
            InflictDamage( _target, _caster, _dmgRoll, true, false, true );
    
            // Damage per turn is the rounded burn total split over the duration.
            if ( PointsInvested() >= 2 ) ApplyBurn( _target, _caster, Mathf.Round(_dmgRoll*burnDmg) / burnDmgDuration, burnDmgDuration );
        
            ApplyShieldDamage( _target );
    
        }
        else {
    
            DoMissShake();
            
            // _dmgRoll is still 0 on this path.
            DoAbility_Miss( _target, (int)_dmgRoll );
        }

        if ( attackParticle ) Destroy(attackParticle.gameObject);

        if ( isRiggo ) {
            
        }
        else if ( PointsInvested() >= 3 ) SoldierBomblets();

        Complete(0.1f);
    }
    
    
    public override void DoAttackParticle ( bool isHit ) {
    
        GameObject rocket = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Rocket/SoldierRocket"), Vector3.zero, Quaternion.identity);
        
        attackParticle = rocket.GetComponent<SlerpControl>();
    
        // Points the projectile's completion callback at this object, which
        // SM_SlerpControlComplete then filters.
        attackParticle.Listener = gameObject;
        
        attackParticle.targetLoc = _target.myHitFx.transform.position;
        attackParticle.isHit = isHit;
        attackParticle.startLoc  = Vector3.zero;
        attackParticle.targetCharacter = _target;
    
        if ( !isHit ) {
            
            // Random.Range with ints excludes 100, so 51 of the 100 values shift the miss left by
            // 0.5 and 49 shift it right.
            if ( Random.Range(0,100) <= 50 ) attackParticle.targetLoc.x -= 0.5f;
            else attackParticle.targetLoc.x += 0.5f;
            
        }
        
        attackParticle.SetBounce();
        // Set last, after every field the projectile needs has been assigned.
        attackParticle.go = true;
    
    }

}
