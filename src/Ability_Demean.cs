/*
 * Defines a taunting weapon attack that, after a malfunction check, hits the target and then
 * attaches EFFECT_Demean and EFFECT_Taunt to it. Init calls SetLeveledStats last to set the rank
 * stats. The text, tooltip and Execute methods branch further on PointsInvested to add the crit
 * reduction and the crit-doubled duration. Execute either stops early when the malfunction
 * resolution takes over the turn, or attacks, waits half a second and applies fresh effects to a
 * living target before completing.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Ability_Demean : Ability {
	//How its changed from the base
	private float _hitDecrease;
	/// <summary>
	/// Held as a positive fraction and applied to the effect as a negative value from two points
	/// on.
	/// </summary>
	private float critNerf;
	
	private PASSIVE_Prototype prototype;
	
	//-------------------------------------------------
    // CTOR
    //-------------------------------------------------	
	public Ability_Demean ()
	{
		critNerf = 0.30F;
	}
	
	//-------------------------------------------------
    // INIT
    //-------------------------------------------------
    public override void Init () {
    	_name = "Demean";
		_icon = "Prototype_B2";

		_cooldown = 3;
    	_dmgMod = 0;
    	_tuMod = 0.5F;
    	// SetLeveledStats overwrites this for 0 to 3 points; any other count matches no case there
    	// and keeps this 3 and the _dmgMod of 0.
    	_duration = 3;
    	// A percent chance, used by the malfunction check, the icon meter and the menu disclaimer.
    	_baseErrorChance = 5;
    	
    	_useCasterWeapon = true;
    	
    	SetLeveledStats ( PointsInvested() );
    }
    
    //-------------------------------------------------
    // SET LEVELED STATS
    //-------------------------------------------------
    public override void SetLeveledStats ( int points ) {
    	switch ( points ) {
    		// Zero points gets the one-point values.
    		case 0: case 1: _dmgMod = 0.50F;
    			_hitDecrease = 0.10F;
    			_duration = 2;
    		break;
    		
    		case 2: _dmgMod = 0.65F;
    			_hitDecrease = 0.13F;
    			_duration = 3;
    		break;
    		
    		case 3: _dmgMod = 0.80F;
    			_hitDecrease = 0.15F;
    			_duration = 4;
    		break;
    		
    	}
    }
    
    //-------------------------------------------------
    // AbilityIcon_Exit
    //-------------------------------------------------
    public override void AbilityIcon_Exit(AbilityIcon aI) {
    	// Leaving the icon calls UpdateMeter with no argument, while entering passes
    	// _baseErrorChance so the meter reflects this ability.
    	Proto().UpdateMeter();
    }
    
    //-------------------------------------------------
    // AbilityIcon_Enter
    //-------------------------------------------------
    public override void AbilityIcon_Enter(AbilityIcon aI) {
    	Proto().UpdateMeter(_baseErrorChance);
    }

    
    //-------------------------------------------------
    // GET DESCRIPTIVE TEXT
    //-------------------------------------------------
    public override string GetDescriptiveText () {
    	string text = String.Empty;
		text += "Deal " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage and deliver a stinging insult to ";
    	
    	text += tauntWord + " the target to attack, reducing damage they deal to you " + lC + Mathf.Round(_hitDecrease*100) + "%" + lCe;
    	
    	// The crit reduction and the doubled duration are described only from three points; at
    	// that rank a duration of 4 shows as doubling to 8.
    	if ( PointsInvested() >= 3 )
    		text += ", and reduce their critical hit chance " + lC + Mathf.Round(critNerf*100) + "%" + lCe;
    	else
    		text += ".";
    		
    	if ( PointsInvested() >= 3 )
    		text += "\n\n" + lC + _duration + lCe + " turn duration. On crit, duration is doubled to " + lC + (_duration * 2) + lCe + ".";
    	else
    		text += " " + lC + _duration + lCe + " turn duration. ";
    	
    	return text;
    }
    
    //-------------------------------------------------
    // GET MENU TEXT
    //-------------------------------------------------
    public override string GetMenuText () {
    	string text = GetDescriptiveText();
    	text += "\n" + errorDisclaimer + _baseErrorChance + "%. ";
    	text += errorLong;
    	
    	//Rank Preview
    	if ( PointsInvested() < 1 )
    		text += "\n" + _rankTwoTextPreview + lG + "Reduce target critical hit chance " + Mathf.Round(critNerf*100) + "%." + lCe;
    	// At zero points both preview lines appear; at one point only the rank-three line does.
    	if ( PointsInvested() < 2 )
    		text += "\n" + _rankThreeTextPreview + lG + "If Demean crits, the duration is doubled." + lCe;
    	
    	return text;
    }
    
    //-------------------------------------------------
    // GET MENU TEXT -- NEXT LEVEL
    //-------------------------------------------------
    public override string GetMenuText_NextLevel () {
    	string text = String.Empty;
		text += "Deal " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage and ";
    	
    	text += "reduce damage the target deals to you " + lC + Mathf.Round(_hitDecrease*100) + "%" + lCe + " for " + lC + _duration + lCe + Turns(_duration) + ". ";
    	
    	// Only the unlock for the next rank is shown: the rank-two text at one point and the
    	// rank-three text at two.
    	if ( PointsInvested() == 1 )
    		text += "\n" + _rankTwoText + lC + "Reduce target critical hit chance " + Mathf.Round(critNerf*100) + "%." + lCe;
    	if ( PointsInvested() == 2 )
    		text += "\n" + _rankThreeText + lC + "If Demean critically hits, the duration is doubled. " + lCe;
    		
    	return text;
    }

    //-------------------------------------------------
    // GET TU COST OVERRIDE
    //-------------------------------------------------
    public override int GetTuCost () {
		// Uses the same 5-step rounding as the weapon cost, scaled by _tuMod 0.5, so TUCost 40
		// gives 4*5 = 20, and the result is never below 5.
		int TU = (int) ( Mathf.Round ( _casterWeapon.TUCost / 5 * _tuMod ) * 5 + _casterTuMod );
		if ( TU < 5 )
			TU = 5;
		
		return TU;
	}
    
    //-------------------------------------------------
    // GET TOOLTIP
    //-------------------------------------------------
    public override int GetTooltip ( FloatingTooltipController tooltip ) {
    	//Tooltip Text
    	int TU = 5;
    	TU = GetTuCost ();
    	
    	//Damage Range
    	CalculateDamageRange(_dmgMod);   	
    	hC = GetHitChance();
		string hitText = GetHitString ( hC );
    	

    	if ( !prototype )
    		prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();        	
    	
    	tooltip.text_TU.text = TU + " Time Units";
    	tooltip.text_title.text = _name;
    	
    	// dmgMin and dmgMax come from the CalculateDamageRange call above.
    	tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
    	tooltip.text_hit.text = hitText;
    	
    	tooltip.text_special.text = "Taunt to reduce target ";
    	// The crit mention keys on two points here, the same threshold at which Execute starts
    	// applying critNerf.
    	if ( PointsInvested() >= 2 )
    		tooltip.text_special.text += "crit and ";
    	tooltip.text_special.text += "damage to you.";
    	
    	
    	tooltipCreated = tooltip;
    	
    	CombatTargetingScript.CreateElipse ( _target, true);
    	
    	return TU;
    }
	
	//-------------------------------------------------
    // EXECUTE
    //-------------------------------------------------
    public override IEnumerator Execute () {
    	//Internal use only!
    	bool trueFlag = true;
    	
    	//Make sure we're not malfunctioning
    	if ( MalfunctionCheck( _baseErrorChance ) ) {
    		//Missed causes something bad to happen!
    		if ( MalfunctionResolution(this) ) {
    			//actually resolve it here
    			yield return null;
    			// When the resolution returns true, the turn ends here and this method neither
    			// attacks nor calls Complete.
    			yield break;
    		} else {
    			//wait for it if we didn't miss
    			yield return new WaitForSeconds ( GetErrorResolveTime() );
    		}
    	}
    
		_completeDelay = 0.10F;
		
		DoChromaEffect();
		DoWeaponAttack(_dmgMod, true);
		
		yield return new WaitForSeconds(0.5F);
		
		// A destroyed or dead target gets no effects, but the ability still waits and completes.
		if ( _target && _target.GetIsAlive() == trueFlag ) {
			PlaySound ( "event:/abilities/prototype/demean" );
			//if the effect already exists, remove it, then apply fresh.
			EFFECT_Demean eff = _target.gameObject.GetComponent<EFFECT_Demean>();
			if ( eff )
				eff.RemoveEffect();
			
			eff = _target.gameObject.AddComponent<EFFECT_Demean>();
			eff.caster = _caster;
			eff.target = _target;
			eff.showAsDebuff = true;
			// Stored as a negative value, so at two points it is -0.13.
			eff.dmgReduction = -_hitDecrease;
			
			if ( PointsInvested() >= 2 )
				eff.critNerf = -critNerf;
			
			// From three points a crit doubles the effect duration, so 4 turns become 8.
			if ( PointsInvested() >= 3 ) {
				if ( _critTarget )
					eff.duration = _duration * 2;
				else
					eff.duration = _duration;
			} else {
				eff.duration = _duration;
			}
			
			
			EFFECT_Taunt taunt = _target.gameObject.GetComponent<EFFECT_Taunt>();
			if ( taunt )
				taunt.RemoveEffect();
			
			// The taunt follows the same doubling rule, and Init is called only after all of its
			// fields are set.
			taunt = _target.gameObject.AddComponent<EFFECT_Taunt>();
			taunt.showAsDebuff = true;
			taunt.caster = _caster;
			taunt.targets.Add(_target);
			taunt.target = _target;
			taunt.duration = _duration;
			if ( PointsInvested() >= 3 && _critTarget )
				taunt.duration = _duration * 2;
			taunt.Init();
			
		}
			
		
		yield return new WaitForSeconds(_completeDelay);
		Complete(1);
	}
}
