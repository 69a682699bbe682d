/*
 * Adds the integer Amount to Target's dodge mod in Init and subtracts it again on removal.
 */
using UnityEngine;

[System.Serializable]
public class IU_EFFECT_ModDodge : IU_Effect {
	public int Amount;
	public Character Target;

	public IU_EFFECT_ModDodge() {}

	public override void Init() {Target.UpdateDodgeMod(Amount); }
	 
	override public void IU_RemoveEffect ()
	{
		Target.UpdateDodgeMod(-Amount); 
		Destroy(this);
	}
}
