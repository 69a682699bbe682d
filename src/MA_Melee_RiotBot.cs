/*
 * Melee strike for a mob that may also stun. After a hit and its damage, a second roll against
 * _stunChance adds an EFFECT_Stun that carries _tuPenalty to the target. hitDelay sets the wait
 * before the hit check, and DoMeleeSwipeEffect flashes a child visual found by FindLinks.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Melee_RiotBot : MobAbility_Combat 
{	
	[HideInInspector]
	public GameObject myMeleeEffect;
	
	public int _stunChance;
	public int _tuPenalty;
	public float hitDelay;

	public MA_Melee_RiotBot()
	{
		// Defaults are a stun chance of 50, a penalty of 50, and half a second between the
		// animation and the hit check.
		_stunChance = 50;
		_tuPenalty = 50;
		hitDelay = 0.5f;
	}


	public override void SetStats()
	{
	}
	
	public override void FindLinks()
	{
		Component[] tempUIs;
		tempUIs = GetComponentsInChildren(typeof(Transform));
		foreach (Transform ui in tempUIs)
		{
			if (ui.name == "MeleeSwipe")
			{
				myMeleeEffect = ui.gameObject;
				myMeleeEffect.SetActive(false);
			}
		}
	}
	
	public override IEnumerator Execute()
	{
		bool hit = true;
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1);
		yield return new WaitForSeconds(0.4f);
		PlayCastSound();
		DoAbilityAnimation();
	    yield return new WaitForSeconds(hitDelay);	
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
		{
			float damage = (Random.Range(dmgMin, dmgMax));
			damage = damage * _dmgMod;
			damage = damage + (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance, false, false);
			
			// Integer Random.Range excludes its maximum, so rolls run from 1 to 99; with a chance
			// of 50, rolls from 1 to 50 stun.
			int roll = Random.Range(1, 100);
			if (roll <= _stunChance)
			{	
				CreateMobAbilityMessage(_target.GetName() + " is stunned! ", 1);
				ApplyEffect(target);
			}
		
			ApplyShieldDamage(target);
		}
		else	
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");

		StartCoroutine(Complete(0.1f));
	}
	
	public override void ApplyEffect(Character target)
	{
		EFFECT_Stun stun = target.gameObject.AddComponent<EFFECT_Stun>();
		stun.Init(target, mob, _tuPenalty); 
	}
	
	public override IEnumerator DoMeleeSwipeEffect()
	{
		if (!IsActive) 
			yield break; 
		myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		myMeleeEffect.SetActive(false);
	}
}
