/*
 * Restores a MapData snapshot onto the scene as a private coroutine of Map, yielding a frame
 * between most sections. Each section walks one per-type scene list and pairs each live object
 * with the first saved entry that shares its name and, except for rooms, its coordinates within
 * Mathf.Approximately. It applies that entry, or replays the object's effect, and in most sections
 * deletes the entry so no second object can claim it. Logged destructions run after doors,
 * triggers, effects, secrets, elevators, puzzles and blockers, then event options, loot containers
 * and destroy buttons follow. MobPlacer, alarm and upside-down state come last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Map : MonoBehaviour{
	/// <summary>
	/// state must be a MapData; otherwise mapData is null and reading mapData.Rooms throws. The
	/// passed object is changed in place, because matched entries are removed from most of its
	/// lists, so loading it again yields fewer matches.
	/// </summary>
	IEnumerator LoadMapState (object state){
		MapData mapData = state as MapData;
		// Nothing in this method turns logging back off.
		SetDestructionLogging(true);//MUST be enabled to restore state
		yield return null;//in case this is being called frame 0 of a level.
		// Reset at the start of each section; only the puzzle and nav-node-blocker sections print
		// it.
		int count = 0;
		// Only the first room in GetRooms with the entry's name is loaded, and room entries are
		// never removed. transform.name is the game object's own name.
		foreach(object o in mapData.Rooms){
			if( o != null ){
			RoomData data = o as RoomData;
			foreach( Room obj in this.GetRooms()){
				if( obj && obj.transform.name == data.roomName){//this room is valid, and has same name. Sufficient.
					obj.LoadFrom(data);
					break;
				}
			}
			}
		}
		yield return null;
		if( mapData.MobSpawnNodes != null && mapData.MobSpawnNodes.Count > 0){
			count = 0;
			foreach( NavNode_SpawnMob node in this.map_NavNode_SpawnMob){
				if ( node ){
					foreach( object o in mapData.MobSpawnNodes ){
						if ( o != null ){
							NavNode_SpawnMobData data = o as NavNode_SpawnMobData;
							// The nested ifs need name equality plus x, y and z each within
							// Mathf.Approximately's small tolerance. An entry for a spawn node
							// that has moved or been renamed stays in the list.
							if ( data != null && data.objectName == node.gameObject.name )
								if ( Mathf.Approximately( node.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( node.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( node.gameObject.transform.position.z , data.z ) )
										{
											node.LoadFrom( data );
											// Removal and the immediate break go together: the
											// entry can't be reused, and the foreach is left
											// before it steps over the shortened list.
											mapData.MobSpawnNodes.Remove( o );
											count ++;
											break;
										}
						}
					}
				}
			}
		}
		yield return null;
		if( mapData.MobSpawnEffects != null && mapData.MobSpawnEffects.Count > 0){
			count = 0;
			foreach( EventEffect_SpawnEncounter facElevator in this.map_EventEffect_SpawnEncounter){
				if ( facElevator ){
					foreach( object o in mapData.MobSpawnEffects ){
						if ( o != null ){
							EventEffect_SpawnEncounterData data = o as EventEffect_SpawnEncounterData;
							if ( data != null && data.objectName == facElevator.gameObject.name )
								if ( Mathf.Approximately( facElevator.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( facElevator.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( facElevator.gameObject.transform.position.z , data.z ) )
										{
											// A matched encounter effect takes its saved data,
											// then its entry is dropped from MobSpawnEffects.
											facElevator.LoadFrom( data );
											mapData.MobSpawnEffects.Remove( o );
											count ++;
											break;
									}
						}
					}
				}
			}
		}
		yield return null;
		if( mapData.ButtonPresses != null && mapData.ButtonPresses.Count > 0){
			count = 0;
			//in order to progress safely, each button that paired with an object should trigger an effect.
			foreach( OnMouseDownSendMessage att in this.map_OnMouseDownSendMessage){
				if ( att ){
					foreach( object o in mapData.ButtonPresses ){
						if ( o != null ){
							LoggedObject data = o as LoggedObject;
							if ( data != null && data.objectName == att.gameObject.name )
								if ( Mathf.Approximately( att.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( att.gameObject.transform.position.z , data.z ) )
										{
											// Nothing is read from the entry beyond its key; a
											// match replays the press through
											// TriggerEffectFromSave.
											att.TriggerEffectFromSave();
											mapData.ButtonPresses.Remove( o );
											count ++;
											break;
									}
						}
					}
				}
			}
		}
		// Runs in the same frame as the mouse-down buttons, since no yield lies between the two
		// sections.
		if( mapData.ButtonPressesAlso != null && mapData.ButtonPressesAlso.Count > 0){
			count = 0;
			//in order to progress safely, each button that paired with an object should trigger an effect.
			foreach( OnMouseUpAsButton_SendMessage att in this.map_OnMouseUpAsButton_SendMessage){
				if ( att ){
					foreach( object o in mapData.ButtonPressesAlso ){
						if ( o != null ){
							LoggedObject data = o as LoggedObject;
							if ( data != null && data.objectName == att.gameObject.name )
								if ( Mathf.Approximately( att.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( att.gameObject.transform.position.z , data.z ) )
										{
											att.TriggerEffectFromSave();
											mapData.ButtonPressesAlso.Remove( o );
											count ++;
											break;
									}
						}
					}
				}
			}
		}
		yield return null;
		if( mapData.DoorDatas != null && mapData.DoorDatas.Count > 0){
			count = 0;
			foreach( Door att in this.doors){
				if ( att ){
					foreach( object o in mapData.DoorDatas ){
						// Door entries are keyed on DoorName. No separate null check is needed
						// because as already turns a null entry into a null dData.
						DoorData dData = o as DoorData;
						if ( dData != null && dData.DoorName == att.gameObject.name )
							if ( Mathf.Approximately( att.gameObject.transform.position.x , dData.x ) )
								if ( Mathf.Approximately( att.gameObject.transform.position.y , dData.y ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.z , dData.z ) )
									{
										att.LoadFrom(dData);
										mapData.DoorDatas.Remove( o );
										count ++;
										break;
									}
						}
					}
				}
			}
		//map.map_NavNode_Blocker and map.map_JammedDoor and map.map_SecurityDoor are done from loggedDestructions
		yield return null;
		if( mapData.EventTriggers != null && mapData.EventTriggers.Count > 0){
			count = 0;
			foreach( EventTrigger att in this.map_EventTrigger){
				if ( att ){
					foreach( object o in mapData.EventTriggers ){
						if ( o != null ){ EventTriggerData etData = o as EventTriggerData;
							// The saved key is the game object name, an underscore, then att's
							// string form, so objectName must hold that whole composite text for
							// the trigger to match.
							if ( etData != null && etData.objectName == att.gameObject.name + "_" + att )
								if ( Mathf.Approximately( att.gameObject.transform.position.x , etData.x ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.y , etData.y ) )
										if ( Mathf.Approximately( att.gameObject.transform.position.z , etData.z ) )
										{
											att.LoadFrom(etData);
											mapData.EventTriggers.Remove( o );
											count ++;
											break;
										}
						}
					}
				}
			}
		}
		// Together with the two yields below, this holds the coroutine for three frames after the
		// trigger restore before any effect fires.
		yield return null;
		//map.map_Trap move to loggedDestructions
		yield return null;
		yield return null;//ok to yield now.
		if( mapData.EventEffectTriggers != null && mapData.EventEffectTriggers.Count > 0){
			count = 0;
			foreach( EventEffect att in this.map_EventEffect ){
				if ( att ){
					foreach( object o in mapData.EventEffectTriggers ){
						if ( o != null ){
							EventEffectData data = o as EventEffectData;
							if ( data != null ){
								// Same composite key as the triggers: name, underscore, then the
								// component's string form.
								string targetName = att.gameObject.name + "_" + att;
							if ( data.objectName == targetName )
								if ( Mathf.Approximately( att.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( att.gameObject.transform.position.z , data.z ) )
									{
										// The entry is not removed here, so EventEffectTriggers
										// keeps its size and one entry can fire every effect with
										// the same key and position.
										att.TriggerEffectFromSave();
										count ++;
										break;
									}
								}
							}
						}
					}
				}
			}
		yield return null;
		if( mapData.SecretPanels != null && mapData.SecretPanels.Count > 0){
			count = 0;
			foreach( Secret_Panel att in this.map_Secret_Panel){
				if ( att ){
					foreach( object o in mapData.SecretPanels ){
						if ( o != null ){
							Secret_PanelData data = o as Secret_PanelData;
							if ( data != null && data.objectName == att.gameObject.name )
								if ( Mathf.Approximately( att.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( att.gameObject.transform.position.z , data.z ) )
										{
											att.LoadFrom( data );
											mapData.SecretPanels.Remove( o );
											count ++;
											break;
									}
						}
					}
				}
			}
		}
		// Secret buttons follow the panels in the same frame, with no yield between them.
		if( mapData.SecretButtons != null && mapData.SecretButtons.Count > 0){
			count = 0;
			foreach( Secret_Button att in this.map_Secret_Button){
				if ( att ){
					foreach( object o in mapData.SecretButtons ){
						if ( o != null ){
							Secret_ButtonData data = o as Secret_ButtonData;
							if ( data != null && data.objectName == att.gameObject.name )
								if ( Mathf.Approximately( att.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( att.gameObject.transform.position.z , data.z ) )
										{
											att.LoadFrom( data );
											mapData.SecretButtons.Remove( o );
											count ++;
											break;
									}
						}
					}
				}
			}
		}
		yield return null;
		if( mapData.SecretDoors != null && mapData.SecretDoors.Count > 0){
			count = 0;
			foreach( Secret_Door att in this.map_Secret_Door){
				if ( att ){
					foreach( object o in mapData.SecretDoors ){
						if ( o != null ){
							Secret_DoorData data = o as Secret_DoorData;
							if ( data != null && data.objectName == att.gameObject.name )
								if ( Mathf.Approximately( att.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( att.gameObject.transform.position.z , data.z ) )
										{
											// Secret door entries are dropped once applied, as
											// with the panels and buttons.
											att.LoadFrom( data );
											mapData.SecretDoors.Remove( o );
											count ++;
											break;
									}
						}
					}
				}
			}
		}
		yield return null;
		if( mapData.Elevators != null && mapData.Elevators.Count > 0){
			count = 0;
			foreach( Elevator att in this.map_Elevators){
				if ( att ){
					foreach( object o in mapData.Elevators ){
						if ( o != null ){
							ElevatorData data = o as ElevatorData;
							if ( data != null && data.objectName == att.gameObject.name )
								if ( Mathf.Approximately( att.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( att.gameObject.transform.position.z , data.z ) )
										{
											// The elevator is started from the save rather than
											// handed stored data.
											att.StartElevatorFromSave();
											mapData.Elevators.Remove( o );
											count ++;
											// Waits one frame after each started elevator, so
											// elevators start one per frame; the break still comes
											// before the enumerator steps again.
											yield return null;
											break;
									}
						}
					}
				}
			}
		}
		yield return null;
		if( mapData.Puzzles != null && mapData.Puzzles.Count > 0){
			count = 0;
			foreach( Puzzle_SewerWater att in this.map_Puzzle_SewerWater){
				if ( att ){
					foreach( object o in mapData.Puzzles ){
						if ( o != null ){
							Puzzle_Platform_Data data = o as Puzzle_Platform_Data;
							if ( data != null && data.objectName == att.gameObject.name )
								if ( Mathf.Approximately( att.waterPlane.transform.localPosition.x , data.x ) )
									if ( Mathf.Approximately( att.waterPlane.transform.localPosition.y , data.y ) )
										if ( Mathf.Approximately( att.waterPlane.transform.localPosition.z , data.z ) )
										{
											att.LoadFrom( data );
											mapData.Puzzles.Remove( o );
											count ++;
											yield return null;
											break;
									}
						}
					}
				}
			}
			// Reports the matched puzzle count through Debug.Log.
			Debug.Log("Loaded data for " + count + " puzzles");
		}
		yield return null;
		if( mapData.NavNodeBlockers != null && mapData.NavNodeBlockers.Count > 0){
			count = 0;
			foreach( NavNode_Blocker att in this.map_NavNode_Blocker){
				if ( att ){
						foreach( object o in mapData.NavNodeBlockers ){
						if ( o != null ){
							NavNode_BlockerData data = o as NavNode_BlockerData;
							if ( data != null && data.objectName == att.gameObject.name )
								if ( Mathf.Approximately( att.transform.position.x , data.x ) )
									if ( Mathf.Approximately( att.transform.position.y , data.y ) )
										if ( Mathf.Approximately( att.transform.position.z , data.z ) )
										{
											att.LoadFrom( data );
											mapData.NavNodeBlockers.Remove( o );
											count ++;
											break;
									}
						}
					}
				}
			}
			Debug.Log("Loaded data for " + count + " puzzles");
		}
		yield return null;
		if( mapData.LoggedDestructions != null && mapData.LoggedDestructions.Count > 0){
			count = 0;
			// The typed foreach casts each entry to LoggedObject: a null entry passes and is
			// skipped by the check below, while another type throws.
			foreach(LoggedObject data in mapData.LoggedDestructions){
				string typeName = null;
				List<Component> toSearch = null;
				if(data != null){
					// For objectName "Lever" and componentName "Lever (EventTrigger_OnClick)",
					// stripping the prefix and then " (" and ")" leaves "EventTrigger_OnClick",
					// which selects map_EventTrigger below.
					typeName = data.componentName.StartsWith(data.objectName, StringComparison.Ordinal) ? data.componentName.Substring(data.objectName.Length) : data.componentName;
					typeName = typeName.Replace(" (", string.Empty);
					typeName = typeName.Replace(")",string.Empty);
					// Any name holding trap, Trap or TRAP searches map_Trap; a mixed form such as
					// "tRap" is not caught.
					if( typeName.Contains("trap") || typeName.Contains("Trap") || typeName.Contains("TRAP") )
						typeName = "Trap";
					// Unlisted names reach default, leave toSearch null, and are ignored.
					switch (typeName){
						case "HousekeeperControl":
							// The single housekeeper instance is wrapped in a list so it shares
							// the match loop below.
							toSearch = new List<Component>();
							toSearch.Add(HousekeeperControl.GetInstance());
							break;
						case "Cutscene":
							toSearch = this.map_Cutscene;
							break;
						case "Trap":
							toSearch = this.map_Trap;
							break;
						case "ShoutOut_Trigger":
							Debug.Log("Found " + typeName);
							toSearch = this.map_ShoutOut_Trigger;
							break;
						case "Puzzle_SewerWater":
							Debug.Log("Found " + typeName);
							toSearch = this.map_Puzzle_SewerWater;
							break;
						case "NavNode_DoorLock":
							toSearch = this.map_NavNode_DoorLock;
							break;
						case "NavNode_Blocker":
							toSearch = this.map_NavNode_Blocker;
							break;
						case "NavNode_MobBlocker":
							toSearch = this.map_NavNode_MobBlocker;
							break;
						case "SecurityDoor":
							toSearch = this.map_SecurityDoor;
							break;
						case "JammedDoor":
							toSearch = this.map_JammedDoor;
							break;
						case "LootContainer":
							toSearch = this.map_LootContainer;
							break;
						case "FactionLootItem":
							toSearch = this.map_FactionLootItem;
							break;
						case "InteractiveProp":
							toSearch = this.map_InteractiveProp;
							break;
						case "EventTrigger":
						case "EventTrigger_Tutorial_WalkOver":
						case "EventTrigger_WalkOver":
						case "EventTrigger_CombatEnds":
						case "EventTrigger_SendMessage_WalkOver":
						case "EventTrigger_OnClick":
							toSearch = this.map_EventTrigger;
							break;
						case "EventEffect_SetEventTrigger":
							toSearch = this.map_EventEffect;
							break;
						default:
							break;
					}
					if( toSearch != null )
					{
						foreach(Component att in toSearch){
							if ( att ){
								// Name and all three coordinates must agree before anything is
								// destroyed, and only the first match per entry is destroyed.
								if ( data.objectName == att.gameObject.name && Mathf.Approximately( att.gameObject.transform.position.x , data.x )
									&& Mathf.Approximately( att.gameObject.transform.position.y , data.y ) && Mathf.Approximately( att.gameObject.transform.position.z , data.z ) )
								{
									// Sent before Destroy so any SM_DestroyedOnLoad handler runs
									// on the intact object; DontRequireReceiver keeps objects
									// without one silent.
									att.gameObject.SendMessage("SM_DestroyedOnLoad", SendMessageOptions.DontRequireReceiver);
									// Unity carries out Destroy at frame end. The yield after this
									// section lets it land, so later bool checks, such as on loot
									// containers, skip these objects.
									GameObject.Destroy(att.gameObject);
									count ++;
									break;
								}
							}
						}
					}
				}
			}
		}
		yield return null;
		if( mapData.LoggedEventOptions != null && mapData.LoggedEventOptions.Count > 0 ){
			count = 0;
			foreach( EventOption att in this.map_EventOption){
				if( att ){
				// The typed foreach casts each entry to LoggedObject; null entries fail the data
				// != null test.
				foreach(LoggedObject data in mapData.LoggedEventOptions){
						if( data != null && data.objectName == att.gameObject.name )
							if ( Mathf.Approximately( att.gameObject.transform.position.x , data.x ) )
								if ( Mathf.Approximately( att.gameObject.transform.position.y , data.y ) )
									if ( Mathf.Approximately( att.gameObject.transform.position.z , data.z ) ){
								att.SetIsActive(data.flag);
								count ++;
								// Removes the element the loop is on, then breaks at once so the
								// loop never steps over the changed list.
								mapData.LoggedEventOptions.Remove(data);
								break;
									}
				}
				}
			}
		}
		yield return null;
		//map.map_LootContainer
		if( mapData.LootContainers != null && mapData.LootContainers.Count > 0){
			count = 0;
			foreach( LootContainer cLock in this.map_LootContainer){
				// Quest containers are skipped, so their saved entries stay in the list.
				if(cLock && !cLock.isQuestContainer ){
					foreach(object o in mapData.LootContainers){
						if( o != null ){
							LootContainerData data = o as LootContainerData;
							// Loot entries are keyed on lootContainerName, not objectName.
							if( data != null && data.lootContainerName == cLock.gameObject.name )
								if ( Mathf.Approximately( cLock.gameObject.transform.position.x , data.x ) )
									if ( Mathf.Approximately( cLock.gameObject.transform.position.y , data.y ) )
										if ( Mathf.Approximately( cLock.gameObject.transform.position.z , data.z ) ){
								cLock.LoadFrom(data);
								count ++;
								mapData.LootContainers.Remove(o);
								break;
										}
						}
					}
				}
			}
		}
		yield return null;
		if( mapData.ButtonDestroys != null && mapData.ButtonDestroys.Count > 0){
			count = 0;
			foreach( OnMouseUpAsButton_DestroyObjects att in this.map_OnMouseUpAsButton_DestroyObjects){
				if( att ){
					foreach(object o in mapData.ButtonDestroys){
						if( o != null ){
							LoggedObject data = o as LoggedObject;
							// Uses att.transform, the same Transform as its game object's.
							if( data != null && data.objectName == att.gameObject.name )
								if ( Mathf.Approximately( att.transform.position.x , data.x ) )
									if ( Mathf.Approximately( att.transform.position.y , data.y ) )
										if ( Mathf.Approximately( att.transform.position.z , data.z ) ){
								// A match replays the destroy button's effect instead of loading
								// data.
								att.TriggerEffectFromSave();
								count ++;
								mapData.ButtonDestroys.Remove(o);
								break;
									}
					}
				}
				}
			}
		}
		// MobPlacer receives the MapData after every section has removed its matched entries.
		MobPlacer.GetInstance().LoadFrom(mapData);
		// A saved level of 0 restores nothing; with no live AlarmControl, the step is skipped too.
		if( mapData.AlarmLevel != 0 && AlarmControl.GetInstance() ){
			this.AlarmLevel = mapData.AlarmLevel;
			AlarmControl.GetInstance().SetAlarmLevelFromLoad( mapData.AlarmLevel );
		}
		// Copied only when present and an AlarmControl exists.
		if( mapData.alarmIsCrashed != null ){
			if( AlarmControl.GetInstance() )
				AlarmControl.GetInstance().alarmIsCrashed = mapData.alarmIsCrashed;
		}
		//load upside down
		if( mapData.UpsideDownState != 0 ){
			// Nonzero values other than 1 fall through with no effect.
			if( mapData.UpsideDownState == 1 )//is upside down
				if( UIView_ExploreMode.GetInstance() )
					UIView_ExploreMode.GetInstance().SetUpsideDownButton(true);
		}
		// A null value leaves the current flag unchanged.
		if( mapData.playerIsUpsideDown != null)
			this.playerIsUpsideDown = mapData.playerIsUpsideDown;
	}
}
