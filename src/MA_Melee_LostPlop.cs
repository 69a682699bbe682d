/*
 * Defines a melee swipe for a mob. SetStats fixes its numbers, FindLinks finds and hides a child
 * visual, and Execute runs the timed attack: it announces the attack, animates, then rolls a hit
 * to deal damage or show a miss. MeleeAttack flashes the visual for 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Melee_LostPlop : MobAbility_Combat 
{	
	public GameObject myMeleeEffect;

	public MA_Melee_LostPlop()
	{}
	
	public override void SetStats()
	{
		_abilityName = "Swipe";
		_cooldown = 0;
		_animString = "meleeAttack";
		_tuCost = 150;
		_dmgMod = 0.3f;
	}
	
	public override void FindLinks()
	{
		Component[] tempUIs;
		tempUIs = GetComponentsInChildren(typeof(Transform));
		// Without a break, the last child named PlopMelee is the one kept.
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
			// Example: a roll of 10 becomes 3 here, and a caster modifier of 0.5 then makes it
			// 4.5.
			damage = damage * _dmgMod;
			damage = damage + (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
		}
		else	
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");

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
