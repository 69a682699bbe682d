/*
 * One-shot free attack. When EffectUpdate runs, it takes the caster from this GameObject and uses
 * Ability_Shoot, falling back to Ability_Strike. It then picks a random mob and starts
 * DelayedAttack. EffectUpdate returns 0.2 seconds. The effect removes itself once that time plus
 * the ability's complete delay has passed. It is removed at once if the caster is missing or dead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
	
[Serializable]
public class EFFECT_FreeAttack : Effect
{
	public float delay;
	public float dmgMod = 1f;

	public Ability reference;
	
	public override void Start()
	{
		showAsBuff = true;
		display_nameShort = "Rampage";
		display_name = "Rampaging Attack";
		display_description = "Triggers a free attack on a random target at the start of your next turn.";
		base.Start();
	}
	
	public override float EffectUpdate()
	{
		if (!caster) caster = this.gameObject.GetComponent<Character> ();
		if (!caster)
		{
			RemoveEffect();
			return 0;
		}
		if (!caster.GetIsAlive())
		{
			RemoveEffect();
			return 0;
		}
		if (caster)
			if (!caster.CanAct()) return 0;
	
		if (!reference) reference = caster.GetComponent<Ability_Shoot> ();
		if (!reference) reference = caster.GetComponent<Ability_Strike> ();
		if (!reference)
		{
			Debug.Log (this + " could find no strike or shoot on " + caster, caster.gameObject);
			return 0;
		}
	
		target = CombatManager.GetInstance().GetRandomMob();
		if (!target) return 0;
		
		delay = 0.2f;
		reference.ResetCompleteDelay ();
		CombatManager.GetInstance().CreateMessage (caster.GetName() + " attacks " + target.GetName() + "!", 1.0f);
		StartCoroutine (DelayedAttack (target));
		
		return delay;
	}
	
	private IEnumerator DelayedAttack (Character t)
	{
		reference.SetCasterAndTarget (caster, t);
		reference.DoWeaponAttack (dmgMod, true);
		
		delay += reference.GetCompleteDelay ();
		yield return new WaitForSeconds (delay);
		
		RemoveEffect();
	}
}
