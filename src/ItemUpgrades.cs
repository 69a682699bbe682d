/*
 * When the component wakes, ItemMod changes the InventoryItem on the same GameObject once. It can
 * first set the item's required level from the current mission's difficulty, or from the party's
 * highest level when there is no mission. It can then roll a random charge count. Last, it applies
 * the first ItemVariant whose level range contains the required level. Scaling runs first, so the
 * scaled level decides which variant matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable()]
public class ItemMod : MonoBehaviour
{
	//This class handles in-game modifications to inventory items
	public List<ItemVariant> Mods= new List<ItemVariant>();
	
	
	private bool modded=false;
	private UnityEngine.Random Rando = new UnityEngine.Random();
	private InventoryItem item=null;
	public bool scaleToMissionLevel = false;
	public int setChargesToMin = -1;
	public int setChargesToMax = -1;
	
	public virtual void Awake()
	{
		if(!modded)
		{
			modded=true;
			DoMod();	
		}
	}
	
	private void DoMod()
	{
		item =  gameObject.GetComponent<InventoryItem>();
		if(!item)
		{
			Debug.LogError(this+" is applied to "+gameObject+" but the InventoryItem component is null");
			// Only this component is destroyed, and the GameObject is left in place.
			Destroy(this);
			return;
		}
		
		if(scaleToMissionLevel)
		{
			if(Game.GetMission())
			item.RequiredLevel= Game.GetMission().GetEffectiveDifficulty();
			else item.RequiredLevel= Game.GetPlayerInfo().Party.HighestLevel();
		
			var att = item as Item_Consumable_Combat_Attack;
			
			if(att)att.Init();
		}
		
		if( setChargesToMin > -1 && setChargesToMax >= setChargesToMin )
		{
			// Integer Random.Range excludes its upper bound, so the +1 makes setChargesToMax
			// inclusive; with min 2 and max 4 the result is 2, 3 or 4.
			item.SetCharges(UnityEngine.Random.Range(setChargesToMin, setChargesToMax+1));
		}
		
		foreach(var mod in Mods)
		{
			// Both bounds are inclusive, and the break below stops the loop after the first
			// variant that matches.
			if(mod != null && item.RequiredLevel >= mod.LevelMin && item.RequiredLevel <= mod.LevelMax)
			{
				// An empty string or an unset sprite leaves that part of the item unchanged.
				if(mod.RenameTo!=String.Empty)
				{
					item.DisplayName = mod.RenameTo;
				}
				if(mod.ChangeSpriteTo)
				{
					item.Sprites = new Sprite[1];
					item.Sprites[0] = mod.ChangeSpriteTo;
				}
				if(mod.FlavorText!=String.Empty)
				{
					item.FlavorText = mod.FlavorText;
				}
				if(mod.FlavorSpeaker!=String.Empty)
				{
					item.FlavorSpeaker = mod.FlavorSpeaker;
				}
				
				
				
				break;
			}
		}
	}
	
	
}

[Serializable()]
public class ItemVariant
{
	public string ModName="REF NAME HERE";
	public int LevelMin=1;
	public int LevelMax=5;
	public string RenameTo=String.Empty;
	public Sprite ChangeSpriteTo;
	public string FlavorText=String.Empty;
	public string FlavorSpeaker=String.Empty;
}
