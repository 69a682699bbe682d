/*
 * Adds Amount and AmountDmg to Target's crit mods in Init and subtracts the same values on
 * removal, so both must stay unchanged in between.
 */
using UnityEngine;

[System.Serializable]
public class IU_EFFECT_ModCrit : IU_Effect {
	public float Amount;
	public float AmountDmg;
	public Character Target;

	public IU_EFFECT_ModCrit() {}

	public override void Init() 
	{
		Target.UpdateCritMod(Amount, AmountDmg); 
	}
	
	override public void IU_RemoveEffect ()
	{
		Target.UpdateCritMod(-Amount, -AmountDmg); 
		Destroy(this);
	}
}
