/*
 * Runs an area flash bang against every mob. After a toss particle and a two-second wait, each mob
 * that passes a hit check gets random Blind stacks and a Time Unit push, then, by rank, a
 * resistible Confusion and a chance of Stun. Rank values from SetLeveledStats feed the effects,
 * the tooltip and the description text. Time costs and penalties come from the caster weapon's
 * TUCost in steps of five, with a floor of five. CombatInit must run before Execute, since it
 * loads the prefabs used there.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

[System.Serializable]
public class Ability_FlashBang : Ability{
	
	private float _hitDecrease;
	private int _hitDecreaseMin;
	private int _hitDecreaseMax;
	private float _tuPenalty;
	private int _confuseChance;
	
	
	/// <summary>
	/// Stun odds as a percent and stun length as a fraction of weapon TUCost, both used from rank
	/// 3.
	/// </summary>
	private int stunChance;
	private float stunAmount;
	
	
	public Ability_FlashBang(){
		
		_hitDecrease = 0;
		_hitDecreaseMin = 1;
		_hitDecreaseMax = 1;
		_confuseChance = 50;
		
		stunChance = 30;
		stunAmount = 0.3f;
		
	}
	
	public override void CombatInit()
	{
		// The Confusion particle is loaded only when not yet held, while the toss prefab is
		// reloaded on every call.
		if( !con )
			con = (GameObject)Resources.Load( "Prefabs/EFX/Effects/Other/Generic_Confuse_Particle" );
		
		f = (GameObject)Resources.Load( "Prefabs/EFX/Effects/Abilities/Smuggler/Flashbang/Smuggler_FlashbangToss" );
		
	}
	
	public override void Init()
	{
	
		_name = "Flash Bang";
		_cooldown = 6;
		_dmgMod = 0;
		_tuMod = 1f;
		
		DealsDamage = false;
		
		_abilityCanCrit = false;
				
		SetLeveledStats( PointsInvested() );
	}
	
	public override void SetLeveledStats( int points )
	{
		// With no default branch, any other rank keeps the previous values, starting from those
		// set in the constructor.
		switch( points ){
			
			case(0): 
			case(1):
				
				_hitDecreaseMin = 1;
				_hitDecreaseMax = 2;
				_tuPenalty = 0.1f;
				_confuseChance = 30;
				
				break;
			
			case(2):
			
				_hitDecreaseMin = 1;
				_hitDecreaseMax = 3;
				_tuPenalty = 0.15f;
				_confuseChance = 30;
				
				break;
			case(3):
			
				_hitDecreaseMin = 1;
				_hitDecreaseMax = 4;
				_tuPenalty = 0.2f;
				_confuseChance = 50;
				
				break;
			
		}
	}
	
	public override string GetDescriptiveText(){
		
		string str = string.Empty;
		
		
		str += "Disorient all targets, applying ";

		str +=  lC + _hitDecreaseMin + " - " + _hitDecreaseMax + lCe + " stacks of " + blindWord + ", reducing hit chance " + lC + blindAmount + "%" + lCe + " for " + blindDuration + " turns, ";

		str += "and " + dazeWord + " for " + lC + Mathf.Round( _tuPenalty * 100 ) + "%"+ lCe + " of the Time Unit value of your weapon.";
		
		
		// The Confuse line starts at rank 2. Rank 3 extends the same sentence with the stun
		// clause; otherwise the sentence closes with a period.
		if( PointsInvested() >= 2 ){
			
			str += "\n\n" + lC + _confuseChance + "%" + lCe + " chance to " + confuseWordAlt + " targets for 1 turn";
		
			if( PointsInvested() >= 3 )
				str += " and " + lC + stunChance +"%" + lCe + " chance to " + stunWord + " for " + lC + Mathf.Round( stunAmount * 100 ) + "%" + lCe + " of the Time Unit value of your weapon.";
			else
				str += ".";
		}
		
		return str;
		
	}
	
	
	public override string GetMenuText(){
	
		string str = GetDescriptiveText();
		
		if( PointsInvested() < 2 )
			str += "\n" + _rankTwoTextPreview + lG + _confuseChance + "% chance to Confuse enemies for 1 turn." + lCe;
		
		if( PointsInvested() < 2 )
			str += "\n" + _rankThreeTextPreview + lG + stunChance + "% chance to Stun enemies for " + Mathf.Round( stunAmount * 100 ) + "% of the Time Unit value of your weapon." + lCe;
		
		
		return str;
		
	}
	
	public override string GetMenuText_NextLevel(){
			
		string str = string.Empty;
		
		str += "Apply " + lC + _hitDecreaseMin + " - " + _hitDecreaseMax + lCe + " stacks of " + blindWord + " and " + dazeWord + " for " + lC + (_tuPenalty * 100) + "%"+ lCe + ". ";
				
		if( PointsInvested() >= 2 )
			str += lC + _confuseChance + "%" + lCe + " chance to " + confuseWordAlt + " targets.";
		
		if( PointsInvested() == 1 )
			str += "\n" + _rankTwoText + lC + _confuseChance + "% chance to Confuse enemies for 1 turn. " + lCe;
		
		if( PointsInvested() == 2 )
			str += "\n" + _rankThreeText + lC + stunChance + "% chance to Stun enemies for " + Mathf.Round( stunAmount * 100 ) + "% of the Time Unit value of your weapon." + lCe;
		
		
		return str;
		
	}
		
	public override int GetTuCost(){
			
		// Rounds the weapon cost to a multiple of 5 before adding the caster modifier. For
		// example, TUCost 42 with _tuMod 1 gives 8 fives, so 40, then plus _casterTuMod. Results
		// under 5 become 5.
		int i = (int)( Mathf.Round( _casterWeapon.TUCost / 5 * _tuMod ) * 5 + _casterTuMod );
		
		if( i < 5 )
			i = 5;
		
		return i;
		
	}
	
	public override int GetTuPenalty( float mod ){
			
		// Same rounding without the caster modifier. With TUCost 40, mod 0.1 gives 0.8, which
		// rounds to 1, so 5; mod 0.2 gives 1.6, so 10; mod 0.15 gives 1.2, so 5 again.
		int i = (int)( Mathf.Round( _casterWeapon.TUCost / 5 * mod ) * 5 );
		
		if( i < 5 )
			i = 5;
		
		return i;
	
	}
	
	//tooltip code
	public override int GetTooltip( FloatingTooltipController tooltip ){
		
		float kill = -1;
		
		// The cost is kept in a float for display and cast back to int on return.
		kill = GetTuCost();
		
		hC = GetHitChance();
		string hT = GetHitString( hC );
		
		tooltip.text_TU.text = kill.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_hit.text = hT;

		tooltip.text_special.text = "Throw a Flash Bang to Blind and Daze targets for " + GetTuPenalty( _tuPenalty ) + " Time Units.";

		if( PointsInvested() >= 2 ){
			tooltip.text_special.text += " " + _confuseChance + "% chance to Confuse";
			
			if( PointsInvested() >= 3 )
				tooltip.text_special.text += " and " + stunChance + "% chance to Stun";
			
			tooltip.text_special.text += " all targets.";
		}
		
		tooltipCreated = tooltip;
		
		// Clears old target markers and draws one on every mob, since the flash bang affects all
		// of them.
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		
		Character[] mobs = null;
					
		mobs = CombatManagerScript.GetMobArray();
			
		foreach( Character m in mobs ){
			CombatTargetingScript.CreateElipse( m, false );
		}
		
		return (int)kill;

	}
	
	public override IEnumerator Execute(){
		
		bool willHit = true;
		
		PlaySound( "event:/abilities/smuggler/flashbang", _target );			
		
		DoAttackParticle();
		
		// All effects land two seconds after the sound and toss particle start.
		yield return new WaitForSeconds( 2.0f );
		
		DoChromaEffect();
				
		
		int penalty = GetTuPenalty( _tuPenalty );
						
		Character[] mobs = null;
			
		mobs = CombatManagerScript.GetMobArray();
		
		bool playedSound = false;		
		
		foreach( Character target in mobs ){
			// Each mob rolls separately. Misses go to DoAbility_Miss with zero and get none of the
			// effects below.
			if( CombatManagerScript.HitCheck( _caster, target, _hitMod ) == willHit ){
				
				yield return null;
				
				_hitDecrease = Random.Range( _hitDecreaseMin, _hitDecreaseMax );
				target.DoFlinch();
				// Integer Random.Range excludes its upper bound, so adding 1 makes the stack count
				// span min to max inclusive, e.g. 1 to 3 at rank 2.
				for( int i = Random.Range( _hitDecreaseMin, _hitDecreaseMax + 1 ); i > 0; i-- )
					ApplyBlind( target, _caster );
				
				// Only the first mob hit gets true as the last TuPushFast argument; every later
				// mob gets false.
				if( !playedSound ){
					playedSound = true;
					TuPushFast( target, GetTuPenalty( _tuPenalty ), true );
				}
				else
					TuPushFast( target, GetTuPenalty( _tuPenalty ), false );				

				
				if( PointsInvested() >= 2 ){
					
					// Elite and Rare charm modifiers subtract from the chance, e.g. 50 minus an
					// elite's 20 leaves 30. At zero or below, the target is reported immune
					// without a roll.
					int success = _confuseChance;
					
					EFFECT_Elite elite = target.gameObject.GetComponent<EFFECT_Elite>();
					if( elite )
						success -= elite._charmMod;
					
					EFFECT_Rare rare = target.gameObject.GetComponent<EFFECT_Rare>();
					if( rare )
						success -= rare._charmMod;
					
					if( success > 0 ){
						// The roll range is 1 to 100 inclusive, so a chance of 30 succeeds on 30
						// of 100 rolls.
						if( Random.Range( 1, 101 ) <= success ){
							
							//apply confuse effect
							EFFECT_Confusion confuseEffect = target.gameObject.GetComponent<EFFECT_Confusion>();
						
							// A target that is already confused keeps its existing effect, which
							// is neither refreshed nor stacked.
							if( !confuseEffect ){
								confuseEffect = target.gameObject.AddComponent<EFFECT_Confusion>();
								confuseEffect.Init( target, _caster, 1, false );
								
								confuseEffect.SpawnParticle( con );
							}
							
						}
						else{
							CombatManagerScript.CreatePopUpMessageFloating( target, "RESIST" );
							ShowCombatLog( target, "resisted Confusion!" );
						}
					}
					else{
						CombatManagerScript.CreatePopUpMessageFloating( target, "IMMUNE" );
						ShowCombatLog( target, "is immune to Confusion!" );
					}
				}
				
				
				if( PointsInvested() >= 3 ){
					yield return null;
					
					if( Random.Range( 1, 101 ) <= stunChance ){
						// A new Stun component is added whether or not one exists. It lasts
						// GetTuPenalty(stunAmount): with TUCost 40, 0.3 gives 2.4, which rounds to
						// 2 fives, so 10 Time Units.
						EFFECT_Stun stun = target.gameObject.AddComponent<EFFECT_Stun>();
						stun.Init( target, _caster, GetTuPenalty( stunAmount ) );
					}
				}
				
				
			}
			else
				DoAbility_Miss( target, 0 );
			
		}

		
		// Finishes the ability once every mob has been processed.
		Complete( 0.5f );

	}
	
	
	/// <summary>
	/// Toss prefab that CombatInit must load before DoAttackParticle instantiates it.
	/// </summary>
	GameObject f;
	
	public override void DoAttackParticle(){
		
		
		GameObject go = GameObject.Instantiate(f, _target.transform.position, Quaternion.identity);
		
		
		// The integer range is 1 to 99, so 50 of 99 rolls flip the particle horizontally by
		// negating its x scale.
		if( Random.Range( 1, 100 ) <= 50 ){
			float x = -go.transform.localScale.x;
			go.transform.localScale = new Vector3( x, go.transform.localScale.y, go.transform.localScale.z );
		}
		
	}
	
	/// <summary>
	/// Empty override, so nothing runs when the effect ends.
	/// </summary>
	public override void EffectEnded(){}
}
