/*
 * Defines the base for per-mission tweaks and its concrete variants. Each variant is a component
 * whose Apply first calls the base to reseed Unity's random generator from the seed and store the
 * mission, then changes the mission: picking collect or retrieve target items, editing reputation
 * packages, replacing or clearing the target faction, setting the trap activation amount, or
 * adding MissionMod components that carry map atmosphere, light, name and theme settings onto the
 * mission's GameObject. Because every Apply reseeds with the same value, random picks repeat for a
 * given seed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectiveCustomization: MonoBehaviour
{
    //Used for notating what the customization does in the Resources/Missions/Components/ObjectiveCustomization tree. Does nothing in code.
    public string note;
    [System.Serializable]
    public enum MissionResult { Win,Fail}
    [System.Serializable]
    public enum WhichFaction { Assigner, Target }

    protected Mission mission;
    protected Random rando;

    public ObjectiveCustomization()
    {
        rando = new Random();
    }

    /// <summary>
    /// Subclasses call this first; it resets the shared random state to (int)seed and sets the
    /// protected mission field.
    /// </summary>
    public virtual void Apply(Mission mis, float seed)
    {
        Random.seed = (int)seed;
        mission = mis;
    }
}

[System.Serializable]
public class OC_Collect_FactionItemList : ObjectiveCustomization
{
    public WhichFaction UseFaction;
    public Faction.Industry ItemIndustry;

    private List<InventoryItem> TargetItems;

    public bool allOfType;

    public int itemCountMod;

    public OC_Collect_FactionItemList()
    {
      TargetItems = new List<InventoryItem>();  
    }

    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        mission = mis;

        // TargetItems is replaced only when the chosen faction exists and returns a non-null list
        // for ItemIndustry; otherwise it keeps its current contents, which are empty on a new
        // component.
        if (UseFaction == WhichFaction.Assigner)
        {
          if(mission.AssigningFaction && mission.AssigningFaction.GetFactionItems(ItemIndustry) != null)
                TargetItems = new List<InventoryItem>(mission.AssigningFaction.GetFactionItems(ItemIndustry));
        } else
        {
            if (mission.TargetFaction && mission.TargetFaction.GetFactionItems(ItemIndustry) != null)
                TargetItems = new List<InventoryItem>(mission.TargetFaction.GetFactionItems(ItemIndustry));
        }

        // Expects the mission's primary objective to be an Objective_Collect.
        Objective_Collect objCollect = mission.PrimaryObjective as Objective_Collect;
        int numToCollect = objCollect._numberToCollect;
        // A non-zero itemCountMod shifts the count and clamps it to at least 1: a count of 3 with
        // a mod of -5 gives -2, stored as 1. A zero mod leaves the objective's count untouched.
        if(itemCountMod != 0)
        {
            numToCollect += itemCountMod;
            if (numToCollect < 1)
                numToCollect = 1;

            objCollect._numberToCollect = numToCollect;
        }

        // Null entries are dropped so random picks only land on real items.
        List<InventoryItem> NonNull = new List<InventoryItem>();
        foreach (InventoryItem inv in TargetItems)
        {
            if (inv)
                NonNull.Add(inv);
        }

        if (NonNull.Count > 0)
        {
            InventoryItem targetItem = NonNull[Random.Range(0, NonNull.Count)];

            // allOfType sets one prefab and empties the list; otherwise the prefab is cleared and
            // the list gets numToCollect random picks, repeats allowed.
            if (allOfType)
            {
                objCollect.SetTargetItemPrefab(targetItem);
                objCollect._targetItemPrefabs = new List<InventoryItem>();
            }
            else
            {
                objCollect.SetTargetItemPrefab(null);
                objCollect._targetItemPrefabs = new List<InventoryItem>();

                // Each pass adds the current pick then draws the next, so one more draw is made
                // than items added; with a count of 2 the list holds two picks and three draws
                // were taken.
                while (numToCollect > 0)
                {
                    objCollect._targetItemPrefabs.Add(targetItem);
                    targetItem = NonNull[Random.Range(0, NonNull.Count)];
                    numToCollect--;
                }
            }
                
        }
    }   
}

[System.Serializable]
public class OC_Collect_TargetItemList : ObjectiveCustomization
{
    /// <summary>
    /// Candidate items set on the component; the count and selection rules below match
    /// OC_Collect_FactionItemList.
    /// </summary>
    public List<InventoryItem> TargetItems;
    public bool allOfType;

    public int itemCountMod;

    public OC_Collect_TargetItemList()
    {
      TargetItems = new List<InventoryItem>();  
    }

    public override void Apply(Mission mis, float seed)
    {
        Debug.Log("Applying " + this + " with seed " + seed);
        base.Apply(mis, seed);
        mission = mis;

        Objective_Collect objCollect = mission.PrimaryObjective as Objective_Collect;
        int numToCollect = objCollect._numberToCollect;
        if (itemCountMod != 0)
        {
            numToCollect += itemCountMod;
            if (numToCollect < 1)
                numToCollect = 1;

            objCollect._numberToCollect = numToCollect;
        }

        List<InventoryItem> NonNull = new List<InventoryItem>();
        foreach (InventoryItem inv in TargetItems)
        {
            if (inv)
                NonNull.Add(inv);
        }

        if(NonNull.Count > 0)
        {
            InventoryItem targetItem = NonNull[Random.Range(0, NonNull.Count)];

            if(allOfType)
            {
                objCollect.SetTargetItemPrefab(targetItem);
                objCollect._targetItemPrefabs = new List<InventoryItem>();
            } else
            {
                objCollect.SetTargetItemPrefab(null);
                objCollect._targetItemPrefabs = new List<InventoryItem>();

                while(numToCollect > 0)
                {
                    objCollect._targetItemPrefabs.Add(targetItem);
                    targetItem = NonNull[Random.Range(0, NonNull.Count)];
                    numToCollect--;
                }
            }

                
        }
    }   
}

[System.Serializable]
public class OC_Effect_ModRep : ObjectiveCustomization
{
    public MissionResult ForResult;
    public int RepAmount;

    public WhichFaction ForFaction;

    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        mission = mis;

        Faction targFaction = null;
        // Any value other than Assigner selects the target faction, which may be null if another
        // customization cleared it.
        if (ForFaction == WhichFaction.Assigner)
            targFaction = mission.AssigningFaction;
        else
            targFaction = mission.TargetFaction;

        // RepAmount goes into the reward package for Win or the penalty package for Fail, after
        // the faction is removed from that package; the other package is not touched.
        if (ForResult == MissionResult.Win)
        {
            mission.RewardReputationPackage.RemoveFactionFromPackage(targFaction);
            mission.RewardReputationPackage.AddChange(targFaction, RepAmount);
        } else
        
        {
            mission.PenaltyReputationPackage.RemoveFactionFromPackage(targFaction);
            mission.PenaltyReputationPackage.AddChange(targFaction, RepAmount);
        } 
    }
}

[System.Serializable]
public class OC_Effect_NullTargetFaction : ObjectiveCustomization
{
    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        mission = mis;

        // The target is removed from both packages before the field is cleared, since afterwards
        // the old faction can no longer be referenced here.
        mission.RewardReputationPackage.RemoveFactionFromPackage(mission.TargetFaction);
        mission.PenaltyReputationPackage.RemoveFactionFromPackage(mission.TargetFaction);
        mission.TargetFaction = null;
    }
}

[System.Serializable]
public class OC_Effect_SetTargetFaction : ObjectiveCustomization
{
    public Faction setFactionTo;
    public int negativeRep;

    public OC_Effect_SetTargetFaction()
    {
        // Default of -5, added to both the reward and penalty packages for the new target.
        negativeRep = -5;
    }
    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        // With no faction assigned, only the base reseed happens and the mission is left as it
        // was.
        if(setFactionTo)
        {
            mission = mis;

            // The old target is removed from both packages while TargetFaction still refers to it.
            mission.RewardReputationPackage.RemoveFactionFromPackage(mission.TargetFaction);
            mission.PenaltyReputationPackage.RemoveFactionFromPackage(mission.TargetFaction);

            mission.TargetFaction = setFactionTo;
            mission.PenaltyReputationPackage.AddChange(setFactionTo, negativeRep);
            mission.RewardReputationPackage.AddChange(setFactionTo, negativeRep);
        }      
    }
}

[System.Serializable]
public class OC_Mod_MapAtmo : ObjectiveCustomization
{
    public bool MOD_AmbientLight;
    public Color ambientLight;
    public float ambientIntensity;

    public bool MOD_Fog;
    public bool useFog;
    public Color fogColor;
    public float fogDensity;
    public float fogStart;

    public OC_Mod_MapAtmo()
    {
        // Both the ambient light and fog overrides start enabled; these values are only copied
        // across when Apply runs.
        MOD_AmbientLight = true;

        ambientIntensity = -1;

        MOD_Fog = true;
        fogDensity = 0.001f;
    }

    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        mission = mis;

        // Each Apply adds a new MissionMod_ModMap_Atmo to the mission's GameObject and copies
        // every setting across; this component itself does not change lighting or fog.
        MissionMod_ModMap_Atmo Mod_Map_Atmo = mission.gameObject.AddComponent<MissionMod_ModMap_Atmo>();
        Mod_Map_Atmo.MOD_AmbientLight = MOD_AmbientLight;
        Mod_Map_Atmo.ambientLight = ambientLight;
        Mod_Map_Atmo.ambientIntensity = ambientIntensity;

        Mod_Map_Atmo.MOD_Fog = MOD_Fog;
        Mod_Map_Atmo.useFog = useFog;
        Mod_Map_Atmo.fogColor = fogColor;
        Mod_Map_Atmo.fogDensity = fogDensity;
        Mod_Map_Atmo.fogStart = fogStart;      
    }
}

[System.Serializable]
public class OC_Mod_MapLights : ObjectiveCustomization
{
    public float lightIntensity;

    public OC_Mod_MapLights()
    {
        lightIntensity = 1;
    }
    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        mission = mis;

        // Carries the intensity onto the mission's GameObject through a new component on each
        // call.
        MissionMod_ModMap_LightIntensity ModMapLInt = mission.gameObject.AddComponent<MissionMod_ModMap_LightIntensity>();
        ModMapLInt.lightIntensity = lightIntensity;
    }
}

[System.Serializable]
public class OC_Mod_MapName : ObjectiveCustomization
{
    public string MapName;
    public OC_Mod_MapName()
    {

    }
    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        mission = mis;

        MissionMod_Mod_MapName ModMap_Name = mission.gameObject.AddComponent<MissionMod_Mod_MapName>();
        ModMap_Name.MapName = MapName;

    }
}

[System.Serializable]
public class OC_Mod_MapTheme : ObjectiveCustomization
{
    public MapTheme overrideTo;
    public List<Map.MapThemeOverride> ThemeOverrides;

    public float alarmLevelTo;
    public float breakAlarms;

    public MusicPlayer.SongName musicOverride;

    public OC_Mod_MapTheme()
    {
        ThemeOverrides = new List<Map.MapThemeOverride>();
        musicOverride = MusicPlayer.SongName.Null;
    }

    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        mission = mis;

        MissionMod_ModMap_MapTheme Mod_MapTheme = mission.gameObject.AddComponent<MissionMod_ModMap_MapTheme>();

        Mod_MapTheme.overrideTo = overrideTo;
        // Copies the override list into a new list so the mod does not share this component's list
        // object.
        Mod_MapTheme.ThemeOverrides = new List<Map.MapThemeOverride>(ThemeOverrides);
        Mod_MapTheme.alarmLevelTo = alarmLevelTo;
        Mod_MapTheme.musicOverride = musicOverride;
        Mod_MapTheme.breakAlarms = breakAlarms;
    }
}

[System.Serializable]
public class OC_Mod_TrapActivationAmount : ObjectiveCustomization
{
    public float TrapActivationAmount;

    public OC_Mod_TrapActivationAmount()
    {
        TrapActivationAmount = -1;
    }

    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);

        // -1 acts as the unset default: any value above it, including 0, overwrites the mission's
        // amount, while -1 or lower leaves it as is.
        if (TrapActivationAmount > -1)
            mis.TrapActivationAmount = TrapActivationAmount;
    }
}

[System.Serializable]
public class OC_Retrieve_FactionItemList : ObjectiveCustomization
{
    public WhichFaction UseFaction;
    public Faction.Industry ItemIndustry;

    private List<InventoryItem> TargetItems;

    public bool allOfType;

    public OC_Retrieve_FactionItemList()
    {
        TargetItems = new List<InventoryItem>();
    }

    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        mission = mis;

        if (UseFaction == WhichFaction.Assigner)
        {
            if (mission.AssigningFaction && mission.AssigningFaction.GetFactionItems(ItemIndustry) != null)
                TargetItems = new List<InventoryItem>(mission.AssigningFaction.GetFactionItems(ItemIndustry));
        }
        else
        {
            if (mission.TargetFaction && mission.TargetFaction.GetFactionItems(ItemIndustry) != null)
                TargetItems = new List<InventoryItem>(mission.TargetFaction.GetFactionItems(ItemIndustry));
        }

        // Picks one item from the faction list as is and writes it straight to the objective's
        // _targetItemPrefab field; the primary objective is expected to be an Objective_Retrieve.
        if (TargetItems.Count > 0)
        {
            Objective_Retrieve objRetrieve = mission.PrimaryObjective as Objective_Retrieve;
            objRetrieve._targetItemPrefab = TargetItems[Random.Range(0, TargetItems.Count)];
        }
    }
}

[System.Serializable]
public class OC_Retrieve_TargetItemList : ObjectiveCustomization
{
    public List<InventoryItem> TargetItems;

    public OC_Retrieve_TargetItemList()
    {
        TargetItems = new List<InventoryItem>();
    }

    public override void Apply(Mission mis, float seed)
    {
        base.Apply(mis, seed);
        mission = mis;

        List<InventoryItem> NonNull = new List<InventoryItem>();
        foreach(InventoryItem inv in TargetItems)
        {
            if (inv)
                NonNull.Add(inv);
        }

        if(NonNull.Count > 0)
        {
            InventoryItem targetitem = NonNull[Random.Range(0, NonNull.Count)];
            Objective_Retrieve objRetrieve = mission.PrimaryObjective as Objective_Retrieve;
            // Only sets the item when the primary objective is an Objective_Retrieve; otherwise
            // the pick is discarded.
            if (objRetrieve)
                objRetrieve.SetTargetItemPrefab(targetitem);
        }
    }
}
