/*
 * Attaches an event component chosen by name from OnEventMod_ToAttach and reacts to the holder
 * being hit. The base reaction does nothing. The KillAttacker variant, when the roll passes, deals
 * 9000 Meta damage to the character passed as target, credited to the item's owner.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnGetHit : Mod
{
	public int Chance = 100;

	public string OnEventMod_ToAttach;

	public override void Activate(InventoryItem ite)
	{
		base.Activate(ite);
		print(this+" Mod_OnGetHit Activated(): "+_item+" - adding OnEventMod: "+OnEventMod_ToAttach);
		OnEventMod onEventMod = AddModComponent(_item.gameObject, OnEventMod_ToAttach);
		onEventMod.Reference = this;
		onEventMod.Item = _item;
	}
	public override void OnLoad(InventoryItem ite) // due to inheritance, need to redefine this
	{
		Activate(ite);
	}
	public override void Event_OnGetHit(InventoryItem item, Character target, float damage, bool isCritical, ElementType type)
	{
	}
}

[System.Serializable]
public class Mod_OnGetHit_KillAttacker : Mod_OnGetHit
{
	public override void Event_OnGetHit(InventoryItem item, Character target, float damage, bool isCritical, ElementType type)
	{
		if(RollCheck(item, Chance))
		{
			print(item._owner+" activated "+this+" on "+target);
			target.TakeDamage(item._owner, 9000, ElementType.Meta);
		}
	}
}
