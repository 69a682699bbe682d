/*
 * Runs a mission objective whose completion comes from outside, either from an amount raised
 * through AdjustObjectiveAmount or from completion set elsewhere. SpawnQuestElements creates the
 * optional complete, in-progress and failed event objects on the map and hooks the exit doors.
 * Each prop interaction then fires the one event that matches the current state. Designer-set
 * texts with amount placeholders produce the progress line, and Commit_Complete applies the
 * reputation, favor and progression-key rewards.
 */
using UnityEngine;

[System.Serializable]
public class Objective_EventControlled : MissionObjective
{
	public string IncompleteProgressText;
	public string CompleteProgressText;
	
	// Display text
	public string MissionType;
    
    public GameObject CompleteEvent;
    public GameObject InProgressEvent;
    public GameObject FailedEvent;

	private EventTrigger complete;
	private EventTrigger progress;
	private EventTrigger failed;

	public bool DEBUG_AutoComplete=false;

	/// <summary>
	/// A threshold of -1 turns automatic completion off.
	/// </summary>
	public int autocompleteIfAmountIs=-1;

	// Rewards
	public Faction onSuccessBoostRepWith;
	public int boostRepBy;
	public Faction onSuccessModFavorWith;
	public int modFavorBy;

	public string onSuccessSetKey="";
	public int onSuccessSetKeyTo;

	public override void AdjustObjectiveAmount(int a)
	{
		#pragma warning disable 0108
		base.AdjustObjectiveAmount(a);
		#pragma warning restore 0108
		// Example: with a threshold of 3, the adjustment that brings ObjectiveAmount to 3 or more
		// calls Complete.
		if (autocompleteIfAmountIs>-1)
		{
			if (ObjectiveAmount>=autocompleteIfAmountIs)
			{
				Complete ();
			}
		}
	}

	public override string GetBonusRepText()
	{
		string bruh="";
		// Rewards are listed only once the objective is complete, and only positive amounts are
		// shown, although Commit_Complete applies the values whatever their sign.
		if (IsComplete())
		{
			if (onSuccessBoostRepWith && boostRepBy>0)
			{
				bruh += "<color=#76ed39>"+TextFormatter.SignedNumber(boostRepBy)+" "+onSuccessBoostRepWith.GetDisplayName()+"</color>\n";
			}
			if (onSuccessModFavorWith && modFavorBy>0)
			{
				bruh += "<color=#76ed39>"+TextFormatter.SignedNumber(modFavorBy)+" Favor with "+onSuccessModFavorWith.GetDisplayName()+"</color>\n";
			}
		}
		return bruh;
	}

	public override void Commit_Complete()
	{
		if (onSuccessBoostRepWith)
		{
			FactionManager.GetInstance().AdjustReputation(onSuccessBoostRepWith, boostRepBy);
			// The popup is shown only when a PopupMessage instance exists.
			if (PopupMessage.GetInstance())
			{
				PopupMessage.GetInstance().ShowMessage_Rep(onSuccessBoostRepWith, boostRepBy);
			}

		}
		if (onSuccessModFavorWith)
		{
			onSuccessModFavorWith.ModFavor(modFavorBy);
		}
		// An empty key name skips the progression update.
		if (onSuccessSetKey!="")
		{
			Game.GetPlayerInfo().Progression.SetKey(onSuccessSetKey, onSuccessSetKeyTo);
		}
	}

	public override void Commit_Failed()
	{

	}

	public override bool IsComplete()
	{
		bool ret=false;
		if (!IsFailed())
		if (_isComplete) ret=true;
		
		_isComplete=ret;
		
		// The debug flag forces true after the result is cached, so _isComplete itself keeps the
		// real state.
		if (DEBUG_AutoComplete) ret=true;
		return ret;
	}

	public override string TypeWord()
	{
		return MissionType;
	}

  public override void SpawnQuestElements(Map map) {
        GameObject newObj;

	      // Each assigned prefab is instantiated under the map and its EventTrigger kept; an
	      // unassigned prefab leaves its trigger null, so that state fires nothing.
	      if (CompleteEvent)
	      {
	      	newObj = GameObject.Instantiate(CompleteEvent);
	        newObj.transform.SetParent(map.transform);

	      	complete = newObj.GetComponent<EventTrigger>();
	      }
        if (InProgressEvent)
        {
        	newObj = GameObject.Instantiate(InProgressEvent);
          	newObj.transform.SetParent(map.transform);

         	progress = newObj.GetComponent<EventTrigger>();
        }
        if (FailedEvent)
        {
        	newObj = GameObject.Instantiate(FailedEvent);
          	newObj.transform.SetParent(map.transform);

         	failed = newObj.GetComponent<EventTrigger>();
        }

	      ListenToExitDoors();
  }

	public virtual void OnInteractWithProp()
	{
		// When the objective is complete but has no complete event, control falls through to the
		// in-progress event rather than the failed one.
		if (IsComplete())
		{
			if (complete)
			{
				complete.Trigger();
				return;
			}
		}
		else 
		if (IsFailed() && failed)
		{
			failed.Trigger();
			return;
		}

		if (progress) progress.Trigger();
	}

	// An exit door's prop sends its interaction with itself as the argument.
	public override void OnInteractWithProp(InteractiveProp prop) { OnInteractWithProp(); }

	public override string GetProgressText()
	{
		bool complete=IsComplete();
		string text = null;

		string return_text_modified;

		if (complete){
			text = CompleteProgressText;
			
			// Example: "{objAmount}/{objAmountNeeded} found" with 2 of 5 becomes "2/5 found".
			if (text.Contains("{objAmount}"))
			{
				text = text.Replace("{objAmount}", GetObjectiveAmount()+"");
			}
			if (text.Contains("{objAmountNeeded}"))
			{
				text = text.Replace("{objAmountNeeded}", GetObjectiveAmountNeeded()+"");
			}
			
			// The first text produced for each outcome becomes that outcome's debriefing if none
			// is set, and later calls leave it unchanged.
			if (_debriefing_win==null || _debriefing_win==""){
				_debriefing_win = text;
			}
			
			// Completed text is shown in green, while incomplete text is returned plain.
			return_text_modified = "<color=#76EE38>"+text+"</color>";
		}
		else{
			text = IncompleteProgressText;
			
			if (text.Contains("{objAmount}"))
			{
				text = text.Replace("{objAmount}", GetObjectiveAmount()+"");
			}
			if (text.Contains("{objAmountNeeded}"))
			{
				text = text.Replace("{objAmountNeeded}", GetObjectiveAmountNeeded()+"");
			}
			
			if (_debriefing_fail==null || _debriefing_fail==""){
				_debriefing_fail = text;
			}
			
			return_text_modified = text;
		}


		return (return_text_modified);
	}
}
