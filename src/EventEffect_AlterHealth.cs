/*
 * Heals or damages player characters for an event. With no cache slot, it maps effectTarget to a
 * string and calls Storyteller.AlterPlayerHealth; with a slot, it acts directly on the caller's
 * cached character. Damage also shakes the event background.
 */
using UnityEngine;
using System;



[System.Serializable]
public class EventEffect_AlterHealth : EventEffect {

	public enum Target {
		all,
		random,
		Soldier,
		CyberNinja,
		Hacker,
		VoidPsyker
	}
	
	public Target effectTarget              = Target.random;
	public float amountMin                  = 1;
	public float amountMax                  = 5;
	public float percentMaxHealth           = 0;
	/// <summary>
	/// -1 selects the effectTarget path; 0 or above reads that slot from the caller's character
	/// cache.
	/// </summary>
	public int affectCacheCharacterInSlot   = -1;
	
	public bool isHeal                      = true;
	
	public float damageShakeTime            = 1f;
	public ElementType damageElementType    = ElementType.Physical;
	
	
	public override void TriggerEffect (EventClass caller)
	{
		if(caller) {
			string targ = null;
			float amt = 0;
			
			if(affectCacheCharacterInSlot < 0) {
				switch(effectTarget) {
				case Target.random:
					targ = "random"; break;
				
				case Target.all:
					targ = "all"; break;
				
				case Target.Soldier:
					targ = "Soldier"; break;
				
				case Target.CyberNinja:
					targ = "CybereNinja"; break;
				
				case Target.Hacker:
					targ = "Hacker"; break;
					
				case Target.VoidPsyker:
					targ = "VPsyker"; break;
				}
				
				// The float overload of Random.Range includes both ends, and the later int cast
				// truncates, so 4.9 becomes 4.
				amt = UnityEngine.Random.Range(amountMin, amountMax);
				
				if(percentMaxHealth > 0) {
					// The percentage uses a random living party member's unmodified max health,
					// not necessarily the target's. For example, 80 max health × 0.1 gives 8, and
					// results below 1 are raised to 1.
					amt = Game.GetPlayerInfo().Party.GetRandomPartyMember_Living().GetMaxHealth_NoMod() * percentMaxHealth;
					
					if(amt < 1)
						amt = 1;
				}
				
				if(!isHeal)
					caller.ShakeBg(damageShakeTime);
				
				Storyteller.AlterPlayerHealth(targ, (int)amt, isHeal, damageElementType);
			}
			else {
				Character c = caller.Get_CacheCharacter(affectCacheCharacterInSlot);
				
				if(c) {
					amt = UnityEngine.Random.Range(amountMin, amountMax);
					
					if(percentMaxHealth > 0) {
						// With a percentage the cached character's max health replaces the
						// random roll.
						amt = c.GetMaxHealth() * percentMaxHealth;
						
						if(amt < 1)
							amt = 1;
					}
					
					if(!isHeal) {
						caller.ShakeBg(damageShakeTime);
						c.EVENT_DamageHealth((int)amt, damageElementType);
					}
					else
						c.RestoreHealth(amt);
				}
			}
		}
		else
			Debug.Log("Event Effect triggered but caller was null: " + this);
	}
}
