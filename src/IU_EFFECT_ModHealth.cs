/*
 * Raises Target's max and current HP by hP_base times Amount, rounded, and removal subtracts the
 * same value, recomputed from hP_base, so hP_base must not change in between.
 */
using UnityEngine;

[System.Serializable]
public class IU_EFFECT_ModHealth : IU_Effect {
	public float Amount;
	public Character Target;

	public IU_EFFECT_ModHealth() {}

	public override void Init() 
	{
		Target.hP_max += (int)Mathf.Round(Target.hP_base * Amount);
		Target.hP_current += (int)Mathf.Round(Target.hP_base * Amount);
	}
	
	override public void IU_RemoveEffect ()
	{
        bool      one = true;
		
		Target.hP_max -= (int)Mathf.Round(Target.hP_base * Amount);
		Target.hP_current -= (int)Mathf.Round(Target.hP_base * Amount);
		// Removal never kills: hP_base 100 with Amount 0.1 adds and removes 10, and a living
		// target left below 1 HP is set to 1.
		if(Target.hP_current < 1 && Target.GetIsAlive() == one)
		{
			Target.hP_current = 1;
		}
		
		Destroy(this);
	}
}
