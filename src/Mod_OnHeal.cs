/*
 * Attaches an event component named by OnEventMod_ToAttach and reacts to heals. The base reaction
 * is empty. The Zuse variant, on a passed roll, restores pipAmount shield pips and does nothing
 * when pipAmount is zero or negative.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnHeal : Mod
{
	public int Chance = 100;

	public string OnEventMod_ToAttach;

	public override void Activate(InventoryItem ite)
	{
		base.Activate(ite);

		OnEventMod onEventMod = AddModComponent(_item.gameObject, OnEventMod_ToAttach);
		onEventMod.Reference = this;
		onEventMod.Item = _item;
	}
	public override void OnLoad(InventoryItem ite) // due to inheritance, need to redefine this
	{
		Activate(ite);
	}
	public override void Event_OnHeal(InventoryItem item, Character target, float heal)
	{
	}
}

[System.Serializable]
public class Mod_OnHeal_RegenPip_Zuse : Mod_OnHeal
{
	public int pipAmount;
	public string effect_display_name = string.Empty;
	public override void Event_OnHeal(InventoryItem item, Character target, float heal)
	{
		if(RollCheck(item, Chance))
		{
			if(pipAmount > 0)
			{
				target.RestoreShields(pipAmount, false);
			}
		}
	}
}
