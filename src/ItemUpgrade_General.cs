/*
 * Forwards each upgrade event to every mod in myMods, in array order. Before each call it copies
 * this upgrade's _owner onto the mod, so every mod acts for the same character as the upgrade.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ItemUpgrade_General : ItemUpgrade
{
	public override void Activate(InventoryItem ite)
	{
		int i = 0;
		int count = this.myMods.Length;
		while (i < count)
		{
			Mod mod = this.myMods[i];
			mod._owner = this._owner;
			mod.Activate(ite);
			i++;
		}
	}

	public override void OnEquip(InventoryItem ite)
	{
		int i = 0;
		int count = this.myMods.Length;
		while (i < count)
		{
			Mod mod = this.myMods[i];
			mod._owner = this._owner;
			mod.OnEquip(ite);
			i++;
		}
	}

	public override void OnUnequip(InventoryItem ite)
	{
		int i = 0;
		int count = this.myMods.Length;
		while (i < count)
		{
			Mod mod = this.myMods[i];
			mod._owner = this._owner;
			mod.OnUnequip(ite);
			i++;
		}
		// The owner is cleared only after the mods' OnUnequip calls, so those calls still see it.
		this._owner = null;
	}
}
