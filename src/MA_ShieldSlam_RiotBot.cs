/*
 * "Shield Slam" melee attack: after the cast sound and animation, it rolls to hit. On a hit it
 * announces a daze, deals scaled damage, pushes the target back by _tuPushback time units and
 * applies shield damage. On a miss it shows "MISS". ShieldEvent spawns an optional particle at a
 * bone that follows it.
 */
using UnityEngine;
using System.Collections;
 public class MA_ShieldSlam_RiotBot : MobAbility_Combat {
	public GameObject particleBone;
	public GameObject particle;
	/// <summary>
	/// Public, so a value set on the component replaces the default of 150.
	/// </summary>
	public int _tuPushback = 150;
	public override void SetStats () {
	}
	public override IEnumerator Execute () {
		bool hit = true; //unless missed
		CreateMobAbilityMessage (_caster.GetName () + " uses " + _abilityName + " on " + _target.GetName (), 1.0f);
		yield return new WaitForSeconds (0.4f);
		PlayCastSound ();
		DoAbilityAnimation ();
		yield return new WaitForSeconds (0.5f);
		if (CombatManagerScript.HitCheck (mob,target,_hitMod) == hit) {
			CreateMobAbilityMessage (_target.GetName () + " is dazed by the attack! ", 1.0f);
			float damage = Random.Range (dmgMin, dmgMax);
			damage *= _dmgMod;
			// Example: a roll of 20 with _dmgMod 1 and _casterDmgMod 0.5 gives 20 + 10 = 30.
			damage += (damage * _casterDmgMod);
			InflictDamage (target,mob,damage,_critChance,false,false);
			// The time-unit pushback is applied only on a hit, after the damage.
			TuPush(_target,_tuPushback);
			ApplyShieldDamage(target);
		}
		else {
			CombatManagerScript.CreatePopUpMessageFloating (target,"MISS");
		}
		StartCoroutine (Complete (0.1f));
	}
	public virtual void DoMeleeSwipeEffect () {
	}
	public override void ShieldEvent () {
		// Inactive abilities spawn nothing.
		if (IsActive == false) { return; }
		if (particleBone && particle) {
			GameObject particleEffect = Object.Instantiate (particle);
			particleEffect.transform.position = particleBone.transform.position;
			FollowTransform follow = particleEffect.GetComponent<FollowTransform>();
			if (follow) {
				follow.targetTransform = particleBone.transform;
			}
		}
	}
}
