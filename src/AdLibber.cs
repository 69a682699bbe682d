/*
 * Picks random, theme-appropriate quest content from lists configured on one scene component. Each
 * static getter finds the cached instance and forwards to a private method, which passes its list
 * to GetElement along with the name of a component the chosen element must carry. GetElement
 * filters the list by theme, draws at random, and permanently drops from the source list any entry
 * that is null or lacks that component. All draws share one static seed, which each draw advances
 * by one.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class AdLibber : MonoBehaviour {
    [NonSerialized]
    public static UnityEngine.Random Rando = new UnityEngine.Random();
    
    private bool loaded_items = false;
    
    public List<QuestElement> Items = new List<QuestElement>();
    public List<QuestProp> Containers = new List<QuestProp>();
    public List<QuestProp> Interactives = new List<QuestProp>();
    public List<QuestElement> EventNPCs = new List<QuestElement>();
    public List<QuestNpc> CombatNPCs = new List<QuestNpc>();
    public List<QuestEncounter> UniqueEncounters = new List<QuestEncounter>();
    public List<QuestEncounter> MinorEncounters = new List<QuestEncounter>();
    public List<QuestElement> QuestItemsPrefabs = new List<QuestElement>();

    [NonSerialized]
    private static float seed = 0f;
    /// <summary>
    /// Unity's random state takes only the integer part of the seed, so 12.7 seeds with 12. Later
    /// draws in GetElement reseed from the stored value.
    /// </summary>
    public static void SetRandomSeed(float s) {
        seed = s;
        UnityEngine.Random.seed = (int)seed;
    }

    public static InventoryItem GetItem(MapTheme theme) {
        return GetInstance().iGetItem(theme);
    }
    
    private InventoryItem iGetItem(MapTheme theme) {
        // Items is rebuilt from QuestItemsPrefabs on every call, so a prefab that GetElement drops
        // for lacking an InventoryItem returns on the next call.
        Items = new List<QuestElement>();
    	foreach (QuestElement item in QuestItemsPrefabs) {
            if (item.Themes.Contains(theme)) {
                Items.Add(item);
            }
        }
    	if (Items.Count == 0) {
            Debug.LogError("No items match theme: " + typeof(MapTheme));
        }
        QuestElement qe = GetElement(Items, theme, "InventoryItem");
        return qe.GetComponent<InventoryItem>();
    }
    
    public static QuestProp GetInteractive(MapTheme theme) {
        return GetInstance().iGetInteractive(theme);
    }
    
    private QuestProp iGetInteractive(MapTheme theme) {
        return GetElement(Interactives, theme, "InteractiveProp");
    }
    
    public static LootContainer GetLootContainer(MapTheme theme) {
        return GetInstance().iGetLootContainer(theme);
    }
    
    private LootContainer iGetLootContainer(MapTheme theme) {
        QuestElement qe = GetElement(Containers, theme, "LootContainer");
        return qe.GetComponent<LootContainer>();
    }

    public static EventNPC GetEventNPC(MapTheme theme) {
        return GetInstance().iGetEventNPC(theme);
    }
    
    private EventNPC iGetEventNPC(MapTheme theme) {
        QuestElement qe = GetElement(EventNPCs, theme, "EventNPC");
        return qe.GetComponent<EventNPC>();
    }
    
    public static QuestNpc GetCombatNPC(MapTheme theme) {
        return GetInstance().iGetCombatNPC(theme);
    }
    
    private QuestNpc iGetCombatNPC(MapTheme theme) {
        return GetElement(CombatNPCs, theme, "AI_Friendly_NPC");
    }
    
    public static QuestEncounter GetUniqueEncounter(MapTheme theme) {
        return GetInstance().iGetUniqueEncounter(theme);
    }
    
    private QuestEncounter iGetUniqueEncounter(MapTheme theme) {
        return GetElement(UniqueEncounters, theme, "QuestEncounter");
    }
    
    public static QuestEncounter GetMinorEncounter(MapTheme theme) {
        return GetInstance().iGetMinorEncounter(theme);
    }
    
    private QuestEncounter iGetMinorEncounter(MapTheme theme) {
        return GetElement(MinorEncounters, theme, "QuestEncounter");
    }
    
    private T GetElement<T>(List<T> unfilteredList, MapTheme theme, string requiredComponent) where T : QuestElement {
        Component comp = null;
        T element = null;
        // FindAll returns a new list, so a rejected element is removed below from both this copy
        // and the caller's list.
        List<T> list = FilterByTheme(unfilteredList, theme);
        // Loops until an element carrying requiredComponent is found, or returns null once no
        // candidates remain. For example, if the first of three matches lacks the component, the
        // next pass removes it and draws from the remaining two.
        while (comp == null) {
            if (element != null) {
                list.Remove(element);
                unfilteredList.Remove(element);
            }
            if (list.Count <= 0) {
                return null;
            }
            element = list[UnityEngine.Random.Range(0, list.Count)];
            // Reseeds after the draw: with seed 5, the second draw comes from state 5 and the
            // third from state 6.
            UnityEngine.Random.seed = (int)seed;
            seed += 1;
            if (element == null) {
                Debug.LogWarning("Adlibber found a null QuestElement in its [" + requiredComponent + "] list!  Removing it!");
                list.Remove(element);
                unfilteredList.Remove(element);
            } else {        
                comp = element.GetComponent(requiredComponent);
            }
        }
        return element;
    }
    
    /// <summary>
    /// Null or empty input is only logged. The result keeps the accepted elements in their original
    /// order.
    /// </summary>
    private List<T> FilterByTheme<T>(List<T> list, MapTheme theme) where T : QuestElement {
        if (list == null) Debug.Log("NULL LIST!");
        if (theme == null) Debug.Log("NULL THEME!");
        if (list.Count == 0)Debug.Log("Filtered list count is 0");
        return list.FindAll(delegate(T qe) {
            return theme.IsAppropriate(qe);
        });
    }
    
    [NonSerialized]
    private static AdLibber _instance;
    /// <summary>
    /// Caches the first AdLibber found in the scene. If there is none, it logs an error, returns
    /// null and searches again on the next call.
    /// </summary>
    public static AdLibber GetInstance() {
        if (_instance == null) {
            _instance = (AdLibber)GameObject.FindObjectOfType(typeof(AdLibber));
            if (_instance == null) Debug.LogError("AdLibber.GetInstance(): No AdLibber component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }
        return _instance;
    }
}
