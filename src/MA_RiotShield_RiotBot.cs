/*
 * Guard ability: the caster protects every other mob that is not already guarding. It does this by
 * putting a fresh EFFECT_Guard on itself, given the list of charges and the ability's duration.
 * ShieldEvent spawns an optional particle that follows a bone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MA_RiotShield_RiotBot : MobAbility_Combat {
	public GameObject particleBone;
	public GameObject particle;
	private List<Character> myCharges;
	/// <summary>
	/// Starts with an empty list, so the charges are never null before the first Execute.
	/// </summary>
	public MA_RiotShield_RiotBot () {
		myCharges = new List<Character>();
	}
	public override void SetStats () {
	}
	public override bool CheckAvailability () {
		// Not offered while the caster already has a guardian.
		if (_caster.GetGuardian ()) {
			return false;
		}
		// One less than the mob array length: 2 mobs give 1, so the ability is available; a single
		// mob gives 0, so it is not.
		int numMobs = CombatManagerScript.GetMobArray ().Length - 1;
		if (numMobs > 0) {
			return true;
		}
		return false;
	}
	public override IEnumerator Execute () {
		CreateMobAbilityMessage (_caster.GetName () + " uses " + _abilityName, 1.0f);
		yield return new WaitForSeconds (0.5f);
		PlayCastSound ();
		DoAbilityAnimation ();
		yield return new WaitForSeconds (0.5f);
		CreateMobAbilityMessage (_caster.GetName () + " begins to guard their allies! ", 1.0f);
		// Rebuilt on every use, so mobs that have died or started guarding since the last cast
		// drop out.
		myCharges = new List<Character>();
		Character[] friendlies = CombatManagerScript.GetMobArray ();
		foreach (Character mob in friendlies) {
			if (mob != _caster && mob.isGuarding == false) {
				myCharges.Add (mob);
			}
		}
		ApplyEffect (_caster);
		StartCoroutine(Complete(0.1f));
	}
	void ApplyEffect (Character target) {
		EFFECT_Guard effect = target.gameObject.GetComponent<EFFECT_Guard>();
		// An existing guard is removed and replaced with a new component, so Init always runs on a
		// fresh EFFECT_Guard with the current charges.
		if (effect != null) {
			effect.RemoveEffect ();
			effect = target.gameObject.AddComponent<EFFECT_Guard>();
		} else {
			effect = target.gameObject.AddComponent<EFFECT_Guard>();
		}
		effect.Init (myCharges, target, _duration);
	}
	public virtual void DoMeleeSwipeEffect () {
	}
	public override void ShieldEvent () {
		if (IsActive == false) { return; }
		if (particleBone && particle) {
			GameObject particleEffect = Object.Instantiate (particle);
			particleEffect.transform.position = particleBone.transform.position;
			FollowTransform follow = particleEffect.GetComponent<FollowTransform>();
			// Without a FollowTransform the particle stays where it spawned.
			if (follow) {
				follow.targetTransform = particleBone.transform;
			}
		}
	}
}
