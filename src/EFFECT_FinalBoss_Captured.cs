/*
 * Keeps a character stunned in the final boss's grip. Init and each EffectUpdate set the stun
 * flag, the battle icon's stun and a stun penalty of the caster's Tu plus 5. EffectUpdate tells
 * the referenced MA_FinalBoss_Capture to drop its victim once the target is missing or dead.
 * RemoveEffect lifts the stun from a living target and destroys the component, running only once.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EFFECT_FinalBoss_Captured : Effect
{

	public MA_FinalBoss_Capture reference;

	public override void Start ()
	{
		this.showAsDebuff = true;
		this.internal_name = "FINAL_BOSS_CRUSH";
		this.display_name = "<color=#feaf35>Crushing Grasp</color>";
		this.display_description = "Stunned and suffering crushing damage each turn.";
		base.Start ();
	}

	
	public override float EffectUpdate ()
	{
		if (reference)
		{
			if (!this.target)
			{
				this.reference.DropVictim ();
			}
			else if (!this.target.GetIsAlive())
			{
				this.reference.DropVictim ();
			}
		}
		if (this.caster && this.target)
		{
			if (this.target.GetBattleIcon())
			{
				this.target.GetBattleIcon().SetStun(true);
			}
			this.target.isStunned = true;
			// Set again on every update, so the penalty follows the caster's current Tu: a Tu of
			// 20 sets 25.
			this.target.SetStunPenalty(this.caster.GetTu() + 5);
		}
		return 0.1f;
	}

	public override void Init (Character tar, Character cas)
	{
		this.amount = 0;
		this.target = tar;
		this.caster = cas;
		if (this.target.GetBattleIcon())
		{
			this.target.GetBattleIcon().SetStun(true);
		}
		this.target.isStunned = true;
		this.target.SetStunPenalty(this.caster.GetTu() + 5);
	}
	
	public override void TargetDied (Character t)
	{
		this.RemoveEffect ();
	}
	
	public override void RemoveEffect ()
	{
		if (!this.removed)
		{
			// A dead target's stun state is left as it is.
			if (this.target)
			{
				if (this.target.GetIsAlive())
				{
					if (this.target.GetBattleIcon())
					{
                        this.target.GetBattleIcon().SetStun(false);
					}
					this.target.isStunned = false;
					this.target.SetStunPenalty(0);
					this.target.UpdateTab();
				}
			}
			this.removed = true;
			UnityEngine.Object.Destroy(this);
		}
	}

}
