/// <summary>
/// Places enemy encounters on a generated map and keeps a record of each mob for saving, restoring
/// and retiring it. InitThreat first gives rooms threat levels. PlaceMobs then picks a share of the
/// rooms with threat, chooses an encounter for each by map theme and threat, and spawns it on a
/// navigation node through SpawnEncounter; AlarmSpawnReinforcements and RareSpawnCheck add more
/// mobs the same way. After each random draw the code adds one to a static seed, which starts at
/// the mission's original seed, and reseeds UnityEngine.Random with it, so a mission seed repeats
/// its layout as long as calls come in the same order. Each spawned mob gets an
/// Enemy_AI_ExploreData record tagged with its GameObject name, and Serialize, LoadFrom and
/// Defeated find mobs again by that tag.
/// </summary>
[System.Serializable]
public class MobPlacer : UnityEngine.MonoBehaviour {
	/// <summary>
	/// When true, PlaceMobs still clears mobDataList and reseeds the generator but spawns nothing.
	/// </summary>
	public bool DEBUG_DontPlaceMobs = false;
	/// <summary>
	/// Static, so the flag applies to every instance and also to the static spawn and encounter
	/// helpers.
	/// </summary>
	[System.NonSerialized]
	public static bool DEBUG_LogPlacements = true;

	public int AverageMobsPerEncounter = 2;
	/// <summary>
	/// Fraction of threat-bearing rooms that get an encounter in PlaceMobs; at 0.7, ten rooms give
	/// seven.
	/// </summary>
	public float RandomMobAmount = 0.7f;
	/// <summary>
	/// Percent threshold compared against a roll of 1 to 99 in RareSpawnCheck; at 100 the
	/// secret-door branch is taken whenever a door exists.
	/// </summary>
	private int RareSpawnBehindSecretDoorChance = 100;
	/// <summary>
	/// Running count shared by all instances, padded into each spawned mob's name; PlaceMobs resets
	/// it to zero and alarm spawns keep counting from there.
	/// </summary>
	[System.NonSerialized]
	private static int EncounterNumber = 0;

	/// <summary>
	/// Rooms chosen to receive encounters; RareSpawnCheck also uses it as a candidate list before
	/// PlaceMobs replaces it.
	/// </summary>
	private System.Collections.Generic.List<Room> rooms = new System.Collections.Generic.List<Room>();
	/// <summary>
	/// Hallways gathered by InitThreat; PlaceMobs only reports their count in its log.
	/// </summary>
	private System.Collections.Generic.List<Room> hallways = new System.Collections.Generic.List<Room>();
	[System.NonSerialized]
	private static UnityEngine.Random rando = new UnityEngine.Random();

	/// <summary>
	/// Mission cached by InitThreat and PlaceMobs; SpawnEncounter fetches it from Game when it is
	/// still unset.
	/// </summary>
	[System.NonSerialized]
	private static Mission _mission;
	/// <summary>
	/// Float seed shared with the static helpers; each draw adds one and reseeds, which fixes the
	/// sequence for a given mission seed.
	/// </summary>
	[System.NonSerialized]
	private static float seed;

	/// <summary>
	/// One record per spawned mob in spawn order, holding its tag, alive flag and reference;
	/// Serialize and LoadFrom walk this list.
	/// </summary>
	public System.Collections.Generic.List<Enemy_AI_ExploreData> mobDataList = new System.Collections.Generic.List<Enemy_AI_ExploreData>();
	/// <summary>
	/// Filled only by the normal placement pass; alarm, rare and nemesis spawns are recorded in
	/// mobDataList but not here.
	/// </summary>
	public System.Collections.Generic.List<Enemy_AI_Explore> allMobs = new System.Collections.Generic.List<Enemy_AI_Explore>();

