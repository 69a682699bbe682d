/*
 * Holds a package name, a list of inventory items and a credit count; Add keeps the list free of
 * duplicates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LootPackage
{
	public string PackageName;
	public List<InventoryItem> Items;
	public int Credits;
	public LootPackage() {
		PackageName = string.Empty;
		Items = new List<InventoryItem>();
	}
	public virtual List<InventoryItem> GetItems() { return Items; }
	public virtual void AddRange(List<InventoryItem> items)
	{
		foreach (InventoryItem item in items)
		{
			if (item)
			{
				Add(item);
			}
		}
	}
	public virtual void Add(InventoryItem item)
	{
		if ((this.Items == null)) this.Items = new List<InventoryItem>();
		RandomGearLoot component = ((item).gameObject.GetComponent<RandomGearLoot>());
		// When the item carries RandomGearLoot, the item returned by DoMod is stored in place of
		// the one passed in.
		if (component != null) item       = component.DoMod();
		if ((!this.Items.Contains(item))) this.Items.Add(item);
	}
	public virtual void Remove(InventoryItem item) { if (Items.Contains(item)) Items.Remove(item); }
	public virtual void AddCredits(int amount) { Credits += amount; }
	/// <summary>
	/// Returns the credit count without resetting it.
	/// </summary>
	public virtual int TakeCredits() { return Credits; }
	public virtual void Empty()
	{
		Items.Clear();
		this.Items    = new List<InventoryItem>();
		this.Credits  = 0;
	}
	public virtual bool HasItems() { return this.Items.Count > 0; }
}
