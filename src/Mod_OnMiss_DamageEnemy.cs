/*
 * Redirects damage after a miss. On a successful Chance roll it picks a new target and may run a
 * hit check, then scales the damage and inflicts it through the ability.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnMiss_DamageEnemy : Mod_OnMiss
{
	public float dmgMod;
	public string dmgSourceName;
	public bool randomTarget;
	public bool canHitOrigin;
	public bool canMiss;
	public float hitMod;

	public Mod_OnMiss_DamageEnemy()
	{
		dmgMod = 1.0f;
		dmgSourceName = string.Empty;
		randomTarget = true;
		canMiss = true;
	}

 	public override void Event_OnMiss(InventoryItem ite, Character target, float dmg, Ability a)
	{
		if(target != null && RollCheck(ite, Chance))
		{
			CombatManager combatManager = CombatManager.GetInstance();
			Character newTarget = target;
			if (randomTarget)
			{
				newTarget = combatManager.GetRandomMob(target); 
				// A random pick that lands back on the missed target cancels the effect unless
				// canHitOrigin is set, and it defaults to false.
				if (newTarget == target && !canHitOrigin)
					newTarget = null;
			} 
			if (newTarget)
			{
				bool didISmashed = true;
				Character hiter = null;
				if (canMiss)
				{
					hiter = ite.GetOwnerCombatClone();
					// With no combat clone the hit check is skipped, so the hit counts and a null
					// attacker is passed on.
					if (hiter)
						didISmashed = combatManager.HitCheck(hiter, newTarget, hitMod);
				}
				if (didISmashed)
				{
					dmg *= dmgMod;		
					// Example: damage 20 with dmgMod 0.5 gives 10, and any result below 1 is
					// raised to 1.
					if(dmg < 1) dmg = 1;
					newTarget.SetDamageSource(dmgSourceName);
					a.InflictDamage(newTarget, hiter, dmg, true, true, true, a.GetElement());
				}
			}
		}
	}
}
