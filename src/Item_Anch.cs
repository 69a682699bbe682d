/*
 * Defines a single-use item that heals its target by a fifth of maximum health, plays effects and
 * then removes itself from the inventory.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class Item_Anch : InventoryItem {

	float healAmount;
	
	public Item_Anch(){
		healAmount = 0.2f;
	}

	public override System.Collections.IEnumerator OnUse(Character target)
    {
		EFFECT_Heal healEfx;
		UnityEngine.Object.Instantiate( Resources.Load( "Prefabs/EFX/Effects/Other/ANCH_Particle" ) );
		
		// The heal is truncated to an int: an hP_max of 57 gives 11.4, so 11 is restored.
		float toHeal = target.hP_max * healAmount;

		healEfx = target.gameObject.AddComponent<EFFECT_Heal>();
		healEfx.display_name = "Heal";
		StartCoroutine(healEfx.IsTemporary());
		healEfx.target = target;
		// With heal set to 0 and the effect hidden, it only shows the particle on the battle icon.
		healEfx.heal = 0;
		healEfx.isHidden = true;
		healEfx.duration = 0;
		StartCoroutine(healEfx.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/Bolty/BoltyHeal_BattleIcon_Particle"), target.GetBattleIcon()));

		target.RestoreHealth((int)toHeal, "A.N.C.H");
		target.UpdateTab();
		
		Game.GetPlayerInfo().Inventory.RemoveItem(this);
        // destroy case item
        Destroy(this.gameObject);
		// OnUse has no yield, so everything above runs at the call and an empty enumerator is
		// returned.
		return new object[0].GetEnumerator();
	}
	
}
