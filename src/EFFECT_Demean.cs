/*
 * Debuff that reduces the damage its target deals to the caster by dmgReduction and, when critNerf
 * is negative, lowers the target's crit chance for a set number of updates. The crit penalty is
 * added in Start and subtracted in RemoveEffect, each only while the target is alive.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Demean : Effect
{
	public float dmgReduction = 0;
	public float critNerf;

	public override void Start ()
	{
		bool alive = true;
		if (critNerf < 0 && target && target.GetIsAlive () == alive)
			target.UpdateCritMod (critNerf);
		Refresh ();
		base.Start ();
	}

	private void Refresh ()
	{
		bool alive = true;
		if (target && target.GetIsAlive () == alive && isHidden == false) {
			if (showAsDebuff == false)
				isDebuff = true;
			if (display_name == string.Empty)
				display_name = "Demeaned";
			if (caster) {
				display_description = "Damage dealt to " + caster.GetName () + " is reduced " + Mathf.Abs (Mathf.Round (dmgReduction * 100)) + "%. ";
				if (critNerf < 0)
					display_description += "\nCritical hit chance reduced " + Mathf.Round (Mathf.Abs (critNerf) * 100) + "%. ";
			} 
			if(isPersistent == false)
				if (duration == 1)
					display_description += duration + " turn remaining. ";
				else
					display_description += duration + " turns remaining. ";
		}
	}

	public override float ExecutingAttack (Character victim, float amount)
	{
		// Returns amount times dmgReduction, so 100 damage with 0.25 gives 25; attacks on anyone
		// but the caster give 0.
		if (victim && victim == caster)
			return (amount * dmgReduction);
		else
			return 0;
	}

	public override float EffectUpdate ()
	{
		// A duration of 1 ends on the first update; otherwise the text is rebuilt with the new
		// count.
		duration -= 1;
		if (duration <= 0) {
			RemoveEffect ();
			return 0f;
		}else
			Refresh ();
		return 0f;
	}

	public override void RemoveEffect ()
	{
		bool alive = true;
		if (critNerf < 0 && target && target.GetIsAlive () == alive)
			target.UpdateCritMod (-critNerf);
		base.RemoveEffect ();
	}
}
