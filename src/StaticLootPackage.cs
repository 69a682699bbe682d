/*
 * On Start, fills an empty loot package from this object's LootContainer with the listed items,
 * either as clones or as the listed instances themselves. Each added item is reparented under this
 * object, and then a random credit amount is added to the package.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class StaticLootPackage : MonoBehaviour
{
	public List<InventoryItem> items = new List<InventoryItem>();
	public bool cloneItems = true;
	public int credMin;
	public int credMax;
	
	private LootContainer lC;
	private bool DEBUG_log;
	public virtual void Start ()
	{
		if (!lC)
		{
			lC = (LootContainer)base.gameObject.GetComponent(typeof(LootContainer));
		}
		LootPackage lootPackage = null;
		InventoryItem inventoryItem = null;
		int credits = 0;
		// Credits are drawn only when credMin is positive and not above credMax; the int Range
		// excludes its maximum, hence credMax + 1, so 10 and 20 give 10 to 20 inclusive.
		if (credMin > 0 && credMax >= credMin)
		{
			credits = UnityEngine.Random.Range(credMin, credMax + 1);
		}
		if (DEBUG_log)
		{
			MonoBehaviour.print(RuntimeServices.op_Addition("container: ", lC));
		}
		if ((bool)lC)
		{
			lootPackage = lC.GetEmptyLootPackage();
			if (DEBUG_log)
			{
				MonoBehaviour.print(RuntimeServices.op_Addition("package: ", lootPackage));
			}
			// Without a container or an empty package, no items and no credits are added.
			if (lootPackage != null)
			{
				var enumerator = UnityRuntimeServices.GetEnumerator(items);
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					if (!(current is InventoryItem))
					{
						current = RuntimeServices.Coerce(current, typeof(InventoryItem));
					}
					InventoryItem listedItem = (InventoryItem)current;
					if ((bool)listedItem)
					{
						if (cloneItems)
						{
							inventoryItem = UnityEngine.Object.Instantiate(listedItem);
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, listedItem);
							if (DEBUG_log)
							{
								MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("creating and adding ", inventoryItem), " to "), lootPackage));
							}
						}
						else
						{
							// Without cloning, the listed item itself goes into the package and is
							// moved under this object.
							inventoryItem = listedItem;
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, listedItem);
							if (DEBUG_log)
							{
								MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("attaching ", inventoryItem), " to "), lootPackage));
							}
						}
						lootPackage.Add(inventoryItem);
						inventoryItem.transform.parent = base.gameObject.transform;
					}
				}
				lootPackage.AddCredits(credits);
			}
		}
	}
}
