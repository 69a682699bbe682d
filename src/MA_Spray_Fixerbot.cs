/*
 * A ranged mob ability, Spray, with cooldown 2, a TU cost of 150 and a damage modifier of 0.5.
 * Execute announces the cast, animates and rolls a hit check. On a hit it deals damage, applies
 * shield damage and adds a hit-chance modifier to _target with values -20 and 3; on a miss it
 * shows MISS.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class MA_Spray_Fixerbot : MobAbility_Combat
{

	int hitReduction;
	int duration;
	
	// Use this for initialization
	public MA_Spray_Fixerbot () {
		
		hitReduction = -20;
		duration = 3;
	}
	
	public override void SetStats()
	{
		_abilityName = "Spray";
		_cooldown = 2;
		_animString = "rangedAttack";
		_tuCost = 150;
		_dmgMod = 0.5f;
	}
	
	public override void FindLinks ()
	{
	}

	public override IEnumerator  Execute ()
	{
		bool hit = true;
		
		CreateMobAbilityMessage(_caster.GetName()+" uses "+ _abilityName + " on "+ _target.GetName(), 1.0f);
		yield return new WaitForSeconds(0.4f);				
		DoAbilityAnimation();
		yield return new WaitForSeconds (0.5f);
		if (CombatManagerScript.HitCheck(mob,target, _hitMod) == hit)
		{
			// The float Random.Range includes both bounds.
			float damage = Random.Range (dmgMin,dmgMax);

			damage *=_dmgMod;
			// The caster modifier is added as a fraction: 10 becomes 5 after _dmgMod and 6 with a
			// _casterDmgMod of 0.2.
			damage +=  damage * _casterDmgMod;
			InflictDamage(target,mob,damage, _critChance, false, false);
			ApplyShieldDamage(target);
			ApplyEffect();
		}
		else{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		
		StartCoroutine( Complete(0.1f));
	}
	
	void ApplyEffect()
	{	
		EFFECT_ModHitChance EffectScript = _target.gameObject.AddComponent<EFFECT_ModHitChance>();
		EffectScript.Init(_target, _caster, hitReduction, duration);
	}
}
