/*
 * A training-dummy poke that skips the hit roll and always deals damage and shield damage. With
 * _dmgMod at 1, the damage is the roll times 1 plus _casterDmgMod.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class MA_Poke_TrainingDummy : MobAbility_Combat
{
	public MA_Poke_TrainingDummy()
	{
	}
	
	override public void SetStats()
	{
		_abilityName = "Poke";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 150;
		_dmgMod = 1.0f;
	}
	
	/// <summary>
	/// The method contains no yield, so the body runs at call time and the returned enumerator is
	/// empty.
	/// </summary>
	override public IEnumerator Execute()
	{
		CreateMobAbilityMessage (_caster.GetName () + " pokes " + _target.GetName () + " !", 1.0f);
		DoAbilityAnimation ();
		
		float damage = Random.Range (dmgMin, dmgMax);
		damage *= _dmgMod;
		damage += (damage * _casterDmgMod);
		InflictDamage(target,mob,damage, _critChance,false,false);
		
		ApplyShieldDamage(target);

		StartCoroutine(Complete(0.1f));
        return new object[0].GetEnumerator();
	}
	
	override public void MistSpray()
	{
		if (!IsActive)
			return;

	}
}
