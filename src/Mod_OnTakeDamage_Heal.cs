/*
 * Heals the item's owner after damage. On a successful Chance roll it works out a heal from the
 * damage taken, then either tops up a matching heal effect or creates a new one.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnTakeDamage_Heal : Mod_OnTakeDamage
{
	public float healAmount;
	public float healDuration;
	public GameObject healParticle;
	public string effect_display_name;

	public Mod_OnTakeDamage_Heal()
	{
		healAmount = 0.10f;
		healDuration = 5;
		effect_display_name = string.Empty;
	}

	public override void Event_OnTakeDamage(InventoryItem item, Character target, Character victim, float damage, bool isCritical, ElementType type)
	{
		if(RollCheck(item, Chance))
		{
		int heal = 0;
		// Example: damage 100 with healAmount 0.10 and healDuration 5 gives round(10 / 5) = 2.
		// With a healDuration of 0 the same hit gives 10.
		if(healDuration > 0)
			heal = (int)Mathf.Round((damage*healAmount)/healDuration);
			else heal = (int)Mathf.Round(damage*healAmount);
		// Heals of 1 or less are dropped, so damage 50 with the defaults gives 1 and does nothing.
		if(heal > 1)
		{
			Character caster = item.GetOwner();
			EFFECT_Heal[] healEffects = caster.gameObject.GetComponents<EFFECT_Heal>();
			EFFECT_Heal healEffect = null;
			// A heal effect matches when its internal_name is this mod's GameObject name and its
			// duration equals healDuration. Its heal is raised and Start is called again.
			foreach(EFFECT_Heal eh in healEffects)
		  	if(eh != null
		  	&& eh.internal_name == this.gameObject.name
		  	&& eh.duration == healDuration)
		   	{
		  		eh.heal += heal;
		  		healEffect = eh;
		  		healEffect.Start();
		  		break;  
		  	}
			if(healEffect == null)
			{	
				healEffect = caster.gameObject.AddComponent<EFFECT_Heal>();
				healEffect.target = caster;
				healEffect.internal_name = this.gameObject.name;
				healEffect.heal = heal;
				healEffect.isBuff = true;
				healEffect.display_name = effect_display_name;
				if(healParticle != null)
				StartCoroutine(healEffect.SpawnParticle(healParticle, caster.GetBattleIcon()));	
				else StartCoroutine(healEffect.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/Bolty/BoltyHeal_BattleIcon_Particle"), caster.GetBattleIcon()));	
				// healDuration is truncated to an int here. A zero or negative value starts the
				// IsTemporary coroutine instead.
				if(healDuration > 0)
					healEffect.duration = (int)healDuration;
					else StartCoroutine(healEffect.IsTemporary());
		    } 
		} 
		} 
	}
}
