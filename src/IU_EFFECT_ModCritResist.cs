/*
 * Adds Amount to Target's crit resistance mod in Init, and on removal subtracts it, prints the
 * negated value and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class IU_EFFECT_ModCritResist : IU_Effect {
	public float Amount;
	public Character Target;

	public IU_EFFECT_ModCritResist() {}

	public override void Init() {Target.UpdateCritResistanceMod(Amount); }
	 
	override public void IU_RemoveEffect ()
	{
		Target.UpdateCritResistanceMod(-Amount);
		print("(negated: "+ -Amount + ") ");
		Destroy(this); 
	}
}
