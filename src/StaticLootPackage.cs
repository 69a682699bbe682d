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
	/// <summary>
	/// Credits are drawn only when credMin is above zero; the plus one makes credMax reachable.
	/// </summary>
	public virtual void Start ()
	{
		var flag = !lC;
		if (flag)
		{
			lC = (LootContainer)base.gameObject.GetComponent(typeof(LootContainer));
		}
		LootPackage lootPackage = null;
		InventoryItem inventoryItem = null;
		int num = 0;
		var flag2 = credMin > 0 && credMax >= credMin;
		if (flag2)
		{
			num = UnityEngine.Random.Range(credMin, credMax + 1);
		}
		var flag3 = DEBUG_log;
		if (flag3)
		{
			MonoBehaviour.print(RuntimeServices.op_Addition("container: ", lC));
		}
		var flag4 = (bool)lC;
		if (flag4)
		{
			// With no container or no empty package, nothing is added and the drawn credits are
			// discarded.
			lootPackage = lC.GetEmptyLootPackage();
			var flag5 = DEBUG_log;
			if (flag5)
			{
				MonoBehaviour.print(RuntimeServices.op_Addition("package: ", lootPackage));
			}
			var flag6 = lootPackage != null;
			if (flag6)
			{
				var enumerator = UnityRuntimeServices.GetEnumerator(items);
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					if (!(current is InventoryItem))
					{
						current = RuntimeServices.Coerce(current, typeof(InventoryItem));
					}
					InventoryItem inventoryItem2 = (InventoryItem)current;
					var flag7 = (bool)inventoryItem2;
					if (flag7)
					{
						var flag8 = cloneItems;
						if (flag8)
						{
							// Cloning keeps the listed item unchanged so each container gets its
							// own copy.
							inventoryItem = UnityEngine.Object.Instantiate(inventoryItem2);
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, inventoryItem2);
							var flag9 = DEBUG_log;
							if (flag9)
							{
								MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("creating and adding ", inventoryItem), " to "), lootPackage));
							}
						}
						else
						{
							inventoryItem = inventoryItem2;
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, inventoryItem2);
							var flag10 = DEBUG_log;
							if (flag10)
							{
								MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("attaching ", inventoryItem), " to "), lootPackage));
							}
						}
						lootPackage.Add(inventoryItem);
						// Items are parented to this container, including uncloned ones.
						inventoryItem.transform.parent = base.gameObject.transform;
					}
				}
				lootPackage.AddCredits(num);
			}
		}
	}
}
