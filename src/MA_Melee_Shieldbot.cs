using UnityEngine;
using System.Collections;
/// <summary>
/// "Ram" melee ability: after the animation it rolls to hit, and on a hit it deals half-strength
/// damage scaled by the caster's modifier and applies shield damage. On a miss it shows a floating
/// "MISS".
/// </summary>
public class MA_Melee_Shieldbot : MobAbility_Combat {
	public GameObject myMeleeEffect;
	public override void SetStats () {
		_abilityName = "Ram";
		_cooldown = 0;
		_animString = "meleeAttack";
		_tuCost = 75;
		_dmgMod = 0.5f;
	}
	public override void FindLinks () {
	}
	public override IEnumerator Execute () {
		bool hit = true; //unless missed
		CreateMobAbilityMessage (_caster.GetName () + " uses " + _abilityName + " on " + _target.GetName (), 1.0f);
		yield return new WaitForSeconds (0.4f);
		DoAbilityAnimation ();
		yield return new WaitForSeconds (0.5f);
		if (CombatManagerScript.HitCheck (mob,target,_hitMod) == hit) {
			// Example: a roll of 16, times 0.5, gives 8; a _casterDmgMod of 0.25 adds 2, for 10.
			float damage = Random.Range (dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += (damage * _casterDmgMod);
			InflictDamage (target,mob,damage,_critChance,false,false);
			ApplyShieldDamage(target);
		}
		else {
			CombatManagerScript.CreatePopUpMessageFloating(target,"MISS");
		}
		StartCoroutine(Complete(0.1f));
	}
	public override IEnumerator DoMeleeSwipeEffect () {
		// Inactive abilities skip the flash; otherwise myMeleeEffect shows for 0.1 s.
		if (IsActive == false) yield break;
		myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds (0.1f);
		myMeleeEffect.SetActive(false);
	}
}
