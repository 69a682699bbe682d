/*
 * Melee mob ability. FindLinks hides a child named MeleeEffect. Execute announces the attack,
 * animates, waits one second, then rolls a hit and deals scaled damage or shows MISS. MeleeEvent
 * shows the effect object for 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Melee_Skuttler : MobAbility_Combat
{
	public GameObject myMeleeEffect;

	public override void SetStats ()
	{
		_abilityName = "Stomp";
		_cooldown = 0;
		_animString = "meleeAttack";
		_tuCost = 100;
		_dmgMod = 0.67f;
	}


	
	public override void FindLinks ()
	{
		Component[] Joints = GetComponentsInChildren(typeof(Transform));
		// The loop does not stop at a match, so with several MeleeEffect children all are
		// deactivated and the last one found is kept.
		foreach (Transform t in Joints) {
			if (t.name == "MeleeEffect") {
				myMeleeEffect = t.gameObject;
				myMeleeEffect.SetActive (false);
			}
		}
	}

	public override IEnumerator Execute ()
	{
		const bool HIT = true;
		
		CreateMobAbilityMessage (_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1);
		yield return new WaitForSeconds (0.4f);

		DoAbilityAnimation ();

		yield return new WaitForSeconds (1);

		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == HIT)
		{
			var damage = Random.Range(dmgMin,dmgMax);

			// A roll of 20 becomes 13.4 after the 0.67 mod; with _casterDmgMod 0.5 it becomes
			// 20.1.
			damage *= _dmgMod;

			damage += (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance);
			ApplyShieldDamage(target);
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		
		StartCoroutine (Complete(0.1f));
	}
	
	public override IEnumerator MeleeEvent ()
	{
		if (!IsActive)
			yield break;

		myMeleeEffect.SetActive (true);
		yield return new WaitForSeconds (0.1f);
		myMeleeEffect.SetActive (false);
		
	}
}
