/*
 * Fires a timed volley of bolts from a turret at one target, then settles each bolt's damage when
 * its flight ends. Barrage rolls a hit for each shot and spawns a bolt through DoAttackParticle.
 * Each bolt carries its hit result and target, and names this object as its listener.
 * SM_SlerpControlComplete then applies damage or shows a miss. The shieldDamaged flag is reset for
 * each volley, so only the first bolt that lands damages the shield.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NPCA_Barrage_Turret : MobAbility_Combat
{
	public Character _master;
	public Item_Weapon _masterWeapon;
	public Ability reference;
	public int _shotCount;
	bool shieldDamaged;
	public int level;
	/// <summary>
	/// Percent chance, compared against a roll of 1 to 100, that a bolt doubles its damage at level
	/// 3.
	/// </summary>
	public int dblDmg;
	public override void  Start (){
		_abilityName = "Overdrive";
		_cooldown = 0;
	}
	public virtual IEnumerator  Barrage ( Character target  ){
		bool heuristicPassed = true;
		SM_Init();
		PlayCastSound();
		_target = target;
		int counter = _shotCount;
		shieldDamaged = false;
		// The loop stops early once the target dies, so fewer than _shotCount bolts may be
		// spawned.
		while( counter > 0 && target.GetIsAlive() == heuristicPassed ) {
			bool isHit = CombatManagerScript.HitCheck( _caster, target, 0 );
			DoAttackParticle( isHit );
			yield return new WaitForSeconds(0.1f);
			counter--;
		}
		StartCoroutine( Complete( 1 ) );
	}
	public override void  SM_SlerpControlComplete ( SlerpControl s  ){
		// Only bolts tagged by DoAttackParticle are handled here; any other SlerpControl
		// completion is ignored.
		if( s.tagPhrase != "TURRENTBARRAGE" ) {
			return ;
		}
		target = s.targetCharacter;
		if( s.isHit ) {
			_casterWeapon = _masterWeapon;
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			dmgMin *= _dmgMod;
			dmgMax *= _dmgMod;
			// Example: a weapon dealing 10 to 20 with _dmgMod 1 rolls 14; a _casterDmgMod of 0.5
			// makes it 21, and halving gives 10.5 before the optional doubling and the floor of 1.
			float damage = Random.Range( dmgMin, dmgMax );
			damage += ( damage * _casterDmgMod );
			damage *= 0.5f;
			int dbl;
			if( level == 3 ) {
				dbl = Random.Range( 1, 101 );
				if( dbl <= dblDmg ) {
					damage *= 2;
				}
			}
			if( damage < 1 ) {
				damage = 1;
			}
			DoScreenShake( 0.005f, 0.2f );
			bool killed = InflictDamage( target, _caster, damage, _critChance, false, false );
			if( reference ) {
				reference.TrackDamageSpecial( _master, damage, killed, _target );
			}
			if( !shieldDamaged ) {
				shieldDamaged = true;
				ApplyShieldDamage( target );
			}
		} else {
			CombatManagerScript.CreatePopUpMessageFloating( target, "MISS" );
		}
	}
	public override void  DoAttackParticle ( bool isHit  ){
		Vector3 targetLoc = new Vector3(0,0,-0.1f);
		float diff = 0.01f;
		// The x and y offsets always add up in size to diff, and each gets a random sign, so the
		// bolt's base point sits 0.01 units off the origin in a random diagonal.
		float xDiff = Random.Range( 0, diff );
		float yDiff = diff - xDiff;
		if( Random.Range( 0, 100 ) <= 50 ) {
			xDiff = -xDiff;
		}
		if( Random.Range( 0, 100 ) <= 50 ) {
			yDiff = -yDiff;
		}
		targetLoc.x += xDiff;
		targetLoc.y += yDiff;
		GameObject particle = ( (GameObject)(Instantiate( Resources.Load( "Prefabs/EFX/Effects/Abilities/Engineer/Engineer_Turret_Bolt" ), targetLoc, Quaternion.identity )) );
		SlerpControl particleSlerp = particle.GetComponent( typeof( SlerpControl ) ) as SlerpControl;
		particleSlerp.isHit = isHit;
		particleSlerp.startLoc = targetLoc + new Vector3( Random.Range( -0.05f, 0.05f ), Random.Range( -0.05f, 0.05f ), -0.5f );
		particleSlerp.targetLoc = _target.myHitFx.transform.position + new Vector3( Random.Range( -0.1f, 0.1f ), Random.Range( -0.1f, 0.1f ), 0 );
		particleSlerp.Listener = gameObject;
		particleSlerp.targetCharacter = _target;
		particleSlerp.tagPhrase = "TURRENTBARRAGE";
		particleSlerp.gameObject.transform.parent = CombatManagerScript.BattleBox.transform;
		particleSlerp.SetBounce();
	}
	/// <summary>
	/// Only logs and completes; the volley itself is started through Barrage.
	/// </summary>
	public override IEnumerator  Execute (){
		Debug.Log( this + " executed an ability that should only be activated by player command! " );
		StartCoroutine( Complete( 0.1f ) );
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
}
