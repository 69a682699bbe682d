/*
 * Hidden effect that passes each ability use on its host to the linked arm cannon and laser
 * barrage abilities, whichever are set, and destroys itself when its target dies.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_ArmCannonCharging : Effect {

	public Ability_ArmCannon reference;
	public Ability_LaserBarrage altReference;

	public override void SM_Init ()
	{
		isHidden = true;
	}

	public override void RemoveEffect() {
		Destroy (this);
	}

	public override void TargetDied (Character t)
	{
		RemoveEffect ();
	}

	public override void SM_AbilityUse (Ability action)
	{
		if (reference)
			reference.SM_AbilityUse (action);
		if (altReference)
			altReference.SM_AbilityUse (action);
	}
}
