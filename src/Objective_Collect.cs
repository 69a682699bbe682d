/*
 * Runs a mission objective that places tagged items in loot containers on a map and completes once
 * the player's inventory holds all of them. GenerateAdLibElements rolls the item count and prefab
 * from the objective seed. SpawnQuestElements then fills randomly chosen containers and records
 * each item in TargetContainers, TargetItems and MissionObjectiveItemDatas. It also raises threat
 * in those rooms and their neighbours. Saves keep only item tags, which LoadFromTypeSpecific
 * matches against the player inventory. IsComplete and IsFailed rescan TargetItems on every call,
 * and CleanUp or DestroyQuestProgress dispose of the instances afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Objective_Collect : MissionObjective
{
    /// <summary>
    /// Containers chosen by SpawnQuestElements, one per placed item and in the same order as
    /// TargetItems. RevealMarkers and LoadFromTypeSpecific walk it to reach each container's map
    /// marker.
    /// </summary>
    public System.Collections.Generic.List<LootContainer> TargetContainers;
    /// <summary>
    /// Live item instances the objective tracks. Completion needs all of them in the player
    /// inventory, and discarding any one of them fails the objective.
    /// </summary>
    public System.Collections.Generic.List<InventoryItem> TargetItems;
    /// <summary>
    /// One record per placed item, holding the item and its OBJECTIVE_&lt;pass&gt;_&lt;mission
    /// seed&gt; tag. The tag is what survives a save and lets loading find the item again.
    /// </summary>
    public System.Collections.Generic.List<MissionObjectiveItemData> MissionObjectiveItemDatas;
    /// <summary>
    /// Single prefab cloned for every placed item. When it is null, SpawnQuestElements takes the
    /// entry of _targetItemPrefabs matching the placement pass instead.
    /// </summary>
    public InventoryItem _targetItemPrefab;
    public System.Collections.Generic.List<InventoryItem> _targetItemPrefabs;
    /// <summary>
    /// Instantiated, already-modded copy of a RandomCredLoot prefab. It stands in as
    /// _targetItemPrefab until SpawnQuestElements has cloned it, and is then destroyed.
    /// </summary>
    private InventoryItem prerolledItem;
    /// <summary>
    /// Rolled by GenerateAdLibElements, and lowered by SpawnQuestElements when there are too few
    /// eligible containers.
    /// </summary>
    public int _numberToCollect = 0;
    /// <summary>
    /// Refreshed by each IsComplete call. GetProgressText and Log read the last stored value.
    /// </summary>
    private int _numberCollected = 0;
    /// <summary>
    /// Count bounds. GenerateAdLibElements treats the upper bound as exclusive, so the defaults
    /// give 2 to 4 items. InitReward uses MAX_ITEMS_TO_COLLECT + 1 for its credit roll.
    /// </summary>
    public int MIN_ITEMS_TO_COLLECT = 2;
    public int MAX_ITEMS_TO_COLLECT = 5;
    private ObjectiveEvent _endEvent = null;
    /// <summary>
    /// Set by SM_ExitKeepItems so that CleanUp leaves items the player is holding.
    /// </summary>
    private bool _keepingItems = false;
    /// <summary>
    /// Inclusive threat ranges, because SpawnQuestElements adds 1 to each max before the exclusive
    /// Random.Range. Container rooms gain 2 or 3 and adjacent rooms gain 0 or 1.
    /// </summary>
    private int target_increase_min = 2;
    private int target_increase_max = 3;
    private int adjacent_increase_min = 0;
    private int adjacent_increase_max = 1;
    /// <summary>
    /// When true, SpawnQuestElements appends each adjusted room's resulting threat to that room's
    /// name.
    /// </summary>
    private bool DEBUG_threatSpam = true;
    public Objective_Collect()
    {
        TargetContainers = new System.Collections.Generic.List<LootContainer>();
        TargetItems = new System.Collections.Generic.List<InventoryItem>();
        _targetItemPrefabs = new System.Collections.Generic.List<InventoryItem>();
    }
    /// <summary>
    /// Writes a tag-only entry for each record whose item tests true, and leaves out the item
    /// reference. Loading restores the reference by looking the tag up in the player inventory.
    /// </summary>
    public override MissionObjectiveData SerializeTypeSpecific(MissionObjectiveData data)
    {
        data.MissionObjectiveItemDatas = new System.Collections.Generic.List<System.Object>();
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(MissionObjectiveItemDatas);
        while (enumerator.MoveNext())
        {
            MissionObjectiveItemData itemData = (MissionObjectiveItemData)RuntimeServices.Coerce(enumerator.Current, typeof(MissionObjectiveItemData));
            if (itemData != null && RuntimeServices.ToBool(itemData.item))
            {
                MissionObjectiveItemData missionObjectiveItemData = new MissionObjectiveItemData();
                missionObjectiveItemData.itemTag = itemData.itemTag;
                UnityRuntimeServices.Update(enumerator, itemData);
                data.MissionObjectiveItemDatas.Add(missionObjectiveItemData);
            }
        }
        return data;
    }
    /// <summary>
    /// Rebinds records after a load, reading this object's own MissionObjectiveItemDatas rather
    /// than data. When a record's tag is found in the player inventory, the carried item takes the
    /// place of the spawned target with that tag. The target's container loses its map marker, has
    /// the target removed and is closed, and the spawned copy is destroyed.
    /// </summary>
    public override void LoadFromTypeSpecific(MissionObjectiveData data)
    {
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(MissionObjectiveItemDatas);
        while (enumerator.MoveNext())
        {
            MissionObjectiveItemData itemData = (MissionObjectiveItemData)RuntimeServices.Coerce(enumerator.Current, typeof(MissionObjectiveItemData));
            if (itemData != null)
            {
                // A missing tag means the player is not carrying that item, so the record and its
                // spawned target stay as they are.
                InventoryItem inventoryItem = Game.GetPlayerInfo().Inventory.GetItemWithTag(itemData.itemTag);
                UnityRuntimeServices.Update(enumerator, itemData);
                if (inventoryItem)
                {
                    itemData.item = inventoryItem;
                    UnityRuntimeServices.Update(enumerator, itemData);
                    System.Collections.IEnumerator targetEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TargetItems);
                    while (targetEnumerator.MoveNext())
                    {
                        InventoryItem targetItem = (InventoryItem)RuntimeServices.Coerce(targetEnumerator.Current, typeof(InventoryItem));
                        if (targetItem && targetItem.HasTag(itemData.itemTag))
                        {
                            System.Collections.IEnumerator containerEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TargetContainers);
                            while (containerEnumerator.MoveNext())
                            {
                                LootContainer lootContainer = (LootContainer)RuntimeServices.Coerce(containerEnumerator.Current, typeof(LootContainer));
                                if (lootContainer && lootContainer.HasItem(targetItem))
                                {
                                    InteractiveProp interactiveProp = lootContainer.gameObject.GetComponent<InteractiveProp>();
                                    UnityRuntimeServices.Update(containerEnumerator, lootContainer);
                                    if (interactiveProp)
                                    {
                                        interactiveProp.DestroyMapMarker();
                                    }
                                    // Both breaks leave the loops right after TargetItems is
                                    // changed, so the enumeration over it is never advanced past
                                    // the modification.
                                    TargetItems.Remove(targetItem);
                                    UnityRuntimeServices.Update(targetEnumerator, targetItem);
                                    lootContainer.RemoveItem(targetItem);
                                    UnityRuntimeServices.Update(targetEnumerator, targetItem);
                                    UnityRuntimeServices.Update(containerEnumerator, lootContainer);
                                    lootContainer.Close();
                                    UnityRuntimeServices.Update(containerEnumerator, lootContainer);
                                    UnityEngine.Object.Destroy(targetItem.gameObject);
                                    UnityRuntimeServices.Update(targetEnumerator, targetItem);
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    // The carried item is added even when no matching target or container was
                    // found above.
                    TargetItems.Add(inventoryItem);
                }
            }
        }
        // Walks backwards so RemoveAt cannot shift entries still to be checked. The == null test
        // is Unity's, so destroyed items also count as null and are dropped.
        for (int j = TargetItems.Count - 1; j >= 0; j--)
        {
            if (TargetItems[j] == null)
            {
                TargetItems.RemoveAt(j);
                UnityEngine.Debug.Log("Removed null entry from TargetItems", this.gameObject);
            }
        }
    }
    public override void InitReward(Mission m)
    {
        // Experience grows with the rolled count; for example, 4 items give 0.15 + 0.005 * 4 =
        // 0.17.
        XpReward = 0.15f + (0.005f * _numberToCollect);
        // Credits start at the retail item cost for the mission's effective difficulty. They then
        // gain 5 times a roll from 0 to MAX_ITEMS_TO_COLLECT inclusive, which is 0 to 25 with the
        // default of 5. ModifyReward adjusts both values last.
        CredReward = ItemGenerator.GetInstance().GetRetailCostForItem(m.GetEffectiveDifficulty());
        CredReward += (5 * UnityEngine.Random.Range(0, MAX_ITEMS_TO_COLLECT + 1));
        base.ModifyReward();
    }
    public override void SetTargetItemPrefab(InventoryItem newItem)
    {
        _targetItemPrefab = newItem;
    }
    public override void GenerateAdLibElements(MapTheme theme)
    {
        // Reseeding from objectiveSeed makes the count roll the same for the same seed.
        UnityEngine.Random.seed = ((int)(this.objectiveSeed));
        // Integer Random.Range excludes its max, so MIN 2 and MAX 5 give 2, 3 or 4.
        _numberToCollect = UnityEngine.Random.Range(this.MIN_ITEMS_TO_COLLECT, this.MAX_ITEMS_TO_COLLECT);
        _targetItemPrefab = AdLibber.GetItem(theme);
        RandomCredLoot credLoot = _targetItemPrefab.GetComponent<RandomCredLoot>();
        // A RandomCredLoot prefab is seeded, instantiated once and has its mod applied. The copy
        // then becomes the prefab, so every placed item clones the same rolled result. Any copy
        // left from an earlier call is destroyed first.
        if (credLoot)
        {
            credLoot.SetSeed(this.objectiveSeed);
            if (prerolledItem)
            {
                UnityEngine.Object.Destroy(prerolledItem.gameObject);
            }
            prerolledItem = UnityEngine.Object.Instantiate(_targetItemPrefab);
            credLoot = prerolledItem.gameObject.GetComponent<RandomCredLoot>();
            credLoot.ApplyMod();
            _targetItemPrefab = prerolledItem;
            // Kept under the objective until SpawnQuestElements has made its clones and destroys
            // it.
            prerolledItem.gameObject.transform.SetParent(this.transform);
        }
    }
    public override MissionObjective.PrimaryObjectiveType GetObjectiveType()
    {
        return MissionObjective.PrimaryObjectiveType.Collect;
    }
    public override bool IsDefensive()
    {
        return true;
    }
    /// <summary>
    /// ActionWord and SubjectWord are spliced into the text built by Description, Debriefing,
    /// GetProgressText and Log.
    /// </summary>
    public override String ActionWord()
    {
        return "collect";
    }
    public override String SubjectWord()
    {
        return "items";
    }
    public override String ArticleWord()
    {
        return string.Empty;
    }
    public override String TypeWord()
    {
        return "collection";
    }
    /// <summary>
    /// Picks one of three briefing texts with a roll from the generator's current state, split at
    /// 0.33 and 0.66. For example, a roll of 0.5 selects the second text.
    /// </summary>
    public override String Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
    {
        String text = string.Empty;
        System.Single roll = UnityEngine.Random.value;
        if (roll <= 0.33f)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(assigningFaction.Name, " needs someone to "), ActionWord()), " "), _numberToCollect), " "), SubjectWord()), " from "), map.DisplayName), ". "));
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(targetFaction.Name, " is really attached to them, so they probably won't be thrilled."));
        }
        else if (roll <= 0.66f)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("There are ", _numberToCollect), " "), SubjectWord()), " stashed at "), map.DisplayName), ". "));
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(targetFaction.Name, " probably wants to keep them, but they are very important to "), assigningFaction.Name), ". "), TextFormatter.CapitalizeFirst(ActionWord())), " them by any means necessary."));
        }
        else
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(targetFaction.Name, " stole a handful of "), SubjectWord()), " from "), assigningFaction.Name), ". "));
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("They are keeping them at ", map.DisplayName), ". "), TextFormatter.CapitalizeFirst(ActionWord())), " them for "), assigningFaction.Name), ", and be sure to find all "), _numberToCollect), "."));
        }
        return text;
    }
    /// <summary>
    /// Returns _debriefing_win or _debriefing_fail as given when it is not empty. Otherwise it
    /// picks one of three texts with the same thresholds as Description.
    /// </summary>
    public override String Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m)
    {
        String text = string.Empty;
        float roll = UnityEngine.Random.value;
        if (passed)
        {
            if (this._debriefing_win != string.Empty)
            {
                return this._debriefing_win;
            }
            if (roll <= 0.33f)
            {
                text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("[72caee]", assigningFaction.Name), ":[-] Well done, crawler.  The "), SubjectWord()), " have been transferred to our hold.  Here's what we promised.  Do be in touch."));
            }
            else if (roll <= 0.66f)
            {
                text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("[feaf35]", targetFaction.Name), ":[-] Crawler, I hope "), assigningFaction.Name), " is paying you enough to crawl back into whatever hole you came from. "));
                text = RuntimeServices.op_Addition(text, "If not, tell our bounty hunters they can have anything on your person once the kill is confirmed.\n");
                text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("[72caee]", assigningFaction.Name), ":[-] Sounds like you did well, crawler. Much appreciated."));
            }
            else
            {
                text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("[72caee]", assigningFaction.Name), ":[-] The "), SubjectWord()), " have been secured. Here is the compensation we agreed to. Thank you for your services."));
            }
        }
        else
        {
            if (this._debriefing_fail != string.Empty)
            {
                return this._debriefing_fail;
            }
            if (roll <= 0.33f)
            {
                text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("[72caee]", assigningFaction.Name), ":[-] You will not get far in our universe with this kind of work ethic, crawler."));
            }
            else if (roll <= 0.66f)
            {
                text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("[72caee]", assigningFaction.Name), ":[-] It was critical that we secure those "), SubjectWord()), ". We are not pleased."));
            }
            else
            {
                text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("[72caee]", assigningFaction.Name), ":[-] We find your lack of competence... disturbing."));
            }
        }
        return text;
    }
    /// <summary>
    /// Asks the InteractiveProp on each live target container to show its map marker. Containers
    /// without that component are skipped.
    /// </summary>
    public override void RevealMarkers()
    {
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TargetContainers);
        while (enumerator.MoveNext())
        {
            LootContainer lootContainer = (LootContainer)RuntimeServices.Coerce(enumerator.Current, typeof(LootContainer));
            if (lootContainer)
            {
                InteractiveProp interactiveProp = lootContainer.gameObject.GetComponent<InteractiveProp>();
                UnityRuntimeServices.Update(enumerator, lootContainer);
                if (interactiveProp)
                {
                    interactiveProp.RevealMarker();
                }
            }
        }
    }
    /// <summary>
    /// Places the items and raises threat. Eligible props are Container-category objective props
    /// outside the player's spawn room. Each pass picks a random eligible prop, puts one item in
    /// its LootContainer and removes the prop from the list, so no container gets two items.
    /// </summary>
    public override void SpawnQuestElements(Map map)
    {
        // The first pick comes from objectiveSeed. Every later random step is reseeded from
        // this.seed, which is bumped by one each time, so the layout repeats for the same seeds.
        UnityEngine.Random.seed = ((int)(this.objectiveSeed));
        if (!(bool)this._mission)
        {
            // _mission supplies the original mission seed that goes into each item tag.
            this._mission = Game.GetMission();
        }
        System.Collections.Generic.List<ObjectiveProp> propsList = map.GetObjectiveProps();
        System.Collections.Generic.List<ObjectiveProp> validPropsList = new System.Collections.Generic.List<ObjectiveProp>();
        Room playerSpawnRoom = map.GetPlayerSpawnNode().GetRoom();
        MissionObjectiveItemDatas = new System.Collections.Generic.List<MissionObjectiveItemData>();
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(propsList);
        while (enumerator.MoveNext())
        {
            ObjectiveProp objectiveProp = (ObjectiveProp)RuntimeServices.Coerce(enumerator.Current, typeof(ObjectiveProp));
            if (objectiveProp.ObjectiveCategory == ObjectiveProp.ObjectivePropCategories.Container && objectiveProp.GetRoom() != playerSpawnRoom)
            {
                validPropsList.Add(objectiveProp);
                UnityRuntimeServices.Update(enumerator, objectiveProp);
            }
        }
        // For example, with 4 wanted and only 3 eligible props, errors are logged and 3 items are
        // placed.
        if (validPropsList.Count < _numberToCollect)
        {
            UnityEngine.Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Collect Objective [", this), "] ran out of valid ObjectiveProps to place quest items in!  It only found ["), validPropsList.Count), "] out of ["), _numberToCollect), "] needed."));
            UnityEngine.Debug.LogError("Forcing numberToCollect to match valid props count");
            _numberToCollect = validPropsList.Count;
        }
        System.Collections.Generic.List<Room> containerRooms = new System.Collections.Generic.List<Room>();
        for (int i = 0; i < _numberToCollect; i++)
        {
            int index = UnityEngine.Random.Range(0, validPropsList.Count);
            // Reseeding happens after the index is drawn, so PickAnObjectiveProp and the next
            // pass's pick draw from seed, seed + 1 and so on.
            UnityEngine.Random.seed = ((int)(this.seed));
            this.seed += 1;
            validPropsList[index].PickAnObjectiveProp();
            LootContainer lootContainer = validPropsList[index].lootContainer;
            if ((bool)lootContainer)
            {
                Room room = lootContainer.GetRoom();
                InventoryItem inventoryItem = null;
                // With no single prefab set, _targetItemPrefabs is indexed by pass number, so it
                // needs an entry for every pass.
                if (_targetItemPrefab)
                {
                    inventoryItem = UnityEngine.Object.Instantiate(_targetItemPrefab);
                }
                else
                {
                    inventoryItem = UnityEngine.Object.Instantiate(_targetItemPrefabs[i]);
                }
                lootContainer.UseForQuestItems();
                lootContainer.AddItem(inventoryItem);
                inventoryItem.transform.parent = this.transform;
                TargetContainers.Add(lootContainer);
                TargetItems.Add(inventoryItem);
                // The tag takes the form OBJECTIVE_<pass>_<original mission seed>, for example
                // OBJECTIVE_2_12345. The same string goes into the record so a reload can find
                // this item in the inventory.
                inventoryItem.AddTag(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("OBJECTIVE_", i), "_"), this._mission.GetOriginalMissionSeed()));
                MissionObjectiveItemData missionObjectiveItemData = new MissionObjectiveItemData();
                missionObjectiveItemData.item = inventoryItem;
                missionObjectiveItemData.itemTag = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("OBJECTIVE_", i), "_"), this._mission.GetOriginalMissionSeed());
                MissionObjectiveItemDatas.Add(missionObjectiveItemData);
                // The objective listens to the container's prop, the room is told about the
                // container, and the room is flagged as holding an objective.
                lootContainer.gameObject.GetComponent<InteractiveProp>().AddListener(this);
                room.AddDiscoverListener(lootContainer.gameObject);
                room.SetContainsObjective(true);
                // A room is added once per container chosen in it. A room holding two chosen
                // containers is therefore listed, and raised, twice.
                containerRooms.Add(validPropsList[index].GetRoom());
                validPropsList.RemoveAt(index);
            }
            else
            {
                // This pass places nothing but still counts toward _numberToCollect. The prop is
                // removed so it cannot be picked again.
                UnityEngine.Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Chose container: ", validPropsList[index].gameObject.name), " but it has no LootContainer component!"));
                validPropsList.RemoveAt(index);
            }
        }
        // Every placed copy has been instantiated by now, so the prerolled source is no longer
        // needed.
        if ((bool)prerolledItem)
        {
            UnityEngine.Object.Destroy(prerolledItem.gameObject);
        }
        // Collects the rooms linked to any container room, each once and excluding container rooms
        // themselves, for the smaller adjacent increase.
        System.Collections.Generic.List<Room> linkedRooms = new System.Collections.Generic.List<Room>();
        System.Collections.IEnumerator containerRoomEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(containerRooms);
        while (containerRoomEnumerator.MoveNext())
        {
            Room containerRoom = (Room)RuntimeServices.Coerce(containerRoomEnumerator.Current, typeof(Room));
            // Adds 2 or 3 with the default range.
            containerRoom.AdjustThreatLevel(UnityEngine.Random.Range(this.target_increase_min, this.target_increase_max + 1));
            UnityRuntimeServices.Update(containerRoomEnumerator, containerRoom);
            UnityEngine.Random.seed = ((int)(this.seed));
            this.seed += 1;
            System.Collections.Generic.List<Room> connectedRooms = containerRoom.GetLinkedRooms();
            UnityRuntimeServices.Update(containerRoomEnumerator, containerRoom);
            System.Collections.IEnumerator connectedEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(connectedRooms);
            while (connectedEnumerator.MoveNext())
            {
                Room connectedRoom = (Room)RuntimeServices.Coerce(connectedEnumerator.Current, typeof(Room));
                if (!linkedRooms.Contains(connectedRoom) && !containerRooms.Contains(connectedRoom))
                {
                    linkedRooms.Add(connectedRoom);
                    UnityRuntimeServices.Update(connectedEnumerator, connectedRoom);
                }
            }
            if (this.DEBUG_threatSpam)
            {
                containerRoom.name = RuntimeServices.op_Addition(containerRoom.name, RuntimeServices.op_Addition("_PRI_THREAT_ ", containerRoom.GetThreat()));
                UnityRuntimeServices.Update(containerRoomEnumerator, containerRoom);
            }
        }
        // Each linked room gains 0 or 1 threat, and any room that is also a container room is
        // skipped.
        System.Collections.IEnumerator linkedEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(linkedRooms);
        while (linkedEnumerator.MoveNext())
        {
            Room linkedRoom = (Room)RuntimeServices.Coerce(linkedEnumerator.Current, typeof(Room));
            System.Collections.IEnumerator otherContainerEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(containerRooms);
            while (otherContainerEnumerator.MoveNext())
            {
                Room otherContainerRoom = (Room)RuntimeServices.Coerce(otherContainerEnumerator.Current, typeof(Room));
                if (linkedRoom == otherContainerRoom)
                {
                    linkedRoom = null;
                    UnityRuntimeServices.Update(linkedEnumerator, linkedRoom);
                    break;
                }
            }
            if ((bool)linkedRoom)
            {
                linkedRoom.AdjustThreatLevel(UnityEngine.Random.Range(this.adjacent_increase_min, this.adjacent_increase_max + 1));
                UnityRuntimeServices.Update(linkedEnumerator, linkedRoom);
                UnityEngine.Random.seed = ((int)(this.seed));
                this.seed += 1;
                if (this.DEBUG_threatSpam)
                {
                    linkedRoom.name = RuntimeServices.op_Addition(linkedRoom.name, RuntimeServices.op_Addition("_ADJ_THREAT_ ", linkedRoom.GetThreat()));
                    UnityRuntimeServices.Update(linkedEnumerator, linkedRoom);
                }
            }
        }
        this.ListenToExitDoors();
    }
    /// <summary>
    /// Removes every live target item from the player's inventory when it is there, then destroys
    /// it, with no exception for kept items. The destroyed entries remain in TargetItems.
    /// </summary>
    public override void DestroyQuestProgress()
    {
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TargetItems);
        while (enumerator.MoveNext())
        {
            InventoryItem inventoryItem = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
            if (inventoryItem)
            {
                if (Game.GetPlayerInfo().Inventory.Contains(inventoryItem))
                {
                    Game.GetPlayerInfo().Inventory.RemoveItem(inventoryItem);
                    UnityRuntimeServices.Update(enumerator, inventoryItem);
                }
                UnityEngine.Object.Destroy(inventoryItem.gameObject);
                UnityRuntimeServices.Update(enumerator, inventoryItem);
            }
        }
    }
    public override void OnInteractWithProp(InteractiveProp prop)
    {
    }
    /// <summary>
    /// Counts the live target items in the player's inventory on every call. It completes when that
    /// count reaches TargetItems.Count, not _numberToCollect, so an objective that placed fewer
    /// items than it rolled can still complete. A failed objective is never complete, and an empty
    /// TargetItems completes at once (0 &gt;= 0).
    /// </summary>
    public override bool IsComplete()
    {
        bool complete = false;
        if (!IsFailed())
        {
            int collected = 0;
            PlayerInventory inventory = Game.GetPlayerInfo().Inventory;
            System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TargetItems);
            while (enumerator.MoveNext())
            {
                InventoryItem inventoryItem = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if ((bool)inventoryItem && inventory.Contains(inventoryItem))
                {
                    collected += 1;
                }
            }
            this._numberCollected = collected;
            if (collected >= TargetItems.Count)
            {
                // Compared with the previous result, so the end event, when one is set, fires only
                // on a call where completion is reached and the stored state was not already
                // complete.
                if (!this._isComplete && !RuntimeServices.EqualityOperator(_endEvent, null))
                {
                    this._endEvent.Trigger();
                }
                complete = true;
            }
        }
        // Stored even when false, so losing an item after completion makes the objective
        // incomplete again.
        this._isComplete = complete;
        return this._isComplete;
    }
    /// <summary>
    /// Latches: once any live target item is discarded, _isFailed stays true and later calls return
    /// it without scanning.
    /// </summary>
    public override bool IsFailed()
    {
        if (!_isFailed)
        {
            System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TargetItems);
            while (enumerator.MoveNext())
            {
                InventoryItem inventoryItem = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
                if (inventoryItem != null && inventoryItem.IsDiscarded())
                {
                    _isFailed = true;
                }
            }
        }
        return _isFailed;
    }
    public override String GetProgressText()
    {
        // Wrapped in successColor and a closing tag once the last counted total reaches the rolled
        // count; for example, 3 / 3 is wrapped but 2 / 3 is not.
        String text = null;
        if (this._numberCollected >= this._numberToCollect)
        {
            text = RuntimeServices.op_Addition(text, successColor);
        }
        text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_numberCollected, " / "), _numberToCollect), "  "), SubjectWord()), " collected"));
        if (this._numberCollected >= this._numberToCollect)
        {
            text = RuntimeServices.op_Addition(text, "</color>");
        }
        return text;
    }
    /// <summary>
    /// Coroutine that waits a quarter second, then triggers a random fight built from the current
    /// map theme.
    /// </summary>
    public virtual IEnumerator SM_StartFight()
    {
        yield return new UnityEngine.WaitForSeconds(0.25f);
        OE_RandomFight fight = new OE_RandomFight(Game.GetMap().Theme, 18);
        fight.Trigger();
    }
    /// <summary>
    /// Spawns a hunter at a random unoccupied nav node, using the current map theme.
    /// </summary>
    public override void SM_SpawnHunter()
    {
        System.Collections.Generic.List<NavNode> unoccupiedNavNodes = Game.GetMap().GetUnoccupiedNavNodes();
        NavNode spawnNode = unoccupiedNavNodes[UnityEngine.Random.Range(0, unoccupiedNavNodes.Count)];
        OE_SpawnRandomHunter hunter = new OE_SpawnRandomHunter(18, spawnNode, Game.GetMap().Theme);
        hunter.Trigger();
    }
    /// <summary>
    /// Leaving with the items marks the objective failed and sets _keepingItems, so CleanUp later
    /// leaves held items with the player. The hub is loaded afterwards.
    /// </summary>
    public virtual void SM_ExitKeepItems()
    {
        _isFailed = true;
        _keepingItems = true;
        Game.LoadHub();
    }
    public override void SM_ExitCompleteMission()
    {
        Game.LoadHub();
    }
    /// <summary>
    /// Adds one milestone showing the collected and needed counts, marked as success or failure by
    /// IsComplete.
    /// </summary>
    public override void Log(MissionLogEntry logEntry)
    {
        String tMilestoneDescription = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Collected ", _numberCollected), " / "), _numberToCollect), " "), SubjectWord());
        if (IsComplete())
        {
            logEntry.AddMilestone(tMilestoneDescription, MissionLogMilestone.MilestoneType.Success);
        }
        else
        {
            logEntry.AddMilestone(tMilestoneDescription, MissionLogMilestone.MilestoneType.Failure);
        }
    }
    /// <summary>
    /// Destroys the item instances whether or not the objective was completed, except held items
    /// the player chose to keep.
    /// </summary>
    public override void CleanUp()
    {
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TargetItems);
        while (enumerator.MoveNext())
        {
            InventoryItem inventoryItem = (InventoryItem)RuntimeServices.Coerce(enumerator.Current, typeof(InventoryItem));
            // Unity's null test also skips items that were already destroyed, for example by
            // DestroyQuestProgress.
            if (inventoryItem != null)
            {
                if (Game.GetPlayerInfo().Inventory.Contains(inventoryItem))
                {
                    if (_keepingItems)
                    {
                        continue;
                    }
                    Game.GetPlayerInfo().Inventory.RemoveItem(inventoryItem);
                    UnityRuntimeServices.Update(enumerator, inventoryItem);
                }
                UnityEngine.Object.Destroy(inventoryItem.gameObject);
                UnityRuntimeServices.Update(enumerator, inventoryItem);
            }
        }
    }
}
