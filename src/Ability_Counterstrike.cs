/*
 * Defines a weapon attack whose damage and crit chance rise when the target is the caster's last
 * attacker. Init calls SetLeveledStats, which sets the stats from the points invested, and the
 * text and tooltip methods read those stats. GetTooltip previews damage and lazily caches the
 * caster's PASSIVE_Prototype, which the malfunction roll in Execute reads, so a tooltip must be
 * built before execution. Execute hands off to a coroutine that may retarget on a malfunction,
 * then runs one hit check per weapon shot and completes after the combined shot delays.
 */
using System;
using System.Collections;
using UnityEngine;

using UnityScript.Lang;

[Serializable]
public class Ability_Counterstrike : Ability {
	private float _dmgMod_base;
	private float _dmgMod_perPoint;
	
	private float _counterDmg;
	/// <summary>
	/// _counterDmg_base and _critBoost_base are never assigned here, so they stay 0 and the
	/// per-point values alone set those bonuses.
	/// </summary>
	private float _counterDmg_base;
	private float _counterDmg_perPoint;

	private float _critBoost;
	private float _critBoost_base;
	private float _critBoost_perPoint;
	
	/// <summary>
	/// Passed to the target's ThreatBoost on every landed shot.
	/// </summary>
	private float _threatBoost;
	
	/// <summary>
	/// Only assigned in GetTooltip, and MalfunctionCheck reads it.
	/// </summary>
	private PASSIVE_Prototype prototype;
	
	//-------------------------------------------------
    // CTOR
    //-------------------------------------------------	
	public Ability_Counterstrike () 
	{
		_dmgMod_base = 0.50F;
		_dmgMod_perPoint = 0.167F;
		
		_counterDmg_perPoint = 0.33F;
		
		_critBoost_perPoint = 0.05F;
		
		_threatBoost = 1.00F;
	}
	
	//-------------------------------------------------
    // INIT
    //-------------------------------------------------
    public override void Init () {
    	_name = "Counterstrike";
		_icon = "Prototype_B1";
		
		_cooldown = 0;
		_dmgMod = 0;
    	_tuMod = 1.0F;
    	
    	_useCasterWeapon = true;
    	
    	// Replaces the zeroed _dmgMod above with the value for the invested points.
    	SetLeveledStats (PointsInvested());
    }
    
    //-------------------------------------------------
    // REFRESH DISPLAY
    //-------------------------------------------------
    public override void RefreshDisplay() {
    	bool name = true;
    	// If a weapon reports both melee and ranged, the ranged check runs second, so
    	// "Countershot" wins; if it reports neither, the name is left unchanged.
    	if ( _owner.Inventory.GetWeapon().isMelee == name )
    		_name = "Counterstrike";
    	if ( _owner.Inventory.GetWeapon().isRanged == name )
    		_name = "Countershot";
    }
    
    //-------------------------------------------------
    // SET LEVELED STATS
    //-------------------------------------------------
    public override void SetLeveledStats ( int points ) {
    	switch ( points ) {
    		// Zero and one point both use the one-point values: 0.50 + 0.167 = 0.667 damage, a
    		// 0.33 counter bonus and a 0.05 crit boost.
    		case 0: case 1: _dmgMod = _dmgMod_base + ( _dmgMod_perPoint * 1 );
    			_counterDmg = _counterDmg_base + ( _counterDmg_perPoint * 1 );
    			_critBoost = _critBoost_base + ( _critBoost_perPoint * 1 );
    			
    		break;
    		// At 3 points: 0.50 + 0.501 = 1.001 damage, a 0.99 counter bonus and a 0.15 crit
    		// boost.
    		case 2: case 3: case 4: case 5: _dmgMod = _dmgMod_base + ( _dmgMod_perPoint * points );
    			_counterDmg = _counterDmg_base + ( _counterDmg_perPoint * points );
    			_critBoost = _critBoost_base + ( _critBoost_perPoint * points );
    		break;
    		// Any count outside 0 to 5 only logs, leaving the previous stats in place.
    		default: Debug.Log ( "ERROR: Could not find a case for PointsInvested() = " + points );
    		break;
    	}
    }
    
