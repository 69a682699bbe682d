/*
 * Drives a summoned charger that stores shield charges, drains enemy shields and finally
 * detonates. Execute adds a random number of charges to the charger's own Item_Shield and strips
 * shields from each mob it hits that is shielded. Trigger spends the stored charges: it shares
 * them among the player characters and damages every mob in proportion to the charger's own charge
 * count. At higher levels it also heals engineer constructs, and then it starts the death of the
 * charger and any sapper clone. Each entry point fetches the shield and caster components itself
 * when they are not yet set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NPCA_Charger_ShieldCharge : MobAbility_Combat
{
	public Character _master;
	public Item_Weapon _masterWeapon;
	public Ability_Summon_Charger reference;
	public int startCharge;
	public int drainMin;
	public int shieldGain;
	public Item_Shield _myShield;
	public int level;
	public float heal;
	GameObject charger;
	public GameObject chargerParticle;
	public GameObject chargeParticle;
	public GameObject detonateParticle;
	public override void  Start (){
		_abilityName = "Gain Power";
		AddShield( 0 );
	}
	/// <summary>
	/// Resets the shield's maximum to startCharge on every call before restoring amount, so the
	/// call from Start with 0 only sets the limit.
	/// </summary>
	public virtual void  AddShield ( int amount  ){
		if( !_myShield ) {
			_myShield = ((Item_Shield)(gameObject.GetComponent( typeof( Item_Shield ) )));
		}
		if( !_caster ) {
			_caster = ((Character)(gameObject.GetComponent( typeof( Character ) )));
		}
		_myShield.MaxCapacity = startCharge;
		_caster.RestoreShields( amount, false );
	}
	public override IEnumerator  Execute (){
		bool heuristicPassed = true;
		// Any charger visual left from an earlier Execute is destroyed, so only one exists at a
		// time.
		if( charger ) {
			UnityEngine.Object.Destroy( charger );
		}
		SM_Init();
		if( !_caster ) {
			_caster = ((Character)(gameObject.GetComponent( typeof( Character ) )));
		}
		PlayPositionalFMODEvent( "event:/abilities/engineer/charger_shieldgain", null, "side", 1 );
		if( chargerParticle ) {
			charger = UnityEngine.Object.Instantiate( chargerParticle );
			charger.transform.parent = CombatManagerScript.BattleBox.transform;
		}
		// Random.Range with ints excludes the upper bound, so gain runs from 1 to shieldGain
		// inclusive.
		int gain = Random.Range( 1, shieldGain + 1 );
		if( !_myShield ) {
			_myShield = ((Item_Shield)(gameObject.GetComponent( typeof( Item_Shield ) )));
		}
		// This is checked before AddShield, so the message reflects the shield state before this
		// turn's gain.
		if( _myShield.CurrentCapacity >= _myShield.MaxCapacity ) {
			CreateMobAbilityMessage( _caster.GetName() + " is at full power!", 1 );
		} else {
			if( gain <= 1 ) {
				CreateMobAbilityMessage( _caster.GetName() + " gains 1 Shield", 1 );
			} else {
				CreateMobAbilityMessage( _caster.GetName() + " gains " + gain + " Shields", 1 );
			}
		}
		yield return new WaitForSeconds(1);
		DoChargeParticle();
		AddShield( gain );
		Character[] mobs = CombatManagerScript.GetMobArray();
		int i = 0;
		int len = mobs.Length;
		for( ; i < len; ++i ) {
			if( mobs[ i ] ) {
				_target = mobs[ i ];
				if( CombatManagerScript.HitCheck( _caster, _target, 0 ) == heuristicPassed ) {
					if( _target.GetIsShielded() ) {
						if( reference ) {
							reference.Drained( _target );
							// Drains drainMin to shieldGain shields, one pip per frame; nothing is
							// drained when reference is unset.
							int drain = Random.Range( drainMin, shieldGain + 1 );
							while( drain > 0 ) {
								drain--;
								ApplyShieldDamage( _target );
								yield return null;
							}
						}
					}
				} else {
					CombatManagerScript.CreatePopUpMessageFloating( _target, "MISS" );
				}
			}
		}
		yield return new WaitForSeconds(0.5f);
		StartCoroutine( Complete( 0.1f ) );
	}
	void  DoChargeParticle (){
		if( charger ) {
			GameObject chargeP = UnityEngine.Object.Instantiate( chargeParticle );
			chargeP.transform.parent = charger.transform;
			chargeP.transform.localPosition = Vector3.zero;
			chargeP.transform.localScale = Vector3.one;
		}
	}
	public virtual IEnumerator  Trigger (){
		bool heuristicPassed = true;
		SM_Init();
		if( !_caster ) {
			_caster = ((Character)(gameObject.GetComponent( typeof( Character ) )));
		}
		if( !_myShield ) {
			_myShield = ((Item_Shield)(gameObject.GetComponent( typeof( Item_Shield ) )));
		}
		// myCapacity keeps only the charger's own charges for the damage formula, while capacity
		// also counts the sapper clone's shield for sharing.
		int capacity = _myShield.CurrentCapacity;
		int myCapacity = _myShield.CurrentCapacity;
		if( reference && reference.SapperClone ) {
			capacity += reference.SapperClone.Inventory.GetShield().CurrentCapacity;
		}
		if( _myShield.CurrentCapacity == 1 ) {
			CreateMobAbilityMessage( _caster.GetName() + " detonates 1 charge!", 1 );
		} else {
			CreateMobAbilityMessage( _caster.GetName() + " detonates " + capacity + " charges!", 1 );
		}
		Character[] totalC = CombatManagerScript.GetPlayerArray();
		// Example: 7 charges and 3 player characters give 2 each with 1 left over, and the
		// leftover goes one at a time to the first allies in the array.
		int leftover = capacity % totalC.Length;
		capacity /= totalC.Length;
		Debug.Log( "Restoring " + capacity + " shields to each ally (" + _myShield.CurrentCapacity + " total) leftovers: " + leftover );
		yield return new WaitForSeconds(1);
		Game.PlayBattleCamAnim( "BattleCam_Hacker_ExMachina" );
		int i = 0;
		int len = totalC.Length;
		for( ; i < len; ++i ) {
			// The charger itself is skipped; each other ally costs one pip, plus one more when it
			// takes a leftover charge.
			if( totalC[ i ] != _caster ) {
				if( leftover > 0 ) {
					leftover--;
					_myShield.RemovePips( 1 );
					totalC[ i ].RestoreShields( 1, false );
				}
				if( capacity > 0 ) {
					totalC[ i ].RestoreShields( capacity, false );
				}
				_myShield.RemovePips( 1 );
				yield return new WaitForSeconds(0.2f);
			}
		}
		if( detonateParticle ) {
			GameObject detonateP = UnityEngine.Object.Instantiate( detonateParticle );
			detonateP.transform.parent = CombatManagerScript.BattleBox.transform;
		}
		PlayPositionalFMODEvent( "event:/abilities/engineer/charger_detonate", null, "side", 1 );
		yield return new WaitForSeconds(1);
		DoScreenShake( 0.04f, 1 );
		_casterWeapon = _masterWeapon;
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		Character[] mobs = CombatManagerScript.GetMobArray();
		int j = 0;
		int mobCount = mobs.Length;
		for( ; j < mobCount; ++j ) {
			if( mobs[ j ] ) {
				_target = mobs[ j ];
				float damage = Random.Range( dmgMin, dmgMax );
				// Damage scales with the charges held when Trigger began: a roll of 5 with _dmgMod
				// 1 and 4 charges gives 20, and a _casterDmgMod of 0.25 raises it to 25.
				damage *= ( _dmgMod * myCapacity );
				damage += ( damage * _casterDmgMod );
				Debug.Log( "Detonating " + myCapacity + " charges for " + damage + " damage!" );
				// The hit check uses _master as the attacker, while InflictDamage credits _caster.
				if( CombatManagerScript.HitCheck( _master, _target, 0 ) == heuristicPassed ) {
					bool killed = InflictDamage( _target, _caster, damage, _critChance, false, false );
					if( reference ) {
						Debug.Log( this + " deals " + damage + " damage to " + _target.GetName() );
						reference.TrackDamageSpecial( _master, damage, killed, _target );
					}
				} else {
					CombatManagerScript.CreatePopUpMessageFloating( _target, "MISS" );
				}
			}
		}
		// At level 3 or above, each engineer construct other than the charger heals the fraction
		// heal of its maximum health, truncated to an int, and has its Duration raised by 1.
		if( level >= 3 ) {
			Character[] npcs = CombatManagerScript.GetPlayerAndNpcArray();
			int k = 0;
			int npcCount = npcs.Length;
			for( ; k < npcCount; ++k ) {
				if( npcs[ k ] && npcs[ k ] != _caster ) {
					EFFECT_Summoned summonedAbility = ((EFFECT_Summoned)(npcs[ k ].gameObject.GetComponent( typeof( EFFECT_Summoned ) )));
					if( summonedAbility && summonedAbility.internal_name == "ENGINEER_CONSTRUCT" ) {
						int constructHeal = ((int)(npcs[ k ].GetMaxHealth() * heal));
						npcs[ k ].RestoreHealth( constructHeal, "Charger" );
						AI_Engineer_Construct constructScript = ((AI_Engineer_Construct)(npcs[ k ].gameObject.GetComponent( typeof( AI_Engineer_Construct ) )));
						if( constructScript ) {
							constructScript.Duration = constructScript.Duration + 1;
						}
					}
				}
			}
		}
		// Detonation ends the charger: it and any sapper clone start their death routines before
		// the ability completes.
		StartCoroutine( _caster.DoNpcDeath() );
		if( reference && reference.SapperClone ) {
			StartCoroutine( reference.SapperClone.DoNpcDeath() );
		}
		StartCoroutine( Complete( 0.1f ) );
	}
}
