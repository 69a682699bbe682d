/*
 * Core Dump spends stored charges, taken from the crash count reached through Proto(), to strike a
 * random enemy once per charge and splash weaker damage onto the rest. The tooltip, the
 * requirement check and the attack each refresh charges by clamping that count to maxCharges.
 * After attacking, the unspent remainder is written back to the same count. MissionStart zeroes
 * the count, Execute launches the attack coroutine after a half-second delay, and SM_CombatOver
 * stores any charges still held while the caster lives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_CoreDump : Ability {
/// <summary>
/// Owner's PASSIVE_Prototype component, cached at mission start and looked up again at combat end
/// if still missing.
/// </summary>
private PASSIVE_Prototype prototype;
private bool isMalfunction;
/// <summary>
/// Usable charges: the crash count clamped to 0..maxCharges, refreshed by SetCharges and left at
/// the unspent remainder after an attack.
/// </summary>
private int charges;
private float chargeBoost = 0.1f;
private int maxCharges = 8;
private float otherDmg = 0.15f;
public GameObject coreDump;
public GameObject coreDumpAwesomer;
/// <summary>
/// Fraction of max health restored per charge at rank 3, so 5 charges heal 10%.
/// </summary>
private float heal = 0.02f;


public override void Init () {
	_name = "Core Dump";
	_tuMod = 0.25f; //modifies the cost of special ability (melee cost is 60, this will be 25%)
	_cooldown = 0; //number of turns the ability is on cooldown
	_useReqMetText = "Requires 1 charge to activate";
	
	//abilities with chance to fail
	_baseErrorChance = 0;
    SetLeveledStats( PointsInvested() );
}

    public override void SetLeveledStats( int points ) {
        // Ranks 0 and 1 share the lowest values, and any other point count leaves the fields as
        // they were.
        switch ( points ) {
            case 0:
            case 1:
                _dmgMod = 0.30f;
                otherDmg = 0.15f;
                maxCharges = 5;
                break;
            case 2:
                _dmgMod = 0.4f;
                otherDmg = 0.2f;
                maxCharges = 7;
                break;
            case 3:
                _dmgMod = 0.5f;
                otherDmg = 0.25f;
                maxCharges = 10;
                break;
        }
    }
    
    public override string GetDescriptiveText() {
        return GetMenuText();
    }
    
    public override string GetMenuText() {
        string text = string.Empty;
        text += "When you malfunction, " + _name + " gains a charge.\nUse all charges to attack once per charge, " +
        "dealing " + lC + Mathf.Round( _dmgMod * 100 ) + "%" + lCe + " weapon damage to a random target";
        if ( PointsInvested() >= 2 ) {
            text += ", applying "+blindWord+", "+corruptWord+", or "+shockWord+",";
        }
        text += " and "+ lC + Mathf.Round( otherDmg * 100 ) + "%"+ lCe + " weapon damage to all other targets. " +
        "\n\n" +"Stores "+ lC + maxCharges+ lCe +" charges";
        if ( PointsInvested() >= 3 ) {
            text += " and each heals " + lC + Mathf.Round( heal * 100 ) + "%" + lCe + " health.";
        } else text += ".";
        
        if ( PointsInvested() < 1 ) text += "\n" + _rankTwoTextPreview + lG + "Target is afflicted by Blind, Corrupt, or Shock." + lCe;
        if ( PointsInvested() < 2 ) text += "\n" + _rankThreeTextPreview + lG + "Heal " + Mathf.Round( heal * 100 ) + "% of health for each charge used." + lCe;
        return text;
    }
    
    public override string GetMenuText_NextLevel() {
        string text = string.Empty;
        text += "Deal " + lC + Mathf.Round( _dmgMod * 100 ) + "%" + lCe + " weapon damage "+
        "and " + lC + Mathf.Round( otherDmg * 100 ) + "%"+ lCe +" weapon damage to other targets. "+
        "Stores "+ lC + maxCharges + lCe +" charges.";
        if ( PointsInvested() == 1 ) text += "\n" + _rankTwoText + lC + "Target is afflicted by Blind, Corrupt, or Shock." + lCe;
        if ( PointsInvested() == 2 ) text += "\n" + _rankThreeText + lC + "Heal " + Mathf.Round( heal * 100 ) + "% of health for each charge used." + lCe;
        return text;
    }
    
public override int GetTuCost(){ 
	// Scales the weapon cost in steps of 5 and then adds the caster modifier, e.g. a TUCost of 60
	// gives 60/5*0.25 = 3, rounded and times 5 = 15, plus _casterTuMod, never below 5.
	int cost = (int)( Mathf.Round( _casterWeapon.TUCost / 5 * _tuMod ) *  5 + _casterTuMod );
    if ( cost < 5 ) cost = 5;
	return cost;
}
    
public override void AbilityIcon_Exit( AbilityIcon aI ) {
    Proto().UpdateMeter();
}

public override void AbilityIcon_Enter( AbilityIcon aI ) {
    Proto().UpdateMeter( _baseErrorChance );
}
    
/// <summary>
/// Charges are never stored separately from the crash count, so each caller rereads it; counts
/// above the rank's cap are clipped, e.g. 9 crashes with maxCharges 7 give 7.
/// </summary>
private void SetCharges() {
    charges = Proto().GetCrashCount();
    charges = Mathf.Clamp( charges, 0, maxCharges );
}
    
	public override void MissionStart () {
		prototype = _owner.gameObject.GetComponent<PASSIVE_Prototype>();
        // Zeroing the crash count makes each mission start with no charges.
        if ( prototype ) prototype.SetCrashCount( 0 );
	}

public override int GetTooltip(FloatingTooltipController tooltip) {
    int cost = GetTuCost();
    tooltip.text_TU.text = cost + " Time Units";
    tooltip.text_title.text = _name;
    
    // Charges must be refreshed here so the damage range, header and failure text reflect the
    // current crash count.
    SetCharges();
    
    if ( charges > 0 ) {
        _abilityCanCrit = true;
        CalculateDamageRange( _dmgMod );
        hC = GetHitChance();
        string hS = GetHitString( hC );
        tooltip.text_hit.text = hS;
        // Shows the per-charge range times the charge count, e.g. 10-14 with 3 charges reads 30 -
        // 42, although each charge rolls separately and may hit a different target.
        tooltip.text_damage.text = Mathf.Round( dmgMin * charges ) + " - " + Mathf.Round( dmgMax * charges );
        if ( charges == 1 ) tooltip.SetDamageHeader( "DAMAGE ( " + charges + " CHARGE ) " );
        else tooltip.SetDamageHeader( "DAMAGE ( " + charges + " CHARGES ) " );
        tooltip.text_special.text = "\n";
        if ( PointsInvested() >= 2 ) {
            if ( PointsInvested() >= 3 ) tooltip.text_special.text += "Heal yourself and ";
            tooltip.text_special.text += "Blind, Corrupt, or Shock and damage a random target and deal minor damage to all other targets.";
        } else tooltip.text_special.text = "Deal damage to random target and minor damage to all other targets.";
    }
    
    tooltipCreated = tooltip;
    	
    // With no charges, the tooltip still fills in cost and title but marks the ability as failed.
    if ( charges < 1 ) AbilityFail( _useReqMetText );
    
    if ( charges > 0 ) {
        Character[] mobs = CombatManagerScript.GetMobArray();
        // Every mob gets a targeting ellipse because the strikes pick targets at random.
        foreach( Character c in mobs ) CombatTargetingScript.CreateElipse( c, false );
    }
    
    return cost;
}

public override bool RequirementsAreMet ( Character caster, Character target ) {
	// Stores the caster because Use_CoreDump heals and rolls hits through _caster.
	_caster = caster;
    SetCharges();
    if ( charges < 1 ) return false;
	return true;
}

public override IEnumerator Execute() {
    _completeDelay = 0.1f;
    isMalfunction = false;
    PlaySound( "event:/abilities/prototype/core_dump_atk" );
    yield return new WaitForSeconds(0.5f);
    StartCoroutine( Use_CoreDump() );
}

public virtual IEnumerator Use_CoreDump() {
    bool abilityHits = true;
    SetCharges();
    int count = charges;
    
    // The heal is paid up front for all charges, e.g. 200 max health times 0.02 times 5 charges
    // restores 20, rounded up.
    if ( PointsInvested() >= 3 ) _caster.RestoreHealth( (int)Mathf.Ceil( _caster.GetMaxHealth() * ( heal * charges ) ), _name );
    while ( count > 0 ) {
        DoChromaEffect();
        count--;
        _target = CombatManagerScript.GetRandomMob();
        // If no mob is left, the remaining count is written back, so unspent charges carry over.
        if ( !_target ) {
            Finished_CoreDump( count );
            yield break;
        }
        Object.Instantiate( coreDumpAwesomer, _target.myHitFx.transform.position, Quaternion.identity );
        
        CalculateDamageRange( _dmgMod );
        float damage = Random.Range( dmgMin, dmgMax );
        
        PlaySound( "event:/abilities/prototype/core_dump_hit", _target );
        // A miss on the main target skips the status effect, shield damage and all splash damage.
        if ( CombatManagerScript.HitCheck( _caster, _target, _hitMod ) == abilityHits ) {
            InflictDamage( _target, _caster, damage, true, true, true );
            if ( PointsInvested() >= 2 ) {
                List<string> effects = new List<string>();
                // Only effects the target lacks are candidates, e.g. an already blinded target
                // gets shock or corrupt at even odds, and a target with all three gets nothing.
                if ( !HasBlind( _target ) ) effects.Add( "blind" );
                if ( !HasShock( _target ) ) effects.Add( "shock" );
                if ( !HasCorrupt( _target ) ) effects.Add( "corrupt" );
                if ( effects.Count > 0 ) {
                    string choose = effects[ Random.Range( 0, effects.Count ) ];
                    switch ( choose ) {
                        case "blind": ApplyBlind( _target, _caster ); break;
                        case "shock": ApplyShock( _target, _caster ); break;
                        case "corrupt": ApplyCorrupt( _target, _caster ); break;
                    }
                }
            }
            
			ApplyShieldDamage (_target);
            
            // Splash damage is rolled once per charge and shared by every other mob, each of which
            // makes its own hit check.
            CalculateDamageRange( otherDmg );
            damage = Random.Range( dmgMin, dmgMax );
            
            Character[] mobs = CombatManagerScript.GetMobArray();
            foreach ( Character mob in mobs ) {
                if ( mob && mob != _target ) {
                    if ( CombatManagerScript.HitCheck( _caster, mob, _hitMod ) == abilityHits) {
                        InflictDamage( mob, _caster, damage, true, true, true );
                    }
                    else DoAbility_Miss( mob, (int)damage );
                }
            }
        }
        else DoAbility_Miss( _target, (int)damage );
        yield return new WaitForSeconds(0.5f);
    }
    // Reaching here means every charge was spent, so count is 0 and the crash count is cleared.
    Finished_CoreDump( count );
}

private void Finished_CoreDump( int count ) {
    // Writing the remainder to the crash count keeps it and charges in step for the next
    // SetCharges call.
    Proto().SetCrashCount( count );
    charges = count;
    Complete(0.1f);
}

public override void SM_CombatOver() {
    bool abilityHits = true;
    base.SM_CombatOver();
    // charges holds its value from the last SetCharges call or Core Dump use, and that value is
    // written back when combat ends if the caster is still alive.
    if ( charges > 0 && _caster && _caster.GetIsAlive() == abilityHits ) {
        // The prototype is looked up again in case MissionStart found no component on the owner.
        if ( !prototype ) prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();
        if ( prototype ) prototype.SetCrashCount( charges );
    }
}
}
