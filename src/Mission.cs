/*
 * Holds one mission's state and rules in a Unity component: difficulty and rare-spawn maths, a
 * list of step-timed events, alert counters, rewards and penalties, and save/load. Objectives are
 * MissionObjective components on the same GameObject. Status checks, rewards, lookups and saving
 * read the active ones through GetObjectives. Event broadcasts, map spawning and cleanup walk the
 * separately kept Objectives list instead. A run goes through Accept, then MissionStart, then
 * repeated TimedEventCheck and UpdateStatus calls as steps pass, then Reward or Penalize, TurnIn
 * and CleanUp.
 */
using UnityEngine;
using System.Collections;

using System;

using System.Collections.Generic;


[System.Serializable]
public class Mission : MonoBehaviour
{
public string Name;
public Map MapPrefab; 
public bool StaticMission;
public string InternalName = string.Empty;
public TextAsset CustomizationUsed;
public bool DEBUG_alwaysAvailable;
public bool AllowRandomEvents = true;
public Faction AssigningFaction;
public string HackAssigningFaction = string.Empty;
public bool HackWasUnMasked;
public Faction TargetFaction;
/// <summary>
/// Calculate_MissionDifficulty recomputes this as Difficulty plus DifficultyMod. Unlike MobLevel,
/// it is not raised to at least 1, so it can be zero or negative.
/// </summary>
public int EffectiveDifficulty = 1;
public int Difficulty = 1;
public bool ScaleToPlayerLevel;
public int DifficultyMod = 0;
public string DangerRating = string.Empty;
public int MobLevel = 1;
public int MobDifficultyMod = 0;
public int CrewMin = 1;
public int CrewMax = 4;
/// <summary>
/// Base XP that Reward gives each eligible character, scaled per character by GetRewardXpFor.
/// </summary>
public int RewardXP = 500;
public LootPackage RewardLootPackage;
public ReputationPackage RewardReputationPackage;
public ReputationPackage PenaltyReputationPackage;
public int MapCredits = 50;
[System.Serializable]
public enum MissionStatus
{
NotAccepted,
InProgress,
Passed,
Failed,
TurnedIn
}
/// <summary>
/// Changed by Accept, UpdateStatus, OnLeaveMission and FailMissionInstantly. GetDisplayStatus has
/// no text for TurnedIn.
/// </summary>
public MissionStatus Status = MissionStatus.NotAccepted;
protected string successColor = "<color=#76DC0F>";
protected string failColor = "<color=red>";
/// <summary>
/// Set by SpawnQuestElements. Once it is true, AddObjective spawns a new objective's elements at
/// once, because the map is already in place.
/// </summary>
bool _mapLoaded = false;
public MissionProgressPanel objectivePanel;
public string _description;
/// <summary>
/// Cache filled the first time Debriefing builds text from the primary objective. Later calls
/// return it unchanged.
/// </summary>
string _debriefing;
public string _debriefing_win;
public string _debriefing_fail;
public string AppendDebriefing = string.Empty;

/// <summary>
/// //////////////////////////MCDM fields
/// </summary>
[HideInInspector]
public string MIS_DeckName = string.Empty;
[HideInInspector]
public int MIS_DeckNumber = 0;
[HideInInspector]
public string MIS_ShipName = string.Empty;

public string MIS_MapName = string.Empty;
[HideInInspector]
public string MIS_MapLocation = string.Empty;

/// <summary>
/// SetMap copies these tags onto the map and skips null or empty entries.
/// </summary>
public List<string> MAP_tags = new List<string>();

public bool FLAG_noMobSpawn;
public bool FLAG_allowRareSpawns = true;

[HideInInspector]
int rareSpawnChanceBase = 5;
public int bonusRareSpawnChance;
[HideInInspector]
public int rareSpawnChanceMod;



public bool FLAG_noAbort;
public bool FLAG_mobsDropLoot = true;
/// <summary>
/// When set, CheckCustomization and GetTargetFaction use AssigningFaction in place of a null
/// TargetFaction.
/// </summary>
public bool FLAG_NullTargetBecomesAssigner = true;
public bool FLAG_IgnoreSummonTraps;

/// <summary>
/// Raised by the ALERT_ methods and read back through GetAlertCount.
/// </summary>
int ALERT_MissionCount;
int ALERT_CombatCount;
int ALERT_TrapTrippedCount;

public EncounterGroup SecurityResponders;

/// <summary>
/// Calculate_MissionDifficulty shifts this by 0.2 per point of DifficultyMod and clamps it to the
/// range 0 to 1.
/// </summary>
public float TrapActivationAmount = 0.20f;
/// <summary>
/// SetAttemptsRemaining and AdjustAttemptsRemaining keep this at 0 or above.
/// </summary>
public int AttemptsRemaining = 3;

public string _passphrase = string.Empty;

public int AlertLevel = 0;

/// <summary>
/// MissionStart marks each non-null mission in this list unavailable in the player's story
/// progression.
/// </summary>
public List<Mission> OnLaunch_Disable = new List<Mission>();

public SaveData MissionSaveData;

public float ObjectiveCustomizationSeed = 0;
public string ObjectiveCustomizationTitle;

public string RequireItemDisplayName = string.Empty;
public string RequireItemTag = string.Empty;
public bool ConsumeRequiredItemOnLaunch = true;

public virtual int GetTotalStepsTaken() {
return totalStepsTaken;
}
/// <summary>
/// The four keys are matched case-sensitively, and "ALL" sums the three counters. Any other string
/// returns -1, so callers can tell an unknown type from a zero count.
/// </summary>
public virtual int GetAlertCount(string type) {
int value = -1;
switch(type)
{
case "TRAP":
value = ALERT_TrapTrippedCount;
break;
case "COMBAT":
value = ALERT_CombatCount;
break;
case "MISSION":
value = ALERT_MissionCount;
break;
case "ALL":
value = (ALERT_MissionCount + ALERT_TrapTrippedCount + ALERT_CombatCount);
break;
}
return value;
}

/// <summary>
/// Overwritten by each TimedEventCheck call. AddTriggeredEvent_InProgress uses it as the base for
/// relative trigger times.
/// </summary>
int totalStepsTaken;
/// <summary>
/// Cached at the end of MissionStart. TimedEventCheck reads the player's room through it, so
/// MissionStart must run before any due event that checks for threats.
/// </summary>
PlayerControl pc;

public virtual float GetMissionSeed() {
return MissionSeed; 
}

public virtual float GetOriginalMissionSeed()
{
return OriginalMissionSeed;
}

public virtual void SetOriginalMissionSeed(float f)
{
OriginalMissionSeed = f;
MissionSeed = f;
}

public virtual void SetMissionSeed(float f)
{
MissionSeed = f;
}
public float MissionSeed;
public float OriginalMissionSeed;
/// <summary>
/// Running seed for trigger placement. The first AddTriggeredEvent call starts it from the mission
/// seed, and every later call or collision moves it up by 1, so the same seed gives the same event
/// spacing.
/// </summary>
public float tiseed;

public virtual void GenMissionSeed()
{
DateTime theTime = DateTime.Now;
// Millisecond is 0 to 999 and the integer Random.Range gives 1000 to 9998. For example, 250 ms
// times 4000 gives a seed of 1,000,000. The original seed is set to match.
MissionSeed = theTime.Millisecond * UnityEngine.Random.Range(1000, 9999);
OriginalMissionSeed = MissionSeed;
}

/// <summary>
/// Pending events, each removed by TimedEventCheck once it fires.
/// </summary>
List<TriggeredEvent> TriggeredEvents = new List<TriggeredEvent>();

/// <summary>
/// Reseeds Unity's global Random from tiseed before placing the event. This changes the random
/// stream for any other code that draws from it afterward.
/// </summary>
public virtual TriggeredEvent AddTriggeredEvent(GameObject g, int t, string n, Faction f) {
if(tiseed == 0) {
tiseed = GetMissionSeed();
} else{
tiseed += 1;
}
int newseed = (int)tiseed;
UnityEngine.Random.seed = newseed;
bool collided = true;
int r_count = 0;
int originalTime = t;
// A time within 15 steps of any pending trigger is pushed 25 to 39 steps later, and the scan
// restarts from the top. For example, with a trigger at 100, a request for 110 collides, becomes
// about 140, and is checked again against every trigger.
while(collided) {
collided = false;

foreach (TriggeredEvent i in TriggeredEvents) {
	if(i != null) {
		if(t >= (i.triggerTime - 15) && t <= (i.triggerTime + 15)) {
			int r = UnityEngine.Random.Range(25,40);
			tiseed += 1;
			UnityEngine.Random.seed = (int)tiseed;
			t += r;
			collided = true;
			r_count+=1;
			break;
	
		}
		}
}

}

TriggeredEvent newTrigger = new TriggeredEvent();
TriggeredEvents.Add(newTrigger);
newTrigger.name = n;
newTrigger.@event = g;
newTrigger.triggerTime = t;
newTrigger.faction = f;
return newTrigger;
}

/// <summary>
/// Schedules the event t steps after the last step count seen by TimedEventCheck. Unlike
/// AddTriggeredEvent, it does no collision spacing and no reseeding.
/// </summary>
public virtual TriggeredEvent AddTriggeredEvent_InProgress(GameObject g, int t, string n, Faction f) {
TriggeredEvent newTrigger = new TriggeredEvent();
newTrigger.name = n;
newTrigger.@event = g;
newTrigger.triggerTime = totalStepsTaken + t;
newTrigger.faction = f;
TriggeredEvents.Add(newTrigger);
return newTrigger;
}
/// <summary>
/// Postpones every pending trigger by 2 steps. TimedEventCheck calls this when a due event is
/// blocked by a threat in the current room.
/// </summary>
private void ExtendTriggerTimes() {
foreach (TriggeredEvent i in TriggeredEvents) {
		if(i != null) {
		i.triggerTime = (i.triggerTime + 2);
		}
}
}

/// <summary>
/// Fires at most one due event per call and returns true if it did. It can return from inside the
/// foreach only because the list is changed right before returning.
/// </summary>
public virtual bool TimedEventCheck(int steps){
Mission m = this;
totalStepsTaken = steps;
foreach (TriggeredEvent t in TriggeredEvents) {
	if(t != null) if(t.@event != null) if(steps >= t.triggerTime) {
			// A mob or a tripped trap in the player's room delays all triggers, not just this one.
			// The call returns false without firing anything.
			if(!t.bypassThreats) if(pc.GetRoom().ContainsMob() || pc.GetRoom().HasTrippedTrap()) {			
			m.ExtendTriggerTimes();
			return false; // cancel trigger, extend a turn
		}
		GameObject g = null;
		if(!t.byPassSpawn) {
			// A normal trigger spawns a copy of its prefab. byPassSpawn uses the referenced object
			// itself.
			g = Instantiate(t.@event);
		} else {
			if(t.@event) {
				g = t.@event;
			}
		}
		Vector3 pos = g.transform.localPosition;
		// Raises the object's local Y by its trigger time, so events fired at different times get
		// different positions.
		pos.y = g.transform.localPosition.y + t.triggerTime;
		g.transform.localPosition = pos;
		
		if(t.faction != null) {
			// Includes inactive children, so a cache component is given the trigger's faction even
			// on a disabled child.
			EventEffect_CacheFaction[] ecfs = g.GetComponentsInChildren<EventEffect_CacheFaction>(true);
			for(int j=0; j < ecfs.Length; j++) 
			if(ecfs[j]) {
				ecfs[j].cacheThisFaction = t.faction;
			}
			}
		
		EventTrigger trigger = g.GetComponent<EventTrigger>();
		if(trigger) trigger.Trigger();
		TriggeredEvents.Remove(t);
		return true;
	}
}
return false;
}
public virtual Faction GetAssigningFaction () {
	return AssigningFaction;
}

/// <summary>
/// Creates a new GameObject named "Mission" carrying a fresh Mission component with all its default
/// field values.
/// </summary>
public static Mission NewMission() {
GameObject mObj = new GameObject();
Mission m = mObj.AddComponent<Mission>();
mObj.name = "Mission";
return m;
}


/// <summary>
/// Base plus bonus is multiplied by a positive DifficultyMod, left as is at zero, and a negative
/// mod returns 0 at once, skipping the later boosts. For example, bonus 3 and mod 2 give (5+3)*2 =
/// 16, then a map boost of 4 and a mod of 1 give 21.
/// </summary>
public virtual int Calculate_RareSpawnChance() {
	int total = (rareSpawnChanceBase + bonusRareSpawnChance);
	if(DifficultyMod > 0) {
		total*=(DifficultyMod);
	} else if(DifficultyMod < 0) { 
		return 0;
	
	}
	if(_map)total += _map.RareSpawnBoostChance;
	return total += rareSpawnChanceMod;
}

public virtual void Calculate_MissionDifficulty() {
EffectiveDifficulty = (Difficulty + DifficultyMod);
MobLevel = (Difficulty + DifficultyMod);
if(MobLevel < 1) MobLevel = 1;
// The shift builds on the value left by earlier calls, and Adjust_DifficultyMod calls this on
// every change. Starting from 0.2, adjusting by +1 twice gives 0.4 and then 0.4 + 0.4 = 0.8. Once
// the value reaches 0, this branch never runs again.
if(TrapActivationAmount > 0) {
	TrapActivationAmount += (0.20f * DifficultyMod);
	TrapActivationAmount = Mathf.Clamp(TrapActivationAmount, 0,1);
}
}
public virtual int GetEffectiveDifficulty () {
return EffectiveDifficulty;
}

public virtual void Adjust_DifficultyMod(int amount) {
DifficultyMod += amount;
Calculate_MissionDifficulty();
}
public virtual int GetDifficultyMod () {
	return DifficultyMod;
}

public virtual int GetDifficulty() {
// Values below 1 are reported as 1, and the stored field keeps the lower value.
return Difficulty >= 1 ? Difficulty : 1;
}

public virtual void SetDifficulty(int l)
{
Difficulty = l;
}

public virtual void SetMobLevel (int l) {
MobLevel = l;
}
public virtual int GetMobLevel () {
return MobLevel;
}
public virtual void GenNewPassphrase() {
_passphrase = PassPhrase.GenPassPhrase();
}
public virtual void MissionStart()
{
// Disables the listed missions first, then makes sure a progress panel exists before the
// objectives start reporting to it.
StoryProgression SP = Game.GetPlayerInfo().Progression;
foreach (Mission m in OnLaunch_Disable) {
	if(m) {
		SP.MakeUnavailable(m);
	}
}

if (!objectivePanel) SetPanel(MissionProgressPanel.GetInstance());
if (objectivePanel) objectivePanel.BeginMission(this);
Game.Traps_DoUpdate(PlayerControl.GetCurrentRoom(),true);
// PrimaryObjective must be set by this point. Its start routine runs as a coroutine on this
// component.
StartCoroutine(PrimaryObjective.MissionStart());
if(!pc) pc = PlayerControl.GetInstance();
}

public virtual void CheckCustomization() {
// Writes the assigner into TargetFaction. GetTargetFaction only substitutes it in the returned
// value.
if(FLAG_NullTargetBecomesAssigner) if(TargetFaction == null) {
	TargetFaction = AssigningFaction;
}
if(TargetFaction) TargetFaction.InitFactionCustomization();
}

Map _map;

public virtual Map GetMap() {
return _map;
}
public virtual void SetMap(Map map) {
// Only logs a warning and carries on. The map is also published globally through Game.MapFoo.
if(map == null)Debug.LogWarning("Setting mission's map to null!");
Game.MapFoo = map;
_map = map;
if(MIS_MapName != string.Empty) map.Set_MapName(MIS_MapName);
if(MAP_tags.Count > 0) {
	foreach(string s in MAP_tags) {
		if(!string.IsNullOrEmpty(s))map.AddTag(s);
	}
}

}



public virtual void SetRewardLootPackage (LootPackage lootPackage) {
RewardLootPackage = lootPackage;
// Reparents each loot item under this mission's transform, so the items are destroyed along with
// it in CleanUp.
if(lootPackage != null)foreach (InventoryItem i in lootPackage.Items) {
	i.transform.parent = this.transform;
}
}
public virtual void SetRewardReputationPackage(ReputationPackage repPackage) {
RewardReputationPackage = repPackage;
}
public virtual void SetPenaltyReputationPackage(ReputationPackage repPackage) {
PenaltyReputationPackage = repPackage;
}

public virtual Faction GetTargetFaction () {
	if (FLAG_NullTargetBecomesAssigner && TargetFaction == null) {
            return AssigningFaction;
        }
        if (TargetFaction)
        {
            return TargetFaction;
        }
	return null;
}
public virtual void NegateRepLossWithMapOwner() {
// Acts only when both factions are set and differ, so a mission whose assigner is also the target
// is left alone.
if(TargetFaction && AssigningFaction && TargetFaction != AssigningFaction) {
NegateRepLossWith(TargetFaction);
if(PrimaryObjective) PrimaryObjective.TargetRepLossNegated = true;
Debug.Log("Negating rep loss with map owner: " + TargetFaction.GetDisplayName());
}
}
public virtual void NegateRepLossWith(Faction f) {
if(!f) return;
if(RewardReputationPackage != null && RewardReputationPackage.Contains(f)) RewardReputationPackage.NegateRepLossWith(f);
if(PenaltyReputationPackage != null && PenaltyReputationPackage.Contains(f)) PenaltyReputationPackage.NegateRepLossWith(f);
}

/// <summary>
/// Sums CredReward over every active objective, whether it is complete or not. Reward pays credits
/// only for completed ones.
/// </summary>
public virtual int CalculateRewardsCreds() {
int cr = 0;
foreach (var item in GetObjectives())
        {
            if (item)
            {
                cr = (cr + item.CredReward);
            }
        }
return cr;
}
/// <summary>
/// Only selected, living characters that are neither NPCs nor mercs gain XP. Each one gets the
/// scaled base reward plus the scaled XP of every completed active objective.
/// </summary>
public virtual void Reward(PlayerInfo playerInfo) {

foreach(PlayerCharacter pc in playerInfo.Party.SelectedCharacters) {
	if (pc != null && !pc.isNPC && !pc.isMerc && pc.GetIsAlive()) {
	pc.AdjustCurrentXp(GetRewardXpFor(pc, RewardXP)); // main reward
	foreach (var item in GetObjectives())
        {
            if (item && item.IsComplete())
            {
			pc.AdjustCurrentXp(GetRewardXpFor(pc, (int)item.XpReward));
            }
        }
}
}

// Credits are paid once per completed objective, not once per character.
foreach (var item in GetObjectives())
        {
            if (item && item.IsComplete())
            {
                playerInfo.Inventory.AdjustCredits(item.CredReward,false);
            }
        }

if (RewardReputationPackage != null) RewardReputationPackage.ApplyChanges();
}
public virtual int GetBonusXp() {
int total_xp = 0;
foreach (var item in GetObjectives())
        {
            if (item && item.IsComplete())
            {
			total_xp+= (int)item.XpReward;
            }
        }
return total_xp;
}
/// <summary>
/// c must be a PlayerCharacter. The level gap against Difficulty (at least 1) is capped at 4
/// levels. Each level above the mission takes 25% off, and each level below adds 10%. For 500 XP,
/// level 6 against mission 3 gives 500 - 375 = 125, while level 1 against mission 4 gives 500 + 150
/// = 650. A gap of 4 above gives 0.
/// </summary>
public virtual int GetRewardXpFor(Character c, int xp) {
float reward_xp = xp;
PlayerCharacter pc = null;

pc = c as PlayerCharacter;
int personLevel = pc.GetLevel();
int missionLevel = Difficulty;
if(missionLevel < 1) missionLevel = 1;
int level_diff = 0;

float penalty_per_lvl_diff = 0.25f;
float bonus_per_lvl_diff = 0.10f;
int penalty_or_bonus = 0;
if(personLevel > missionLevel) {
	level_diff = (personLevel - missionLevel);
	level_diff = Mathf.Clamp(level_diff, 0, 4);
	penalty_or_bonus = (int)(level_diff * penalty_per_lvl_diff * -reward_xp);
}

if(personLevel < missionLevel) {
	level_diff = (missionLevel - personLevel);
	level_diff = Mathf.Clamp(level_diff, 0, 4);
	penalty_or_bonus = (int)(level_diff * bonus_per_lvl_diff * reward_xp);
}
reward_xp += penalty_or_bonus;
if(reward_xp < 0) reward_xp = 0;

return (int)reward_xp;
}


/// <summary>
/// Penalty reputation is applied first. XP and credits then come only from completed alternative
/// objectives, scaled and paid the same way as in Reward.
/// </summary>
public virtual void Penalize(PlayerInfo playerInfo) {
if (PenaltyReputationPackage != null) PenaltyReputationPackage.ApplyChanges();
foreach(PlayerCharacter pc in playerInfo.Party.SelectedCharacters) {
	if (pc != null && !pc.isNPC && !pc.isMerc && pc.GetIsAlive()) {
		foreach (var item in GetObjectives())
        {
            if (item && item.isAlternative && item.IsComplete())
            {
			pc.AdjustCurrentXp(GetRewardXpFor(pc, (int)item.XpReward));
            }
        }
}
}

foreach (var item in GetObjectives())
        {
            if (item && item.isAlternative && item.IsComplete())
            {
                playerInfo.Inventory.AdjustCredits(item.CredReward,false);
            }
        }
}

public virtual void SetPanel(MissionProgressPanel p) {
objectivePanel = p;
}

public virtual MissionObjective GetObjective (string key) {
// Searches only active objectives, so an inactive objective with this key is not found.
if(key == string.Empty) return null;
foreach (var item in GetObjectives())
        {
            if (item && item.ObjectiveKey == key)
            {
                return item;
            }
        }
return null;
}

public virtual bool HasObjective(string key) {
if(key == string.Empty) return false;
foreach (var item in GetObjectives())
        {
            if (item && item.ObjectiveKey == key)
            {
                return true;
            }
        }
return false;
}

public virtual void ActivateObjective(string key) {
if(key == string.Empty) return;
// Unlike the other lookups, this includes child objects and inactive ones, so it can switch on
// objectives that GetObjectives does not yet return.
MissionObjective[] ms = this.gameObject.GetComponentsInChildren<MissionObjective>(true);
foreach (var item in ms)
        {
            if (item && item.ObjectiveKey == key)
            {
			item.isActive = true;
            }
        }
var objs = GetObjectives();
UpdateStatus();
}

public virtual void RevealObjective(string key) {
if(key == string.Empty) return;
// Looks only at components on this GameObject, not on its children.
foreach (var item in this.gameObject.GetComponents<MissionObjective>())
        {
            if (item && item.ObjectiveKey == key)
            {
			item.isActive = true;
            }
        }
UpdateStatus();
}

public virtual void CompleteObjective(string key, bool success) {
if(key == string.Empty) return;
// Calls Complete or Fail on every active objective with the key, then refreshes status.
foreach (var item in GetObjectives())
        {
            if (item && item.ObjectiveKey == key)
            {
                item.isActive = true;
				if(success) {
				item.Complete();
				} else{
				item.Fail();
				}
            }
        }
UpdateStatus();
}
public virtual void CompletePrimaryObjective(bool success) {
// Unlike CompleteObjective, this does not call UpdateStatus.
bool toggle = true;
if(success == toggle) {
PrimaryObjective.Complete();
} else {
PrimaryObjective.Fail();
}
}

/// <summary>
/// Only required objectives count, meaning active ones that are neither bonus nor alternative. With
/// no required objective active, the result is true.
/// </summary>
public virtual bool IsComplete() {

bool allComplete = true;

foreach (var item in GetObjectives())
        {
            if (item && !item.isBonus && !item.isAlternative)
            {
			if(!item.IsComplete()) {
			allComplete = false;
			break;
			}
            }
        }
return allComplete;
}
/// <summary>
/// True as soon as any required active objective has failed.
/// </summary>
public virtual bool IsFailed() {

bool anyFailed = false;

foreach (var item in GetObjectives())
        {
            if (item && !item.isBonus && !item.isAlternative) 
            {
			if(item.IsFailed()) {
			anyFailed = true;
			break;
			}
            }
        }
return anyFailed;
}

public virtual void AddPrimaryObjective(MissionObjective objective) {
AddObjective(objective);
PrimaryObjective = objective;
}

public virtual string GetInteractObject_Action()
{
if(PrimaryObjective)return PrimaryObjective.GetInteractObject_Action();
return "activate";
}

public virtual string GetInteractObject_ActionLong()
{
if(PrimaryObjective)return PrimaryObjective.GetInteractObject_ActionLong();
return "activate";
}

public virtual string GetInteractObject_Name()
{
if(PrimaryObjective)return PrimaryObjective.GetInteractObject_Name();
return "terminal";
}

/// <summary>
/// Builds a new list on every call from active MissionObjective components on this GameObject.
/// Objectives added only to the Objectives list, or only on children, are not included.
/// </summary>
public virtual List<MissionObjective > GetObjectives() {

List<MissionObjective> l = new List<MissionObjective>();
MissionObjective[] objectives = this.gameObject.GetComponents<MissionObjective>();
foreach (var item in objectives)
{
if (item && item.isActive)
{
if (!l.Contains(item)) l.Add(item);
}
}
return l;
}
public virtual MissionObjective GetPrimaryObjective() {
return PrimaryObjective;
}
/// <summary>
/// Returns null if an active objective already uses the key. The new objective is a component here
/// and is not added to the Objectives list.
/// </summary>
public virtual Objective_EventControlled CreateNewObjective(string key, string ipt, string cpt, bool bonus, bool alt, int xp, int cred, string win, string fail) {
if(HasObjective(key)) {
return null;
}

Objective_EventControlled ec = this.gameObject.AddComponent<Objective_EventControlled>();
ec.ObjectiveKey = key;
ec.IncompleteProgressText = ipt;
ec.CompleteProgressText = cpt;
ec.isBonus = bonus;
ec.isAlternative = alt;
ec.XpReward = xp;
ec.CredReward = cred;
ec._debriefing_win = win;
ec._debriefing_fail = fail;
UpdateStatus();
return ec;

}
public virtual void AdjustObjectiveAmount(string key, int amount) {
if(key == string.Empty) return;
foreach (var item in GetObjectives())
        {
            if (item && item.ObjectiveKey == key)
            {
                item.isActive = true;
				item.AdjustObjectiveAmount(amount);
                // Only the first matching objective is adjusted.
                break;
            }
        }
UpdateStatus();
}

public virtual void AddObjective(MissionObjective objective) {
// Duplicates are ignored. The back-reference is set before spawning so the objective can reach
// this mission.
if(!Objectives.Contains(objective)) {
Objectives.Add(objective);
objective.SetMission(this);
// If SpawnQuestElements has already run, the new objective spawns its elements right away using
// the current global map.
if(_mapLoaded) {
	objective.GenerateAdLibElements(Game.GetMap().Theme);
	objective.SpawnQuestElements(Game.GetMap());
}
UpdateStatus();
}
}

public virtual void RemoveObjective(MissionObjective objective) {
// Removes the objective only from the list. It stays a component, so GetObjectives can still
// return it.
if(Objectives.Contains(objective)) Objectives.Remove(objective);
}

public virtual void SpawnQuestElements(Map map)
{
foreach (var item in Objectives)
        {
            item.SpawnQuestElements(map);
        }

if(Objectives.Count <= 0) Debug.LogWarning("This mission has no objectives.  You will not be able to succesfully complete it.");
// Setting this flag lets later AddObjective calls spawn elements immediately.
_mapLoaded = true;
}

public virtual void CleanUp()
{
foreach (var item in Objectives)
        {
            if (item)
            {
                item.CleanUp();
            }
        }
// Cleans up each listed objective before destroying the mission's GameObject, including any loot
// items parented to it.
Destroy(this.gameObject);
}

public List<MissionObjective> Objectives = new List<MissionObjective>();

public MissionObjective PrimaryObjective;

public virtual void TurnIn() {
// Only commits pending changes on the player info. Status is not changed here.
Game.GetPlayerInfo().CueChange_Commit();
}

public virtual void OnPartyWipe() {
foreach (var item in Objectives)
        {
            if (item)
            {
                item.OnPartyWipe();
            }
        }
}

public virtual void OnLeaveMission()
{
// Only an in-progress mission turns into Failed. NotAccepted and TurnedIn are left as they are.
if(Status == MissionStatus.Passed) return;
if(Status == MissionStatus.Failed) return;
if(Status == MissionStatus.InProgress) Status = MissionStatus.Failed;
}

public virtual bool GetNoAbort()
{
return FLAG_noAbort;
}

/// <summary>
/// Both branches fail and clean up every listed objective. Without FLAG_noAbort the mission is
/// marked Failed and penalised. With it, the mission goes back to NotAccepted with no penalty.
/// </summary>
public virtual void FailMissionInstantly ()
{
if(!FLAG_noAbort) {
Status = MissionStatus.Failed;
foreach (var item in Objectives)
        {
            if (item)
            {
			item.DestroyQuestProgress();
				item.Fail();
                item.CleanUp();
            }
        }
Penalize(Game.GetPlayerInfo());

} else {
foreach (var item in Objectives)
        {
            if (item)
            {
			item.DestroyQuestProgress();
                item.Fail();
                item.CleanUp();
            }
        }

Status = MissionStatus.NotAccepted;
}
}

public virtual void  Accept () {
GenNewPassphrase();
Status = MissionStatus.InProgress;
}

/// <summary>
/// Failure is checked after completion, so it wins when both hold. Neither check ever moves Status
/// back to InProgress.
/// </summary>
public virtual MissionStatus UpdateStatus()
{
MissionStatus status = new MissionStatus();
if (IsComplete())
{
Status = MissionStatus.Passed;
}
if (IsFailed())
{
Status = MissionStatus.Failed;
}
status = Status;
if (!objectivePanel) SetPanel(MissionProgressPanel.GetInstance());
if (objectivePanel) objectivePanel.UpdateObjectiveDisplay();
return status;
}

public virtual string GetDisplayStatus()
{
string DisplayStatus = null;
switch (Status)
{
case MissionStatus.NotAccepted:
DisplayStatus = "not yet accepted";
break;
case MissionStatus.InProgress:
DisplayStatus = "still in progress";
break;
case MissionStatus.Passed:
DisplayStatus = "complete";
break;
case MissionStatus.Failed:
DisplayStatus = "failed";
break;
}
return DisplayStatus;
}

public virtual string GetProgressText()
{
// Starts with the primary objective's text, then adds each listed non-bonus objective on its own
// line. With no primary objective, the null start turns into an empty string, so the result begins
// with a line break.
string prtext = null;
if (PrimaryObjective != null) prtext = PrimaryObjective.GetProgressText();
foreach (var item in Objectives)
        {
            if ((item != PrimaryObjective) && (!item.isBonus))
            {
			prtext += "\n"+item.GetProgressText();
            }
        }
return prtext;
}

public virtual bool IsPassed()
{
bool passed = false;
// Refreshes Status first, so calling this can also change the mission state and the progress
// panel.
UpdateStatus();
if (Status == MissionStatus.Passed) passed = true;
return passed;
}

public virtual string Description() {
// Generated once from the primary objective and stored. The stored text keeps "<BRK>" markers,
// which are turned into newlines on every call.
if(_description == null || _description == string.Empty) _description = PrimaryObjective.Description(AssigningFaction, TargetFaction, MapPrefab, this);
return _description.Replace("<BRK>", "\n");
}

public virtual string Debriefing() {
// A preset win or fail text is returned without being cached. Only generated text is stored, and
// once stored it no longer follows later status changes.
if(_debriefing == null) {
	if(IsPassed()) if(_debriefing_win != null) if(_debriefing_win != string.Empty) return _debriefing_win;
	if(!IsPassed()) if(_debriefing_fail != null) if(_debriefing_fail != string.Empty) return _debriefing_fail;
	_debriefing = PrimaryObjective.Debriefing(AssigningFaction, TargetFaction, MapPrefab, IsPassed(), this);
}
return _debriefing;
}

public virtual void OnExploreTurnOver()
{
if (!objectivePanel) SetPanel(MissionProgressPanel.GetInstance());
// The objectives are copied to an array before the loop, so a callback can add or remove
// objectives without breaking the enumeration. The combat hooks below do the same.
MissionObjective[] objectives = new MissionObjective[Objectives.Count];
Objectives.CopyTo(objectives);
foreach (var item in objectives)
{
item.OnExploreTurnOver();
}
}
public virtual GameObject GetCombatNpc()
{
GameObject c = null;
MissionObjective[] objectives = new MissionObjective[Objectives.Count];
Objectives.CopyTo(objectives);
foreach (var item in objectives)
{
if(item) {
c = item.GetCombatNpc();
if(c) {
return c; 
}

}
}
	return c;
}
public virtual void SetCombatNpc(Character c)
{
MissionObjective[] objectives = new MissionObjective[Objectives.Count];
Objectives.CopyTo(objectives);
foreach (var item in objectives)
{
// Each objective's handler runs as a coroutine on this component, so it stops if this object is
// disabled or destroyed.
if(item) StartCoroutine(item.SetCombatNpc(c));
}
}
public virtual void OnPlayerEnterCombat(Enemy_AI_Explore mob)
{
MissionObjective[] objectives = new MissionObjective[Objectives.Count];
Objectives.CopyTo(objectives);
foreach (var item in objectives)
{
item.OnPlayerEnterCombat(mob);
}
}
public virtual void OnPlayerWinCombat(Enemy_AI_Explore mob)
{
MissionObjective[] objectives = new MissionObjective[Objectives.Count];
Objectives.CopyTo(objectives);
foreach (var item in objectives)
{
item.OnPlayerWinCombat(mob);
}
}
public virtual void OnPlayerFleeCombat(Enemy_AI_Explore mob)
{
MissionObjective[] objectives = new MissionObjective[Objectives.Count];
Objectives.CopyTo(objectives);
foreach (var item in objectives)
{
item.OnPlayerFleeCombat(mob);
}
}
public virtual void OnPlayerLoseCombat(Enemy_AI_Explore mob)
{
MissionObjective[] objectives = new MissionObjective[Objectives.Count];
Objectives.CopyTo(objectives);
foreach (var item in objectives)
{
item.OnPlayerLoseCombat(mob);
}
}
public virtual void SetAttemptsRemaining(int amount) {
AttemptsRemaining = amount;
if(AttemptsRemaining < 0) AttemptsRemaining = 0;
}
public virtual void AdjustAttemptsRemaining(int amount) {
AttemptsRemaining += amount;
if(AttemptsRemaining < 0) AttemptsRemaining = 0;
}


public virtual void SM_TrapAlert(Room room)
{
// The room argument is not read. AlertLevel rises by one and each listed objective is notified.
AlertLevel++;
foreach (var item in Objectives)
        {
            item.OnTrapAlert();
        }
}
public virtual Enemy_AI_Explore SM_SummonSecurity(Room room)
{
return SM_SummonSecurity(room, 0);
}
public virtual Enemy_AI_Explore SM_SummonSecurity(Room room, int threatBoost)
{
// A room and a random door node are both needed. Otherwise the method returns null, and a missing
// node is logged.
if(room) {
NavNode possibleEntry = room.GetRandomDoorNode();
if(possibleEntry) {
Enemy_AI_Explore spawned = null;
MapTheme mapTheme = room.Properties.RoomTheme;
// A room theme that has no security responders blocks spawning entirely.
if(mapTheme)if(!mapTheme.hasSecurityResponders) {
	return null;
}
// The mission's own responder group, with its battle room and music overrides, takes priority.
// Otherwise a group is picked from the theme's mob chart for the room's current threat.
if(SecurityResponders) {
spawned = MobPlacer.SpawnEncounter(SecurityResponders, possibleEntry, "_SEC_RESPONDER", SecurityResponders.BattleroomOverride, SecurityResponders.BattleMusicOverride);
} else {
EncounterGroup g = MobChartControl.GetInstance().GetMobFor(mapTheme, (int)room.GetThreat());
spawned = MobPlacer.SpawnEncounter(g, possibleEntry, "_SEC_RESPONDER");
}
// Room threat is raised even when nothing spawned.
room.AdjustThreatLevel(threatBoost);
if(spawned) {
	// Responders never drop loot. They are activated, primed and started in their alert animation
	// before being returned.
	spawned.AlwaysDropLoot = false;
	spawned.DropsLoot = false;
	spawned.gameObject.SetActive(true);
	spawned.Prime();
spawned.GetAnimator().Play("Alert");
	return spawned;
}
} else {
Debug.Log("Could not find door node to summon security responders to! Are they all locked or marked internal?");
}
}
return null;
}

public virtual void ALERT_Mission(GameObject g) {
		ALERT_Mission(g,1);
	}
public virtual void ALERT_Mission(GameObject g, int a)
{
ALERT_MissionCount+= a;
}

public virtual void ALERT_TrapTripped (TrapTriggerControl t) {
ALERT_TrapTrippedCount++;
}

public virtual void ALERT_Combat (Enemy_AI_Explore e) {
ALERT_CombatCount++;
}

public virtual object Serialize() {
MissionData mData = new MissionData();

if(TargetFaction) mData.TargetFaction = TargetFaction.GetInternalName();

if(AssigningFaction) mData.AssigningFaction = AssigningFaction.GetInternalName();

// Only written when non-empty. LoadFrom restores it whenever the saved value is non-null.
if(!string.IsNullOrEmpty(HackAssigningFaction)) mData.HackAssigningFaction = HackAssigningFaction;

if(PrimaryObjective) mData.PrimaryObjective = (int)PrimaryObjective.GetObjectiveType();
// The map name comes from the current global map, not from the map stored by SetMap.
mData.MapName = Game.GetMap().GetInternalName();

mData.Difficulty = Difficulty;
mData.DifficultyMod = DifficultyMod;
mData.DangerRating = DangerRating;

mData.ObjectiveCustomizationTitle = ObjectiveCustomizationTitle;
mData.ObjectiveCustomizationSeed = ObjectiveCustomizationSeed;

mData.RewardXP = RewardXP;
if(RewardReputationPackage != null && RewardReputationPackage.ReputationChanges != null) {
	mData.RewardReputationPackage = new List<object>();
	foreach (FactionReputation r in RewardReputationPackage.ReputationChanges) {
		if(r != null && r.faction) {
			ReputationPackageData rData = new ReputationPackageData();
			rData.faction = r.faction.GetInternalName();
			rData.amount = r.Reputation;
		mData.RewardReputationPackage.Add(rData);
		}
	}
}

if(PenaltyReputationPackage != null && PenaltyReputationPackage.ReputationChanges != null) {
	mData.PenaltyReputationPackage = new List<object>();
	foreach (FactionReputation r in PenaltyReputationPackage.ReputationChanges) {
		if(r != null && r.faction) {
			ReputationPackageData rData = new ReputationPackageData();
			rData.faction = r.faction.GetInternalName();
			rData.amount = r.Reputation;
		mData.PenaltyReputationPackage.Add(rData);
		}
	}
}

// Only active objectives are saved, so inactive ones are lost across a save.
foreach(MissionObjective m in GetObjectives()) {
	if(m) mData.Objectives.Add(m.Serialize());
}

return mData;
}


/// <summary>
/// Runs to the end synchronously and returns an empty enumerator. Only HackAssigningFaction is
/// restored among the mission's own fields, and the saved objective list is consumed as it is
/// matched.
/// </summary>
public virtual IEnumerator LoadFrom(object dataObject) {
MissionData mData = dataObject as MissionData;

if(mData.HackAssigningFaction != null) HackAssigningFaction = mData.HackAssigningFaction;

int count = 0;
MissionObjectiveData mo_data = null;
foreach(MissionObjective m in GetObjectives()) {
	if(m) {
		foreach (var item in mData.Objectives)
        {
            if (item != null)
            {
                mo_data = item as MissionObjectiveData;
				// A saved entry matches an existing objective only when both keys are non-empty
				// and equal.
				if(mo_data.ObjectiveKey != string.Empty && m.ObjectiveKey != string.Empty) if(m.ObjectiveKey == mo_data.ObjectiveKey) {
					m.LoadFrom(mo_data);
					// The matched entry is removed, so only unmatched data remains for the loop
					// below. The break that follows stops the loop before it goes on over the
					// changed list.
					mData.Objectives.Remove(item);
					count++;
					break;
	}
            }
        }
	}
}
// Each unmatched entry becomes a new event-controlled objective. If an active objective already
// has that key, CreateNewObjective returns null and the entry is skipped.
foreach (var item in mData.Objectives)
        {
            if (item != null)
            {
                mo_data = item as MissionObjectiveData;
		Objective_EventControlled a = CreateNewObjective(mo_data.ObjectiveKey, mo_data.IncompleteProgressText, mo_data.CompleteProgressText, mo_data.isBonus, mo_data.isAlternative, (int)mo_data.XpReward, mo_data.CredReward, mo_data._debriefing_win, mo_data._debriefing_fail);
		if(a)a.LoadFrom(mo_data);
            }
        }
return new object[0].GetEnumerator();
}
}
