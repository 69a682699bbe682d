/*
 * Adds Amount to Target's damage mod in Init, and on removal subtracts it, prints the negated
 * value and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class IU_EFFECT_ModDamageInflicted : IU_Effect {
	public float Amount;
	public Character Target;

	public IU_EFFECT_ModDamageInflicted() {}

	public override void Init() {Target.UpdateDamageMod(Amount); }
	
	override public void IU_RemoveEffect ()
	{
		Target.UpdateDamageMod(-Amount);
		print("(negated: "+ -Amount + ")");
		Destroy(this); 
	}
}
