/*
 * Fires once per combat, on the first damage taken after Event_OnCombatStart. It plays a flashbang
 * sound and particle at the target, then two seconds later gives a hit-chance penalty to each mob
 * that passes a hit check from the owner.
 */
using UnityEngine;
using System;
using System.Collections; 

[Serializable]
public class Mod_OnTakeDamage_MomoBomb : Mod
{ 
	int useLimit = 1;
	int uses = 0;

	public int hitDecrease;

	public Mod_OnTakeDamage_MomoBomb()
	{
		hitDecrease = -30;
	}

	public override void Event_OnCombatStart(InventoryItem item, Character target)
	{
		print("COMBAT START : " + this);

		uses = 0;
	}

	public override void Event_OnTakeDamage(InventoryItem item, Character target, Character v, float damage, bool isCritical, ElementType type)
	{
		if (uses < useLimit)
		{
			// The use is spent before the null checks, so a missing target or owner still uses it
			// up until the next combat start.
			uses++;
			
			if(target)
			{
				Character caster = item._owner;
				if(caster)
				{
					PlaySound ("event:/abilities/smuggler/flashbang", target);

					GameObject b = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/ItemUpgradeEffects/MomoBomb_Toss_Particle"), target.transform.position, Quaternion.identity);
					// Random.Range with ints excludes 100, so 50 of the 99 possible rolls mirror
					// the particle.
					if(UnityEngine.Random.Range(1, 100) <= 50) b.transform.localScale = new Vector3(b.transform.localScale.x * -1, b.transform.localScale.y, b.transform.localScale.z);

					StartCoroutine(Complete(caster, target)); 
				} 
			} 
		} 
	}

	private IEnumerator Complete(Character caster, Character target)
	{
		bool okDontDo = true;
		yield return new WaitForSeconds(2);

		Character[] mobs = null;
 		// The mob list is read after the wait, so it holds the mobs present two seconds later.
 		mobs = CombatManager.GetInstance().GetMobArray();

		foreach(Character ui in mobs)
		if(CombatManager.GetInstance().HitCheck(caster, ui, 0) == okDontDo)
		{ 

 			ui.DoFlinch();
 
 			EFFECT_FlashBang_ModHitChance effect = ui.gameObject.AddComponent<EFFECT_FlashBang_ModHitChance>();
 			effect._caster = caster;
 			effect._target = ui;
 			effect._hitDecrease = hitDecrease;
			effect.Init();
		}
	}
}
