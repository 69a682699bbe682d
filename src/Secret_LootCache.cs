/*
 * Forwards inventory items to a LootContainer, finding it on this object on first use; items are
 * dropped if no container exists.
 */
using System;
using UnityEngine;

[Serializable]
public class Secret_LootCache : MonoBehaviour
{
	public Secret_LootCache () {}

	public LootContainer lootContainer;

	public int keyCount;

	public virtual void Add (InventoryItem i) {
		if (!lootContainer) lootContainer = gameObject.GetComponent<LootContainer>();
		if (lootContainer) lootContainer.AddItem(i);
	}
}
