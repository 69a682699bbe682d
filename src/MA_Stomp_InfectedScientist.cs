/*
 * Stun attack for the infected scientist. Execute locks both this ability and the sibling melee
 * ability, animates, and on a hit deals damage and shield damage and applies a stun carrying a 250
 * TU penalty, then announces the stun if the target reports being stunned. The locks are not
 * lifted here; MA_SummonShrooms clears them. FindLinks finds the child named SporeStomp and hides
 * it so DoStompEffect can show it for two seconds.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class MA_Stomp_InfectedScientist : MobAbility_Combat
{
	
	public GameObject myMeleeEffect;
	
	int _tuPenalty;
	
	MA_Melee_InfectedScientist Ability_Hack;
	
	public MA_Stomp_InfectedScientist()
	{
		_tuPenalty = 250;
	}	
    public override void SetStats()
    {
		_abilityName = "Stomp";
		_cooldown = 0;
		_animString = "specialA";
		_tuCost = 150;
		_dmgMod = 1f;
    }
	
    public override void FindLinks()
    {	
		Component[] components = null;
		components = this.GetComponentsInChildren(typeof(Transform));
			foreach (Transform ui in components)	
			{ 
					if (ui.name == "SporeStomp") 
					{
						myMeleeEffect = ui.gameObject;
						myMeleeEffect.SetActive(false);
					}
			}
	}
	
	
    public override IEnumerator Execute()
    {
		bool success = true;
		// The melee sibling is looked up once and cached; the object must carry
		// MA_Melee_InfectedScientist for the next line to work.
		if(!Ability_Hack)
			Ability_Hack = this.gameObject.GetComponent<MA_Melee_InfectedScientist>();
		Ability_Hack.NotSelectable = true;	
		NotSelectable = true;
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + target.GetName(), 1);
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
		yield return new WaitForSeconds(1.07f);
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == success) //Hit
		{
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage = damage + (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
			ApplyEffect(target);
			yield return null;
			if (target.GetIsStunned())
			{
				CreateMobAbilityMessage(target.GetName() + " is stunned by the attack! ", 1);
				yield return new WaitForSeconds(0.4f);
			}
		}
		else //Miss
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(Complete(0.1f));
	}
	
	
	
    public override void ApplyEffect(Character target)
    {
		// An existing stun is removed and a new component added, so each stomp ends with a freshly
		// initialised stun.
		EFFECT_Stun effect = target.gameObject.GetComponent<EFFECT_Stun>();
		if (effect != null)
		{
			effect.RemoveEffect();
			effect = target.gameObject.AddComponent<EFFECT_Stun>();
		}
		else effect = target.gameObject.AddComponent<EFFECT_Stun>();
		
		effect.Init(target, mob, _tuPenalty);
	}
    public virtual IEnumerator DoStompEffect()
    {
		// Inactive abilities skip the effect; otherwise FindLinks must already have found
		// myMeleeEffect.
		if (!IsActive) yield break;
		myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds(2f);
		myMeleeEffect.SetActive(false);
	}
	
}
