/*
 * Hidden effect that forwards each ability use to its Ability_CrackShot and removes itself when
 * its target dies.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_CrackShotCheck : Effect 
{
	public Ability_CrackShot reference;

	public override void SM_Init ()
	{
		isHidden = true;
	}
	
	public override void RemoveEffect ()
	{
		Destroy(this);
	}
	
	public override void TargetDied (Character t)
	{
		RemoveEffect();
	}

	public override void SM_AbilityUse (Ability action)
	{
		reference.SM_AbilityUse(action);
	}
}
