using UnityEngine;

/*//////////////////////////////////////////////////////////////////////////////
                    One Use Consumable Explore Item Type
*///////////////////////////////////////////////////////////////////////////////

[System.Serializable]
class ConsumableExploreItemData //Data that tells if this item was used or not.
{
	/// <summary>
	/// Only these flags and the used state are saved; the event object itself is rebuilt on use.
	/// </summary>
	public bool triggersEvent;
	public bool eventsPersists;
	public bool used;
}

//////////////////////////////////////////////////////////////////////////////

[System.Serializable]
public class Item_Consumable_Explore : Item_Consumable
{
	//Design time variables.
	public bool triggersEvent;
	public bool eventsPersists;
	
	//Runtime vars.
	private EventTrigger eventTrigger;
	private GameObject ev; //Avoids conflict with a generic event name.

	//Cache.
	private bool used;
	
	//////////////////////////////////////////////////////////////////////////////
	
	public override void Start()
	{
		//Runs.
		base.Start();
		
		//Depending on what instantiated this item, it may need to run its own initializer method as well.
		Init();
	}
	
	/// <summary>
	/// Resets per mission so GenericString_A plays again; during a mission load the saved used
	/// state is kept.
	/// </summary>
	public override void InventoryMissionStart()
	{
		//If not on a mission load, reset the used bool (this item only gets used once per mission).
		if(!Game.GetIsExecutingMissionLoad()) used = false;
	}
	
	//Shared initializer - Called by gameobject initializers or during deserialization.
	public override void Init()
	{
		//Set a minimum of level 1 (in case for some reason the Level param is 0).
		if(RequiredLevel < 1) RequiredLevel = 1;
		
		//Display name.
		if(DisplayName == "") DisplayName = BaseName;
		
		//Calculate XP if defined as a multiplier.
		if(Mod_Exp > 0 && Mod_Exp < 1.0f)
		{
			// A Mod_Exp between 0 and 1 is treated as a fraction of the XP needed for the mission
			// difficulty or highest party level.
			if(Game.GetMission()) RequiredLevel = Game.GetMission().GetEffectiveDifficulty(); else RequiredLevel = Game.GetPlayerInfo().Party.HighestLevel();
			// For example, 1000 XP needed at 0.05 gives 50; the result overwrites Mod_Exp so later
			// calls skip this branch.
			Mod_Exp = Mathf.Round(Game.CharacterLeveling().GetXpNeededForLevel(RequiredLevel)*Mod_Exp);
			// The minimum of 5 keeps Mod_Exp above 1, which ItemEvent_OnConsume relies on to tell
			// XP items apart.
			if(Mod_Exp < 5) Mod_Exp = 5;
		}

		//Always destroy XP giving consumables.
		if(Mod_Exp > 0) DestroyOnConsume = true;
	}
	
	//////////////////////////////////////////////////////////////////////////////
	
