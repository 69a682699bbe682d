/*
 * Applies nothing, since Init is the empty base one; removal only prints the negated Amount.
 */
using UnityEngine;

[System.Serializable]
public class IU_EFFECT_ModExp : IU_Effect {
	public float Amount;
	public Character Target;

	public IU_EFFECT_ModExp() {}
	
	override public void IU_RemoveEffect ()
	{
		print("(negated: "+ -Amount + ") ");
		Destroy(this); 
	}
}
