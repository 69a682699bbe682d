/*
 * Implements a force-energy attack that strikes one chosen enemy and then bounces to up to
 * _targetMax other enemies, with damage growing after each bounce that hits. SetLeveledStats picks
 * cost, damage, growth and bounce count from the points invested. The text and tooltip methods
 * read those fields, so Init must run before they are shown. Execute spends the energy, resolves
 * the first strike, then starts one AoeAttack coroutine per bounce target. Those coroutines share
 * the bounceDamage and _lastTarget fields, so each hit raises damage for the bounces after it and
 * each bolt starts from the most recently recorded target.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class Ability_AegisStrike : Ability
{
	private PASSIVE_ForceEnergy forceEnergyEffect;
	private int forceEnergy;
	private int _forceCost = 20;
	/// <summary>
	/// Fraction added to bounceDamage on each bounce that hits; with 0.1, a damage of 9 becomes
	/// 9.9, which is then rounded to 10.
	/// </summary>
	private float _dmgBoost_bounce;
	
	/// <summary>
	/// Damage of the current strike, shared by the first strike and every bounce coroutine, so
	/// growth from one hit carries into later bounces.
	/// </summary>
	private float bounceDamage;

	private float _threatBoost = 1;

	private float _weakenAmount = 0.1f;

	/// <summary>
	/// Number of bounces after the first strike, so the text shows _targetMax + 1 enemies in total.
	/// </summary>
	private int _targetMax = 4;
	
	private int hitCount;

	/// <summary>
	/// Target whose hit-effect position is the starting point of the next bounce bolt; the first
	/// strike and each bounce overwrite it.
	/// </summary>
	private Character _lastTarget;

	private Character target0;
	private Character target1;
	private Character target2;
	private Character target3;
	private Character target4;

	private Array validTargets = new Array();

	public GameObject p_strike;
	public GameObject p_bounce;
	
	public override void Init()
	{
		_name = "Aegis Strike";
		_tuMod = 0.5f;
		SetLeveledStats( PointsInvested() );
	}
	
	public override void SetLeveledStats( int points )
	{
		// Ranks 0 and 1 share stats, and any other value leaves the fields as they already are.
		// Higher ranks lower the force cost and add a bounce.
		switch ( points )
		{
			case 0:
			case 1:
				_dmgMod = 0.4f;
				_dmgBoost_bounce = 0.05f;
				_forceCost = 40;
				_targetMax = 2;
				break;
			case 2:
				_dmgMod = 0.45f;
				_dmgBoost_bounce = 0.07f;
				_forceCost = 30;
				_targetMax = 3;
				break;
			case 3:
				_dmgMod = 0.5f;
				_dmgBoost_bounce = 0.1f;
				_forceCost = 20;
				_targetMax = 4;
				break;
		}
		
		// AbilityFail shows this when the caster has less force energy than the cost, so it is
		// rebuilt whenever the cost changes.
		_useReqMetText = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Requires ", _forceCost ), " Force Energy " );
	}
	
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Expend ", oC ), _forceCost ), lCe ), " " ), forceWord ), " to throw a shield of psychic energy that deals " ), lC ), Mathf.Round( _dmgMod * 100 ) ), "%" ), lCe ), " weapon damage " );
		text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "and strikes up to ", lC ), ( _targetMax + 1 ) ), lCe ), " enemies, gaining " ), lC ), Mathf.Round( _dmgBoost_bounce * 100 ) ), "%" ), lCe ), " damage with each strike" );
		
		// The descriptive text mentions shield removal and weakening only at rank 3.
		if ( PointsInvested() >= 3 )
		{
			text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( " and removing ", lC ), "1" ), lCe ), " shield" );
		}

		text = RuntimeServices.op_Addition( text, "." );
		
		if ( PointsInvested() >= 3 )
		{
			text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "\n\nDamaged targets deal ", lC ), Mathf.Round( _weakenAmount * 100 ) ), "%" ), lCe ), " less damage for 1 turn. " );
		}

		return text;
	}
	
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		
		// Adds previews of the rank 2 and rank 3 extras that are not yet unlocked.
		if ( PointsInvested() < 1 )
		{
			text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "\n", _rankTwoTextPreview ), lG ), _name ), " removes 1 shield when it strikes." ), lCe );
		}

		if ( PointsInvested() < 2 )
		{
			text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "\n", _rankThreeTextPreview ), lG ), "Targets deal " ), Mathf.Round( _weakenAmount * 100 ) ), "% less damage for 1 turn." ), lCe );
		}

		text += "\n";
		text += forceEnergyDisclaimer;
		
		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "Expend ", oC ), _forceCost ), lCe ), " " ), forceWord ), " to " );
		text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "deal ", lC ), Mathf.Round( _dmgMod * 100 ) ), "%" ), lCe ), " weapon damage to " ), lC ), ( _targetMax + 1 ) ), lCe ), " enemies. " );
		text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( lC, "+" ), Mathf.Round( _dmgBoost_bounce * 100 ) ), "%" ), lCe ), " damage per strike." );
		
		// Describes only the extra unlocked at the next rank: shield removal when going from 1 to
		// 2, and weakening when going from 2 to 3.
		if ( PointsInvested() == 1 )
		{
			text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "\n", _rankTwoText ), lC ), _name ), " removes 1 shield when it strikes." ), lCe );
		}

		if ( PointsInvested() == 2 )
		{
			text += RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( RuntimeServices.op_Addition( "\n", _rankThreeText ), lC ), "Targets deal " ), Mathf.Round( _weakenAmount * 100 ) ), "% less damage for 1 turn." ), lCe );
		}
		
		return text;
	}
	
	public override int GetTuCost()
	{
		// Scales the weapon's cost by _tuMod in steps of 5, then adds the caster's modifier.
		// TUCost 40 gives 40 / 5 = 8, times 0.5 is 4, times 5 is 20, and then _casterTuMod is
		// added.
		int tuCost = (int) ( Mathf.Round( ( _casterWeapon.TUCost / 5 ) * _tuMod ) * 5 + _casterTuMod );
		// The cost never drops below 5 TU, even with a negative caster modifier.
		if ( tuCost < 5 )
		{
			tuCost = 5;
		}

		return tuCost;
	}
	
	public override int GetTooltip( FloatingTooltipController tooltip )
	{
		_lastTarget = null;

		// Expects a PASSIVE_ForceEnergy component on the caster; its current energy decides
		// whether the ability can be used.
		forceEnergyEffect = _caster.gameObject.GetComponent( typeof(PASSIVE_ForceEnergy) ) as PASSIVE_ForceEnergy;
		forceEnergy = forceEnergyEffect.forceEnergy;
		
		int tuCost = -1;
		tuCost = GetTuCost();

		// Fills dmgMin and dmgMax, which the damage line below reads.
		CalculateDamageRange( _dmgMod );
		hC = GetHitChance();
		string hitText = GetHitString( hC );
		
		tooltip.text_TU.text = RuntimeServices.op_Addition( tuCost.ToString(), " Time Units" );
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = RuntimeServices.op_Addition( RuntimeServices.op_Addition( Mathf.Round( dmgMin ).ToString(), " - " ), Mathf.Round( dmgMax ).ToString() );
		tooltip.SetDamageHeader( "DAMAGE PER TARGET" );
		tooltip.text_hit.text = hitText;
		
		tooltip.text_special.text = RuntimeServices.op_Addition( RuntimeServices.op_Addition( "\nStrike up to ", ( _targetMax + 1 ) ), " targets" );
		
		if ( PointsInvested() >= 2 )
		{
			tooltip.text_special.text = RuntimeServices.op_Addition( tooltip.text_special.text, ", remove 1 shield from each," );
		}

		tooltip.text_special.text = RuntimeServices.op_Addition( tooltip.text_special.text, " and gain damage with each strike." );
		tooltip.ShowForceCost( _forceCost );
		
		tooltipCreated = tooltip;

		forceEnergy = forceEnergyEffect.forceEnergy;
		
		// The tooltip is still filled when energy is short; AbilityFail then reports the
		// requirement text.
		if ( forceEnergy < _forceCost )
		{
			AbilityFail( _useReqMetText );
		}
		
		TargetAllMobs();

		return tuCost;
	}
	
	public override bool RequirementsAreMet( Character caster, Character target )
	{
		// Looks up the energy component only if GetTooltip has not already cached it.
		if ( !forceEnergyEffect )
		{
			forceEnergyEffect = caster.gameObject.GetComponent( typeof(PASSIVE_ForceEnergy) ) as PASSIVE_ForceEnergy;
		}

		forceEnergy = forceEnergyEffect.forceEnergy;
		
		if ( forceEnergy < _forceCost )
		{
			return false;
		}
		
		return true;
	}
	
	public override IEnumerator Execute()
	{
		DoChromaEffect( 0 );
		// Energy is spent before the hit check, so it is used up even if the first strike misses.
		UseForceEnergy( _forceCost );
		
		PlaySound( "event:/abilities/force_psyker/aegis_strike_atk", _target );
		bool isHit = CombatManagerScript.HitCheck( _caster, _target, _hitMod );

		StartCoroutine( DoAttackParticle( isHit, Vector3.zero, true ) );
		// Gives the strike bolt two seconds before damage is applied.
		yield return new WaitForSeconds(2);
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		// Rolls one base value for the whole chain. A 10–20 weapon rolling 15, times 0.5, gives
		// 7.5, and a caster modifier of 0.2 adds 1.5, for 9.
		bounceDamage = Random.Range( dmgMin, dmgMax );
		bounceDamage *= _dmgMod;
		bounceDamage += bounceDamage * _casterDmgMod;

		if ( isHit )
		{
			DoChromaEffect( Random.Range( 1, 8 ) );
			InflictDamage( _target, _caster, bounceDamage, true, true, true );
			PlaySound( "event:/abilities/force_psyker/aegis_strike_hit", _target );
			
			if ( PointsInvested() >= 3 )
			{
				Weaken( _target );
			}

			// The first strike removes a shield at every rank, while bounces do so only from rank
			// 2.
			ApplyShieldDamage( _target );
		}
		else
		{
			DoAbility_Miss( _target, (int) bounceDamage );
		}
		
		_lastTarget = _target;
		
		// Removes the first target so that no bounce hits it again.
		if ( _targets.Contains( _target ) )
		{
			_targets.Remove( _target );
		}

		ShuffleTargets();

		// Bounces go to the first min(_targets.Count, _targetMax) entries of the shuffled list,
		// taken from the highest index down. With 6 candidates and _targetMax 3, the indices are
		// 2, 1 and 0.
		System.Int32 i = _targets.Count;
		if ( i > _targetMax )
		{
			i = _targetMax;
		}

		i--;
		
		while ( i > -1 )
		{
			yield return new WaitForSeconds(0.1f);

			// Each AoeAttack keeps its own copy of _target before its delay, so bounces that start
			// only 0.1s apart each strike their own enemy.
			_target = _targets[ i ];
			StartCoroutine( AoeAttack() );
			
			i--;
		}
		
		// Completes 0.2s after the last bounce is started, without waiting on the bounce
		// coroutines.
		yield return new WaitForSeconds(0.2f);
		Complete( 0 );
	}
	
	private IEnumerator AoeAttack()
	{
		bool trueCheck = true;
		Character bounceTarget = _target;
		
		// Null targets are skipped entirely. Dead ones take no hit but still become the next
		// bounce origin.
		if ( bounceTarget )
		{
			if ( bounceTarget.GetIsAlive() == trueCheck )
			{
				bool isHit = CombatManagerScript.HitCheck( _caster, bounceTarget, _hitMod );
				// The bounce bolt starts at the previous target's hit effect. DoAttackParticle
				// reads _target for its end point before its first yield, so the end point matches
				// bounceTarget.
				StartCoroutine( DoAttackParticle( isHit, _lastTarget.myHitFx.transform.position, false ) );
				yield return new WaitForSeconds(0.1f);
				
				if ( isHit == trueCheck )
				{
					DoChromaEffect( Random.Range( 1, 8 ) );
					PlaySound( "event:/abilities/force_psyker/aegis_strike_hit" );
					// Raises the shared damage before hitting and rounds it, so damage compounds
					// across successful bounces: 9 becomes 9.9, rounded to 10, and the next hit
					// deals 11. Misses leave it unchanged.
					bounceDamage += bounceDamage * _dmgBoost_bounce;
					bounceDamage = Mathf.Round( bounceDamage );
					InflictDamage( bounceTarget, _caster, bounceDamage, true, true, true );
					
					// Shield removal applies from rank 2, with weakening from rank 3 nested
					// inside.
					if ( PointsInvested() >= 2 )
					{
						ApplyShieldDamage( bounceTarget );
						
						if ( PointsInvested() >= 3 )
						{
							Weaken( bounceTarget );
						}
					}
				}
				else
				{
					DoAbility_Miss( bounceTarget, (int) bounceDamage );
				}
			}

			_lastTarget = bounceTarget;
		}
	}
		
	public override IEnumerator DoAttackParticle(bool isHit, Vector3 startPos, bool isInitial)
	{
		bool trueCheck = true;
		
		GameObject particle = null;
		VPsyker_Bolt particleScript = null;
		// The first strike spawns p_strike at the origin and sets only its end point; bounces
		// spawn p_bounce at startPos and set both ends.
		if ( isInitial == trueCheck )
		{
			particle = Instantiate( p_strike, new Vector3(0,0,0), Quaternion.identity );
			particleScript = particle.GetComponent( typeof(VPsyker_Bolt) ) as VPsyker_Bolt;
			particleScript.targetPos = _target.myHitFx.transform.position;
		}
		else
		{
			particle = Instantiate( p_bounce, startPos, Quaternion.identity );
			particleScript = particle.GetComponent( typeof(VPsyker_Bolt) ) as VPsyker_Bolt;
			particleScript.startPos = startPos;
			particleScript.targetPos = _target.myHitFx.transform.position;
			
			// go is set one frame after spawning, once the start and target positions are
			// assigned.
			yield return null;
			
			particleScript.go = true;
		}
	}
	
	private void UseForceEnergy( int amount )
	{
		// DontRequireReceiver means nothing is raised if no component on the caster handles
		// SM_LoseForceEnergy.
		_caster.gameObject.SendMessage( "SM_LoseForceEnergy", amount, SendMessageOptions.DontRequireReceiver );
	}
	
	private void Weaken( Character target )
	{
		// Adds a new damage-modifier effect on each hit, passing the negative of _weakenAmount
		// (-0.1) and 1, matching the text's 10% less damage for 1 turn.
		EFFECT_ModDamageCaused weakenEffect = (target.gameObject.AddComponent( typeof( EFFECT_ModDamageCaused ) ) as EFFECT_ModDamageCaused);
		weakenEffect.Init( target, _caster, -_weakenAmount, 1 );
	}
}
