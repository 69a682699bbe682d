/*
 * Option that opens a faction picker on the caller's popup script instead of moving to an event
 * directly. The picker receives the boss faction, a relation filter, a description and factions to
 * leave out, plus three events to continue with on failure, selection or cancel. Validate gates
 * the option on party size, its active flag and two faction discovery conditions.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventOption_FactionDisplay : EventOption_Default
{
	public Faction bossFaction;
	public bool filter_enemies;//filter factions based on rep == none
	public bool filter_friends;
	public bool filter_allies;
	public EventClass event_fail;
	public EventClass event_choose;
	public EventClass event_cancel;
	public string description;
	public Faction requireDiscovered;
	public Faction requireNotDiscovered;
	public List<Faction> excludeTheseFactions = new List<Faction>();

	public EventOption_FactionDisplay()
	{
		description = string.Empty;
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	public override bool Validate()
	{
		// Hidden when one or fewer selected living characters remain, unless showIfOnlyPartMember
		// allows it; base.Validate is not called here.
		if(showIfOnlyPartMember==false && Game.GetPlayerInfo().Party.GetSelectedCharacters_Living().Count <= 1)
		{
			return false;
		}

		if(!isActive)
			return false;

		if(requireDiscovered!=null && requireDiscovered.GetIsDiscovered()==false)
			return false;
		
		if(requireNotDiscovered!=null && requireNotDiscovered.GetIsDiscovered()==true)
			return false;
		
		return true;
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	override protected void DrawChildGizmos()
	{
		// Draws the parent's box and onSelect connector, then one connector for each outcome event
		// that is set.
		base.DrawChildGizmos();
		
		if(event_fail)
			DrawConnection(event_fail);

		if(event_choose)
			DrawConnection(event_choose);

		if(event_cancel)
			DrawConnection(event_cancel);
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	public override void EvaluateChoice(EventClass callingEvent)
	{	// relationship descriptions: none(red) cold(black) warm(green)
		string getFaction = "";
		// Later switches overwrite earlier ones, so with all three flags set the filter is
		// "allies"; with none set it stays empty.
		switch(filter_enemies)
		{
		case true:	getFaction = "enemies"; 	break;//rep none
		default:	break;
		}
		switch(filter_friends)
		{
		case true:	getFaction = "friends"; 	break;//rep cold
		default:	break;
		}
		switch(filter_allies)
		{
		case true:	getFaction = "allies"; 		break;//rep warm
		default:	break;
		}

		// The outcome events are stored on the popup before FACT_Show; nothing here enters an
		// event or resolves the caller.
		callingEvent.popUpScript.faction_failEvent = event_fail;
		callingEvent.popUpScript.faction_selectedEvent = event_choose;
		callingEvent.popUpScript.faction_cancelEvent = event_cancel;
		callingEvent.popUpScript.FACT_Show(bossFaction, getFaction, description, callingEvent, excludeTheseFactions);
	}
}
