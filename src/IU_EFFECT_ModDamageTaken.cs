/*
 * Adds Amount to Target's damage-taken mod in Init, and on removal subtracts it, prints the
 * negated value and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class IU_EFFECT_ModDamageTaken : IU_Effect {
	public float Amount;
	public Character Target;

	public IU_EFFECT_ModDamageTaken() {}

	public override void Init() {Target.UpdateDamageTakenMod(Amount); }
	 
	override public void IU_RemoveEffect ()
	{
		Target.UpdateDamageTakenMod(-Amount); 
		print("(negated: "+ -Amount + ")");
		Destroy(this);
	}
}
