/*
 * Display-only debuff naming its caster; caster must be assigned before Start reads it.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_Mugged : Effect
{
	public override void Start ()
	{
		display_name = "Mugged";
		display_description = "Mugged by " + caster.GetName() + ".";
		showAsDebuff = true;
		base.Start();
	}
	
	public override void RemoveEffect () { Destroy (this); }
}
