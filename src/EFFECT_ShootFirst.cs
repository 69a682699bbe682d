/*
 * Reactive shot. When this effect updates on a mob that can act, the caster rolls against chance
 * and, on success, fires reference at that mob with dmgMod as its damage. EffectUpdate returns the
 * wait time: 0.2 seconds, plus the ability's complete delay after a shot. SM_EffectLateUpdate then
 * tells the passive about the shot and clears the shot flag, delay and the ability's delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EFFECT_ShootFirst : Effect
{
	public PASSIVE_ShootFirst smugglerSkill;
	public Ability_ShootFirst reference;

	public float delay;
	public float dmgMod;
	public int chance;
	public PASSIVE_ShootFirst passive;
	public bool ignoreThreat;
	
	public float _dmgBoost;
	public float _dmgNerf;
	
	private bool HanShotFirstYo;
	
	public override void RemoveEffect () { Destroy (this); }
	
	public override float EffectUpdate ()
	{
		if (!caster)
			return 0;
		if (!caster.CanAct())
		{
			RemoveEffect();
			return 0;
		}
		Character g = this.gameObject.GetComponent<Character> ();
		if (!g || g.GetIsMob()==false)
			return delay;
		if (!g.CanAct())
			return 0;
	
		delay = 0.2f;
		reference.ResetCompleteDelay ();
		// Integer Range excludes 100, so r is 1 to 99. A chance of 50 fires on 1 to 50, and a
		// chance of 99 or more always fires.
		int r = UnityEngine.Random.Range (1, 100);
		if (r <= chance)
		{
			HanShotFirstYo = true;
			if (ignoreThreat) g.SetIgnoreThreat (true);
			CombatManager.GetInstance().CreateMessage (caster.GetName() + " shoots first! ", 1.0f);
			HanShotFirst (g);
			delay += reference.GetCompleteDelay ();
			// When threat was ignored, it is restored only after the shot's full delay.
			if (ignoreThreat) StartCoroutine (ResetThreat (delay, g));
		}
		
		return delay;
	}
	
	private IEnumerator ResetThreat (float d, Character a)
	{
		yield return new WaitForSeconds (d);
		if (a) a.SetIgnoreThreat (false);
	}
	
	public override void SM_EffectLateUpdate ()
	{
		if (HanShotFirstYo && passive) passive.HanShotFirst ();
		HanShotFirstYo = false;
	
		delay = 0;
		if (reference) reference.ResetCompleteDelay ();
	}
	
	private void HanShotFirst (Character greedo)
	{
		reference.shootDmg = this.dmgMod;
		reference.SetCasterAndTarget (this.caster, greedo);
		StartCoroutine (reference.Execute ());
	}
}
