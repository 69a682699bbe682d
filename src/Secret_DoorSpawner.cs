/*
 * Places a secret door prefab at this spawner during map setup and attaches a trigger event, taken
 * from the override or chosen by the Storyteller for the nearest room's theme. When a secret room
 * prefab, its location and the override are all set, it also spawns that room, registers it with
 * the map and moves the event's EXIT_EVENT child into the room. The DEBUG methods create and
 * remove a preview copy in test, which Start destroys. The getters return the node, event and door
 * recorded by SpawnSecretDoor.
 */
using System;
using UnityEngine;

[Serializable]
public class Secret_DoorSpawner : MonoBehaviour
{
	public String note = "Note what spawns here";
	public GameObject secretPrefab;
	GameObject door;
	public bool spawnOnStart;
	public GameObject secretDoorEventOverride;

	public Secret_Door myDoor;

	GameObject myEvent;
	NavNode myNode;

	public bool used;

	Storyteller ST;

	GameObject test;
	public Room myRoom;
	public Room secretRoomPrefab;
	public Transform secretRoomLoc;
	
	public virtual void Start () {
		if (test) Destroy(test);
		ST = Storyteller.GetInstance();
	}

	public virtual void SpawnSecretDoor(Map m) {
		if (secretPrefab) {
			door = Instantiate(secretPrefab, transform.position, Quaternion.identity);
			door.transform.SetParent(gameObject.transform);
			door.transform.localEulerAngles = Vector3.zero;
			myDoor = door.GetComponent<Secret_Door>();

			myNode = m.FindNearestNodeTo(transform.position);
			// An override event wins; otherwise the Storyteller picks one by room theme, and a
			// null result only logs a message.
			GameObject me = null;
			if (secretDoorEventOverride) me = secretDoorEventOverride;
			else {
				if (!ST) ST = Storyteller.GetInstance();
				me = ST.GetSecretDoorEventFor(myNode.GetRoom().Properties.RoomTheme);
			}

			if (me) myEvent = Instantiate(me, transform.position, Quaternion.identity);
			else Debug.Log ("Secret door spawner: " + gameObject + " has no trigger event prefabs defined");
		}

		if (secretRoomPrefab && secretRoomLoc && secretDoorEventOverride) {
			myRoom = Instantiate(secretRoomPrefab, secretRoomLoc.position, Quaternion.identity);
			m.AddSecretRoom(myRoom);
			myNode = m.FindNearestNodeTo(transform.position);
			// Without a door prefab or an event from the first block, the override itself is
			// spawned as the event so the room still gets an exit.
			if (!secretPrefab || !myEvent) myEvent = Instantiate(secretDoorEventOverride, transform.position, Quaternion.identity);
			Transform exit = myEvent.transform.Find ("EXIT_EVENT");
			if (exit) {
				// The exit is moved under the room's EXIT_EVENT_HERE marker and zeroed so it sits
				// exactly on that marker.
				exit.SetParent(myRoom.transform.Find("EXIT_EVENT_HERE"));
				exit.localPosition = Vector3.zero;
				exit.localEulerAngles = Vector3.zero;
			}
		}
	}
	
	public virtual void DEBUG_SpawnSecretDoor () {
		if (test) DestroyImmediate(test);
		if (secretPrefab) {
			test = Instantiate(secretPrefab, transform.position, Quaternion.identity);
			test.transform.SetParent(gameObject.transform);
			test.transform.localEulerAngles = Vector3.zero;
		}else Debug.Log("No SecretPrefab defined to test!");
	}
	
	public virtual void DEBUG_ClearSecretDoor () {
		if (test) DestroyImmediate(test);
	}

	public virtual NavNode GetNode () {
		return myNode;
	}

	public virtual GameObject GetSecretEvent () {
		return myEvent;
	}

	public virtual Secret_Door GetDoor () {
		return myDoor;
	}
}
