// A collision trap for the mission's start room: a trip beam the gas trap's trigger control spawns on the edge between
// the far nodes (2,0 and 2,1), and the explore player's trap collider that trips it; made of the game's own classes.
using UnityEngine;
using static GameObjects;

public static class TriggerContent
{
	public const string BeamFrom = "NavNode 2,0", BeamTo = "NavNode 2,1";

	// Made once a process, as assets on disk are.
	static GameObject s_beam;

	// The trip beam a TripBeam spawner places (TrapTriggerSpawner loads it by path): a trigger volume that trips on
	// the player's trap collider.
	public static void Register()
	{
		if (s_beam == null)
		{
			s_beam = EngineHost.NewPrefab("TrapTrigger_TripBeam");
			TrapTrigger_TripBeam beam = s_beam.AddComponent<TrapTrigger_TripBeam>();
			beam.TriggerOn_Collision = true;
			beam.isActive = true;
			s_beam.AddComponent<BoxCollider>().isTrigger = true;
		}
		Resources.Register("Prefabs/Traps/TripBeam/TrapTrigger_TripBeam", s_beam);
	}

	// The room's gas trap gets a second trigger, a beam across the middle of the edge between the far nodes (its box
	// from the spawner's), and its trigger control is live, as a prefab whose triggers the room turns on has it; the
	// player prefab gets the tagged collider that traps feel.
	public static void AddTo(GameObject room, GameObject player)
	{
		Vector3 from = room.transform.Find(BeamFrom).localPosition, to = room.transform.Find(BeamTo).localPosition;
		TrapTriggerControl control = room.transform.Find("TrapControl_Gas/TrapTriggerControl").GetComponent<TrapTriggerControl>();
		control.isLive = true;
		GameObject spawner = Child(control.gameObject, "TrapTriggerSpawner_Beam");
		spawner.transform.localPosition = (from + to) * 0.5f;
		spawner.AddComponent<TrapTriggerSpawner>().TriggerToSpawn = TrapTriggerSpawner.TrapTriggerType.TripBeam;
		spawner.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 10f);

		GameObject trapCollider = Child(player, "PlayerTrapCollider");
		trapCollider.tag = "PlayerTrapCollider";
		trapCollider.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
	}
}
