using UnityEngine;
using System;

[System.Serializable]
public class ItemUpgrade_General : ItemUpgrade
{
	/// <summary>
	/// Passes this upgrade's owner to each mod before every call.
	/// </summary>
	public override void Activate(InventoryItem ite)
	{
		int num = 0;
		Mod[] array = this.myMods;
		int num2 = array.Length;
		while (num < num2)
		{
			Mod mod = array[num];
			mod._owner = this._owner;
			mod.Activate(ite);
			num++;
		}
	}

	public override void OnEquip(InventoryItem ite)
	{
		int num = 0;
		Mod[] array = this.myMods;
		int num2 = array.Length;
		while (num < num2)
		{
			Mod mod = array[num];
			mod._owner = this._owner;
			mod.OnEquip(ite);
			num++;
		}
	}

	public override void OnUnequip(InventoryItem ite)
	{
		int num = 0;
		Mod[] array = this.myMods;
		int num2 = array.Length;
		while (num < num2)
		{
			Mod mod = array[num];
			mod._owner = this._owner;
			mod.OnUnequip(ite);
			num++;
		}
		// The owner is cleared only after the mods have run their unequip logic with it.
		this._owner = null;
	}
}
