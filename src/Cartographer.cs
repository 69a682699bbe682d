using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Cartographer : MonoBehaviour {

	/* components */
	private Main MainScript;
	private PlayerControl PlayerScript;
	
	/* loot */
	private float lootContainerAmount = 1.0f;
	private float lootContainerMin = 0.3f;
	private float lootContainerMax = 0.5f;

	/* misc */
	private Random rando = new Random();
	private float seed;

	/* singleton */
	[System.NonSerialized]
	private static Cartographer _instance;

	private Map map;
	public virtual void Init(){
		MainScript = GameObject.Find("Main").GetComponent<Main>();
	}

	/**/
	public virtual void SetCartographerSeed(float r){
		seed = r;
		// Random.seed takes an int, so the fractional part of the seed is dropped; 3.7 and 3.2
		// both give 3.
		Random.seed = (int)(seed);

	}
	private void UseCartographerSeed(){
		// Each random draw first bumps the seed by one, so the same starting seed gives the same
		// sequence of trap and loot picks.
		seed+=1;
		Random.seed = (int)(seed);
	}

	/* runs on
	(1) level generation
	(2) by the master script, via PostLevelGenEvents
	*/
	public virtual Map BuildMap(Mission mission) {

		// The order of the steps below matters: rooms must be unpacked before nav nodes can link,
		// and doorway markers are culled last, after spawn, loot and exits.
		Map mapInstance = Object.Instantiate(mission.MapPrefab);
		Game.MapFoo = mapInstance;
		mission.SetMap(mapInstance);
		mapInstance.name = "Map: " + mapInstance.InternalName;

		mapInstance.SetMapSeed(mission.GetOriginalMissionSeed());

		//instantiate rooms, according to our Map Config
		mapInstance.Unpack();

		//Set colors/materials based on theme
		mapInstance.ApplyThemeSettings();


		LinkNavNodes(mapInstance);

		/* PCG the player start location */
		CreatePlayerStart();

		MobPlacer.GetInstance().InitThreat(mapInstance);




		//spawn loot
		StartCoroutine(DoLoot());

		//spawn exit doors
		DoExitDoors();

		//it is now safe to cull away unused nodes & doorway markers, now that all hardpoints
		//were caught and locked by the player spawn logic.
		StartCoroutine(CleanupRoomCreation());



		return mapInstance;
	}


	/* Trap Helpers */
	public virtual void SetTraps(){

		//grab the current map and mission
		float traps = Game.GetMission().TrapActivationAmount;
		if (traps==0) return;
		List<Room> roomList = Game.GetMission().GetMap().GetRooms();
		List<Room> trapRoomList = new List<Room>();
		// The room holding the player spawn node is left out unless it is forced to be trapped.
		Room previousRoom = Game.GetMap().GetPlayerSpawnNode().GetRoom();

		//grab a list of what rooms have traps that aren't blocked.
		foreach (Room rm in roomList){
			if (rm.Properties.NeverEnableTrap){
				//if this room is flagged to never be trapped, skip it
				continue;
			} else if (rm==previousRoom && rm.Properties.AlwaysEnableTrap==false){
				//if this room was our previous room, skip it since we can't have
				//a trap that insta-kills the player.
				continue;
			} else if (rm.HasTrap() && !rm._isTrapped){
				trapRoomList.Add(rm);
			}
		}
		if (trapRoomList.Count==0) return;

		//enable any rooms that are forced to be trapped
		foreach (Room rm in trapRoomList){
			if (rm.Properties.AlwaysEnableTrap){
				rm.ActivateRandomTrap();
			}
		}

		//roll random numbers to enable traps in outstanding rooms
		int trapCreationAmount = (int)(trapRoomList.Count*traps);
		if (trapCreationAmount<1) trapCreationAmount=1;
		int j = 0;
		while(j < trapCreationAmount && trapRoomList.Count!=0){
			UseCartographerSeed();
			int i = Random.Range(0,trapRoomList.Count);
			// ActivateRandomTrap returns how many traps it enabled, so j counts traps rather than
			// rooms; each picked room is removed, which ends the loop once the list is empty.
			j+= trapRoomList[i].ActivateRandomTrap();
			trapRoomList.RemoveAt(i);
		}




		//Remove any unused traps so they don't take up any resources
		//recycle this same list now.
		roomList = Game.GetMission().GetMap().GetRooms();
		foreach (Room rm in roomList){
			rm.ClearUnusedTraps();
		}
	}





	private IEnumerator CleanupRoomCreation(){
		bool value = true;
		List<NavNode> nodeList = Game.GetMap().GetNavNodes();
		foreach (NavNode node in nodeList) {
			// A node is destroyed only if it was flagged for removal and never received a door.
			if (node.destroyNodeIfUnusedDoor==value && !node.HasDoor()){
				if (node.preserveChildrenOnDestroy == value){
					node.DetachChild();
					// Waits one frame between detaching the child and destroying the node, so the
					// detached child is out of the hierarchy before the node goes.
					yield return null;
					node.Destruct();
				} else {
					node.Destruct();
			}
			}
		}
	}

	private void LinkNavNodes(Map map){
		List<NavNode> nodes = map.GetNavNodes();
		foreach (NavNode node in nodes) {
			node.FindLinks();
		}
	}

	public static NavNode[] GetNavNodesArray(){
		List<NavNode> nodeList = Game.GetMap().GetNavNodes();
		return nodeList.ToArray();
	}
	public virtual Room[] GetRoomArray(){
		List<Room> roomList = Game.GetMap().GetRooms();
		return roomList.ToArray();
	}

	public virtual string GetDirectionString(Vector3 vector){
		string an_str = "null";
		// Only exact unit axes give a result; any other vector logs an error and gives "null".
		if (vector == new Vector3(0,0,0)){
			an_str = "null";
		} else if (vector.x == 1){
			an_str = "x+";
		} else if (vector.x == -1){
			an_str = "x-";
		} else if (vector.z == 1){
			an_str = "z+";
		} else if (vector.z == -1){
			an_str = "z-";
		} else {
			Debug.Log("ERROR! GetDirectionString called with " + vector + " - no appropriate string was returned");
		}

		return an_str;

	}
	public virtual string GetReverseDirectionString(string direction){
		string an_str = "null";
		switch (direction){
			case "x+":
				an_str = "x-";
				break;

			case "z+":
				an_str = "z-";
				break;

			case "z-":
				an_str = "z+";
				break;

			case "x-":
				an_str = "x+";
				break;

			default:
				Debug.Log("ERROR! A reverse direction was requested for direction: "+direction+" - no valid reverse was found!");
				break;
		}

		return an_str;
	}




	public virtual void DoDoors(){
	bool value = true;
	/* connect nav nodes */
	NavNode[] nodeArray = GetNavNodesArray();
	Door door;
	foreach (NavNode a in nodeArray){
		if(a.CanHaveDoor()==value && !a.HasDoor()){
			foreach (NavNode b in nodeArray){
				// Pairs the first free door-capable node within 102 units, then stops looking;
				// each node gets at most one door and both rooms record it.
				if (a != b && b.CanHaveDoor()==value && !b.HasDoor() && Vector3.Distance(a.transform.position,b.transform.position) <=102){
					door = a.MakeDoor(b);
					a.LinkRoom(b.GetRoom());
					b.LinkRoom(a.GetRoom());
					a.GetRoom().AddDoor(door);
					b.GetRoom().AddDoor(door);
					break;
				}
			}
		}
	}
}



	private void DoExitDoors(){
		ExitDoorSpawner[] spawners = FindObjectsOfType<ExitDoorSpawner>();
		foreach (ExitDoorSpawner eds in spawners){
			eds.SpawnDoor();
		}
	}




	public virtual IEnumerator DoLoot(){
		bool value = true;
		// Waits one frame so other objects finish their own setup before loot props are read.
		yield return null; //makes sure the whole world is initialized.  You don't have to fuck with the order of scripts this way.

		//(1) calculate how many rooms have loot props
		List<Room> rooms = Game.GetMap().GetRooms();
		float lootRoomCount = 0;
		List<LootProp> allLootProps = new List<LootProp>();
		foreach (Room room in rooms){
			if (room.HasLootProps()){
				lootRoomCount += 1;
				allLootProps.AddRange(room.GetLootProps());
			}
		}

		//(2) we'll always begin by disabling loot room containers if FLAG_noLootLockers was enabled on the current map.
		//this includes cupboards and piles.
		//We do this here because we'll add back in lockers if the chance to do loot is done.
		if (Game.GetMap().FLAG_noLootLockers == value){
			foreach (LootProp lp in allLootProps){
				if (lp){
					Destroy(lp.gameObject);
				}
			}
		}  else {
			//(3) calculate the percentage of loot available per loot room
			UseCartographerSeed();
			float randi = Random.Range(lootContainerMin, lootContainerMax);
			// A fraction between 0.3 and 0.5 of the loot rooms, rounded; 7 rooms at 0.4 gives 3.
			lootContainerAmount = Mathf.Round(randi*lootRoomCount);

			//(4)Build a list of loot rooms which will actually generate loot
			int lootCounter = 0;
			List<LootProp> validLootProps = new List<LootProp>();
			foreach (Room room in rooms){
				if (room.HasLootProps()){
					// At most one candidate prop per room, so each room can give loot only once.
					LootProp prop = room.GetRandomLootProp();
					if (prop) validLootProps.Add(prop);
				}
			}


			//(5) adjust the loot count by how many valid loot containers we found
			if (validLootProps.Count<lootContainerAmount){
				// Capped at the number of candidates so the pick loop never indexes an empty list.
				lootContainerAmount = validLootProps.Count;
			}


			//(6) randomly pick loot rooms to enable
			for(int i = 0; i < lootContainerAmount; i+=1){
				UseCartographerSeed();
				int roomIndex = Random.Range(0,validLootProps.Count);
				validLootProps[roomIndex].PickAProp();
				validLootProps.RemoveAt(roomIndex);
			}

			//(7) for any remaining loot rooms, destroy them
			foreach (LootProp lp in allLootProps){
				// Every prop left unpicked is destroyed, including those never chosen as
				// candidates.
				if (lp && !lp.isUsed){
					Destroy(lp.gameObject);
				}
			}

		}




	}





	/* spawn the player's position */
	public virtual void CreatePlayerStart(){

		MainScript.SetPlayerStart(Game.GetMap().GetPlayerSpawnNode(), Game.GetMap().InitialPlayerRotation);

	}



	public static NavNode FindNearestNodeTo(Vector3 position){

		//Grab the nav nodes for the current room
		NavNode nearest = null;
		float distance = 0;
		NavNode[] nodes = GetNavNodesArray();
		foreach (NavNode node in nodes){
			//duct tape-ish bug fix
			if (node==null){
				continue;
			}

			float newDist = Vector3.Distance(position,node.transform.position);
			// Null-checking nearest makes the first non-null node the starting best, so the
			// initial distance of zero is never compared against.
			if ( newDist < distance || nearest==null){
				nearest = node;
				distance = newDist;
			}

		}

		return nearest;
	}





	public virtual NavNode FindFurthestUnoccupiedNodeFrom(NavNode origin){

		NavNode furthest = null;
		float distance = 0;
		NavNode[] nodes = GetNavNodesArray();
		Debug.Log("Nodes in GetNavNodesArray() = " + nodes.Length);
		foreach (NavNode node in nodes){
			//duct tape-ish bug fix
			if (node==null){
				continue;
			}

			float newDist = Vector3.Distance(origin.transform.position,node.transform.position);
			// Door-capable nodes and occupied nodes are skipped; returns null when every node
			// fails this test.
			if (node.isOccupied == false && node.CanHaveDoor()==false){
				if ( newDist > distance || furthest==null ){
					furthest = node;
					distance = newDist;
				}
			}
		}

		return furthest;
	}


	//Instance functions and holder instance
	public static Cartographer GetInstance() {
    // Found by scene search once and cached; if none is found, it logs an error, returns null, and
    // searches again on the next call.
    if(_instance == null){
	        _instance = FindObjectOfType(typeof(Cartographer)) as Cartographer;

	        if (_instance == null){
	        		 Debug.LogError("Cartographer.GetInstance(): No Cartographer component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
	        }
    }
    return _instance;
}
}
