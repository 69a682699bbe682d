/*
 * A consumable that, used on a living character, purges bad statuses and refills health and TUs to
 * their maxima, then spends itself from the player's inventory. Its save data carries four fields
 * that the base classes do not store.
 */
using System;
using UnityEngine;

//base class
[Serializable]
public partial class Item_Medkit : Item_Consumable
{
	public Item_Medkit() {}

	public override void Start()
	{
		base.Start();
	}

	public override string GenerateDisplayName()
	{
		base.GenerateDisplayName();
		return null;
	}

	//generic function - overwrite for more specific instances
	public override void ItemEvent_OnConsume(Character c)
	{
		// Only a PlayerCharacter flagged as NPC or merc is refused with an error; other characters
		// pass this check.
		PlayerCharacter pc = c as PlayerCharacter;

		if(pc)
			if(c.isNPC || c.isNpc || c.isMerc)
			{
				ErrorPanel.ShowError(c.GetName()+" cannot use this");
				return;
			}

		if(!c.GetIsAlive())
			return;

		PopupMessage pm = PopupMessage.GetInstance();

		//remove bad statuses
					if(TQ3.Controls.GetInstance().battleActive)
					{
						c.StatusManager.PurgeBadStatuses();
					} else
					{
						c.StatusManager.PurgeBadStatuses();
					}
		c.RestoreHealth((int)(c.GetMaxHealth()));
		c.RestoreTUs((int)(c.GetMaxTUs()));


		//use stat - consume extra
		if(c.GetCombatStatMax(Combat_Stats.STAT_ID_HEALTH)==c.GetCombatStatCur(Combat_Stats.STAT_ID_HEALTH)
		&& c.GetCombatStatMax(Combat_Stats.STAT_ID_THINK)==c.GetCombatStatCur(Combat_Stats.STAT_ID_THINK)
		)
		{
			// Checked after the full restore above, so the use stat grows when both health and
			// THINK now sit at their maximum.
			c.petData.AddUseStat(1);
		}


		// With DestroyOnConsume the item goes at once; otherwise one charge is spent, and the item
		// goes only when charges reach zero and DestroyAtZeroCharges is set.
		if(DestroyOnConsume)
		{
			Game.GetPlayerInfo().Inventory.DestroyItem(this);
		}else
		{
				//base Item_Consumable
				if(AdjustCharges(-1) <= 0)
					if(DestroyAtZeroCharges)
						Game.GetPlayerInfo().Inventory.DestroyItem(this);
		}
	}//end

	public override object SerializeTypeSpecificData()
	{
		MedkitItemData data = new MedkitItemData();
			//not set in base classes
			data.Category = Category;
			data.protoCanUse = protoCanUse;
			data.humanCanUse = humanCanUse;
			data.consumeFMODEvent = consumeFMODEvent;
		return data;
	}

	public override void DeserializeTypeSpecificData(object dataObject)
	{
		var data = dataObject as MedkitItemData;
		//not set in base classes
		Category = data.Category;
		protoCanUse = data.protoCanUse;
		humanCanUse = data.humanCanUse;
		consumeFMODEvent = data.consumeFMODEvent;

	}

	public override void Main()
	{

	}
}//end cl


