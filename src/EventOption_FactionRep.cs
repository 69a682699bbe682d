/*
 * Option that branches on the player's reputation with a faction. Validate can gate the option on
 * reputation thresholds and, when it passes, switches off other listed options. EvaluateChoice
 * looks up the reputation category, possibly for a faction cached on the caller, and enters the
 * first switch whose category matches, or else defaultSwitch or the inherited onSelect.
 * GetMainText can append the current reputation value and category to the label.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class EventOption_FactionRep : EventOption
{
	public Faction faction;
	/// <summary>
	/// When set, EvaluateChoice replaces faction with the caller's cached faction, and that value
	/// stays on this option afterwards.
	/// </summary>
	public bool useCachedFaction;
	private FactionReputation rep;
	public EventClass defaultSwitch;
	/// <summary>
	/// Scanned in order; the first entry whose category equals the current one wins.
	/// </summary>
	public List<FactionSwitch> switches;
	
	public bool UseRepReqs;
	public int REQ_RepIsLessThan;
	public int REQ_RepIsGreaterThan;

	public bool appendRepToText;

	public EventOption ifValidatedTurnOff;
	public EventOption[] ifValidatedAlsoTurnOff;

	public EventOption_FactionRep()
	{
		switches = new List<FactionSwitch>();
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	public override bool Validate()
	{
		// Passes by default; thresholds only apply with UseRepReqs and a faction, and a zero
		// threshold counts as unset. Both comparisons are inclusive: with REQ_RepIsLessThan 10, a
		// reputation of exactly 10 still passes.
		bool valBack = true;
		if(UseRepReqs && faction)
		{
			faction.CalculcateSubFactionRep();

			if(REQ_RepIsLessThan != 0)
			{
				if(faction.Reputation <= REQ_RepIsLessThan)
					valBack = true;
				else
					valBack = false;
			}
			
			if(REQ_RepIsGreaterThan != 0)
			{
				if(faction.Reputation >= REQ_RepIsGreaterThan)
					valBack = true;
				else
					valBack = false;
			}
		}

		// Turning other options off happens on every successful validation, not only when this
		// option is chosen.
		if(valBack && ifValidatedTurnOff) ifValidatedTurnOff.SetIsActive(false);
		
		if(valBack)
		{
			foreach(EventOption eo in ifValidatedAlsoTurnOff)
				if(eo) eo.SetIsActive(false);
		}

		return valBack;
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	public override string GetMainText (EventClass caller)
	{
		string ret;

		if(appendRepToText && faction)
		{
			FactionReputation fRep = FactionManager.GetInstance().GetFactionReputation(faction);
			// For example, label "Ask" with reputation 25 becomes "Ask [ 25 " followed by the
			// category text from FactionReputation and " ]".
			ret = mainText+" [ "+faction.Reputation+" "+fRep.Category()+" ]";
		}
		else
			ret = mainText;

		return ret;
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	override protected void DrawChildGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width+20, trans.rect.height+20 , 1));
		
		if(defaultSwitch)
			DrawConnection(defaultSwitch);
		
		foreach(FactionSwitch s in switches)
		{
			if(s!=null && s.linksTo)
				DrawConnection(s.linksTo);
		}
	}
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	public override void EvaluateChoice(EventClass callingEvent)
	{
		base.EvaluateChoice(callingEvent);

		if(callingEvent)
		{
			callingEvent.isEnabled = true;
			if(useCachedFaction)
			{
				faction = callingEvent.Get_CachedFaction();
				if(!faction)
				{
					Debug.LogError("Faction is undefined! "+gameObject.name);//log error
				}
			}
		}
		else Debug.LogError("CallingEvent is undefined! "+gameObject.name);//LOG some kind of error

		if(faction)
		{
			rep = FactionManager.GetInstance().GetFactionReputation(faction);
			rep.Category();
			foreach(FactionSwitch s in switches)
			{
				// A matching entry returns at once, even when its linksTo is unset, so later
				// entries and defaultSwitch are not considered.
				if(s!=null && s.rep == rep.Rep)
				{
					if(s.linksTo)
					{
						onSelect = s.linksTo;
						callingEvent.TransferTo(onSelect);
						
						onSelect.trigger = trigger;
						onSelect.popUp = callingEvent.popUp;
						onSelect.popUpScript = callingEvent.popUpScript;
						onSelect.popUpScript.@event = onSelect;
						
						onSelect.SM_Enter();
					}
					
					if(disableWhenSelected)
					{
						SetIsActive(false);
					}
					return;
				}
			}
		}
		// With no match, defaultSwitch replaces onSelect when set; otherwise the onSelect already
		// on this option is used.
		if(defaultSwitch) onSelect = defaultSwitch;
		callingEvent.TransferTo(onSelect);
		
		if(!onSelect)
			Debug.LogError(this.gameObject +" failed to define a transition");
		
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

	/// <summary>
	/// Inspector pair mapping one reputation category to the event entered for it.
	/// </summary>
	[System.Serializable]
	public class FactionSwitch
	{
		public FactionReputation.RepCategory rep;
		public EventClass linksTo;
	}
}
