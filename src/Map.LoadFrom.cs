/*
 * Restores a saved MapData snapshot onto the live scene as a coroutine, with a yield return null
 * between most sections so the work spreads over many frames. Each section walks one of the map's
 * per-type object lists. It pairs each live object with the first saved entry whose name matches
 * and whose x, y and z agree within Mathf.Approximately. It then hands that entry to the object or
 * replays the object's effect, and in most sections removes the entry from its list. Logged
 * destructions are replayed after doors, triggers, effects, secrets, elevators, puzzles and
 * blockers, and before event options, loot containers and destroy buttons. Mob placement, alarm
 * and upside-down state are applied last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;


public partial class Map : MonoBehaviour {
	/// <summary>
	/// The argument must be a MapData: any other object leaves data null, and the first read of
	/// data.Rooms then throws. Run as a coroutine, the code up to the first yield runs in the
	/// starting frame, and each yield return null resumes in a later frame. The passed MapData is
	/// changed in place, because matched entries are removed from most of its lists, so loading the
	/// same object a second time finds fewer entries.
	/// </summary>
	public virtual IEnumerator LoadFrom(object dataObject) {
		MapData data = dataObject as MapData;
		
		// Turned on before any object is touched, and nothing in this method turns it off, so
		// destruction logging stays enabled after the load ends.
		SetDestructionLogging(true);
		
		// Defers every restore step by one frame, so nothing below touches the scene in the frame
		// the coroutine starts.
		yield return null;
		
		// Match counter for the current section, reset to zero when a section starts; only the
		// puzzle and nav-node-blocker sections print it.
		int loaded = 0;
		
		// Rooms are matched by game object name alone, with no position check, and their entries
		// are never removed. For each entry only the first room in GetRooms with that name is
		// loaded, and later rooms sharing the name get nothing from it.
		foreach (object entry in data.Rooms) {
			if (entry != null) {
				RoomData roomData = entry as RoomData;
				foreach (Room room in GetRooms()) {
					// Unity's bool conversion of an object is false for both null and destroyed
					// objects, so rooms already removed from the scene are passed over.
					if (room) {
						if (room.gameObject.name == roomData.roomName) {
							room.LoadFrom(roomData);
							break;
						}
					}
				}
			}
		}
		
		yield return null;
		// A null or empty list skips the whole section, including the reset of loaded.
		if (data.MobSpawnNodes != null && data.MobSpawnNodes.Count > 0) {
			loaded = 0;
			// The outer loop is over scene objects and the inner loop over saved entries, so each
			// spawner takes at most one entry: the first that matches.
			foreach (NavNode_SpawnMob spawner in map_NavNode_SpawnMob) {
				if (spawner) {
					foreach (object entry in data.MobSpawnNodes) {
						if (entry != null) {
							NavNode_SpawnMobData spawn = entry as NavNode_SpawnMobData;
							// as turns entries of any other type into null, so they are passed
							// over instead of throwing. A name match alone is not enough; the
							// three coordinate checks below tell apart same-named spawners placed
							// at different spots.
							if (spawn != null && spawn.objectName == spawner.gameObject.name) {
								// Mathf.Approximately allows a small float tolerance, so
								// coordinates stored as floats still compare equal to the live
								// position, while a spawner that sits elsewhere fails the test and
								// its entry stays in the list.
								if (Mathf.Approximately(spawner.gameObject.transform.position.x, spawn.x)) {
									if (Mathf.Approximately(spawner.gameObject.transform.position.y, spawn.y)) {
										if (Mathf.Approximately(spawner.gameObject.transform.position.z, spawn.z)) {
											spawner.LoadFrom(spawn);
											// Dropping the matched entry stops a second spawner
											// with the same name and position from claiming it.
											// The break right after leaves the inner foreach
											// before it steps again over the list it just changed.
											data.MobSpawnNodes.Remove(entry);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		// Same pairing scheme as the spawn nodes, applied to encounter-spawning effects and their
		// saved entries.
		if (data.MobSpawnEffects != null && data.MobSpawnEffects.Count > 0) {
			loaded = 0;
			foreach (EventEffect_SpawnEncounter sEffect in map_EventEffect_SpawnEncounter) {
				if (sEffect) {
					foreach (object entry in data.MobSpawnEffects) {
						if (entry != null) {
							EventEffect_SpawnEncounterData sEffectData = entry as EventEffect_SpawnEncounterData;
							if (sEffectData != null && sEffectData.objectName == sEffect.gameObject.name) {
								if (Mathf.Approximately(sEffect.gameObject.transform.position.x, sEffectData.x)) {
									if (Mathf.Approximately(sEffect.gameObject.transform.position.y, sEffectData.y)) {
										if (Mathf.Approximately(sEffect.gameObject.transform.position.z, sEffectData.z)) {
											// A matched encounter effect takes its saved data
											// through LoadFrom before its entry is dropped.
											sEffect.LoadFrom(sEffectData);
											data.MobSpawnEffects.Remove(entry);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		// Button entries carry nothing beyond the LoggedObject key of name and position; their
		// presence alone marks a press to replay.
		if (data.ButtonPresses != null && data.ButtonPresses.Count > 0) {
			loaded = 0;
			foreach (object abc in map_OnMouseDownSendMessage) {
				// Elements are read as object and cast, so an element of another type in
				// map_OnMouseDownSendMessage throws InvalidCastException here instead of being
				// skipped.
				OnMouseDownSendMessage button = (OnMouseDownSendMessage)abc;
				if (button) {
					foreach (object value in data.ButtonPresses) {
						if (value != null) {
							LoggedObject buttonDatap = value as LoggedObject;
							if (buttonDatap != null && buttonDatap.objectName == button.gameObject.name) {
								if (Mathf.Approximately(button.gameObject.transform.position.x, buttonDatap.x)) {
									if (Mathf.Approximately(button.gameObject.transform.position.y, buttonDatap.y)) {
										if (Mathf.Approximately(button.gameObject.transform.position.z, buttonDatap.z)) {
											// Instead of loading stored state, a match replays the
											// button's effect through TriggerEffectFromSave.
											button.TriggerEffectFromSave();
											data.ButtonPresses.Remove(value);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// No yield separates this section from the mouse-down buttons above, so both kinds of
		// button replay in the same frame.
		if (data.ButtonPressesAlso != null && data.ButtonPressesAlso.Count > 0) {
			loaded = 0;
			foreach (OnMouseUpAsButton_SendMessage buttonAlso in map_OnMouseUpAsButton_SendMessage) {
				if (buttonAlso) {
					foreach (object value in data.ButtonPressesAlso) {
						if (value != null) {
							LoggedObject buttonDataAlso = value as LoggedObject;
							if (buttonDataAlso != null && buttonDataAlso.objectName == buttonAlso.gameObject.name) {
								if (Mathf.Approximately(buttonAlso.gameObject.transform.position.x, buttonDataAlso.x)) {
									if (Mathf.Approximately(buttonAlso.gameObject.transform.position.y, buttonDataAlso.y)) {
										if (Mathf.Approximately(buttonAlso.gameObject.transform.position.z, buttonDataAlso.z)) {
											buttonAlso.TriggerEffectFromSave();
											data.ButtonPressesAlso.Remove(value);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		if (data.DoorDatas != null && data.DoorDatas.Count > 0) {
			loaded = 0;
			foreach (object add in doors) {
				// Hard cast as in the button section: an element of doors that is not a Door
				// throws here.
				Door door = (Door)add;
				if (door) {
					foreach (object value in data.DoorDatas) {
						// Door entries are keyed on DoorName, not objectName. No separate null
						// check is needed because as already turns a null entry into a null dd.
						DoorData dd = value as DoorData;
						if (dd != null && dd.DoorName == door.gameObject.name) {
							if (Mathf.Approximately(door.gameObject.transform.position.x, dd.x)) {
								if (Mathf.Approximately(door.gameObject.transform.position.y, dd.y)) {
									if (Mathf.Approximately(door.gameObject.transform.position.z, dd.z)) {
										door.LoadFrom(dd);
										data.DoorDatas.Remove(value);
										loaded++;
										break;
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		if (data.EventTriggers != null && data.EventTriggers.Count > 0) {
			loaded = 0;
			foreach (EventTrigger trigger in map_EventTrigger) {
				if (trigger) {
					foreach (object value in data.EventTriggers) {
						if (value != null) {
							EventTriggerData triggerData = value as EventTriggerData;
							// The key is the game object name, an underscore, then the trigger
							// component's own string form, so a saved objectName holding only the
							// game object name never matches; it must equal this whole composite
							// text.
							if (triggerData != null && triggerData.objectName == trigger.gameObject.name + "_" + trigger) {
								if (Mathf.Approximately(trigger.gameObject.transform.position.x, triggerData.x)) {
									if (Mathf.Approximately(trigger.gameObject.transform.position.y, triggerData.y)) {
										if (Mathf.Approximately(trigger.gameObject.transform.position.z, triggerData.z)) {
											trigger.LoadFrom(triggerData);
											data.EventTriggers.Remove(value);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		// Three yields in a row hold the coroutine for three frames after the trigger restore,
		// before any saved effect fires; changing the count shifts that gap.
		yield return null;
		yield return null;
		yield return null;
		if (data.EventEffectTriggers != null && data.EventEffectTriggers.Count > 0) {
			loaded = 0;
			foreach (EventEffect effect in map_EventEffect) {
				if (effect) {
					foreach (object value in data.EventEffectTriggers) {
						if (value != null) {
							EventEffectData effectData = value as EventEffectData;
							if (effectData != null) {
								// Built the same way as the trigger key: game object name,
								// underscore, then the component's string form.
								string matchName = effect.gameObject.name + "_" + effect;
								
								if (effectData.objectName == matchName) {
									if (Mathf.Approximately(effect.gameObject.transform.position.x, effectData.x)) {
										if (Mathf.Approximately(effect.gameObject.transform.position.y, effectData.y)) {
											if (Mathf.Approximately(effect.gameObject.transform.position.z, effectData.z)) {
												// Unlike the other sections, the matched entry is
												// not removed. EventEffectTriggers keeps its size,
												// and the same entry stays available to any later
												// effect with the same key and position.
												effect.TriggerEffectFromSave();
												loaded++;
												break;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		
		// Secret panels and secret buttons are restored in the same frame, with no yield between
		// the two sections.
		if (data.SecretPanels != null && data.SecretPanels.Count > 0) {
			loaded = 0;
			foreach (Secret_Panel panel in map_Secret_Panel) {
				if (panel) {
					foreach (object value in data.SecretPanels) {
						if (value != null) {
							Secret_PanelData panelData = value as Secret_PanelData;
							if (panelData != null && panelData.objectName == panel.gameObject.name) {
								if (Mathf.Approximately(panel.gameObject.transform.position.x, panelData.x)) {
									if (Mathf.Approximately(panel.gameObject.transform.position.y, panelData.y)) {
										if (Mathf.Approximately(panel.gameObject.transform.position.z, panelData.z)) {
											// A matched panel takes its saved data before the
											// entry leaves SecretPanels.
											panel.LoadFrom(panelData);
											data.SecretPanels.Remove(value);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		if (data.SecretButtons != null && data.SecretButtons.Count > 0) {
			loaded = 0;
			foreach (Secret_Button button in map_Secret_Button) {
				if (button) {
					foreach (object value in data.SecretButtons) {
						if (value != null) {
							Secret_ButtonData buttonData = value as Secret_ButtonData;
							if (buttonData != null && buttonData.objectName == button.gameObject.name) {
								if (Mathf.Approximately(button.gameObject.transform.position.x, buttonData.x)) {
									if (Mathf.Approximately(button.gameObject.transform.position.y, buttonData.y)) {
										if (Mathf.Approximately(button.gameObject.transform.position.z, buttonData.z)) {
											// Secret buttons load stored data through LoadFrom
											// rather than replaying an effect as the send-message
											// buttons do.
											button.LoadFrom(buttonData);
											data.SecretButtons.Remove(value);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		if (data.SecretDoors != null && data.SecretDoors.Count > 0) {
			loaded = 0;
			foreach (Secret_Door sdoor in map_Secret_Door) {
				if (sdoor) {
					foreach (object value in data.SecretDoors) {
						if (value != null) {
							Secret_DoorData sdoorData = value as Secret_DoorData;
							if (sdoorData != null && sdoorData.objectName == sdoor.gameObject.name) {
								if (Mathf.Approximately(sdoor.gameObject.transform.position.x, sdoorData.x)) {
									if (Mathf.Approximately(sdoor.gameObject.transform.position.y, sdoorData.y)) {
										if (Mathf.Approximately(sdoor.gameObject.transform.position.z, sdoorData.z)) {
											// Secret doors follow the panels and buttons one frame
											// later and drop their entries the same way.
											sdoor.LoadFrom(sdoorData);
											data.SecretDoors.Remove(value);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		if (data.Elevators != null && data.Elevators.Count > 0) {
			loaded = 0;
			foreach (Elevator elevator in map_Elevators) {
				if (elevator) {
					foreach (object value in data.Elevators) {
						if (value != null) {
							ElevatorData elevatorData = value as ElevatorData;
							if (elevatorData != null && elevatorData.objectName == elevator.gameObject.name) {
								if (Mathf.Approximately(elevator.gameObject.transform.position.x, elevatorData.x)) {
									if (Mathf.Approximately(elevator.gameObject.transform.position.y, elevatorData.y)) {
										if (Mathf.Approximately(elevator.gameObject.transform.position.z, elevatorData.z)) {
											// A matched elevator is started from the save rather
											// than given stored data.
											elevator.StartElevatorFromSave();
											data.Elevators.Remove(value);
											loaded++;
											// Waits a frame after each started elevator, so
											// several saved elevators start on successive frames.
											// The break comes straight after resuming, so the
											// inner loop still never steps over the changed list.
											yield return null;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		if (data.Puzzles != null && data.Puzzles.Count > 0) {
			loaded = 0;
			foreach (Puzzle_SewerWater puzzle in map_Puzzle_SewerWater) {
				if (puzzle) {
					foreach (object value in data.Puzzles) {
						if (value != null) {
							Puzzle_Platform_Data puzzleData = value as Puzzle_Platform_Data;
							if (puzzleData != null && puzzleData.objectName == puzzle.gameObject.name) {
								// Puzzles are keyed on the water plane's local position, not the
								// puzzle object's world position. An entry matches only while
								// waterPlane sits where the entry's x, y and z place it relative
								// to its parent.
								if (Mathf.Approximately(puzzle.waterPlane.transform.localPosition.x, puzzleData.x)) {
									if (Mathf.Approximately(puzzle.waterPlane.transform.localPosition.y, puzzleData.y)) {
										if (Mathf.Approximately(puzzle.waterPlane.transform.localPosition.z, puzzleData.z)) {
											puzzle.LoadFrom(puzzleData);
											data.Puzzles.Remove(value);
											loaded++;
											// As with elevators, each loaded puzzle is followed by
											// one frame before the search goes on to the next
											// puzzle.
											yield return null;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			// Reports how many puzzles took saved data in this call.
			print("Loaded data for " + loaded + " puzzles");
		}
		
		yield return null;
		if (data.NavNodeBlockers != null && data.NavNodeBlockers.Count > 0) {
			loaded = 0;
			foreach (NavNode_Blocker nnb in map_NavNode_Blocker) {
				if (nnb) {
					foreach (object value in data.NavNodeBlockers) {
						if (value != null) {
							NavNode_BlockerData nnbData = value as NavNode_BlockerData;
							if (nnbData != null && nnbData.objectName == nnb.gameObject.name) {
								// nnb.transform is the same Transform as nnb.gameObject.transform,
								// so this is the same world-position test as the other sections.
								if (Mathf.Approximately(nnb.transform.position.x, nnbData.x)) {
									if (Mathf.Approximately(nnb.transform.position.y, nnbData.y)) {
										if (Mathf.Approximately(nnb.transform.position.z, nnbData.z)) {
											nnb.LoadFrom(nnbData);
											data.NavNodeBlockers.Remove(value);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			print("Loaded data for " + loaded + " puzzles");
		}
		
		yield return null;
		// Replays destructions. Each entry names a component type, which picks the scene list to
		// search, and then the first live object there with the same name and position is
		// destroyed. Entries are read but never removed here.
		if (data.LoggedDestructions != null && data.LoggedDestructions.Count > 0) {
			loaded = 0;
			foreach (object att in data.LoggedDestructions) {
				// Hard cast: a null entry passes through and is ignored below, because components
				// stays null, but an entry of another type throws InvalidCastException.
				LoggedObject o = (LoggedObject)att;
				IEnumerable<Component> components = null;
				
				if (o != null) {
					// Recovers a bare type name. For objectName "Crate" and componentName "Crate
					// (LootContainer)", the prefix strip leaves " (LootContainer)", removing " ("
					// gives "LootContainer)", and removing ")" gives "LootContainer". A
					// componentName that does not start with objectName keeps its full text before
					// the replacements.
					string search = o.componentName.StartsWith(o.objectName, StringComparison.Ordinal) ? o.componentName.Substring(o.objectName.Length) : o.componentName;
					search = search.Replace(" (", string.Empty);
					search = search.Replace(")", string.Empty);
					
					// Any name holding trap, Trap or TRAP collapses to "Trap", so "SpikeTrap" and
					// "trap_floor" both search map_Trap; a mixed form such as "tRap" is not
					// caught.
					if (search.Contains("trap") || search.Contains("Trap") || search.Contains("TRAP")) {
						search = "Trap";
					}
					
					// A name not listed in this switch leaves components null, so that entry is
					// ignored without error.
					switch (search) { 
						case "HousekeeperControl":
							// The housekeeper is a single instance, wrapped in a one-element list
							// so it goes through the same name-and-position match as the scene
							// lists.
							components = new List<Component> { HousekeeperControl.GetInstance() };
							break;
						
						case "Cutscene":
							components = map_Cutscene;
							break;
						case "Trap":
							components = map_Trap;
							break;
						case "ShoutOut_Trigger":
							print("Found " + search);
							components = map_ShoutOut_Trigger;
							break;
						case "Puzzle_SewerWater":
							print("Found " + search);
							components = map_Puzzle_SewerWater;
							break;
						case "NavNode_DoorLock":
							components = map_NavNode_DoorLock;
							break;
						case "NavNode_Blocker":
							components = map_NavNode_Blocker;
							break;
						case "NavNode_MobBlocker":
							components = map_NavNode_MobBlocker;
							break;
						case "SecurityDoor":
							components = map_SecurityDoor;
							break;
						case "JammedDoor":
							components = map_JammedDoor;
							break;
						case "LootContainer":
							components = map_LootContainer;
							break;
						case "FactionLootItem":
							components = map_FactionLootItem;
							break;
						case "InteractiveProp":
							components = map_InteractiveProp;
							break;
						// Every listed EventTrigger variant searches the one shared
						// map_EventTrigger list.
						case "EventTrigger":
						case "EventTrigger_Tutorial_WalkOver":
						case "EventTrigger_WalkOver":
						case "EventTrigger_CombatEnds":
						case "EventTrigger_SendMessage_WalkOver":
						case "EventTrigger_OnClick":
							components = map_EventTrigger;
							break;
						case "EventEffect_SetEventTrigger":
							components = map_EventEffect;
							break;
					}
				}
				
				// Only the first matching object per entry is destroyed; an entry whose object is
				// gone or stands elsewhere destroys nothing.
				if (components != null) {
					foreach (Component value in components) {
						if (value) {
							if (o.objectName == value.gameObject.name) {
								if (Mathf.Approximately(value.gameObject.transform.position.x, o.x)) {
									if (Mathf.Approximately(value.gameObject.transform.position.y, o.y)) {
										if (Mathf.Approximately(value.gameObject.transform.position.z, o.z)) {
											// The message goes out first, while the object is
											// still whole, so any SM_DestroyedOnLoad handler on it
											// can react; DontRequireReceiver lets objects without
											// such a handler pass silently.
											value.gameObject.SendMessage("SM_DestroyedOnLoad", SendMessageOptions.DontRequireReceiver);
											// Unity carries out Destroy at the end of the frame.
											// The yield after this section lets it take effect, so
											// the bool checks in later sections, such as the loot
											// containers below, then skip these objects.
											Destroy(value.gameObject);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		if (data.LoggedEventOptions != null && data.LoggedEventOptions.Count > 0) {
			loaded = 0;
			foreach (EventOption value in map_EventOption) {
				if (value) {
					foreach (object btn in data.LoggedEventOptions) {
						// Hard cast again: a null entry fails the check below, while an entry of
						// another type throws.
						LoggedObject o = (LoggedObject)btn;
						if (o != null) {
							if (o.objectName == value.gameObject.name) {
								if (Mathf.Approximately(value.gameObject.transform.position.x, o.x)) {
									if (Mathf.Approximately(value.gameObject.transform.position.y, o.y)) {
										if (Mathf.Approximately(value.gameObject.transform.position.z, o.z)) {
											// Sets the option's active state from the entry's
											// flag.
											value.SetIsActive(o.flag);
											loaded++;
											
											// o is the same reference as btn, so this removes the
											// very element the loop is on, and the break leaves
											// before the list is stepped again.
											data.LoggedEventOptions.Remove(o);
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		if (data.LootContainers != null && data.LootContainers.Count > 0) {
			loaded = 0;
			foreach (LootContainer lootContainer in map_LootContainer) {
				// Quest containers are skipped entirely, so their saved entries stay in the list
				// untouched.
				if (lootContainer && !lootContainer.isQuestContainer) {
					foreach (object value in data.LootContainers) {
						if (value != null) {
							LootContainerData lcd = value as LootContainerData;
							// Loot entries are keyed on lootContainerName rather than objectName.
							if (lcd != null && lcd.lootContainerName == lootContainer.gameObject.name) {
								if (Mathf.Approximately(lootContainer.gameObject.transform.position.x, lcd.x)) {
									if (Mathf.Approximately(lootContainer.gameObject.transform.position.y, lcd.y)) {
										if (Mathf.Approximately(lootContainer.gameObject.transform.position.z, lcd.z)) {
											lootContainer.LoadFrom(lcd);
											data.LootContainers.Remove(value);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		yield return null;
		if (data.ButtonDestroys != null && data.ButtonDestroys.Count > 0) {
			loaded = 0;
			foreach (OnMouseUpAsButton_DestroyObjects buttond in map_OnMouseUpAsButton_DestroyObjects) {
				if (buttond) {
					foreach (object value in data.ButtonDestroys) {
						if (value != null) {
							LoggedObject buttonDatad = value as LoggedObject;
							if (buttonDatad != null && buttonDatad.objectName == buttond.gameObject.name) {
								if (Mathf.Approximately(buttond.gameObject.transform.position.x, buttonDatad.x)) {
									if (Mathf.Approximately(buttond.gameObject.transform.position.y, buttonDatad.y)) {
										if (Mathf.Approximately(buttond.gameObject.transform.position.z, buttonDatad.z)) {
											// Destroy buttons, like the send-message buttons,
											// replay their effect on a match instead of loading
											// stored data.
											buttond.TriggerEffectFromSave();
											data.ButtonDestroys.Remove(value);
											loaded++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		
		// Mob placement gets the whole MapData after every object section has run, by which point
		// matched entries are already gone from the lists above.
		MobPlacer.GetInstance().LoadFrom(data);
		
		// An AlarmLevel of 0 counts as nothing to restore, so a saved zero leaves both Map and
		// AlarmControl at their current level. The whole step is skipped when GetInstance returns
		// no live AlarmControl.
		if (data.AlarmLevel != 0 && AlarmControl.GetInstance()) {			
			this.AlarmLevel = data.AlarmLevel;
			AlarmControl.GetInstance().SetAlarmLevelFromLoad(data.AlarmLevel);
		}
		// Copied only when present and an AlarmControl exists; otherwise the current crash flag is
		// kept.
		if (data.alarmIsCrashed != null && AlarmControl.GetInstance()) {
			AlarmControl.GetInstance().alarmIsCrashed = data.alarmIsCrashed;
		}
		
		// Only state 1 acts, switching the explore-mode upside-down button on. Any other nonzero
		// value, or a missing UIView_ExploreMode instance, does nothing.
		if (data.UpsideDownState != 0) {
			if (data.UpsideDownState == 1 && UIView_ExploreMode.GetInstance()) {
				UIView_ExploreMode.GetInstance().SetUpsideDownButton(true);
			}
		}
		
		// Is the player upside down?
		if (data.playerIsUpsideDown != null) {
			// A null value leaves the map's current playerIsUpsideDown in place.
			playerIsUpsideDown = data.playerIsUpsideDown;
		}
	}
}
