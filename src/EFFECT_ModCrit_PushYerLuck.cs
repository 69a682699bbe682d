/*
 * Stacking critical-chance buff on the caster. critStack grows by critBoost on each Init or Stack.
 * Stack first removes the old total, so the caster's crit modifier always equals the current
 * stack: a boost of 0.1 applied twice gives 0.2, not 0.3. Each late update uses up one turn of
 * duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EFFECT_ModCrit_PushYerLuck : Effect
{
	public float critBoost;
	private float critStack;
	
	public override void Init ()
	{
		duration = 2;
		critStack += critBoost;
		caster.UpdateCritMod(critStack);
	}
	
	private void RefreshDisplay () { display_description = "Chance to critically hit increased " + Mathf.Abs (Mathf.Round (critStack * 100)) + "%."; }
	public override void Start () { RefreshDisplay (); base.Start(); }
	
	public override void Stack ()
	{
		caster.UpdateCritMod(-critStack);
		critStack += critBoost;
		caster.UpdateCritMod(critStack);
		duration++;
	}

	public override void SM_EffectLateUpdate () { duration--; if (duration <= 0) RemoveEffect(); }
	public override float EffectUpdate () { return 0;}
	public override void RemoveEffect () { caster.UpdateCritMod(-critStack); Destroy (this); }
}
