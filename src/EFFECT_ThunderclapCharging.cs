/*
 * Hidden effect that forwards each ability use on its holder to the Thunderclap ability in
 * reference and destroys itself when the holder dies.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class EFFECT_ThunderclapCharging : Effect
{
	public Ability_Thunderclap reference;

	public override void SM_Init()
	{
		isHidden = true;
	}

	public override void RemoveEffect()
	{
		UnityEngine.Object.Destroy(this);
	}

	public override void TargetDied(Character t)
	{
		RemoveEffect();
	}

	public override void SM_AbilityUse(Ability action)
	{
		reference.SM_AbilityUse(action);
	}
}
