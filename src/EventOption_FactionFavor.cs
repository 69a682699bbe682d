/*
 * Option that spends faction favor, and optionally credits, to choose between three linked events.
 * When credMod is positive, Validate recomputes credCost from the party's highest level, so it
 * must run before GetMainText and EvaluateChoice for that cost to be current. GetMainText appends
 * the favor and credit costs to the label. EvaluateChoice picks haveFavor, notEnoughFavor or
 * notEnoughCred, charges what is due and enters the chosen event.
 */
using UnityEngine;

[System.Serializable]
public class EventOption_FactionFavor : EventOption
{
	public Faction faction;
	public int favorNeeded;
	public bool hideIfNotEnough;
	public EventClass haveFavor;
	public EventClass notEnoughFavor;
	public bool consumeFavorOnSelect;
	public bool showFavorText = true;
	public int credCost;
	/// <summary>
	/// Multiplier on a level-based retail price; at zero or below, credCost keeps its set value.
	/// </summary>
	public float credMod;
	public EventClass notEnoughCred;
	
	public EventOption_FactionFavor()
	{
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	virtual public void SM_SetCredMod(string s)
	{
		// float.Parse is culture-sensitive and throws on text it cannot read; int.Parse below
		// behaves the same way.
		credMod = float.Parse(s);
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	public virtual void SM_SetFavorCost (string c)
	{
		favorNeeded = int.Parse(c);
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	override protected void DrawChildGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width+20, trans.rect.height+20 , 1));
		
		if(haveFavor)
			DrawConnection(haveFavor);
		
		if(notEnoughFavor)
			DrawConnection(notEnoughFavor);
		
		if(notEnoughCred)
			DrawConnection(notEnoughCred);
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	
	public override string GetMainText(EventClass caller)
	{
		string ret;

		if(caller)
		{
			// CheckReplace runs before ParseString; without a caller the raw mainText is returned
			// untouched.
			string valBack = caller.CheckReplace(mainText);
			valBack = caller.ParseString (valBack);

			if(showFavorText)
			valBack += "\n<i><color=#5FDB1BFF>Use : "+favorNeeded+" favor ("+faction.GetFavor()+" available)</color></i>";

			if(credCost > 0)
			{
				int my = Game.GetPlayerInfo().Inventory.GetCredits();
				// Balances of 99999 or more are shown as "99999+".
				if(my >= 99999)
					valBack+="<i><color=#5FDB1BFF> & Pay : "+credCost+" credits (99999+ available)</color></i>";
				else
					valBack+="<i><color=#5FDB1BFF> & Pay : "+credCost+" credits ("+my+" available)</color></i>";
			}

			ret = valBack;
		}
		else
			ret = mainText;
		
		return ret;
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	
	public override bool Validate()
	{
		// With exactly one living party member the option is hidden unless showIfOnlyPartMember is
		// set.
		if(showIfOnlyPartMember==false && PlayerMain.GetInstance().GetLivingPartyCount() == 1)
		{
			print("only 1 living character - "+this+" option is set to NOT display in this case");
			return false;
		}

		if(!isActive)
			return false;

		// hideIfNotEnough needs a faction; without one the option is hidden and an error is
		// logged.
		if(hideIfNotEnough)
		{
			if(faction)
			{
				if(faction.GetFavor() < favorNeeded)
					return false;
			}
			else
			{
				Debug.LogError("Faction undefined on "+gameObject, gameObject);
				return false;
			}
		}

		if(credMod>0)
		{//calculate cost
			// Example: retail 437 × credMod 1 = 437, divided by 10 gives 43.7, which rounds to 44,
			// so credCost is 440; a result of 3 rounds to 0 and is raised to the floor of 10.
			credCost = Mathf.RoundToInt(ItemGenerator.GetInstance().GetRetailCostForItem(Game.GetPlayerInfo().Party.HighestLevel()) * credMod);
			float temp = credCost/10f;
			credCost = (int)Mathf.Round(temp)*10;
			if(credCost<10)
				credCost=10;
		}
		//=======================================================================
		return true;
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	
	public override void EvaluateChoice(EventClass callingEvent)
	{
		base.EvaluateChoice(callingEvent);

		callingEvent.isEnabled = true;
		if(faction)
		{
			// With no credit cost, only favor is checked and credits are left untouched.
			if(credCost == 0)
			{// FAVOR [and no cred cost]
				if(faction.GetFavor() >= favorNeeded)
				{
					if(consumeFavorOnSelect)
						faction.AdjustFavor(-favorNeeded);
					
					onSelect = haveFavor;
				}
				else
				{//not enough
					onSelect = notEnoughFavor;
				}
			}
			else
			{// CRED cost as well
				int my = Game.GetPlayerInfo().Inventory.GetCredits();
				
				// Credits are checked first, so a player short on both gets notEnoughCred; credits
				// are charged, and favor consumed if set, only when both suffice.
				if(my >= credCost)
				{//has enough
					if(faction.GetFavor() >= favorNeeded)
					{
						if(consumeFavorOnSelect)
							faction.AdjustFavor(-favorNeeded);
						
						onSelect = haveFavor;
						Game.GetPlayerInfo().Inventory.AdjustCredits(-credCost);
						if(PlayerControl.GetInstance() && PlayerControl.GetInstance().BankWidget)
							PlayerControl.GetInstance().BankWidget.Show(-credCost);
					}
					else
					{//not enough
						onSelect = notEnoughFavor;
					}
				}
				else
				{
					onSelect = notEnoughCred;
				}
			}

			// onSelect now holds one of the three outcomes, and this replacement stays on the
			// option; the chosen event receives the caller's state and is entered.
			callingEvent.TransferTo(onSelect);

			onSelect.trigger = trigger;
			onSelect.popUp = callingEvent.popUp;
			onSelect.popUpScript = callingEvent.popUpScript;
			onSelect.popUpScript.@event = onSelect;
		
			onSelect.SM_Enter();

			if(disableWhenSelected)
			{
				SetIsActive(false);
			}
		}
		else
			Debug.LogError("Faction undefined on "+gameObject, gameObject);
	}
}
