/*
 * Picks one utility item at random, weighted by dropWeight, and returns an instantiated copy.
 * GetInstance finds and caches the scene's component. Null entries and entries with a weight of
 * zero or less can never be picked.
 */
using System;
using UnityEngine;


[Serializable]
public class ItemGenerator_Utility : MonoBehaviour
{
	public InventoryItem[] Utilities;
	private UnityEngine.Random randi = new UnityEngine.Random();

    [NonSerialized] private static ItemGenerator_Utility _instance;

	public virtual InventoryItem GetRandomItem ()
	{
		System.Collections.Generic.List<InventoryItem> items = new System.Collections.Generic.List<InventoryItem>();

    	// GET THE FULL LIST, TOTAL WEIGHT
        for(var i = 0; i < Utilities.Length; i++){
        	if (Utilities[i] && Utilities[i].dropWeight > 0)
        		items.Add(Utilities[i]); 
		}
        
        int totalDropWeights = 0;
        foreach (InventoryItem j in items) {
        	if (j) totalDropWeights += j.dropWeight;
        }

        // The integer Range excludes its maximum, so this increment makes rolls run from 1 to the
        // weight sum. With weights 3 and 2, rolls 1 to 3 pick the first item and rolls 4 and 5
        // pick the second.
        totalDropWeights++;
        int randRoll = UnityEngine.Random.Range(1, totalDropWeights);
        // Changes the global random seed after every roll.
        UnityEngine.Random.seed++;
        int iter = 0;
        InventoryItem uitem = null;
        foreach (InventoryItem j2 in items) {
        	if (randRoll >= iter && randRoll <= iter + j2.dropWeight) {
        		uitem = Instantiate(j2);
        		break;
        	}
			iter += j2.dropWeight;
		}

        // Null when no entry has a positive weight.
        return uitem;
	}


	public static ItemGenerator_Utility GetInstance()
	{
		if ( _instance == null ){
			_instance = FindObjectOfType( typeof(ItemGenerator_Utility) ) as ItemGenerator_Utility;
			if ( _instance == null )
				Debug.LogError("ItemGenerator_Utility.GetInstance(): No ItemGenerator_Utility component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
		}
		return _instance;
	}   
}
