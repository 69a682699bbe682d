/*
 * Builds a lookup of unique items keyed by their negative seed when the component wakes, then
 * hands out fresh copies on request. Callers use the static GenerateItem_FromSeed, which finds the
 * scene's instance and forwards the seed. Only negative seeds are looked up; any other seed logs a
 * message and yields null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ItemGenerator_Unique : MonoBehaviour
{
	public InventoryItem[] Uniques;
	public IconGenerator iconGen;
	
	private string UniqueItemPath = "Inventory/Items/Unique";
	protected Dictionary<int, InventoryItem> UniqueItems = new Dictionary<int, InventoryItem>();

	[NonSerialized] private static ItemGenerator_Unique _instance;


	public virtual void Awake ()
	{
		IndexUniqueItems ();
    }


    #region static methods
    public static InventoryItem GenerateItem_FromSeed (int seed, InventoryItem.ItemType type)
	{
		return GetInstance().iGenerateItem_FromSeed ( seed, type );
	}  
    #endregion


    private InventoryItem iGenerateItem_FromSeed (int seed, InventoryItem.ItemType type)
	{
        InventoryItem item;
		if (seed < 0) {
			item = GetUniqueItem_ById (seed, type);
		} else {
			Debug.Log ("ItemGenerator_Unique passed a POSITIVE id for item gen - should be negative: " + seed);
			item = null;
		}
		return item;
	}
		
		
	protected virtual void IndexUniqueItems ()
	{
		// The inspector array is used as given, and the Resources folder is only loaded when that
		// array is null or empty.
		UniqueItems = new Dictionary<int, InventoryItem> ();
		if (Uniques == null || Uniques.Length == 0)
			Uniques = Resources.LoadAll<InventoryItem>(UniqueItemPath);
		

		for (int i = 0, len = Uniques.Length; i < len; i++) {
			// Items with a zero or positive seed are never indexed, and when two items share a
			// seed the first one in the array is kept.
			if (Uniques [i].Seed < 0) {
				if (UniqueItems.ContainsKey (Uniques [i].Seed)) {
					continue;
				}
				UniqueItems.Add (Uniques [i].Seed, Uniques [i]);
			}
		}
	}
		
		
	protected virtual InventoryItem GetUniqueItem_ById (int id, InventoryItem.ItemType type)
	{
		InventoryItem item = null;
		if (UniqueItems.ContainsKey (id))
			item = Instantiate (UniqueItems [id]).GetComponent<InventoryItem> ();
		else
			Debug.Log ("GetUniqueItem_ById could not find item of type " + type + " with id of: " + id);
		
		return item;
	}


	public static ItemGenerator_Unique GetInstance()
	{
		// The first component found is cached; if none exists, an error is logged and null is
		// returned, and the search repeats on later calls.
		if ( _instance == null ){
			_instance = FindObjectOfType( typeof(ItemGenerator_Unique) ) as ItemGenerator_Unique;
			if ( _instance == null )
				Debug.LogError("ItemGenerator_Unique.GetInstance(): No ItemGenerator_Unique component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
		}
		return _instance;
	}   
}