	//Called when this item is used.
	public override void ItemEvent_OnConsume(Character c)
	{
		PlayerCharacter player;

		//Check for XP giving capability.
		if(Mod_Exp > 1) //This value is set by the initializer to a minimum of 5.
		{
			//Cast.
			player = c as PlayerCharacter;

			//Validate cast.
			if(player)
			{
				// XP items end here and never start an event, even if triggersEvent is set.
				player.GiveGenericXp(Mod_Exp);
				used = true;
				DESTROY_ITEM();
				return;
			}
		}

		//Determine which string to use.
		string event_used = GenericString_A;
		// After first use the alternate event in GenericString_B plays, if one is set.
		if(used && GenericString_B != "") event_used = GenericString_B;
		
		//Check if what to do.
		if(triggersEvent && event_used != "")
		{
			//Destroys any possible previous copy.
			if(ev && !eventsPersists)
			{
				// Non-persistent events are rebuilt fresh on every use; persistent ones keep their
				// instance and state.
				Destroy(ev);
				ev = null;
				eventTrigger = null;
			}
			
			if(!ev)
			{
				// The prefab name comes from the item's string, so a missing resource makes the
				// cast null and the next lines throw.
				ev = Instantiate(Resources.Load("Prefabs/Events/ItemEvents/"+event_used)) as GameObject;
			}
			
			PlayerControl pc = PlayerControl.GetInstance();
			if(pc)
			{
				ev.transform.position = pc.transform.position;
			}

			//Get a reference to the trigger.
			if(!eventTrigger) eventTrigger = ev.GetComponent<EventTrigger>();
			
			//Trigger the event.
			if(eventTrigger)
			{
				//Close the character inventory, if enabled.
				Menu_CharacterInventory inv = Menu_CharacterInventory.GetInstance();
				// Closing the inventory first lets the event take over the screen without the menu
				// on top.
				if(inv && inv.exitButton) inv.exitButton.onClick.Invoke();
				
				//Find and fix SendMessage effects targeting this item.
				EventEffect_SendMessage[] esm = ev.GetComponentsInChildren<EventEffect_SendMessage>(true);
				// Event prefabs have no link to this item, so each item-directed message is
				// pointed back at this game object.
				for(int i = 0;i < esm.Length;i++) if(esm[i]) {if(esm[i].message == "DESTROY_ITEM") esm[i].SetTarget(gameObject);}
				for(int i = 0;i < esm.Length;i++) if(esm[i]) {if(esm[i].message == "UNUSED_ITEM") esm[i].SetTarget(gameObject);}
				for(int i = 0;i < esm.Length;i++) if(esm[i]) {if(esm[i].message == "USED_ITEM") esm[i].SetTarget(gameObject);}
				for(int i = 0;i < esm.Length;i++) if(esm[i]) {if(esm[i].message == "SET_ITEM_NAME") esm[i].SetTarget(gameObject);}
				for(int i = 0;i < esm.Length;i++) if(esm[i]) {if(esm[i].message == "SET_ITEM_SPRITE") esm[i].SetTarget(gameObject);}
				
				//Find and fix events targeting this item.
				EventClass[] ecs = ev.GetComponentsInChildren<EventClass>(true);
				// Lets event classes call back into this specific item instance.
				for(int i = 0;i < ecs.Length;i++) if(ecs[i]) ecs[i].SetItemReference(this);
				
				//Trigger.
				eventTrigger.Trigger();
				
				//Set flag.
				used = true;
			}
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	
	//Used to notify that the item should change its sprite depending on the event state.
	public virtual void SET_ITEM_SPRITE(Sprite s)
	{
		if(s != null)
		{
			// A new array drops every old frame so only the new sprite shows.
			Sprites = new Sprite[4]; //Reset the sprites array to clear out the old sprites.
			Sprites[0] = s;
		}
	}
	
	//Used to notify that the item is no longer "used"
	public virtual void UNUSED_ITEM()
	{
		used = false;
	}
	
	//Used to notify that the item is now used.
	public virtual void USED_ITEM()
	{
		used = true;
	}
	
	//Used to make the item destroy itself.
	public virtual void DESTROY_ITEM()
	{
		// Removes the spawned event together with the item or its spent charge.
		if(ev) Destroy(ev);
		
		//Destroy self.
		if (DestroyOnConsume) Game.GetPlayerInfo().Inventory.DestroyItem(this);
		else //Decrease charges.
		{
			int remaining_charges = AdjustCharges(-1);
			// An item with charges stays in the inventory at zero unless DestroyAtZeroCharges is
			// set.
			if(remaining_charges <= 0 && DestroyAtZeroCharges) Game.GetPlayerInfo().Inventory.DestroyItem(this);
		}
	}

	//////////////////////////////////////////////////////////////////////////////
	
	//Returns simple item description, including what the item does without the flavor text.
	public override string GetMainStatText(Character c)
	{
		string text = "\n<color=#feaf35>On Use : </color>"+ItemMainDescription;
		
		//Use description mods.
		text = text.Replace("<EXPBOOST>",(Mod_Exp).ToString());
		
		//Add line breaks and ending period.
		text = text.Replace("<BRK>","\n");
		text += ".";
		
		return text;
	}

	//Name to show for what type of item it is, i.e. "Armor" or "Weapon".
	public override string GetItemTypeText(){return "Explore Consumable";}
	
	//Flag to set if the item has an ability that it casts in combat at the start of the encounter.
	public override bool ValidForCombatUse(){return false;}

	//////////////////////////////////////////////////////////////////////////////
	//Data Packaging for Serialization.
	
	//Method to pack up extra data before serialization.
	public override object SerializeTypeSpecificData()
	{
		ConsumableExploreItemData data = new ConsumableExploreItemData();
		
		data.triggersEvent = triggersEvent;
		data.eventsPersists = eventsPersists;
		data.used = used;
		
		return data;
	}
	
	//Method to unpack serialized data.
	public override void DeserializeTypeSpecificData(object dataObject)
	{
		//Extract.
		ConsumableExploreItemData data = dataObject as ConsumableExploreItemData;
		
		triggersEvent = data.triggersEvent;
		eventsPersists = data.eventsPersists;
		used = data.used;
	}
}
