/*
 * Option that enters onSelect only when HackingControl.DeckCheck passes. Otherwise it ends the
 * hacking session through CombatComplete, resolves the calling event and resets the context
 * cursor.
 */
using UnityEngine;

[System.Serializable]
public class EventOption_HackingDeckCheck : EventOption_Default 
{
	public EventOption_HackingDeckCheck()
	{
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	public override void EvaluateChoice(EventClass callingEvent)
	{
		const bool TRUE = true;
		// The full parent choice, including its exit or forward to onSelect, runs before the deck
		// check.
		base.EvaluateChoice(callingEvent);
		
		callingEvent.isEnabled = TRUE;

		if(HackingControl.DeckCheck() == TRUE)
		{
			callingEvent.TransferTo(onSelect);
			onSelect.trigger = trigger;
			onSelect.popUp = callingEvent.popUp;
			onSelect.popUpScript = callingEvent.popUpScript;
			onSelect.popUpScript.@event = onSelect;
		
			onSelect.SM_Enter();
		}
		else
		{//no enough cards
			// JackedOutFromEvent is set before CombatComplete is called.
			HackingControl.JackedOutFromEvent = true;
			HackingControl.GetInstance().CombatComplete();
			
			callingEvent.Resolve();
			if(PlayerControl.GetInstance())
				PlayerControl.GetInstance().ResetContextCursor();
		}
	}
}
