using UnityEngine;

/*//////////////////////////////////////////////////////////////////////////////
                    Currency Item Package
*///////////////////////////////////////////////////////////////////////////////

[System.Serializable]
public class Item_Currency : InventoryItem
{
	public override string GetItemTypeText()
	{
		return "Currency";
	}
	
	public override void OnAddToBackpack()
	{
		//Runs.
		base.OnAddToBackpack();
		
		//Grab a reference to player progression and increase a flag. Then destroy self.
		PlayerInfo p = Game.GetPlayerInfo();
		if(p)
		{
			// An empty key or missing progression skips the counter and popup, but the item is
			// still destroyed.
			if(GenericString_A != "" && p.Progression)
			{
				// Each pickup adds exactly 1 to the counter named by GenericString_A.
				p.Progression.AdjustKey(GenericString_A, 1);
				
				//Show popup message.
				PopupMessage pm = PopupMessage.GetInstance();
				if(pm) pm.ShowMessage_Currency(this);
			}
			
			//Destroy self.
			if(p.Inventory) p.Inventory.DestroyItem(this);
		}
	}
}
