using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Map : MonoBehaviour
{
    /// <summary>
    /// Cycles through and processes any "TriggeredEvents" (in the char hierarchy) - This should be called BEFORE GenerateFactionItems but after all hatches and spawns have been processed.
    /// </summary>
    public virtual void GenerateEvents ()
    {
        // A null theme and a theme with useAlarmLevel off both skip the alarm setup, so
        // alarmControl stays unassigned on those levels.
        if (GetMapTheme() && GetMapTheme().useAlarmLevel == true) //Skip if FALSE or NULL
        {
            alarmControl = gameObject.AddComponent<AlarmControl>();
            alarmControl.map = this;

            // Passing true also collects alarms on inactive children, so disabled alarms count
            // toward the break quota.
            alarmControl.myAlarms = gameObject.GetComponentsInChildren<AlarmSystem>(true).ToList();
            alarmControl.SetDefaultAlarmLevel(AlarmLevel);

            if (breakAlarms > 0)
            {
                if (alarmControl.myAlarms != null && alarmControl.myAlarms.Count > 0)
                {
                    // breakAlarms acts as a fraction of all alarms, truncated toward zero. For
                    // example, 10 alarms at 0.25 gives 2.5, which becomes 2.
                    int alarmsToBreak = (int)(alarmControl.myAlarms.Count * breakAlarms);
                    // Alarms are only broken when at least two come out of the fraction. A result
                    // of exactly 1 breaks nothing.
                    if (alarmsToBreak > 1)
                    {
                        // Copying only the live alarms means a destroyed entry in myAlarms can
                        // never be picked and broken.
                        var tempAlarms = new List<AlarmSystem>();
                        foreach (AlarmSystem alarm in alarmControl.myAlarms)
                        {
                            if (alarm)
                            {
                                tempAlarms.Add(alarm);
                            }
                        }

                        if (tempAlarms.Count > 0)
                        {
                            while (alarmsToBreak > 0)
                            {
                                alarmsToBreak--;
                                // The seed is applied again before each pick, so the same map seed
                                // always breaks the same alarms in the same order.
                                UseMapSeed();
                                int rand = Random.Range(0, tempAlarms.Count);
                                tempAlarms[rand].Break(seed);
                                // Removing the broken alarm stops the same alarm from being picked
                                // twice. The loop also ends once the list is empty, even if alarmsToBreak is
                                // still above zero.
                                tempAlarms.RemoveAt(rand);
                                if (tempAlarms.Count <= 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // The event is generated from the mission and the map seed. A null result skips all event
        // item placement.
        TriggeredEvent spawnedTriggeredEvent = EventGenerator.GetInstance().GenerateEvents(Game.GetMission(), UseMapSeed());

        if (spawnedTriggeredEvent != null)
        {
            // The event is registered on the mission again, and the returned entry replaces the
            // generated one. All later changes go to the mission's copy.
            spawnedTriggeredEvent = Game.GetMission().AddTriggeredEvent(spawnedTriggeredEvent.@event, spawnedTriggeredEvent.triggerTime, spawnedTriggeredEvent.name, spawnedTriggeredEvent.faction);
            GameObject myObjectPrefabInstance = Instantiate(spawnedTriggeredEvent.@event);
            spawnedTriggeredEvent.byPassSpawn = true;
            // From here the event points at the scene instance rather than the prefab. byPassSpawn
            // is set so that it is not spawned a second time.
            spawnedTriggeredEvent.@event = myObjectPrefabInstance; // setting the event reward

            // Inactive children are included, so hidden reward parts still get a placement.
            EventItem[] allyEventItems = myObjectPrefabInstance.GetComponentsInChildren<EventItem>(true);

            if (allyEventItems.Length > 0)
            {
                var cleanEventItems = new List<EventItem>();
                foreach (EventItem cleanItem in allyEventItems)
                {
                    cleanEventItems.Add(cleanItem);
                }

                // Markers are read again here rather than reused, because the alarm step and
                // earlier passes may have changed the hierarchy.
                FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);
                List<FactionItemLocator> tempItemLocations = new List<FactionItemLocator>();
                foreach (FactionItemLocator spot in FI_Locs)
                {
                    //Any that are not CURRENTLY hatches, walls or spawns back it goes to be used as usual
                    if (spot && spot.isWall == false && spot.isHatch == false && spot.valid_hotLootPreferred == false)
                    {
                        tempItemLocations.Add(spot);
                    }
                }

                // Each pass places the last remaining item. The loop only ends when the items run
                // out, a null item is met, or the spots run out.
                while (true) //Die if something happens
                {
                    // Returning here means every item has been placed. This is the normal way out
                    // of the loop.
                    if (cleanEventItems.Count <= 0) {  return;  } //Weird                    

                    var targetItem = cleanEventItems[cleanEventItems.Count - 1];
                    if(!targetItem) { return; } //Really weird..

                    if (tempItemLocations.Count > 0)
                    {
                        // The seed is applied before every spot pick, which keeps item placement
                        // the same for the same map.
                        UseMapSeed();                        
                        FactionItemLocator cSpot = tempItemLocations[UnityEngine.Random.Range(0, tempItemLocations.Count)];
                        
                        if (cSpot)
                        {
                            // The item takes the marker's parent, world position and local
                            // rotation, so it sits in the marker's room in place of the marker.
                            targetItem.gameObject.transform.SetParent(cSpot.transform.parent.transform);
                            targetItem.gameObject.transform.position = cSpot.gameObject.transform.position;
                            targetItem.gameObject.transform.localEulerAngles = cSpot.gameObject.transform.localEulerAngles;

                            // The spot is taken out of the list before it is destroyed, so it can
                            // never be chosen for a second item.
                            tempItemLocations.Remove(cSpot);
                            Destroy(cSpot.gameObject);

                            // Only the placed item is removed. If the chosen spot was null, the
                            // same item is tried again on the next pass.
                            cleanEventItems.RemoveAt(cleanEventItems.IndexOf(targetItem));                                                        
                        }
                    }else
                    {
                        UnityEngine.Debug.LogError("Ran out of places to place EventItems - this should never happen!");
                        break;
                    }
                }                
            }
        }
    }

    /// <summary>
    /// Moved from Loader - This will process FactionItems, Seasonal Items and TTmisEvents OK [Added 0.11.1c]
    /// </summary>
    public virtual void GenerateFactionItems()
    {
        // The storyteller is cached here. The later mini event methods read this field, so this
        // method must run before them.
        storyteller = Storyteller.GetInstance();

        //Limiters
        if (FI_Max > FactionItems.Count) { FI_Max = FactionItems.Count; }
        // The clamps keep FI_Min no greater than FI_Max, and FI_Max no greater than the number of
        // faction item prefabs. This keeps the Random.Range bounds ordered.
        if (FI_Min > FI_Max) { FI_Min = FI_Max; }

        //Holders
        List<FactionItemLocator> allocated = new List<FactionItemLocator>();        //Places we will need to delete later
        // Hotspots are collected in two lists. They are in tempItemLocations and also in
        // tempHotSpots, so using a spot has to remove it from both.
        FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);     //Full list of places to generate factionitems

        //Tempveriables
        List<FactionItemLocator> tempLs = new List<FactionItemLocator>();           //Places we are still deciding how to deal with
        List<FactionItemLocator> tempItemLocations = new List<FactionItemLocator>();//Places we ca still use for FactionItem spawns
        List<FactionItemLocator> tempHotSpots = new List<FactionItemLocator>();     //Places to use for more important generations. We use hotspots lists to not overload the room item spawns with faction/seasonal items

        //Move ItemLocations and HotSpots out of the FI_Locs for temp use. This will let us decide what to do with those places without messing up the others uses
        foreach (FactionItemLocator spot in FI_Locs)
        {
            //Check if we can use the spawnpoint. No walls and no hatches
            if (spot && spot.isWall == false && spot.isHatch == false) { tempItemLocations.Add(spot); }
        }
        // Hotspots are preferred for faction items. Seasonal items below never use them.
        foreach (FactionItemLocator spot in FI_Locs)
        {
            //If non wall, non hatch but is hotspot then it goes to the hotspots collection
            if (spot && spot.isWall == false && spot.isHatch == false && spot.valid_hotLootPreferred == true) { tempHotSpots.Add(spot); }
        }

        // A level flagged with no seasonal items clears BonusItem and BonusItem_Max, so the
        // seasonal block below is skipped.
        if (FLAG_NoSeasonalItems == false)
        {
            Game.SeasonalItemCheck(this); //Will communicate if there is an active Seasonal Item at this time - otherwise the BonusItem will be empty
        }else { BonusItem = null; BonusItem_Max = 0; } //Just clear them since this level is flagged to not use seasonal items

        // Generate seasonal items - Ignoring Hatches, walls and hotspots
        if (BonusItem && BonusItem_Max > 0)
        {
            var itemLocationsExcludeHotSpots = new List<FactionItemLocator>();
            foreach (FactionItemLocator spot in tempItemLocations)
            {
                if(spot && spot.valid_hotLootPreferred == false)
                {
                    itemLocationsExcludeHotSpots.Add(spot);
                }
            }

            UseMapSeed();
            // The integer Random.Range excludes its upper bound, so the +1 makes BonusItem_Max
            // reachable. The count is then capped at the number of non-hotspot spots.
            int testGenSeason = Random.Range(BonusItem_Min, (BonusItem_Max + 1));
            if (testGenSeason > itemLocationsExcludeHotSpots.Count) { testGenSeason = itemLocationsExcludeHotSpots.Count; }

            while (testGenSeason > 0)
            {
                testGenSeason--;
                if (itemLocationsExcludeHotSpots.Count > 0)
                {
                    UseMapSeed();
                    var rSpot = itemLocationsExcludeHotSpots[Random.Range(0, itemLocationsExcludeHotSpots.Count)]; //Pick any possible spot
                    if (rSpot)
                    {
                        var seasonItem = Instantiate(BonusItem);
                        seasonItem.transform.SetParent(rSpot.transform.parent.transform);
                        seasonItem.transform.position = rSpot.gameObject.transform.position;
                        seasonItem.transform.localEulerAngles = rSpot.gameObject.transform.localEulerAngles;

                        // The spot is removed from both lists before it is destroyed. A faction
                        // item can then never be placed on a spot already used by a seasonal item.
                        tempItemLocations.Remove(rSpot);
                        itemLocationsExcludeHotSpots.Remove(rSpot);
                        Destroy(rSpot.gameObject);
                    }
                }
            }
        }

        //Generate FactionItems
        if (FactionItems.Count > 0 && FI_Max != 0)
        {
            UseMapSeed();
            // The +1 makes FI_Max reachable. With FI_Min at 0, a roll of zero places no faction
            // items.
            int genAmount = Random.Range(FI_Min, (FI_Max + 1));
            if (genAmount > 0) //Spawn something
            {
                for (int i = 0; i < genAmount; i++) //>0 MaxItems required by if()
                {
                    // Running out of free spots ends placement early. The roll is not fully used
                    // in that case.
                    if (tempItemLocations.Count <= 0) { i = genAmount; break; } //break the for loop if there isnt enough locations or max items has been reached

                    UseMapSeed();

                    int fIIndex = Random.Range(0, FactionItems.Count); //Pick a faction item
                    int locationIndex = 0; //Where are we going to place it?
                    FactionItemLocator spot = null;
                    // Hotspots are drawn from until none are left. Only after that are ordinary
                    // item spots used.
                    if (tempHotSpots.Count > 0)
                    {
                        UseMapSeed();
                        locationIndex = Random.Range(0, tempHotSpots.Count); //Pick any Hotspot Location or special location
                        spot = tempHotSpots[locationIndex];
                    }
                    else //Empty hotspots, last option
                    {
                        UseMapSeed();
                        locationIndex = Random.Range(0, tempItemLocations.Count); //Pick any possible spot
                        spot = tempItemLocations[locationIndex];
                    }
                    // This seed call is made without a random draw after it. It is still part of
                    // the fixed sequence of seed uses, and removing it would change later results.
                    UseMapSeed();
                    Room chosenRoom = spot.GetRoom();
                    FactionLootItem fi = Instantiate(FactionItems[fIIndex]).GetComponent<FactionLootItem>(); //Create item                                                                                                    
                    fi.ignoreFaction = FI_IgnoreFaction;
                    fi.gameObject.transform.SetParent(spot.transform.parent.transform);
                    fi.gameObject.transform.position = spot.gameObject.transform.position;
                    fi.gameObject.transform.localEulerAngles = spot.gameObject.transform.localEulerAngles;                    
                    // Every other free spot in the chosen room is claimed too. This limits each
                    // room to one faction item.
                    foreach (FactionItemLocator listSpot in tempItemLocations)
                    {
                        //Only go through remaining item location markers. We are looking for ones in the same room
                        if(listSpot && listSpot != spot && listSpot.GetRoom() == chosenRoom)
                        {
                            // tempLs is never cleared, so markers claimed in earlier rooms stay in
                            // it. Removing them again does nothing.
                            tempLs.Add(listSpot);
                        }
                    }
                    tempLs.Add(spot); //Add our chosen spot plz - //We will remove tempLs entries from other lists to make sure they dont get deleted later. CF-1541825
                    // Only the chosen spot is destroyed. The other markers in the same room stay
                    // in the scene for later passes such as fillers and mini events.
                    allocated.Add(spot); //Mark for removal
                    foreach (FactionItemLocator listSpot in tempLs)
                    {                        
                        // We need to make sure that spawnpoints, hatches and walls dont get cleared by this process as changes are not yet applied (hotspot handling etc)
                        if (listSpot)
                        {                            
                            //We dont want these items to be spawned or generated later so remove them from the other lists
                            if (tempItemLocations.Contains(listSpot)) { tempItemLocations.Remove(listSpot); }
                            if (tempHotSpots.Contains(listSpot)) { tempHotSpots.Remove(listSpot); }
                        }
                    }
                }
            }
        }

        //Clean up is not optional
        foreach (FactionItemLocator spot in allocated)
        {
            // Markers that were used are destroyed at the end, so they can't be picked again by
            // later generation.
            if (spot) { Destroy(spot.gameObject); }
        }
    }

    /// <summary>
    /// Moved from Loader - This will go through the level and add FILLER items where applicable (MapTheme) OK [Added 0.14.0.3]
    /// </summary>
    public virtual void GenerateFactionItemFillers()
    {
        // Without a theme, or with an empty filler list, no fillers are placed at all.
        if (!GetMapTheme()) { return; } //Invalid. Use default ammounts of stuff.
        if (GetMapTheme().fillerItems.Count <= 0) { return; } //No items to fill the level with. Add some to the trashbin list if you need something.
        if (!storyteller) { storyteller = Storyteller.GetInstance(); } //Touch storyteller for chosen props/minievents/etc if needed.

        if (FI_Fill > 0)
        {
            FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);
            // FI_Fill is a fraction of all markers, including walls and hatches, truncated toward
            // zero. For example, 17 markers at 0.3 gives 5.1, which becomes 5.
            int targetFillers = (int)(FI_Locs.Length*FI_Fill); //Make it a real target but has to be float
            if(targetFillers > 0) //Spawn something
            {                

                List<FactionItemLocator> allocated = new List<FactionItemLocator>(); //List of locations for later pruning
                List<FactionItemLocator> tempItemLocations = new List<FactionItemLocator>(); //List of temporary locations to use

                foreach (FactionItemLocator spot in FI_Locs)
                {
                    //Check if we can use the spawnpoint. No walls and no hatches
                    if (spot && spot.isWall == false && spot.isHatch == false) { tempItemLocations.Add(spot); }
                }
                
                List<GameObject> theme_trashbin = GetMapTheme().fillerItems;
                if (theme_trashbin.Count > 0)
                {                    
                    // This extra seed call before the loop is part of the fixed seed sequence.
                    UseMapSeed();
                    for (int i = 0; i < targetFillers; i++) //>0 MaxItems required by if()
                    {                        
                        if (tempItemLocations.Count <= 0) { i = targetFillers; break; } //break the for loop if there isnt enough locations or max items has been reached

                        UseMapSeed(); 
                        int fillItemIndex = Random.Range(0, theme_trashbin.Count); //Pick a filler-item
                        int locationIndex = 0; //Where are we going to place it?
                        FactionItemLocator spot = null;

                        UseMapSeed();
                        locationIndex = Random.Range(0, tempItemLocations.Count); //Pick any possible spot
                        // Fillers do not claim the rest of the room. Several fillers can land in
                        // the same room, one per marker.
                        spot = tempItemLocations[locationIndex];
                                            
                        
                        Room chosenRoom = spot.GetRoom();
                        GameObject fillerInstance = Instantiate(theme_trashbin[fillItemIndex]);                        
                        fillerInstance.gameObject.transform.SetParent(spot.transform.parent.transform);
                        fillerInstance.gameObject.transform.position = spot.gameObject.transform.position;
                        fillerInstance.gameObject.transform.localEulerAngles = spot.gameObject.transform.localEulerAngles;


                        allocated.Add(spot);
                        if (tempItemLocations.Contains(spot)) { tempItemLocations.Remove(spot); }
                    }
                }

                //Clean up the used locations
                foreach (FactionItemLocator spot in allocated)
                {
                    if (spot) { Destroy(spot.gameObject); }
                }                
            }
        }
    }

    /// <summary>
    /// Moved from Loader - This will process MiniEvent_Items from MapTheme OK [Added 0.14.0.3]
    /// </summary>
    public virtual void GenerateMiniEvents_Item()
    {
        List<FactionItemLocator> allocated = new List<FactionItemLocator>();        //List of locations for later pruning
        // Markers are read again so that spots destroyed by earlier passes are counted as gone.
        FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);     //Full list of places to generate factionitems

        List<FactionItemLocator> tempItemLocations = new List<FactionItemLocator>();//Temp List of locations that allow PROPS
        List<FactionItemLocator> tempLargeItemLocations = new List<FactionItemLocator>(); //List of temporary locations to use for the bigun items

        foreach (FactionItemLocator spot in FI_Locs)
        {
            //If non wall, non hatch then it goes to the item collection
            if (spot && spot.isWall == false && spot.isHatch == false) { tempItemLocations.Add(spot); }
        }
        UseMapSeed();
        // The +1 makes ME_Item_Max reachable. A roll of zero or less places nothing, but the
        // unused allocated list still runs its cleanup.
        int targetMiniEventItems = Random.Range(ME_Item_Min, (ME_Item_Max + 1));
        if (targetMiniEventItems > 0)
        {
            for (int i = 0; i < targetMiniEventItems; i++) //>0 MaxItems required by if()
            {
                if (tempItemLocations.Count <= 0)
                {
                    i = targetMiniEventItems; break; //break the for loop if there isnt enough locations or max items has been reached
                } 

                UseMapSeed(); //Use seed once in the iteration

                int locationIndex = Random.Range(0, tempItemLocations.Count); //Pick any possible spot
                FactionItemLocator spot = tempItemLocations[locationIndex];
                Room chosenRoom = spot.GetRoom();                
                // A room theme override is used when one exists. Otherwise the map's own Theme is
                // used.
                MapTheme themeForRoom = GetRoomThemeOverride(chosenRoom.Properties.RoomTheme);
                if (!themeForRoom) { themeForRoom = Theme; }

                // When the storyteller returns no mini event, the spot is not consumed. It can be
                // rolled again on a later pass, and that pass still counts toward the target.
                MiniEvent spawnMiniEvent = storyteller.GetMiniEventFor(themeForRoom);
                if (spawnMiniEvent)
                {
                    spawnMiniEvent = Instantiate(spawnMiniEvent);                    
                    spawnMiniEvent.gameObject.transform.SetParent(spot.transform.parent.transform);
                    spawnMiniEvent.gameObject.transform.position = spot.gameObject.transform.position;
                    spawnMiniEvent.gameObject.transform.localEulerAngles = spot.gameObject.transform.localEulerAngles;

                    // As with faction items, a placed mini event claims every free item spot in
                    // its room. This gives one item mini event per room.
                    foreach (FactionItemLocator listSpot in tempItemLocations)
                    {
                        //Only go through remaining item location markers. We are looking for ones in the same room
                        if (listSpot && listSpot != spot && listSpot.GetRoom() == chosenRoom)
                        {
                            tempLargeItemLocations.Add(listSpot);
                        }
                    }
                    tempLargeItemLocations.Add(spot); //Add our chosen spot plz - //We will remove tempLs entries from other lists to make sure they dont get deleted later. CF-1541825
                    allocated.Add(spot); //Mark for removal
                    foreach (FactionItemLocator listSpot in tempLargeItemLocations)
                    {
                        // We need to make sure that spawnpoints, hatches and walls dont get cleared by this process as changes are not yet applied (hotspot handling etc)
                        if (listSpot)
                        {
                            //We dont want these items to be spawned or generated later so remove them from the other lists
                            if (tempItemLocations.Contains(listSpot)) { tempItemLocations.Remove(listSpot); }
                        }
                    }
                }

                
            }
        }
        foreach (FactionItemLocator spot in allocated)
        {
            if (spot) { Destroy(spot.gameObject); }
        }
    }

    /// <summary>
    /// Moved from Loader - This will process MiniEvent_Hatches from MapTheme OK [Added 0.14.0.3]
    /// </summary>
    public virtual void GenerateMiniEvents_Hatch()
    {
        List<FactionItemLocator> allocated = new List<FactionItemLocator>(); //List of locations for later pruning
        // Only hatch markers are candidates here, including the ones the item passes skipped.
        FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true); //Full list of places to generate factionitems

        List<FactionItemLocator> tempWallLocations = new List<FactionItemLocator>(); //Temp List of locations that allow for props (was Walls)
        List<FactionItemLocator> tempLargeItemLocations = new List<FactionItemLocator>(); //List of temporary locations to use for the bigun items OK

        foreach (FactionItemLocator spot in FI_Locs)
        {
            //If hatch then it goes to the hatch collection
            if (spot && spot.isHatch == true) { tempWallLocations.Add(spot); }
        }
        UseMapSeed();
        // The +1 makes ME_Wall_Max reachable.
        int targetWallMiniEvents = Random.Range(ME_Wall_Min, (ME_Wall_Max + 1));
        if (targetWallMiniEvents > 0)
        {
            for (int i = 0; i < targetWallMiniEvents; i++) //>0 MaxItems required by if()
            {
                if (tempWallLocations.Count <= 0) { i = targetWallMiniEvents; break; } //break the for loop if there isnt enough locations or max items has been reached

                UseMapSeed();
                int locationIndex = Random.Range(0, tempWallLocations.Count); //Pick any possible spot
                FactionItemLocator spot = tempWallLocations[locationIndex];                
                Room chosenRoom = spot.GetRoom();                
                MapTheme themeForRoom = GetRoomThemeOverride(chosenRoom.Properties.RoomTheme);
                if (!themeForRoom) { themeForRoom = Theme; }

                MiniEvent spawnMiniEvent = storyteller.GetMiniHatchEventFor(themeForRoom);
                if (spawnMiniEvent)
                {
                    spawnMiniEvent = Instantiate(spawnMiniEvent);
                    spawnMiniEvent.gameObject.transform.SetParent(spot.transform.parent.transform);
                    spawnMiniEvent.gameObject.transform.position = spot.gameObject.transform.position;
                    spawnMiniEvent.gameObject.transform.localEulerAngles = spot.gameObject.transform.localEulerAngles;

                    // One hatch mini event is allowed per room. The other hatches in that room are
                    // dropped from the candidates but not destroyed.
                    foreach (FactionItemLocator listSpot in tempWallLocations)
                    {
                        //Only go through remaining item location markers. We are looking for ones in the same room
                        if (listSpot && listSpot != spot && listSpot.GetRoom() == chosenRoom)
                        {
                            tempLargeItemLocations.Add(listSpot);
                        }
                    }
                    tempLargeItemLocations.Add(spot); //Add our chosen spot plz - //We will remove tempLs entries from other lists to make sure they dont get deleted later. CF-1541825
                    allocated.Add(spot); //Mark for removal
                    foreach (FactionItemLocator listSpot in tempLargeItemLocations)
                    {
                        // We need to make sure that spawnpoints, hatches and walls dont get cleared by this process as changes are not yet applied (hotspot handling etc)
                        if (listSpot)
                        {                            
                            //We dont want these items to be spawned or generated later so remove them from the other lists
                            if (tempWallLocations.Contains(listSpot)) { tempWallLocations.Remove(listSpot); }
                        }
                    }
                }

                
            }
        }
        foreach (FactionItemLocator spot in allocated)
        {
            if (spot) { Destroy(spot.gameObject); }
        }
    }

    /// <summary>
    /// This will configure VendingMachineLocators for this level after checking some limiters. OK [Added 0.14.0.3]
    /// </summary>
    public virtual void GenerateMiniEvents_VendingMachines()
    {
        // Inactive locators are included, so every locator is either used or destroyed.
        VendingMachineLocator[] rawVMachines = gameObject.GetComponentsInChildren<VendingMachineLocator>(true);

        // With a minimum of zero or less, vending machines are turned off and every locator is
        // removed.
        if (VendingMachine_Min <= 0) //We dont need to setup vending machines at all
        {
            foreach (VendingMachineLocator dismantling in rawVMachines) //Clear any existing
            {
                if (dismantling) { Destroy(dismantling.gameObject); }
            }
        }
        else //Setup vending machine locations
        {
            //Limiters
            
            if (VendingMachine_Max > rawVMachines.Length) { VendingMachine_Max = rawVMachines.Length; }

            var _localMachines = new List<VendingMachineLocator>();
            foreach(var _vendo in rawVMachines)
            {
                if (_vendo) { _localMachines.Add(_vendo); }
            }
            
            UseMapSeed();
            // The +1 makes VendingMachine_Max reachable. The count is capped at the number of live
            // locators, because the clamp above counted null entries too.
            int totalToGen = Random.Range(VendingMachine_Min,(VendingMachine_Max+1));
            if (totalToGen > _localMachines.Count) { totalToGen = _localMachines.Count; }

            if (totalToGen > 0)
            {
                for (int i=0;i < totalToGen; i++)
                {
                    if (_localMachines.Count <= 0) { i = totalToGen; break; } //Just to make sure the FOR statement breaks back to level always

                    UseMapSeed();
                    int _r = Random.Range(0, _localMachines.Count);
                    VendingMachineLocator _V = _localMachines[_r];

                    GameObject _vmPrefab = _V.GetVendingMachine();
                    GameObject _spawned = _vmPrefab ? Instantiate(_vmPrefab) : null;
                    // A locator may give no prefab, and then no machine is placed. The locator is
                    // still used up.
                    if (_spawned) //Avoid errors from perma-spots
                    {
                        _spawned.transform.position = _V.gameObject.transform.position;
                        // The machine is parented to the locator first so that its zero local
                        // rotation matches the locator. Moving it to the room afterwards keeps
                        // that world pose, and it also keeps the machine from being destroyed
                        // along with the locator below.
                        _spawned.transform.SetParent(_V.transform);
                        _spawned.transform.localEulerAngles = Vector3.zero;
                        _spawned.transform.SetParent(_V.GetRoom().transform);
                        _spawned.transform.localScale = Vector3.one;
                    }                    

                    if (_localMachines.Contains(_V)) { _localMachines.Remove(_V); }
                }
            }

            //Clear any existing that wasnt picked
            foreach (VendingMachineLocator dismantling in rawVMachines)
            {
                // All locators are destroyed here, whether they were picked or not. The machines
                // already placed survive because they were moved under the room.
                if (dismantling) { Destroy(dismantling.gameObject); }
            }
        }        
    }
}
