/*
 * Bite attack that announces itself, animates, plays its sound and rolls a hit against its target,
 * dealing damage scaled by _dmgMod, which SM_BoostNip raises each time it is received.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_EvieNip : MobAbility_Combat
{
    public override void SetStats()
    {
		_abilityName = "Bite";
		_animString = "meleeAttack";
	}
    public virtual void SM_BoostNip()
    {
		// Boosts are cumulative and permanent: three of them turn a _dmgMod of 1 into 1.6.
		_dmgMod += 0.2f;
	}
	
    public override IEnumerator Execute()
    {
		bool success = true;

		CreateMobAbilityMessage(_caster.GetName() + " nips at " + _target.GetName(), 1);
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
		PlayCastSound();
		yield return new WaitForSeconds(0.5f);
		if (CombatManagerScript.HitCheck(mob, target, 0) == success) //Hit
		{
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage = damage + (damage * _casterDmgMod);
			InflictDamage(target, mob, damage, _critChance, false, false);
            ApplyShieldDamage(target);
		}
		else //Miss
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		
		// Completion runs after both a hit and a miss.
		StartCoroutine(Complete(0.1f));
	}
	
	
    public override void MeleeAttack()
    {
		if (!IsActive) return;
	}
	
}
