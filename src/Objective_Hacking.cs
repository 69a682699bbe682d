/*
 * Defines a hacking objective whose completion is read from the inherited _isComplete flag, which
 * this class does not set itself. Rewards are a flat 0.15 experience plus the retail item cost for
 * the mission's effective difficulty, and the description and debriefing return fixed phrases.
 */
using UnityEngine;

[System.Serializable]
public class Objective_Hacking : MissionObjective
{
	protected Enemy_AI_Explore _targetEncounter;
	
	public Enemy_AI_ExploreData targetData;

	public QuestEncounter _targetEncounterPrefab;
	
	protected ObjectiveMarker _targetMarker; 

	private int target_threat;

	private int adjacent_increase_min = 2;
	private int adjacent_increase_max = 3;
	
	private bool DEBUG_threatSpam=true;
	
	public string Target_NameLong="";
	public string Target_BattleName="";
	
	public Objective_Hacking(){	}
	
	public override void InitReward(Mission m)
	{
		// Experience is fixed here rather than scaled by a count; ModifyReward is applied after
		// both values are set.
		XpReward = 0.15f;
		CredReward = ItemGenerator.GetInstance().GetRetailCostForItem (m.GetEffectiveDifficulty());
		
		ModifyReward();
	}

	public override PrimaryObjectiveType GetObjectiveType()
	{
		return (PrimaryObjectiveType.Hacking);
	}
	
	public override void GenerateAdLibElements(MapTheme theme)
	{
		// Reseeds Unity's global random generator from objectiveSeed, so later random draws follow
		// the same sequence for the same seed.
		Random.seed = (int)objectiveSeed;
	}
	
	// Display text
	public override string ActionWord(){	return ("eliminate");	}
	public override string SubjectWord(){	return ("target");	}
	public override string ArticleWord(){	return ("the ");	}
	public override string TypeWord(){	return ("bounty Hunt");	}
	
	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m){
		string desc="";
		
		desc = "You gotta hack it, bro!";

		return(desc);
	}
	
	
	public override string Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m){
		string deb="You hacked it real good";
		
		return(deb);
	}
	
	public override MissionObjectiveData SerializeTypeSpecific(MissionObjectiveData data)
	{
		
		return (data);
	}
	
	public override void LoadFromTypeSpecific(MissionObjectiveData data)
	{
	}

	public override void SpawnQuestElements(Map map)
	{
	}
	
	public override void OnPlayerWinCombat(Enemy_AI_Explore mob)
	{
	}
	
	public override void OnPlayerLoseCombat(Enemy_AI_Explore mob)
	{
	}
	
	public override void OnExploreTurnOver()
	{
	}

	public override void RevealMarkers()
	{
	}

	public override bool IsComplete()
	{
		bool ret=false;
		// Failure clears any completion, and the result is written back to _isComplete.
		if (!IsFailed())
			if (_isComplete) ret=true;
		
		_isComplete=ret;
		
		return ret;
	}
	
	public override string GetProgressText()
	{
		string text = "";
		// Called to refresh _isComplete; the progress text itself stays empty.
		IsComplete();
		
		return (text);
	}
	
	public override void Log(MissionLogEntry logEntry)
	{
		IsComplete();
	}
	
	public override void CleanUp()
	{
	}
	
}