    //-------------------------------------------------
    // GET DESCRIPTIVE TEXT
    //-------------------------------------------------
    public override string GetDescriptiveText () {
    	string text = String.Empty;
		// Percentages are rounded for display, so 0.667 shows as 67%.
		text += "Attack the target with your weapon for " + Mathf.Round ( _dmgMod * 100 ) + "% damage. ";
    	
    	text += "If the target was the last enemy to strike you, ";
    	
    	text += "the damage is increased by " + Mathf.Round ( _counterDmg * 100 ) + "% and the critical strike chance is increased by " + Mathf.Round ( ( _critBoost * 100 ) ) + "%. ";
    	
    	
    	// Reports how many lines the description occupies and is reset on every call.
    	_descriptionLineCount = 6;
    	return text;
    }
    
    //-------------------------------------------------
    // GET MENU TEXT
    //-------------------------------------------------
    public override string GetMenuText () {
    	string text = String.Empty;
		text += "Attack the target with your weapon for " + Mathf.Round ( ( _dmgMod * 100 ) ) + "%  damage. ";
    	
    	text += "If the target was the last enemy to strike you, ";
    	
    	text += "the damage is increased by " + Mathf.Round ( ( _counterDmg * 100 ) ) + "% and the critical strike chance is increased by " + Mathf.Round ( ( _critBoost * 100 ) ) + "%. \n";
    	
    	return text;
    }
    
    //-------------------------------------------------
    // GET MENU TEXT -- NEXT LEVEL
    //-------------------------------------------------
    public override string GetMenuText_NextLevel () {
    	string text = String.Empty;
		// Same sentences as GetMenuText, but each number is wrapped between lC and lCe.
		text += "Attack the target with your weapon for " + lC + (Mathf.Round ( ( _dmgMod * 100 ) ) + "%") + lCe + " damage. ";
    	
    	text += "If the target was the last enemy to strike you, ";
    	
    	text += "the damage is increased by " + lC + (Mathf.Round ( ( _counterDmg * 100 ) ) + "%") + lCe + " and the critical strike chance is increased by " + lC + (Mathf.Round ( ( _critBoost * 100 ) ) + "%") + lCe + ". ";
    	
    	return text;
    }
    
    //-------------------------------------------------
    // GET TU COST OVERRIDE
    //-------------------------------------------------
    public override int GetTuCost ( float mod ) {
		// Rounds the weapon cost in steps of 5 scaled by mod, then adds the caster modifier:
		// TUCost 40 gives 8*5 = 40 at mod 1.0 and 4*5 = 20 at mod 0.5. Any result below 5 is
		// raised to 5.
		int TU = (int) ( Mathf.Round ( _casterWeapon.TUCost / 5 * mod ) * 5 + _casterTuMod );
		if ( TU < 5 )
			TU = 5;
		
		return TU;
	}
    
    //-------------------------------------------------
    // GET TOOLTIP
    //-------------------------------------------------
    public override int GetTooltip ( FloatingTooltipController tooltip ) {
    	int TU = -1;
    	TU = GetTuCost ( _tuMod );
    	// The preview starts with no crit bonus; only a landed counter hit in Use_Counterstrike
    	// sets one.
    	_critChanceMod = 0;
    	
    	dmgMin = _casterWeapon.DamageMin;
    	dmgMax = _casterWeapon.DamageMax;
    	
    	dmgMin *= _dmgMod;
    	dmgMax *= _dmgMod;
    	
    	// Modifiers stack multiplicatively in this order: a min of 10 at _dmgMod 0.667 is 6.67,
    	// the 0.33 counter bonus makes 8.87, and a caster mod of 0.1 makes 9.76, shown as 10.
    	if (_target == _caster.lastAttacker) {
    		dmgMin += dmgMin * _counterDmg;
    		dmgMax += dmgMax * _counterDmg;
    	}
    	
    	if ( _casterDmgMod != 0 ) {
    		dmgMin += dmgMin * _casterDmgMod;
    		dmgMax += dmgMax * _casterDmgMod;
    	}
    	
    	hC = GetHitChance();
    	string hitText = GetHitString ( hC );
    	
    	tooltip.text_TU.text = TU + " Time Units";
    	tooltip.text_title.text = _name;
    	
    	// This is the only place the prototype is looked up, and Execute's malfunction roll
    	// depends on it.
    	if ( !prototype )
    		prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();
    	
    	tooltip.text_hit.text = hitText;
    	tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
    	
    	tooltipCreated = tooltip;
    	
    	if (_target == _caster.lastAttacker)
    		tooltip.text_special.text = "Bonus vs this target!";
    	else
    		tooltip.text_special.text = "No bonus vs this target";
    	
    	CombatTargetingScript.CreateElipse ( _target, true );
    	
    	return TU;
    }
    
