/*
 * Places an exit door at the spawner's position, then removes the spawner. Start seeds Unity's
 * Random from the mission's original seed, so the optional roll comes out the same for a given
 * mission. It then either destroys the spawner or, if SpawnDoorOnStart is set, spawns right away;
 * otherwise the spawner waits for an outside SpawnDoor call. SpawnDoor links the new door with the
 * nearest navigation node, wires a repeatable click event and can disable the door's collider.
 */
using UnityEngine;

[System.Serializable]
public class ExitDoorSpawner : MonoBehaviour
{
	public ExitDoor ExitDoorPrefab;
	public EventClass OnClickEvent;
	public bool DisableDoorColliderOnSpawn = false;
	public bool SpawnDoorOnStart = false;
	public bool DoNotAttachToRoom=false;
	public int OptionalSpawnChance = 0;
	private Random rando;

	public ExitDoorSpawner()
	{
		rando = new Random();
	}
		public virtual void Start () {
		Random.seed = (int)Game.GetMission().GetOriginalMissionSeed();

		// Random.Range(1,100) with ints yields 1 to 99. With a chance of 30, rolls 1 to 30 remove
		// the spawner without a door. A chance of 0 skips the roll.
		if (OptionalSpawnChance > 0 && Random.Range(1,100) <= OptionalSpawnChance)
			Destroy(this.gameObject);
		else if (SpawnDoorOnStart)
			SpawnDoor();
	}
	
	public virtual void SpawnDoor()
	{
		if (ExitDoorPrefab == null)
		{
			Debug.LogError ("Could not spawn null exit door prefab on " + this.gameObject, this.gameObject);
		}
		else
		{
			// The door's room attachment flag is copied before Start runs on the new door, where
			// ExitDoor reads it.
			ExitDoor d = Instantiate(ExitDoorPrefab, transform.position, transform.rotation);
			d.DoNotAttachToRoom = DoNotAttachToRoom;
			
			// register the door to the node
			NavNode n = Cartographer.FindNearestNodeTo(d.transform.position);
			if (n == null)
			{
				Debug.LogWarning ("Exit Door could not find a node to link to!");
			}
			else
			{
				// The node and door are linked both ways: the node stores the door and the door is
				// initialised with the node.
				n.SetDoor(d);
				d.Init(n);
			}

			if (OnClickEvent != null)
			{
				EventTrigger_OnClick trig = d.GetComponent<EventTrigger_OnClick>();
				if (trig == null) trig = d.gameObject.AddComponent<EventTrigger_OnClick>();
				
				trig.TriggeredEvent = OnClickEvent;
				// Repeatable, so every click fires OnClickEvent again.
				trig.CanRepeat = true;
			}
			
			if (DisableDoorColliderOnSpawn)
			{
				ExitDoor d2 = d.gameObject.GetComponent<ExitDoor>();
				d2.SetColliderState(false);
			}
		}
		
		// The spawner is destroyed in every case, including when the prefab is missing.
		Destroy(this.gameObject);

	}
	
	public virtual void OnDrawGizmos()
	{
		// Gizmo icons are drawn only inside the editor.
		if (!Application.isEditor) return;
		
		
		Gizmos.DrawIcon(this.transform.position, "Icon_ExitDoor.psd");


	}
}
