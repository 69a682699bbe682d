/*
 * Enables only the rooms the player can currently see. The instance check starts from the player's
 * room and follows visible room links, then adds the rooms on both sides of every open door. It
 * disables every other room in the map and enables the visible set. The static door callbacks
 * instead adjust only the rooms linked to one door. The single scene instance is found on first
 * use and cached, and so is the player control used by the close callback.
 */
using UnityEngine;
using System.Collections.Generic;


public class MapOccluder : MonoBehaviour {
	private bool DrawAllLinkedRooms = false;
	public bool EnableAdjacentLights = true;
	public bool CollectRoomLights = true;
	
	
	private bool collectedLights = false;

	[System.NonSerialized]
	public static PlayerControl playerControl = null;


	public static void CheckOcclusion_Open ( Door d ) {
		if ( d ) {
			foreach ( NavNode n in d.linkedNodes ) {
				if ( n ) {
					n.GetRoom().Enable();
				}
			}
		}
	}
	
	public static void CheckOcclusion_Close( Door d ) {
		if ( !playerControl ) playerControl = PlayerControl.GetInstance();
		
		if ( d ) {
			foreach ( NavNode n in d.linkedNodes ) {
				if ( n && playerControl && n.GetRoom() != playerControl.GetRoom() ) {
					// A linked room that is not the player's room is hidden only when none of its
					// doors is still open, and the closed door's object is then set active again.
					if ( n.GetRoom().GetOpenDoors().Count <= 0 ) {
						n.GetRoom().Disable();
						d.gameObject.SetActive(true);
					}
				}
			}
		}
		
		
		if ( playerControl ) {
			foreach ( Door d2 in playerControl.GetRoom().GetDoors() ) {
				if ( d2 ) {
					d2.gameObject.SetActive(true);
				}
			}
		}
	}
	
	public static void CheckOcclusion ( CharacterExploreMover c ) {
		GetInstance().iCheckOcclusion(c);
	}

	
	public static void CheckOcclusion() {
		GetInstance().iCheckOcclusion(null);
	}

	
	private void iCheckOcclusion( CharacterExploreMover c ) {
		List<Room> visibleRooms = GetVisibleRooms(PlayerControl.GetInstance().Mover.GetCurrentNode().GetRoom(), new List<Room>());
		
		// Setup the opened doors
		List<Door> openedDoors = Game.GetMap().GetOpenDoors();
		foreach ( Door d in openedDoors ) {
			if ( d ) {
				foreach ( NavNode n in d.linkedNodes ) {
					if ( n ) {
						visibleRooms.Add(n.GetRoom());
					}
				}
			}
		}
		
		
		List<Room> mapRooms = Game.GetMap().GetRooms();
		foreach ( Room r in mapRooms ) {
			if ( r && !visibleRooms.Contains(r) ) {
				r.Disable();
			}
		}
		
		// Light up adjacent rooms to the light
		if ( EnableAdjacentLights ) {
			// Room lights are collected once per occluder instance, on the first check made while
			// adjacent lighting is enabled.
			if ( !collectedLights ) {
				collectedLights = true;
				foreach ( Room r in mapRooms ) {
					if ( r ) {
						r.CollectLights();
					}
				}
			}
			
			List<Room> otherVisibleRooms = new List<Room>();
			// Every room linked to a visible room gets its lights enabled, whether or not that
			// room is itself in the visible set.
			foreach ( Room r in visibleRooms ) {
				otherVisibleRooms.AddRange(r.GetLinkedRooms());
			}
			foreach ( Room r in otherVisibleRooms ) {
				r.EnableLights();
			}
		}
		
		foreach ( Room r in visibleRooms ) {
			if ( r ) {	
				r.Enable();
			}
		}		
	}
	
	private List<Room> GetVisibleRooms ( Room room, List<Room> visibleRooms ) {
		// The list doubles as the visited set, so cycles in room links end the recursion, and
		// every call returns that same list.
		if ( !visibleRooms.Contains(room) ) {
			visibleRooms.Add(room);
			List<Room> connectedRooms = room.GetVisibleLinkedRooms();
			
			foreach ( Room r in connectedRooms ) {
				List<Room> newCon = GetVisibleRooms(r, visibleRooms);
			}
		}
		return visibleRooms;
	}

	public static MapOccluder GetInstance() {
		if ( _instance == null ) {
			_instance = (MapOccluder)MonoBehaviour.FindObjectOfType( typeof(MapOccluder) );
			if ( _instance == null ) Debug.LogError( "MapOccluder.GetInstance(): No MapOccluder component found!  Make sure there's exactly one in the scene somewhere if it will be used!" );
		}
		return _instance;
	}
	[System.NonSerialized]
	private static MapOccluder _instance = null;

}