	/// <summary>
	/// Replaces data.MobPlacerData with a fresh snapshot that has one entry per non-null record, in
	/// the same order. Dead mobs store only IsAlive false and the tag. Living ones also copy
	/// position and state flags, unless the referenced mob no longer exists, in which case only the
	/// tag and IsAlive true are stored. Returns the MapData it was given.
	/// </summary>
	public virtual object Serialize(MapData data) {
		data.MobPlacerData = new System.Collections.Generic.List<object>();
		Enemy_AI_ExploreData enemyData;
		Enemy_AI_ExploreData mapEnemyData;
		Enemy_AI_Explore mob;
		for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(mobDataList); enumerator.MoveNext();)
		{
			object item = enumerator.Current;
			if (!(item is Enemy_AI_ExploreData))
				item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Enemy_AI_ExploreData));
			enemyData = ((Enemy_AI_ExploreData)(item));
			if (enemyData != null)
			{
				mapEnemyData = new Enemy_AI_ExploreData();
				data.MobPlacerData.Add(mapEnemyData);
				if (!enemyData.IsAlive)
					mapEnemyData.IsAlive = false;
				else
				{
					// The reference may be a destroyed object, which Unity's bool conversion below
					// treats as false.
					mob = enemyData.MobReference as Enemy_AI_Explore;
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, enemyData);
					if (mob)
					{
						mapEnemyData.x = mob.transform.position.x;
						mapEnemyData.y = mob.transform.position.y;
						mapEnemyData.z = mob.transform.position.z;
						mapEnemyData.isPrimed = mob.isPrimed;
						mapEnemyData.isActive = mob.isActive;
						mapEnemyData.IsHiding = mob.IsHiding;
					}
					mapEnemyData.IsAlive = true;
				}

				mapEnemyData.MobTag = enemyData.MobTag;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, enemyData);
			}
		}

		return data;
	}

	/// <summary>
	/// For each record whose mob still exists, finds the first saved entry with the same tag and
	/// hands it to that mob's LoadFrom; records with no match are left as they are. The records
	/// themselves are not changed, so a saved IsAlive false reaches the mob but not mobDataList.
	/// The inner scan restarts for every record.
	/// </summary>
	public virtual void LoadFrom(MapData data) {
		Enemy_AI_ExploreData enemyData;
		Enemy_AI_ExploreData mapEnemyData;
		System.Collections.IEnumerator enumerator;
		for (System.Collections.IEnumerator iterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(mobDataList); iterator.MoveNext();)
		{
			object item = iterator.Current;
			if (!(item is Enemy_AI_ExploreData))
				item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Enemy_AI_ExploreData));
			enemyData = ((Enemy_AI_ExploreData)(item));
			if (enemyData != null)
			{
				for (enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(data.MobPlacerData); enumerator.MoveNext();)
				{
					object mapEnemyObj = enumerator.Current;
					if (!(mapEnemyObj is Enemy_AI_ExploreData))
						mapEnemyObj = Boo.Lang.Runtime.RuntimeServices.Coerce(mapEnemyObj, typeof(Enemy_AI_ExploreData));
					mapEnemyData = ((Enemy_AI_ExploreData)(mapEnemyObj));
					if ((mapEnemyData != null)
						&& (mapEnemyData.MobTag == enemyData.MobTag)
						&& Boo.Lang.Runtime.RuntimeServices.ToBool(enemyData.MobReference))
					{
						(enemyData.MobReference as Enemy_AI_Explore).LoadFrom(mapEnemyData);
						UnityScript.Lang.UnityRuntimeServices.Update(iterator, enemyData);
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mapEnemyData);
						// Only the first saved entry with a matching tag is used; later entries
						// with the same tag are ignored.
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Marks the first record whose tag equals the mob's GameObject name as dead, so the next
	/// Serialize saves it as dead, then runs the mob's own defeat and destruct calls. Those calls
	/// run even when no record matches; a null or destroyed mob does nothing.
	/// </summary>
	public virtual void Defeated(Enemy_AI_Explore mob) {
		if (mob) {
			Enemy_AI_ExploreData enemyData;
			for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(mobDataList); enumerator.MoveNext();)
			{
				object item = enumerator.Current;
				if (!(item is Enemy_AI_ExploreData))
					item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Enemy_AI_ExploreData));
				enemyData = ((Enemy_AI_ExploreData)(item));
				if ((enemyData != null) && (enemyData.MobTag == mob.gameObject.name)) {
					enemyData.IsAlive = false;
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, enemyData);
					break;
				}
			}

			mob.Defeated();
			mob.Destruct();
		}
	}

	/// <summary>
	/// Resets every room's threat to zero, then raises about half of the ordinary rooms, the rooms
	/// linked to the server room and the server room itself, and raises the boosted rooms again by
	/// player difficulty. The generator is reseeded from the mission seed before the noThreatMod
	/// check, so that reseed happens even when threat is left alone.
	/// </summary>
	public virtual void InitThreat(Map map) {
		seed = Game.GetMission().GetOriginalMissionSeed();
		UnityEngine.Random.seed = (int) seed;

		if (map.FLAG_noThreatMod) {
			return;
		}

		_mission = Game.GetMission();
		hallways = new System.Collections.Generic.List<Room>();
		// This local list shadows the rooms field, which stays unchanged.
		System.Collections.Generic.List<Room> rooms = map.GetRooms();

		System.Collections.Generic.List<Room> validRooms = new System.Collections.Generic.List<Room>();
		System.Collections.Generic.List<Room> boostedRooms = new System.Collections.Generic.List<Room>();
		Room room;
		for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(rooms); enumerator.MoveNext();)
		{
			object item = enumerator.Current;
			if (!(item is Room))
				item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Room));
			room = ((Room)(item));
			if ((bool) room)
			{
				room.SetThreatLevel(0);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
				// Hallways and rooms with a player spawn are kept out of the boost pool; hallways
				// are also kept for the PlaceMobs log.
				if ((room.isHallway) || (room.HasPlayerSpawn()))
				{
					if (room.isHallway)
					{
						this.hallways.Add(room);
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
					}
				}
				else
				{
					validRooms.Add(room);
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
				}
			}
		}

		// Swaps each slot with a random slot anywhere in the list; there is no reseed here, so all
		// swaps come from one seeded sequence.
		for (int i = 0; i < validRooms.Count; i++)
		{
			int index = UnityEngine.Random.Range(0, validRooms.Count);
			Room temp = validRooms[index];
			validRooms[index] = validRooms[i];
			validRooms[i] = temp;
		}

		// Half the pool, rounded down: seven rooms give three boosted rooms, and a single room
		// gives none.
		int numBoostedRooms = (int) (validRooms.Count * 0.5f);

		for (int i = 0; i < numBoostedRooms; i++)
		{
			// A negative mission difficulty is treated as zero.
			int threatReadyForBoost = _mission.DifficultyMod;
			if (threatReadyForBoost < 0)
			{
				threatReadyForBoost = 0;
			}
			// Integer Random.Range excludes its upper end, so the level is mod+1 or mod+2; with
			// DifficultyMod 2 that is 3 or 4.
			validRooms[i].SetThreatLevel(1 + UnityEngine.Random.Range(threatReadyForBoost, threatReadyForBoost + 2));
			seed = seed + 1;
			UnityEngine.Random.seed = (int) seed;
			boostedRooms.Add(validRooms[i]);
		}

		Room serverRoom = map.GetServerRoom();
		if (serverRoom)
		{
			Room serverLinkedRoom;
			for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(serverRoom.GetLinkedRooms()); enumerator.MoveNext();)
			{
				object item = enumerator.Current;
				if (!(item is Room))
					item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Room));
				serverLinkedRoom = ((Room)(item));
				if ((bool)serverLinkedRoom)
				{
					// Adds on top of the linked room's current threat, including any boost from
					// the loop above.
					serverLinkedRoom.AdjustThreatLevel(serverRoom.Properties.ServerRoomThreatBoost);
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, serverLinkedRoom);
				}
			}
		}

		// Only settings 1 and 2 set nonzero bounds; settings 3 to 5 fall through with both bounds
		// at zero, so their adjustments pass zero.
		int difficulty = Game.GetPlayerInfo().Settings.Difficulty;
		difficulty = UnityEngine.Mathf.Clamp(difficulty, 0, 5);
		if (difficulty > 0)
		{
			int minCoreThreatBoost = 0;
			int maxCoreThreatBoost = 0;
			switch (difficulty)
			{
				case 1:
					minCoreThreatBoost = 1;
					maxCoreThreatBoost = 2;
					break;
				case 2:
					minCoreThreatBoost = 3;
					maxCoreThreatBoost = 4;
					break;
			}

			if (serverRoom) 
			{
				// The server room gets the upper bound directly.
				serverRoom.AdjustThreatLevel(maxCoreThreatBoost);
			}

			Room boostedRoom;
			for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(boostedRooms); enumerator.MoveNext(); UnityScript.Lang.UnityRuntimeServices.Update(enumerator, boostedRoom))
			{
				object item = enumerator.Current;
				if (!(item is Room))
					item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Room));
				boostedRoom = ((Room)(item));
				// The upper bound is excluded, so setting 1 adds exactly 1 and setting 2 adds
				// exactly 3 to each boosted room.
				boostedRoom.AdjustThreatLevel(UnityEngine.Random.Range(minCoreThreatBoost, maxCoreThreatBoost));
				seed = seed + 1;
				UnityEngine.Random.seed = (int) seed;
			}
		}
	}

	/// <summary>
	/// Spawns one encounter in each room that has exits, choosing it by the room's threat plus the
	/// mission difficulty mod, and records each mob for saving. It returns early, with no theme
	/// notification, when either spawn flag is set or the map reports no rooms with exits.
	/// Otherwise the theme's ReinforcementsSpawned runs unless isSilent, even if no room had a
	/// usable node. lvl is only passed on to that notification.
	/// </summary>
	public virtual void AlarmSpawnReinforcements(int lvl, Mission mission, Map map, bool isSilent) {
		if (mission.FLAG_noMobSpawn)
		{
			return;
		}

		if (map.FLAG_noMobSpawn)
		{
			return;
		}

		MobChartControl mobChart = MobChartControl.GetInstance();

		System.Collections.Generic.List<Room> rooms = map.GetRoomsWithExits();
		if (rooms != null)
		{
			if (rooms.Count <= 0)
			{
				UnityEngine.Debug.Log("something broke");
				return;
			}
		}
		else
		{
			UnityEngine.Debug.Log("something broke");
			return;
		}
	
		Room room;
		for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(rooms); enumerator.MoveNext();)
		{
			object item = enumerator.Current;
			if (!(item is Room))
				item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Room));
			room = ((Room)(item));
			System.Collections.Generic.List<NavNode> spawnNodes = room.GetMobSpawnNodes();
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
	
			System.Collections.Generic.List<NavNode> validNodes = new System.Collections.Generic.List<NavNode>();
	
			NavNode node;
			for (System.Collections.IEnumerator nodeEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(spawnNodes); nodeEnumerator.MoveNext();)
			{
				object nodeObj = nodeEnumerator.Current;
				if (!(nodeObj is NavNode))
					nodeObj = Boo.Lang.Runtime.RuntimeServices.Coerce(nodeObj, typeof(NavNode));
				node = ((NavNode)(nodeObj));
				// Preferred nodes are those that cannot hold a door and are not occupied.
				if ((bool)node
					&& !node.CanHaveDoor()
					&& !node.IsOccupied())
				{
					validNodes.Add(node);
					UnityScript.Lang.UnityRuntimeServices.Update(nodeEnumerator, node);
				}
			}

			// When no node passes the filter, the unfiltered list is kept, so a spawn can still
			// land on an occupied or door-capable node.
			if (validNodes.Count > 0)
			{
				spawnNodes = new System.Collections.Generic.List<NavNode>(validNodes);
			}
	
			if (spawnNodes.Count <= 0)
			{
				if (DEBUG_LogPlacements)
				{
					UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Tried to spawn an encounter in the room [", room), "], but there are no free nodes!  Skipping to the next room."));
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
				}
				continue;
			}
	
			MapTheme mapTheme = map.GetMapTheme();
			int avgThreat = map.GetAverageThreat();
			// Rooms below the map average are raised to it before choosing, and they keep that
			// higher threat afterwards.
			if (room.GetThreat() < avgThreat)
			{
				room.SetThreatLevel(avgThreat);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
			}
			EncounterGroup encounter = mobChart.GetMobFor(mapTheme, (int) (room.GetThreat() + mission.GetDifficultyMod()));
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
			// The name gets _ALARM_ plus the padded counter, which keeps alarm tags apart from
			// normal placement tags.
			Enemy_AI_Explore mob = SpawnEncounter(encounter, spawnNodes[UnityEngine.Random.Range(0, spawnNodes.Count)], "_ALARM_" + TextFormatter.AddLeadingZeroes("" + EncounterNumber, 3), encounter.BattleroomOverride, encounter.BattleMusicOverride);
			if ((bool) mob)
			{
				Enemy_AI_ExploreData enemyData = new Enemy_AI_ExploreData();
				mobDataList.Add(enemyData);
				enemyData.MobReference = mob;
				enemyData.IsAlive = true;
				enemyData.MobTag = mob.gameObject.name;
				if (encounter.introMessage != "")
				{
					mob.introMessage = encounter.introMessage;
				}
			}
	
			// Only rooms that attempted a spawn get here; skipped rooms leave the seed and the
			// counter unchanged.
			seed = seed + 1;
			UnityEngine.Random.seed = (int) seed;
			EncounterNumber++;
		}

		if (!isSilent)
		{
			map.GetMapTheme().ReinforcementsSpawned(lvl);
		}
	}

	/// <summary>
	/// Rebuilds mobDataList and seeds both the generator and the mob chart from the mission seed.
	/// Unless a debug or map flag stops it, it then generates the nemesis, may place a rare spawn,
	/// and gives an encounter to a shuffled share of the rooms with threat. RareSpawnCheck must run
	/// before this.rooms is reset below, because it uses that field as scratch space. Rooms with no
	/// usable node are skipped and do not advance EncounterNumber.
	/// </summary>
	public virtual void PlaceMobs(Mission mission) {
		if (mission.FLAG_noMobSpawn)
		{
			return;
		}

		this.mobDataList = new System.Collections.Generic.List<Enemy_AI_ExploreData>();

		_mission = mission;
		seed = _mission.GetOriginalMissionSeed();
		UnityEngine.Random.seed = (int) seed;
		// The chart gets the same seed, so its picks repeat along with the placements.
		MobChartControl.GetInstance().SetMobChartSeed(seed);

		if (!DEBUG_DontPlaceMobs)
		{
			EncounterNumber = 0;

			Map map = _mission.GetMap();
			MobChartControl mobChart = MobChartControl.GetInstance();

			if (map.FLAG_noMobSpawn)
			{
				return;
			}

			map.GenerateNemesis();
			if (_mission.FLAG_allowRareSpawns)
			{
				RareSpawnCheck(mission);
			}

			this.rooms = new System.Collections.Generic.List<Room>();

			System.Collections.Generic.List<Room> validRooms = GetRoomsWithThreat(map);

			//do some shuffling
			for (int i = 0; i < validRooms.Count; i++)
			{
				// Unlike the shuffle in InitThreat, this one reseeds after every draw.
				int index = UnityEngine.Random.Range(0, validRooms.Count);
				seed = seed + 1;
				UnityEngine.Random.seed = (int) seed;
				Room temp = validRooms[index];
				validRooms[index] = validRooms[i];
				validRooms[i] = temp;
			}

			// Rounded down: five rooms at 0.7 give three, and a single room gives zero, which the
			// check below raises to one.
			int amountOfRooms = (int) (validRooms.Count * this.RandomMobAmount);

			if (validRooms.Count > 0 && amountOfRooms < 1)
				amountOfRooms = 1;

			for (int i = 0; i < amountOfRooms; i++)
				if (validRooms[i] != null)
					this.rooms.Add(validRooms[i]);

			Room room;
			for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.rooms); enumerator.MoveNext(); ) {
				object roomObj = enumerator.Current;
				if (!(roomObj is Room)) {
					roomObj = Boo.Lang.Runtime.RuntimeServices.Coerce(roomObj, typeof(Room));
				}
				room = ((Room)(roomObj));
				System.Collections.Generic.List<NavNode> spawnNodes = room.GetMobSpawnNodes();
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);

				System.Collections.Generic.List<NavNode> validNodes = new System.Collections.Generic.List<NavNode>();
				NavNode node;
				for (System.Collections.IEnumerator nodeEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(spawnNodes); nodeEnumerator.MoveNext();) {
					object nodeObj = nodeEnumerator.Current;
					if (!(nodeObj is NavNode)) {
						nodeObj = Boo.Lang.Runtime.RuntimeServices.Coerce(nodeObj, typeof(NavNode));
					}
					node = ((NavNode)(nodeObj));
					if ((bool)node && !node.CanHaveDoor() && !node.IsOccupied()) {
						validNodes.Add(node);
						UnityScript.Lang.UnityRuntimeServices.Update(nodeEnumerator, node);
					}
				}

				if (validNodes.Count > 0) {
					spawnNodes = new System.Collections.Generic.List<NavNode>(validNodes);
				}

				if (spawnNodes.Count <= 0) {
					if (DEBUG_LogPlacements) {
						UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Tried to spawn an encounter in the room [", room), "], but there are no free nodes!  Skipping to the next room."));
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
					}
					continue;
				}

				MapTheme mapTheme = null;

				mapTheme = map.GetMapTheme();
				// Unlike alarm spawns, no average-threat floor and no difficulty mod apply here.
				EncounterGroup encounter = mobChart.GetMobFor(mapTheme, (int) room.GetThreat());
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);

				Enemy_AI_Explore mob = SpawnEncounter(encounter, spawnNodes[UnityEngine.Random.Range(0, spawnNodes.Count)], TextFormatter.AddLeadingZeroes("" + EncounterNumber, 3), encounter.BattleroomOverride, encounter.BattleMusicOverride);

				if ((bool)mob) {
					this.allMobs.Add(mob);
					// The mob keeps the room threat it was chosen for.
					mob.threatRating = (int) room.GetThreat();
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
					Enemy_AI_ExploreData enemyData = new Enemy_AI_ExploreData();
					this.mobDataList.Add(enemyData);
					enemyData.MobReference = mob;
					enemyData.IsAlive = true;
					enemyData.MobTag = mob.gameObject.name;
					if (encounter.introMessage != "")
						mob.introMessage = encounter.introMessage;
				}

				seed = seed + 1;
				UnityEngine.Random.seed = (int) seed;
				MobPlacer.EncounterNumber++;
			}

			if (DEBUG_LogPlacements) {
				UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Map has [", EncounterNumber), "] encounters, over "), validRooms.Count), " rooms. ("), this.hallways.Count), " hallways)"));
			}
		}
	}

	/// <summary>
	/// Rolls against the mission's rare-spawn chance and, on success, picks a rare character for
	/// the map theme and a node for it. The node is the one nearest a random secret door when that
	/// branch is taken and finds a node. Otherwise it is an unoccupied node in a room drawn at
	/// random from the preferred rare-spawn rooms plus the rooms tied for highest threat. The spawn
	/// is forced onto its node, gets the _RARE suffix and mid-boss music, and is handed to the
	/// picked door if there is one.
	/// </summary>
	private void RareSpawnCheck(Mission m) {
		MobPlacer ai = this;
		int chance = m.Calculate_RareSpawnChance();

		// Integer bounds give 1 to 99, so a chance of 30 succeeds on 30 of 99 rolls and a chance
		// of 99 or more always succeeds.
		int roll = UnityEngine.Random.Range(1, 100);
		seed = seed + 1;
		UnityEngine.Random.seed = (int) seed;
		if (roll <= chance)
		{
			Map map = m.GetMap();
			System.Collections.Generic.List<Character> rareSpawns = MobChartControl.GetInstance().GetRareSpawnsFor(map.Theme);

			if (rareSpawns.Count > 0) 
			{
				Character rareSpawn = rareSpawns[UnityEngine.Random.Range(0, rareSpawns.Count)];
				seed = seed + 1;
				UnityEngine.Random.seed = (int) seed;

				Room rareSpawnRoom = null;

				// Overwrites the rooms field; PlaceMobs replaces it again right after this method
				// returns.
				rooms = new System.Collections.Generic.List<Room>();

				System.Collections.Generic.List<Room> allRooms = m.GetMap().GetRooms();
				Room otherRoom;
				for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(allRooms); enumerator.MoveNext();)
				{
					object item = enumerator.Current;
					if (!(item is Room))
						item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Room));
					otherRoom = ((Room)(item));
					if ((bool)otherRoom && (otherRoom.Properties.RareSpawnPreferred)) 
					{
						rooms.Add(otherRoom);
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, otherRoom);
					}
				}

				bool foundRareSpawnNode = false;
				NavNode rareSpawnNode = null;

				Secret_Door[] otherObjects = map.gameObject.GetComponentsInChildren<Secret_Door>(true);
				Secret_Door otherObject = null;
				// With the chance at 100 and the roll at most 99, this branch is taken whenever
				// any secret door exists, including inactive ones, because the search includes
				// them.
				if ((UnityScript.Lang.Extensions.get_length(otherObjects) > 0) && (UnityEngine.Random.Range(1, 100) <= RareSpawnBehindSecretDoorChance)) 
				{
					seed = seed + 1;
					UnityEngine.Random.seed = (int) seed;
					otherObject = otherObjects[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(otherObjects))];
					seed = seed + 1;
					UnityEngine.Random.seed = (int) seed;
					rareSpawnNode = map.FindNearestNodeTo(otherObject.transform.position);
					if (rareSpawnNode)
					{
						foundRareSpawnNode = true;
					}
				}
				if (!foundRareSpawnNode)
				{
					System.Collections.Generic.List<Room> threatRooms = ai.GetRoomsWithThreat(map);

					int highestThreatLevel = 0;
					Room bestRoom = null;

					Room threatRoom;
					for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(threatRooms); enumerator.MoveNext();)
					{
						object item = enumerator.Current;
						if (!(item is Room))
							item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Room));
						threatRoom = ((Room)(item));
						// Starting from zero means only rooms above zero can win, and on ties the
						// first room seen is kept.
						if ((bool)threatRoom && ((threatRoom.GetThreat() > highestThreatLevel)))
						{
							bestRoom = threatRoom;
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, threatRoom);
							highestThreatLevel = (int) threatRoom.GetThreat();
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, threatRoom);
						}
					}

					if ((bool)bestRoom) 
					{
						rooms.Add(bestRoom);
						Room candidateRoom;
						for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(threatRooms); enumerator.MoveNext();)
						{
							object item = enumerator.Current;
							if (!(item is Room))
								item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Room));
							candidateRoom = ((Room)(item));
							// Adds every other room tied with the best one, so the draw below is
							// spread across all of them and any preferred rooms already in the
							// list.
							if (((bool)candidateRoom) && (candidateRoom != bestRoom) && (!(candidateRoom.GetThreat() < highestThreatLevel))) 
							{
								rooms.Add(candidateRoom);
								UnityScript.Lang.UnityRuntimeServices.Update(enumerator, candidateRoom);
							}
						}
					}
					if (rooms.Count > 0)
					{
						// The bool check on rareSpawnNode below guards against a room that yields
						// no node.
						rareSpawnRoom = rooms[UnityEngine.Random.Range(0, rooms.Count)];

						seed = seed + 1;
						UnityEngine.Random.seed = (int) seed;
						rareSpawnNode = rareSpawnRoom.GetUnoccupiedNode();
						foundRareSpawnNode = true;
					}
				}
			
				if (foundRareSpawnNode && (bool)rareSpawnNode)
				{
					EncounterGroup encounter = new EncounterGroup();
					encounter.SetCharacter(rareSpawn, EncounterGroup.EncounterSlot.Center);
					Enemy_AI_Explore mob = SpawnEncounter(encounter, rareSpawnNode, "_RARE", null, MusicPlayer.SongName.MidBoss, true);
					if ((bool)mob) 
					{
						Enemy_AI_ExploreData enemyData = new Enemy_AI_ExploreData();
						mobDataList.Add(enemyData);
						enemyData.MobReference = mob;
						enemyData.IsAlive = true;
						enemyData.MobTag = mob.gameObject.name;
					}
					mob.IsRareSpawn = true;
					if ((bool)mob)
					{
						EnemyMod mod = mob.gameObject.GetComponent<EnemyMod>();
						if ((bool)mod) 
						{
							// Sets useRare on the mob's EnemyMod when that component is present.
							mod.useRare = true;
						}

						if ((bool)otherObject) 
						{
							// Whenever a secret door was picked, that door's coroutine is started
							// on this MobPlacer with the new mob.
							StartCoroutine(otherObject.SetRareMob(mob));
						}
					}
				}
			}	
		}
	}

	/// <summary>
	/// Set by SpawnNemesis; the next SpawnEncounter that instantiates a mob copies it into
	/// isNemesis and then clears it.
	/// </summary>
	[System.NonSerialized]
	public static bool spawningNemesis;
	/// <summary>
	/// Flags the next spawn as a nemesis, spawns with the encounter's own room and music overrides,
	/// and records the mob for saving; unlike PlaceMobs it does not add the mob to allMobs.
	/// </summary>
	public virtual Enemy_AI_Explore SpawnNemesis(EncounterGroup encounter, NavNode node, string s) {
		spawningNemesis = true;
		Enemy_AI_Explore enemy = SpawnEncounter(encounter, node,s);
		if ((bool)enemy) 
		{
			Enemy_AI_ExploreData enemyData = new Enemy_AI_ExploreData();
			mobDataList.Add(enemyData);
			enemyData.MobReference = enemy;
			enemyData.IsAlive = true;
			enemyData.MobTag = enemy.gameObject.name;
		}
		return enemy;
	}

	/// <summary>
	/// Collects rooms with threat above zero that allow mob spawns, and leaves out the map's
	/// nemesis room so it gets no regular encounter.
	/// </summary>
	private System.Collections.Generic.List<Room> GetRoomsWithThreat(Map map) {
		System.Collections.Generic.List<Room> allRooms = map.GetRooms();
		System.Collections.Generic.List<Room> validRooms = new System.Collections.Generic.List<Room>();

		Room room;
		for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(allRooms); enumerator.MoveNext();)
		{
			object item = enumerator.Current;
			if (!(item is Room))
				item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Room));
			room = ((Room)(item));
			if ((bool) room)
			{
				if (map.nemesisRoom == room) {
					continue;
				}
				if (room.GetThreat() > 0 && !room.Properties.NoMobSpawn)
				{
					validRooms.Add(room);
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, room);
				}
			}
		}

		return validRooms;
	}

	/// <summary>
	/// Wraps the single theme in a list for the list overload.
	/// </summary>
	public static EncounterGroup GetAppropriateEncounter(MapTheme theme, int targetPowerLevel)
	{
		System.Collections.Generic.List<MapTheme> themeList = new System.Collections.Generic.List<MapTheme>();
		themeList.Add(theme);
		return GetAppropriateEncounter(themeList, targetPowerLevel);
	}

	/// <summary>
	/// Static cache of all EncounterGroup assets, loaded once on first use and shared by every
	/// call.
	/// </summary>
	[System.NonSerialized]
	private static bool encountersLoaded = false;
	[System.NonSerialized]
	private static EncounterGroup[] allEncounters = null;
	/// <summary>
	/// Returns a copy of the encounter whose power level is nearest targetPowerLevel among those
	/// that fit any given theme, or null when none fit. Ties are weighted by rarity, with each
	/// candidate entered Rarity+1 times. For example, with target 5, A at power 4 and rarity 0 and
	/// B at power 6 and rarity 2 both differ by 1, which gives [A, B, B, B], so B is drawn three
	/// times in four.
	/// </summary>
	public static EncounterGroup GetAppropriateEncounter(System.Collections.Generic.List<MapTheme> themes, int targetPowerLevel)
	{
		EncounterGroup e = null;

		if (!encountersLoaded)
		{
			encountersLoaded = true;
			allEncounters = UnityEngine.Resources.LoadAll<EncounterGroup>("EncounterGroups");
		}

		System.Collections.Generic.List<EncounterGroup> potentialEncounters = new System.Collections.Generic.List<EncounterGroup>();

		MapTheme theme;
		for (int j = 0; j < allEncounters.Length; j++)
		{
			for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(themes); enumerator.MoveNext();)
			{
				object themeObj = enumerator.Current;
				if (!(themeObj is MapTheme))
					themeObj = Boo.Lang.Runtime.RuntimeServices.Coerce(themeObj, typeof(MapTheme));
				theme = ((MapTheme) themeObj);
				if (allEncounters[j].IsAppropriateForTheme(theme))
				{
					potentialEncounters.Add(allEncounters[j]);
					// An encounter is listed once even when several themes match it.
					break;
				}
			}
		}

		if (potentialEncounters.Count > 0)
		{
			System.Collections.Generic.List<EncounterGroup> bestEncounters = new System.Collections.Generic.List<EncounterGroup>();
			int absDiff = 1000000;

			EncounterGroup encounter;
			for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(potentialEncounters); enumerator.MoveNext();)
			{
				object item = enumerator.Current;
				if (!(item is EncounterGroup))
					item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(EncounterGroup));
				encounter = ((EncounterGroup) item);
				int diffFromTarget = UnityEngine.Mathf.Abs(encounter.PowerLevel() - targetPowerLevel);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, encounter);
				if (diffFromTarget < absDiff)
				{
					absDiff = diffFromTarget;
					bestEncounters.Clear();
					for (int i = 0; i <= (int)encounter.Rarity; i++)
					{
						bestEncounters.Add(encounter);
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, encounter);
					}
				}
				else if (diffFromTarget == absDiff)
				{
					for (int i = 0; i <= (int)encounter.Rarity; i++)
					{
						bestEncounters.Add(encounter);
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, encounter);
					}
				}
			}

			// Instantiate returns a copy, so callers can change the encounter without touching the
			// loaded asset.
			e = UnityEngine.Object.Instantiate(bestEncounters[(UnityEngine.Random.Range(0, bestEncounters.Count))]);
			seed = seed + 1;
			UnityEngine.Random.seed = (int) seed;
		}
		else if (DEBUG_LogPlacements)
		{
			UnityEngine.Debug.Log("No appropriate encounter found!");
		}

		return e;
	}

	/// <summary>
	/// Spawns with no name suffix, so two such mobs of the same character share a name and a tag,
	/// and tag lookups then act on the first record.
	/// </summary>
	public static Enemy_AI_Explore SpawnEncounter(EncounterGroup encounter, NavNode node)
	{
		return SpawnEncounter(encounter, node, "", encounter.BattleroomOverride, encounter.BattleMusicOverride);
	}

	public static Enemy_AI_Explore SpawnEncounter(EncounterGroup encounter, NavNode node, string s)
	{
		return SpawnEncounter(encounter, node, s, encounter.BattleroomOverride, encounter.BattleMusicOverride);
	}

	/// <summary>
	/// Uses the node nearest the position on the current map.
	/// </summary>
	public static Enemy_AI_Explore SpawnEncounter(EncounterGroup encounter, UnityEngine.Vector3 v)
	{
		NavNode node = Game.GetMap().FindNearestNodeTo(v);
		return SpawnEncounter(encounter, node, "", encounter.BattleroomOverride, encounter.BattleMusicOverride);
	}

	public static Enemy_AI_Explore SpawnEncounter(EncounterGroup encounter, NavNode node, string nameSuffix, UnityEngine.GameObject battleRoomOverride, MusicPlayer.SongName battlemusicoverride)
    {
		return SpawnEncounter(encounter, node, nameSuffix, battleRoomOverride, battlemusicoverride, false);
    }

	/// <summary>
	/// Does the spawn that every overload ends in: instantiates the encounter's explore model at
	/// the node, names it, adds and sets up the AI and mover components, registers the mob with
	/// MobManager, and copies loot settings. An encounter with no characters spawns nothing and
	/// returns null. The GameObject name set here becomes the MobTag that the other methods match
	/// on.
	/// </summary>
	public static Enemy_AI_Explore SpawnEncounter(EncounterGroup encounter, NavNode node, string nameSuffix, UnityEngine.GameObject battleRoomOverride, MusicPlayer.SongName battlemusicoverride, bool force)
	{
		bool logDrops = true;
		Enemy_AI_Explore mob = null;
		if (encounter.NumberOfCharacters() <= 0)
		{
			if (DEBUG_LogPlacements)
			{
			    UnityEngine.Debug.LogError("Attempted to spawn an empty encounter!");
			}
		}
		else
		{
			UnityEngine.GameObject enemyGO = UnityEngine.Object.Instantiate(encounter.ExploreModeGameObject(), node.transform.position, UnityEngine.Quaternion.identity);
			Character enemyChar = enemyGO.GetComponent<Character>();
			// The name is Encounter_, the character name, an underscore and the suffix; the suffix
			// _RARE therefore gives a double underscore.
			enemyGO.name = "Encounter_" + enemyChar.GetName() + "_" + nameSuffix;
			enemyGO.transform.localScale = enemyChar.GetMobExploreScalar();

			mob = enemyGO.AddComponent<Enemy_AI_Explore>();
			if (!_mission)
			{
				_mission = Game.GetMission();
			}
			if (enemyChar.stealthInExplore)
			{
				mob.IsStealth = true;
			}
			mob.DifficultyMod = 0;
			enemyChar._mobLevel = _mission.GetMobLevel();
			mob.MobLevel = _mission.GetMobLevel();
			mob.SetBattleMobs(encounter.BattleMobs());
			// A zero song value means no override, so the mob keeps its default music.
			if (battlemusicoverride != 0)
			{
				mob.BattleMusicOverride = battlemusicoverride;
			}
			if (enemyChar.FMOD_moveEvent != "")
				mob.FMOD_moveEvent = enemyChar.FMOD_moveEvent;
			mob.SetBattleroomOverride(battleRoomOverride);
			mob.mobExploreYOffset = enemyChar.mobExploreYOffset;
			mob.isNemesis = MobPlacer.spawningNemesis;
			MobManager.GetInstance().AddMob(mob);
			// Cleared right after use, so each SpawnNemesis call flags only the one mob it spawns.
			MobPlacer.spawningNemesis = false;

			CharacterExploreMover mover = enemyGO.AddComponent<CharacterExploreMover>();
			mover.SetCharacter(enemyChar);
			mover.PositionOffset = enemyChar.mobExploreYOffset;
			if (force)
			{
				mover.SetCurrentNode(node, true); 
			} 
			else 
			{
				mover.SetCurrentNode(node);
			}
			mob.SetMover(mover);
			
			// logDrops is always true, so loot is copied when the encounter always drops loot or
			// the mission's drop flag is set.
			if (encounter.AlwaysDropLoot || (Game.GetMission().FLAG_mobsDropLoot == logDrops))
			{
				mob.Loot = encounter.Loot;
				mob.UseRarity = encounter.UseRarity;
				mob.ItemRarity = encounter.ItemRarity;
				mob.ItemMin = encounter.ItemMin;
				mob.ItemMax = encounter.ItemMax;
				mob.IncludeThese = encounter.IncludeThese;
			}
		}
		return mob;
	}

	[System.NonSerialized]
	private static MobPlacer _instance;
	/// <summary>
	/// On the first call, finds and caches the first MobPlacer in the loaded scenes; when there is
	/// none it logs an error and returns null. Unity's overloaded == treats a destroyed cached
	/// instance as null, so it is looked up again.
	/// </summary>
	public static MobPlacer GetInstance()
	{
		if (_instance == null)
		{
			MobPlacer._instance = (MobPlacer)UnityEngine.Object.FindObjectOfType(typeof(MobPlacer));
			if (_instance == null)
			{
				UnityEngine.Debug.LogError("MobPlacer.GetInstance(): No MobPlacer component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
			}
		}
		return MobPlacer._instance;
	}
}
