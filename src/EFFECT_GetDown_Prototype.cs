/*
 * Lowers the target's damage taken by _dmgReduction from Init until the late-update countdown
 * reaches zero, when the same value is subtracted back.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class EFFECT_GetDown_Prototype : Effect
{
	public float _dmgReduction;

	public override void Start ()
	{
		display_name = "Get Down.";
		// Shows the magnitude as a percent, so 0.3 and -0.3 both read 30%.
		display_description = "Knocked to the ground by " + caster.GetName () + " to reduce damage taken by " +
			Mathf.Round(Mathf.Abs(_dmgReduction) * 100) + "%. ";
		base.Start ();
	}

	public override void Init ()
	{
		target.UpdateDamageTakenMod (_dmgReduction);
	}

	public override float EffectUpdate ()
	{
		return 0f;
	}

	public override void SM_EffectLateUpdate ()
	{
		duration -= 1;
		if (duration <= 0)
			RemoveEffect ();
	}
	
	public override void RemoveEffect ()
	{
		target.UpdateDamageTakenMod (-_dmgReduction);
		Destroy (this);
	}
}
