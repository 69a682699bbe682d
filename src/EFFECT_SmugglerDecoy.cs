/*
 * Effect on a decoy character. Init sets its battle-icon portrait and particle by the caster's
 * gender. It then adds a persistent taunt toward the decoy to every mob in the mob array and keeps
 * each taunt in taunts. AddMob does the same for one more mob. Attacks from living mobs, death and
 * the effect's update are all reported to reference. The update also ends the effect, and
 * RemoveEffect removes every taunt it created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EFFECT_SmugglerDecoy : Effect
{
	public Ability_KalmonriTrap reference;

	private List<EFFECT_Taunt> taunts = new List<EFFECT_Taunt>();
	
	public Sprite maleSprite;
	public Sprite femaleSprite;
	public GameObject bi;
	public GameObject biM;
	
	public override void Init ()
	{
		// Any value other than exactly "Female" gets the male sprite and particle.
		if (caster.Gender == "Female")
		{	
			target.GetBattleIcon().portrait.sprite = femaleSprite;
			StartCoroutine (SpawnParticle (bi, target.GetBattleIcon()));
		}
		else
		{
			target.GetBattleIcon().portrait.sprite = maleSprite;
			StartCoroutine (SpawnParticle (biM, target.GetBattleIcon()));
		}
	
		// special taunt AI for decoys when used by Smuggler
		Character[] mobList = CombatManager.GetInstance().GetMobArray();
		foreach (Character t in mobList)
		{
			if (t && t.GetIsMob())
			{
				EFFECT_Taunt taunt = t.gameObject.AddComponent<EFFECT_Taunt> ();
				taunt.targets.Add (t);
				taunt.caster = target;
				taunt.target = t;
				
				taunt.isPersistent = true;
				// Paired with isPersistent. These taunts are ended through this effect's
				// RemoveEffect.
				taunt.duration = 999;
				
				taunt.Init ();
				taunts.Add (taunt);
			}
		}
	}
	
	public void AddMob (Character m)
	{
		EFFECT_Taunt taunt = m.gameObject.AddComponent<EFFECT_Taunt> ();
		taunt.targets.Add (m);
		taunt.caster = target;
		taunt.target = m;
				
		taunt.isPersistent = true;
		taunt.duration = 999;
				
		taunt.Init ();
		taunts.Add (taunt);
	}
	
	public override void Start ()
	{
		showAsBuff = true;
		display_name = "Kalmonri Decoy";
		display_description = "Taunts all enemies and deals damage when attacked.";
		base.Start();
	}
	
	public override int IncomingDeath (Character c)
	{
		if (reference) reference.DecoyDestroyed ();
		return 0;
	}
	
	public override float PreDamageDelay (Character attacker) { return 1.0f; }

	public override void SM_Attacked (Character attacker)
	{
		if (attacker && attacker.GetIsMob() && attacker.GetIsAlive() && reference)
			reference.DecoyAttacked (attacker);	
	}
	
	public override float EffectUpdate ()
	{
		if (reference) reference.DecoyExpired();
		RemoveEffect();
		return 0;
	}
	
	public override void RemoveEffect ()
	{
		foreach (EFFECT_Taunt t in taunts)
		{
			if (t)
			{
				t.RemoveEffect();
			}
		}
		Destroy (this);
	}
}