	//-------------------------------------------------
    // EXECUTE
    //-------------------------------------------------
    public override IEnumerator Execute () {
    	// The real work runs in the started coroutine, and the empty enumerator lets the caller's
    	// iteration end at once. Completion comes from the Complete call at the end of
    	// MalfunctionCheck.
    	StartCoroutine (MalfunctionCheck());
    	return UnityRuntimeServices.EmptyEnumerator;
    }
    
    private IEnumerator MalfunctionCheck () {
    	// Random.Range with int arguments excludes the maximum, so the roll is 1 to 99. The
    	// ability malfunctions when the roll is at or below the prototype's global malfunction
    	// value.
    	int roll = UnityEngine.Random.Range(1, 100);
    	if ( roll <= prototype.GetGlobalMalfunction() ) {
    		CreateMessage("Counterstrike has malfunctioned! ", 1.0F);
    		// On a malfunction the attack goes to a character returned by GetRandomCharacter,
    		// after a one-second pause for the message.
    		_target = CombatManagerScript.GetRandomCharacter ( _target );
    		yield return new WaitForSeconds(1);
    	}
    	
    	_completeDelay = 0.1F;
		// StartCoroutine runs Use_Counterstrike up to its first yield before returning, so the
		// shot delays are already in _completeDelay when the wait below reads it. For example, 3
		// shots at 0.2 s give 0.1 + 0.6 = 0.7 s.
		StartCoroutine ( Use_Counterstrike() );
		yield return new WaitForSeconds(_completeDelay);
		Complete(0.1F);
    }
    
    //-------------------------------------------------
    // USE COUNTERSTRIKE
    //-------------------------------------------------
    //melee attack
	public virtual IEnumerator Use_Counterstrike () {
		bool hitFlag = true;
		// Each weapon shot gets its own hit check; a ShotCount of 0 skips the loop and deals
		// nothing.
		int counter = _caster.Inventory.GetWeapon().ShotCount;
		float shotTotal = counter;
		float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;
		_completeDelay += shotTimer * shotTotal;
		
		_damageCaused = 0;
		_hitTarget = false;
		
		while ( counter > 0 ) {
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			float damage = UnityEngine.Random.Range ( dmgMin, dmgMax );
			damage *= _dmgMod;
	   		damage += damage * _casterDmgMod;
	   		
	   		// Total damage is split over the shots and rounded: a roll of 30 at 0.667 is 20.01,
	   		// which over 2 shots is 10 per shot.
	   		damage = Mathf.Round ( damage / shotTotal );
	   		
	   		// _damageCaused accumulates this value, taken before the minimum of 1 and before the
	   		// counter bonus.
	   		float recordedDamage = damage;
	   		if ( damage < 1 )
				damage = 1;
						
			//crit buff resets on every hit check
			_critChanceMod = 0;
				
			if ( CombatManagerScript.HitCheck ( _caster, _target, _hitMod ) == hitFlag ) {
				ParticleManagerScript.CreatePlayerWeaponParticle ( _caster, _target );
				_damageCaused += recordedDamage;
				
				// The counter bonus applies per landed shot, so 10 becomes 13.3 at 0.33. The crit
				// boost lasts for this hit only.
				if (_target == _caster.lastAttacker) { 
					damage += damage * _counterDmg;
					_critChanceMod = _critBoost;
				}
				
				_target.ThreatBoost(_threatBoost);
				
				InflictDamage(_target, _caster, damage, true, true, true);
				ApplyShieldDamage ( _target );
			} else {
				// A miss reports the per-shot damage truncated to an int.
				DoAbility_Miss(_target, (int) damage);
			}
			counter --;
			
			// With a zero delay, all shots fire in the same frame.
			if ( shotTimer > 0 )
				yield return new WaitForSeconds(shotTimer);
		}
	}
}
