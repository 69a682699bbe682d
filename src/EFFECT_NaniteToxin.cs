/*
 * Damage-over-time toxin sized as a fraction of the target's max health. Each turn it deals damage
 * through the reference ability, then on a coin flip either grows the fraction by its starting
 * value or extends the duration by one turn. An improved toxin can spread combo points once its
 * target is dead.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EFFECT_NaniteToxin : Effect
{
	public Ability_NaniteToxin reference;
	
	float baseDmg;
	public float toxinDmg;
	float dmg;
	
	public bool improved;
	public bool deathnote;
	
	public override void Start()
	{
		isDebuff = true;
		base.Start();
		CreateParticle();
	}
	
	private void RefreshDisplay()
	{
		display_name = "Nanite Toxin";
		display_description = "Deals " + dmg + " damage every turn for " + duration + " turns";
		if(deathnote)
			display_description += " and adds a Death Note.";
		else
			display_description += ".";
		
		if(improved)
			display_description += "\nIf the target dies, spread Combo Points to random enemies.";
	}
	
	public override void Init()
	{
		// baseDmg keeps the starting fraction, which is the step added on each growth.
		baseDmg = toxinDmg;
		RefreshDamage();
	}
	
	private void RefreshDamage()
	{
		// Example: max health 500 and fraction 0.02 give 10; after one growth, 0.04 gives 20.
		// Results below 1 are floored at 1.
		dmg = target.GetMaxHealth() * toxinDmg;
		dmg = Mathf.Round(dmg);
		if(dmg < 1) dmg = 1;
		
		RefreshDisplay();
	}
	
	public override void CreateParticle() { SpawnParticle("Prefabs/EFX/Effects/Abilities/Ninja/NaniteToxin/Ninja_NaniteToxin_DoT"); }
	
	public override float EffectUpdate()
	{
		if(!target) { RemoveEffect(); return 0; }					// safety
		if(!target.GetIsAlive()) { RemoveEffect(); return 0; }
		
		if(reference)
		{
			reference.ToxinApplied(target);
			target.IgnoreAttackerNotify = true;
			reference.ToxinDamage(target, caster, dmg, false, false, true);
		}
		duration--;
		if(duration <= 0) RemoveEffect();
		
		// This roll runs after the removal check, so a toxin that reached zero can still gain a
		// turn while its destruction is pending.
		if(UnityEngine.Random.Range(1,101) <= 50)							// 50% chance for damage increase
			toxinDmg += baseDmg;
		else duration++;													// if this effect doesnt up, give one extra turn
		RefreshDamage();
		
		return 0.5f;
	}
	
	public virtual void SpreadPoints(int p)
	{
		if(improved && target && !target.GetIsAlive() && reference)
			StartCoroutine(reference.SpreadPoints(p));
	}
	
	/// <summary>
	/// Destruction waits one frame, so the rest of the current EffectUpdate still runs.
	/// </summary>
	public override void RemoveEffect() { StartCoroutine(DelayRemoval()); }
	public virtual IEnumerator DelayRemoval()
	{
		yield return null;
		Destroy(this);
	}

}
