/*
 * Builds randomized missions as child objects of this component. GenerateMission picks an
 * assigning faction weighted by the player's reputation with it, a target from that faction's
 * weighted enemies, an objective type both support and a map, then sets difficulty, name,
 * reputation, XP and loot rewards. GenerateHackMission follows the same steps but uses
 * HackingFaction, a HackingOnly objective with a random subtype, the hacking map, no reputation
 * packages and zero XP. Both apply one random valid ObjectiveCustomizer from a static array that
 * Awake fills. Each random draw is followed by incrementing Unity's global seed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionGenerator : MonoBehaviour {
    // Generates new missions and provides convenience methods for the mission generation engine
    public Faction HackingFaction;
    /// <summary>
    /// Multiplier for the hacking-faction name seed; GenerateHackMission increments it after each
    /// use so consecutive hack missions with the same base seed get different names, and resets it
    /// to 1 only when the base seed is loaded.
    /// </summary>
    private int hackSeedMod = 1;
    
    /// <summary>
    /// One subtype is drawn per hack mission, so this list must hold at least one entry.
    /// </summary>
    public List<string> hackMissionSubtypes = new List<string>();
    /// <summary>
    /// Filled lazily by GetRewardXP.
    /// </summary>
    private PlayerInfo PI;

    /// <summary>
    /// Cached by GetInstance after the first successful scene search.
    /// </summary>
    [System.NonSerialized]
    static MissionGenerator _instance;

    public int MinRewardLootItems;

    public int MaxRewardLootItems = 3;
    /// <summary>
    /// Mission currently being built or last passed to SetMission; GetRewardLootPackage hands this
    /// field, not a parameter, to the faction's loot generator.
    /// </summary>
    private Mission mission;

    public bool AllowRandomMissions = true;
    /// <summary>
    /// Shared by all instances; filled in Awake and refilled by FindCustomizationByTitle, and both
    /// generators iterate it, so Awake must have run before generating.
    /// </summary>
    [System.NonSerialized]
    static ObjectiveCustomizer[] ObjectiveCustomizers;

    public List<MissionObjective.PrimaryObjectiveType> BannedObjectives;

    /// <summary>
    /// Null keeps the randomly chosen objective; any other value replaces it, even when the two
    /// factions do not list that type.
    /// </summary>
    public MissionObjective.PrimaryObjectiveType DEBUG_ObjOverride;

    Random rando = new Random();

    /// <summary>
    /// -1 means not yet loaded; the generators then read it from PlayerInfo.
    /// </summary>
    private float missionGenSeed = -1;
    
    public Map fallbackMap;
    public Map hackingMap;

    public virtual void SetMission(Mission m)
    {
        mission = m;
    }

    public virtual void SetAllowRandomMissions(bool allow)
    {

    }

    public virtual void SetMissionSeed(float f)
    {
        missionGenSeed = f;
    }
    
    /// <summary>
    /// Rescans child customizers, sets each title to its GameObject name and returns the first
    /// whose title matches, or null; the rescan also replaces the shared array the generators use.
    /// </summary>
    public virtual ObjectiveCustomizer FindCustomizationByTitle(string title)
    {
        
        ObjectiveCustomizers = gameObject.GetComponentsInChildren<ObjectiveCustomizer>();
        foreach(ObjectiveCustomizer ui in ObjectiveCustomizers)
        {
            if (ui != null)
                ui.title = ui.gameObject.name;

        }
        foreach(ObjectiveCustomizer ui in ObjectiveCustomizers)
        {
            if (ui != null)
                if (ui.title == title)
                    return ui;
        }
        return null;
    }

    /// <summary>
    /// Titles are set to GameObject names so lookups by title match object names.
    /// </summary>
    public virtual void Awake()
    {
        ObjectiveCustomizers = gameObject.GetComponentsInChildren<ObjectiveCustomizer>();
        foreach (ObjectiveCustomizer ui in ObjectiveCustomizers)
        {
            if (ui != null)
                ui.title = ui.gameObject.name;

        }
    }

    /// <summary>
    /// Returns null before building anything when player progression is below 6 or random missions
    /// are off; otherwise returns the new mission, which also stays in the mission field.
    /// </summary>
    public virtual Mission GenerateMission(int lvl, int diffMod, string dangerRating)
    {
        if (missionGenSeed == -1) missionGenSeed = Game.GetPlayerInfo().GetMissionGenSeed();

        Mission newMission = null;
        if (Game.GetPlayerInfo().ProgressionIndex < 6) return null;
        if (!AllowRandomMissions) return null;
        mission = Mission.NewMission();
        mission.GenMissionSeed();

        // Seeds AdLibber with the mission's own seed so the ad-lib text draws follow that seed.
        AdLibber.SetRandomSeed(mission.GetOriginalMissionSeed());

        mission.name = "Mission";
        mission.gameObject.transform.parent = transform; //construct mission as a child so it does not pollute the scene space
        mission.AssigningFaction = ChooseAssigningFaction();
        
        mission.TargetFaction = ChooseTargetFaction(mission.AssigningFaction);
        
        // The object name becomes e.g. "Mission: A vs B" and gets " (Type)" appended below; the
        // player-facing title is the separate Name property.
        mission.name += ": " + mission.AssigningFaction.GetDisplayName() + " vs " + mission.TargetFaction.GetDisplayName();
        MissionObjective.PrimaryObjectiveType objType = ChooseObjectiveType(mission.AssigningFaction, mission.TargetFaction);
        
        if (DEBUG_ObjOverride != MissionObjective.PrimaryObjectiveType.Null)
            objType = DEBUG_ObjOverride;

        MissionObjective primaryObj = MissionObjective.NewPrimaryObjective(objType, mission.gameObject);
        mission.AddPrimaryObjective(primaryObj);
        mission.PrimaryObjective.SetObjectiveSeed(mission.GetOriginalMissionSeed());

        mission.name += " (" + primaryObj.GetObjectiveType() + ")";
        // The map must be chosen before ad-libbing, since the objective's text elements come from
        // the map's theme.
        mission.MapPrefab = ChooseMapPrefab(primaryObj, mission.AssigningFaction, mission.TargetFaction);

        mission.PrimaryObjective.GenerateAdLibElements(mission.MapPrefab.Theme);

        PlayerInfo playerInfo = Game.GetPlayerInfo();
        
        mission.Difficulty = lvl;
        mission.DifficultyMod = diffMod;
        mission.DangerRating = dangerRating;
        // Difficulty inputs are set before this calculation, and it must precede GetRewardXP,
        // which reads the effective difficulty.
        mission.Calculate_MissionDifficulty();
        // Success gives +5 to the assigner and -5 to the target; failure gives -5 to both.
        mission.SetRewardReputationPackage(GetRewardReputationPackage(mission.AssigningFaction, mission.TargetFaction));
        mission.SetPenaltyReputationPackage(GetPenaltyReputationPackage(mission.AssigningFaction, mission.TargetFaction));

        // No space is added between ArticleWord and SubjectWord.
        mission.Name = primaryObj.ActionWord() + " " + primaryObj.ArticleWord() + primaryObj.SubjectWord();
        mission.Name = TextFormatter.CapitalizeFirst(mission.Name);

        // Every customizer that accepts this mission is collected and one is applied at random
        // with the original mission seed; none is applied when the list is empty.
        List<ObjectiveCustomizer> validMissions = new List<ObjectiveCustomizer>();
        foreach (ObjectiveCustomizer ui in ObjectiveCustomizers)
        {
            if (ui != null && ui.IsValidFor(mission, mission.GetOriginalMissionSeed()))
                validMissions.Add(ui);
        }
        
        if (validMissions.Count > 0 )
        {
            validMissions[Random.Range(0, validMissions.Count)].ApplyObjectiveCustomization(mission, mission.GetOriginalMissionSeed());
            // Setting Random.seed reseeds Unity's global generator, so this increment changes
            // every later random value.
            Random.seed++;
        }
           
            // Unity's implicit bool is false for a destroyed object, so reward setup runs only
            // while the mission object still exists.
            if (mission)
            {
                // Rewards are initialised after customization so they reflect the customized
                // mission.
                mission.PrimaryObjective.InitReward(mission);
                mission.RewardXP = GetRewardXP(mission);
                mission.SetRewardLootPackage(GetRewardLootPackage(mission.AssigningFaction));
            }
            
            newMission = mission;

        return newMission;
    }

    //Yeah yeah, I know this is totally copypasta from above.  Missions are pretty much the same though, with the
    //exception of the name.  Rather than parameterize it (cleaner, but more effort), I copypastasized it.
    public virtual Mission GenerateHackMission(int lvl, int diffMod, string dangerRating)
    {
        
        // Only this first load resets the name multiplier; later calls keep counting up.
        if (missionGenSeed == -1)
        {
            missionGenSeed = Game.GetPlayerInfo().GetMissionGenSeed();
            hackSeedMod = 1;
        }

        Mission newMission = null;
        
        if (Game.GetPlayerInfo().ProgressionIndex < 6) return null;
        if (!AllowRandomMissions) return null;
        mission = Mission.NewMission();
        mission.GenMissionSeed();

        AdLibber.SetRandomSeed(mission.GetOriginalMissionSeed());

        mission.name = "Mission";
        mission.gameObject.transform.parent = transform; //construct mission as a child so it does not pollute the scene space
        // Example: base seed 0.5 gives name seeds 0.5, 1.0, 1.5 on successive calls as hackSeedMod
        // goes 1, 2, 3. The shared faction is renamed in place, so its display name is copied into
        // HackAssigningFaction to keep this mission's name after the next rename.
        HackingFaction.GenerateNewHackingName(missionGenSeed * hackSeedMod);
        hackSeedMod++;
        mission.AssigningFaction = HackingFaction;
        mission.HackAssigningFaction = HackingFaction.GetDisplayName();
        mission.TargetFaction = ChooseTargetFaction(HackingFaction);

        // Uses the target's Unity object name here, not its display name.
        mission.name += ": " + mission.AssigningFaction.GetDisplayName() + " vs " + mission.TargetFaction.name;
        MissionObjective.PrimaryObjectiveType objType = MissionObjective.PrimaryObjectiveType.HackingOnly;

        MissionObjective primaryObj = MissionObjective.NewPrimaryObjective(objType, mission.gameObject);
        mission.AddPrimaryObjective(primaryObj);
        mission.PrimaryObjective.SetObjectiveSeed(mission.GetOriginalMissionSeed());
        mission.PrimaryObjective.ObjectiveSubtype = hackMissionSubtypes[Random.Range(0, hackMissionSubtypes.Count)];
        Random.seed++;

        // At difficulty modifier 0 or 1, CRASH becomes BREACH, UPLOAD or DOWNLOAD with equal odds;
        // the int range excludes 3, so tempRand is 0, 1 or 2.
        if (diffMod < 2 && mission.PrimaryObjective.ObjectiveSubtype == "CRASH")
        {
            int tempRand = Random.Range(0, 3);
            Random.seed++;
            switch (tempRand)
            {
                case 0:
                    mission.PrimaryObjective.ObjectiveSubtype = "BREACH";
                    break;
                case 1:
                    mission.PrimaryObjective.ObjectiveSubtype = "UPLOAD";
                    break;
                case 2:
                    mission.PrimaryObjective.ObjectiveSubtype = "DOWNLOAD";
                    break;
                default:
                    mission.PrimaryObjective.ObjectiveSubtype = "DOWNLOAD";
                    break;
            }
        }

        mission.name += " (" + primaryObj.GetObjectiveType() + ")";
        // ChooseMapPrefab returns hackingMap for HackingOnly objectives.
        mission.MapPrefab = ChooseMapPrefab(primaryObj, mission.AssigningFaction, mission.TargetFaction);

        mission.PrimaryObjective.GenerateAdLibElements(mission.MapPrefab.Theme);

        PlayerInfo playerInfo = Game.GetPlayerInfo();
        
        mission.Difficulty = lvl;
        mission.DifficultyMod = diffMod;
        mission.DangerRating = dangerRating;
        // Unlike GenerateMission, no reputation packages are set here.
        mission.Calculate_MissionDifficulty();
        mission.Name = primaryObj.ActionWord() + " " + primaryObj.ArticleWord() + primaryObj.SubjectWord();
        mission.Name = TextFormatter.CapitalizeFirst(mission.Name);

        List<ObjectiveCustomizer> validMissions = new List<ObjectiveCustomizer>();
        foreach (ObjectiveCustomizer ui in ObjectiveCustomizers)
        {
            if (ui != null && ui.IsValidFor(mission, mission.GetOriginalMissionSeed()))
                validMissions.Add(ui);
        }
        if (validMissions.Count > 0)
        {
            validMissions[Random.Range(0, validMissions.Count)].ApplyObjectiveCustomization(mission, mission.GetOriginalMissionSeed());
            Random.seed++;
        }

        if (mission)
        {
            mission.PrimaryObjective.InitReward(mission);
            // Hack missions grant no XP; loot still comes from HackingFaction.
            mission.RewardXP = 0;
            mission.SetRewardLootPackage(GetRewardLootPackage(mission.AssigningFaction));
        }

        newMission = mission;
        return newMission;
    }

    /// <summary>
    /// Picks among known factions that can assign at least one objective, weighting each by the
    /// player's reputation with it.
    /// </summary>
    Faction ChooseAssigningFaction()
    {
        Faction faction = null;
        FactionManager fm = FactionManager.GetInstance();
        List<Faction> assigningFactions = FactionManager.GetInstance().GetKnownFactions();
        List<Faction> workingList = new List<Faction>();
        
        foreach (Faction f in assigningFactions)
        {
            if (f && f.ObjectivesCanRunFor.Count > 0)
            {    
                workingList.Add(f);
            }
        }

        assigningFactions = new List<Faction>();
        foreach (Faction f in workingList)
        {
            assigningFactions.Add(f);
        }

        float[] assigningFactionWeights = new float[assigningFactions.Count];
        // Higher reputation gives a larger weight: if MaxReputation were 100 and MinReputation
        // -100, totalSum is 201, so rep 100 gives 1, rep 0 gives 101/201 ≈ 0.5 and rep -100 gives
        // 1/201.
        float totalSum = FactionReputation.MaxReputation - FactionReputation.MinReputation + 1;
        for (int i = 0; i < assigningFactionWeights.Length; i++)
        {
            float rep = fm.GetReputation(assigningFactions[i]);
            assigningFactionWeights[i] = (FactionReputation.MaxReputation + rep + 1) / totalSum;
        }
        
        faction = GetRandomFaction(assigningFactions, assigningFactionWeights);
        
        return faction;
    }

    /// <summary>
    /// Each enemy is repeated weight times and one entry is drawn uniformly, so weight 3 is three
    /// times as likely as weight 1 and weight 0 never wins.
    /// </summary>
    Faction ChooseTargetFaction(Faction assigningFaction)
    {
        Faction targetFaction = null;
        List<Faction.EnemyFaction> enemyFactions = FactionManager.GetInstance().GetEnemyFactions(assigningFaction);
        List<Faction> enemyWeightedRand = new List<Faction>();
        foreach( Faction.EnemyFaction e in enemyFactions)
        {
            for (int i = 0; i < e.weight; ++i)
            {
                enemyWeightedRand.Add(e.faction);
            }
        }
        targetFaction = enemyWeightedRand[Random.Range(0, enemyWeightedRand.Count)];
        Random.seed++;

        return targetFaction;

    }

    /// <summary>
    /// Roulette-wheel pick: sum holds running totals and the first total above a draw in [0, cum]
    /// wins. Weights 0.5, 0.25, 0.25 give sums 0.5, 0.75, 1.0, so a draw of 0.6 picks the second.
    /// An empty list, mismatched lengths or a non-positive total log an error and return null.
    /// </summary>
    Faction GetRandomFaction(List<Faction> factions, float[] weights)
    {
        Faction faction = null;

        if (factions.Count <= 0)
        {
            Debug.LogError("Could not get a random faction from [" + factions.Count + "] factions passed!");
        }
        else
        {
            if (weights.Length != factions.Count)
            {
                Debug.LogError("Passed number of factions [" + factions.Count + "] did not match passed number of weights [" + weights.Length + "]!");
            }
            else
            {
                float[] sum = new float[factions.Count];
                float cum = 0;
                for (int i = 0; i < weights.Length; i++)
                {
                    // A negative weight is logged and counted as 0, leaving that faction a
                    // zero-width slot it cannot win.
                    if (weights[i] < 0)
                    {
                        Debug.LogError("The weight of the [" + factions[i] + "] faction was less than 0! [" + weights[i] + "]");
                    }
                    else
                    {
                        cum += weights[i];
                    }
                    sum[i] = cum;
                }
                if (cum <= 0)
                    Debug.LogError("The cumulative weight of all choices [" + cum + "] was <= 0!  We had " + factions.Count + " factions to pick from.");
                else
                {
                    float cumrando = Random.Range(0, cum);
                    Random.seed++;
                    for (int i = 0; i < sum.Length; i++)
                    {
                        if (cumrando < sum[i])
                        {
                            faction = factions[i];
                            break;
                        }
                    }
                }
            }
        }

        if (faction == null)
        {
            Debug.LogError("Could not get a faction at random!");
        }
        
        return faction;
    }

    /// <summary>
    /// Draws uniformly from types in both the assigner's can-run-for and the target's
    /// can-run-against lists; a type the assigner lists twice is twice as likely. No overlap logs
    /// and falls back to Retrieve.
    /// </summary>
    MissionObjective.PrimaryObjectiveType ChooseObjectiveType(Faction assigningFaction, Faction targetFaction)
    {
        MissionObjective primaryObj = null;
        List<MissionObjective.PrimaryObjectiveType> assigningWeights = assigningFaction.GetObjectivesCanRunFor();
        List<MissionObjective.PrimaryObjectiveType> targetWeights = targetFaction.GetObjectivesCanRunAgainst();
        
        List<MissionObjective.PrimaryObjectiveType> intersection = new List<MissionObjective.PrimaryObjectiveType>();
        foreach (MissionObjective.PrimaryObjectiveType objectiveType in assigningWeights)
        {
            if (targetWeights.Contains(objectiveType))
            {
                intersection.Add(objectiveType);
            }
        }

        MissionObjective.PrimaryObjectiveType objFlag;
            
            if (intersection.Count <= 0)
            {
                Debug.LogError("Mission giver [" + assigningFaction + "] does not have any assignable objectives that can be run against mission target [" + targetFaction + "]!  Defaulting to the first objective type in the MissionObjectives.PrimaryObjectiveType enum.");
                objFlag = MissionObjective.PrimaryObjectiveType.Retrieve;
            }
            else
            {
                objFlag = intersection[Random.Range(0, intersection.Count)];
                Random.seed++;
            }

        return objFlag;
    }

    /// <summary>
    /// Otherwise the map owner is the assigner for defensive objectives and the target for others;
    /// a map qualifies when progression meets its requirement, it lists the owner and suits the
    /// objective type, and fallbackMap is used when none does.
    /// </summary>
    Map ChooseMapPrefab(MissionObjective objective, Faction assigningFaction, Faction targetFaction)
    {
        
       List< Map > maps = Game.GetMapList().GetMaps();
        Map map = null;
        int progression = Game.GetPlayerInfo().GetProgressionIndex();

        if (objective.GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly)
        {
            return hackingMap;
        }

        if (maps.Count == 0)
            Debug.LogError("The list of map prefabs is empty!");
        else
        {
            Faction mapOwner = null;
            if (objective.IsDefensive())
                mapOwner = assigningFaction;
            else mapOwner = targetFaction;

            List<Map> validMaps = new List<Map>();

            foreach ( Map m in maps)
            {
                if (progression >= m.ProgressionIndexNeeded && m.AssociatedFactions.Contains(mapOwner) && m.IsAppropriateFor(objective.GetObjectiveType()))
                    validMaps.Add(m);
            }

            if (validMaps.Count <= 0)
            {
                
                Debug.LogError("No maps found that could be used for a [" + objective.GetObjectiveType() + "] mission with [" + mapOwner + "] as the map owner.");
                Debug.LogError("Using fallback map MAP_FA_Random_01");
                map = fallbackMap;
            }
            else
            {
                map = validMaps[Random.Range(0, validMaps.Count)];
                Random.seed++;

            }

            // In the editor an enabled, non-null override replaces the chosen map, including the
            // fallback.
            if (Application.isEditor)
            {
                if (Game.GetMapList().DEBUG_useMapOverride)
                {
                    if (Game.GetMapList().mapOverride != null)
                    {
                        map = Game.GetMapList().mapOverride;
                    }
                }
            }
        }

        if (map == null)
            Debug.LogError("Returning a null map prefab!");

        
        return map;
    }

    /// <summary>
    /// Logs and generates nothing when the objective or the map's theme is null.
    /// </summary>
    void AdLibObjective(MissionObjective objective, Map map)
    {
        if (objective == null)
        {
            Debug.LogError("Trying to ad lib with a null objective!");
        }
        else if (map.Theme == null)
        {
            Debug.LogError("Trying to ad lib with a null theme!  Make sure the map [" + map + "] has a theme!");
        }
        else objective.GenerateAdLibElements(map.Theme);
    }

    /// <summary>
    /// XP is the amount needed for a level equal to the effective difficulty (at least 1), times
    /// the objective's XpReward and a factor falling from 1 to 0.5 as difficulty nears a
    /// playthrough cap.
    /// </summary>
    public virtual int GetRewardXP(Mission mission)
    {
        if (!PI)
            PI = Game.GetPlayerInfo();
        int missionDiff = mission.GetEffectiveDifficulty();

        if (missionDiff < 1)
            missionDiff = 1;

        float playerLevelMod = 1;

        
        if (PI)
        {
            // Cap is 30 per playthrough plus 10 from the third: playthrough 1 gives 30, 3 gives
            // 100. Difficulty 15 on playthrough 1 gives t 0.5 and factor 0.75; Mathf.Lerp clamps
            // t, so difficulty at or past the cap gets 0.5.
            float maxDiff = 30;
            maxDiff *= PI.GetPlaythroughIndex();
            if (PI.GetPlaythroughIndex() >= 3)
                maxDiff += 10;
            playerLevelMod = Mathf.Lerp(1, 0.5f, missionDiff / maxDiff);
        }

        // Truncated to int, then clamped to at least 0.
        int diff = (int)(CharacterLeveling.GetInstance().GetXpNeededForLevel(missionDiff) * mission.PrimaryObjective.XpReward * playerLevelMod);
        if (diff < 0)
            diff = 0;

        return diff;
    }

    /// <summary>
    /// Returns null with an error when the faction is null; the package is built for the mission
    /// field, which must already hold this mission.
    /// </summary>
    public virtual LootPackage GetRewardLootPackage(Faction assigningFaction)
    {
        LootPackage lootPackage = null;

        if (assigningFaction == null)
            Debug.LogError("Assigning Faction is null!  Cannot create a loot package as a mission reward!");
        else
        {
            lootPackage = assigningFaction.GenerateLootPackage(mission);
            lootPackage.PackageName = "Package From " + assigningFaction.GetDisplayName();
        }

        return lootPackage;
    }

    ReputationPackage GetRewardReputationPackage(Faction assigningFaction, Faction targetFaction)
    {
        ReputationPackage pack = new ReputationPackage();

        pack.Assigner = assigningFaction;
        pack.Target = targetFaction;

        pack.AddChange(assigningFaction, 5);
        pack.AddChange(targetFaction, -5);
        return pack;
        
    }
    
    /// <summary>
    /// Unlike the reward package, Assigner and Target stay unset.
    /// </summary>
    ReputationPackage GetPenaltyReputationPackage(Faction assigningFaction, Faction targetFaction)
    {
        ReputationPackage pack = new ReputationPackage();

        pack.AddChange(assigningFaction, -5);
        pack.AddChange(targetFaction, -5);
        return pack;
    }

    public virtual List<MissionObjective.PrimaryObjectiveType> GetBannedObjectives()
    {
        return BannedObjectives;
    }

    



    /// <summary>
    /// Finds the first MissionGenerator in the scene and caches it; while none exists the search
    /// repeats on every call.
    /// </summary>
    public static MissionGenerator GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType(typeof(MissionGenerator)) as MissionGenerator;
        }

        return _instance;
    }
    public virtual void Main() { }
    
}
