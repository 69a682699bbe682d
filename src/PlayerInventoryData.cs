/*
 * Serializable record of a player's credits, slot count, and untyped inventory and deck item data
 * lists.
 */
using System.Collections.Generic;

[System.Serializable]
class PlayerInventoryData
{
	public int Credits;
	public int NumberOfSlots;
	public List<object> InventoryItemDatas = new List<object>();
	public List<object> DeckItemDatas = new List<object>();
}
