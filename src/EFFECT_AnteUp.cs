/*
 * Applies a timed buff whose stat depends on who receives it. On the caster it changes crit
 * chance, and on anyone else it changes damage dealt. Each late update counts down the duration
 * and removes the buff at zero.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_AnteUp : Effect
{
	
	public float _dmgMod;
	
	public EFFECT_AnteUp ()
	{
		// Placeholder value that the creator of the effect is expected to overwrite.
		_dmgMod = -1;
	}

	public override void Start ()
	{
		isBuff = true;
		display_name = "Ante Up";
		
		if (target != caster) {
			display_name = "Pay To Win";
			display_description = caster.GetName () + " has invested in your sucess. Damage dealt boosted " + Mathf.Round (_dmgMod * 100) + "%";
		} else
			display_description = "Critical hit chance increased by " + Mathf.Round (_dmgMod * 100) + "%";
		
		if (duration > 0) {
			if (duration == 1)
				display_description += " for " + duration + " turn. ";
			else
				display_description += " for " + duration + " turns. ";
		} else {
			display_description += ". ";
		}
		
		if (target != caster)
			display_description += ("\nDon't disappoint " + caster.GetName () + "...");
		
		base.Start ();
	}

	public override void Init ()
	{
		// This branch must match the one in RemoveEffect so that removing the buff undoes the same
		// stat with the negated value.
		if (target == caster)
			target.UpdateCritMod (_dmgMod);
		else
			target.UpdateDamageMod (_dmgMod);
	}
	
	public override void SM_EffectLateUpdate ()
	{
		// Each late update costs one turn. Start reruns to refresh the turns shown in the
		// description.
		duration--;
		
		if (duration <= 0) {
			RemoveEffect ();
		} else
			Start ();
	}
	
	public override float EffectUpdate ()
	{
		return 0;
	}
	
	public override void RemoveEffect ()
	{
		if (target) {
			if (target == caster)
				target.UpdateCritMod (-_dmgMod);
			else
				target.UpdateDamageMod (-_dmgMod);
		}
		Destroy (this);
	}
	
}
