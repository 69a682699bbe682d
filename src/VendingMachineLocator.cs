/*
 * Previews a vending machine prefab at this locator's spot and reports the room it stands in.
 * PlaceTestItem replaces any earlier preview with a new instance under the same parent, at this
 * position and local rotation, and hides helper. ClearTestItem destroys the preview and shows
 * helper again.
 */
using UnityEngine;
using System;

[Serializable]
public class VendingMachineLocator : MonoBehaviour
{
	public GameObject vendingMachineToSpawn;

	private GameObject test;

	public GameObject helper;

	private Room room;

	public virtual Room GetRoom()
	{
		// The room comes from the nearest map node and is cached after the first lookup.
		if (!room)
		{
			room = Game.GetMap().FindNearestNodeTo(transform.position).GetRoom();
		}
		return room;
	}

	public virtual GameObject GetVendingMachine()
	{
		return vendingMachineToSpawn;
	}

	public virtual void PlaceTestItem()
	{
		if (!vendingMachineToSpawn)
		{
			return;
		}
		if ((bool)test)
		{
			UnityEngine.Object.DestroyImmediate(test.gameObject);
		}
		test = UnityEngine.Object.Instantiate(vendingMachineToSpawn);
		if ((bool)transform.parent)
		{
			test.transform.SetParent(transform.parent.transform);
		}
		test.transform.position = transform.position;
		test.transform.localEulerAngles = transform.localEulerAngles;
		if ((bool)helper)
		{
			helper.SetActive(false);
		}
	}

	public virtual void ClearTestItem()
	{
		if ((bool)test)
		{
			UnityEngine.Object.DestroyImmediate(test.gameObject);
		}
		if ((bool)helper)
		{
			helper.SetActive(true);
		}
	}

	public virtual void Main()
	{
	}
}
