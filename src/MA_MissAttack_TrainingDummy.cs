/*
 * A training-dummy attack that always announces a failure and rolls to hit with a -100 modifier.
 * It shows MISS when that roll fails and deals no damage either way.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class MA_MissAttack_TrainingDummy : MobAbility_Combat
{
	public MA_MissAttack_TrainingDummy()
	{
	}

	override public void SetStats()
	{
		_abilityName = "Clumsy Swing";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 250;
	}

	/// <summary>
	/// The method contains no yield, so it is not an iterator: the body runs when called and an
	/// empty enumerator is returned.
	/// </summary>
	override public IEnumerator Execute()
	{
		bool hit = true;
		
		CreateMobAbilityMessage (_caster.GetName () + " utterly fails to hit " + _target.GetName (), 1.0f);
		DoAbilityAnimation ();
		
		
		if (CombatManagerScript.HitCheck (mob,target, -100) == hit) {
			Debug.Log("You should never see this!");
		} else
			CombatManagerScript.CreatePopUpMessageFloating (target, "MISS");
		
		StartCoroutine(Complete(0.1f));


        return new object[0].GetEnumerator();
	}

	override public void MistSpray()
	{
		if (!IsActive)
			return;
	}
}
