/*
 * Applies a debuff that adds _armor through SetArmorMod on the target and, when critBoost is
 * positive, lowers the target's crit resistance. Removal passes the negated values back to undo
 * both changes. If the target dies, its death is reported to the linked ability together with
 * _cost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EFFECT_Bounty : Effect
{
	public float _armor;
	public int _cost;
	public float critBoost;
	public float _cashBack;
	public Ability_Bounty reference;

	public EFFECT_Bounty ()
	{
		
	}

	public override void Start ()
	{
		isDebuff = true;
		display_name = "Bounty";
		display_description = "Armor is reduced by " + Mathf.Round (_armor * 100) + "%. ";
		
		base.Start ();
	}
	
	
	public override void SM_EffectLateUpdate ()
	{
		// The debuff lasts only until the first late update.
		RemoveEffect ();
	}
	
	public override float EffectUpdate ()
	{
		return 0;
	}
	
	
	#region death

	public override void TargetDied (Character t)
	{
		if(reference)
			reference.TargetDied (t, _cost);
	}
	
	#endregion

	#region removal
	public virtual IEnumerator EndEffect ()
	{
		yield return new WaitForSeconds (0.3f);
		// Removal runs 0.3 seconds after being requested, and the stat changes stay in effect
		// until then.
		RemoveEffectImmediate ();
	}
	
	public virtual void RemoveEffectImmediate ()
	{
		if (target) {
			target.SetArmorMod (-_armor);

			if (critBoost > 0)
				target.UpdateCritResistanceMod (critBoost);
		}
		Destroy (this);
	}
	
	public override void RemoveEffect ()
	{
		// Prevents a second request from starting another delayed removal that would reverse the
		// stats twice.
		if (removed)
			return;
		removed = true;
		
		StartCoroutine (EndEffect ());
	}
	
	
	#endregion
	
	public override void SM_Init ()
	{
		if (target) {
			target.SetArmorMod (_armor);

			if (critBoost > 0)
				target.UpdateCritResistanceMod (-critBoost);
		}
	}
}
