/*
 * Gives a mob a swipe attack. SetStats sets cost, cooldown and damage factor, and FindLinks finds
 * and hides the child visual. Execute announces, animates, then rolls a hit: hits deal damage and
 * shield damage, and misses show a floating MISS. MeleeAttack flashes the visual briefly.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Melee_Plop : MobAbility_Combat 
{	
	public GameObject myMeleeEffect;

	public MA_Melee_Plop()
	{}
	
	public override void SetStats()
	{
		_abilityName = "Swipe";
		_cooldown = 2;
		_animString = "meleeAttack";
		_tuCost = 75;
		_dmgMod = 0.5f;
	}
	
	public override void FindLinks()
	{
		Component[] tempUIs;
		tempUIs = GetComponentsInChildren(typeof(Transform));
		foreach (Transform ui in tempUIs)
		{
			if (ui.name == "PlopMelee")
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
		DoAbilityAnimation();
	    yield return new WaitForSeconds(0.9f);	
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
		{
			float damage = (Random.Range(dmgMin, dmgMax));
			// Example: a roll of 10 becomes 5 here; a caster modifier of 0.2 then makes it 6.
			damage = damage * _dmgMod;
			damage = damage + (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
		}
		else	
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");

		// Complete is started as a separate coroutine, so Execute finishes without waiting for it.
		StartCoroutine(Complete(0.1f));
	}

	public virtual IEnumerator MeleeAttack()
	{
		if (!IsActive) 
			yield break; 

		myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		myMeleeEffect.SetActive(false);
	}
}
