/*
 * Builds a mission level and puts the player into it through one coroutine, StartGame, which calls
 * the mission's map generators in a fixed order. Most steps are followed by `yield return null`,
 * spreading the work over frames while the loading bar advances. When the static MissionSaveData
 * is set, saved mission and map state are applied after generation, and the player spawns at the
 * nav node nearest the saved position; otherwise the player uses the map's spawn node. The player
 * must exist before the minimap, mob check and combat setup that follow. The class also holds
 * simple state (game state string, room id, start node) and a lazily found singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


[System.Serializable]
public class Main : MonoBehaviour
{
	/// <summary>
	/// Holds a literal string; the default is the text "null", not a null reference. StartGame sets
	/// it to "explore" before any map generation runs.
	/// </summary>
	public string gameState = "null";
	public PlayerMain playerScript;
	
	PlayerControl player;
	NavNode playerStartNode;
	Vector3 initialPlayerRotation;
	
	public UnityScript.Lang.Array mobsArray = new UnityScript.Lang.Array();
	MobManager mobManager;
	CombatManager CombatManagerScript;
	
	/// <summary>
	/// Read only by DEBUG_FLAGS at the end of StartGame; while both flags are false, neither debug
	/// action runs.
	/// </summary>
	bool DEBUG_noEnemies = false;
	bool DEBUG_alwaysDrawMobs = false;
	
	int currentRoomId;
	
	public GameObject[] miniMapFragments;
	int miniMapRange = 500;
	
	public LayerMask roomLayerRay = -1;
	
	/// <summary>
	/// Static, so it is set before StartGame runs and read there to choose between loading and
	/// fresh start. It is cleared near the end of StartGame.
	/// </summary>
	[System.NonSerialized] public static SaveData MissionSaveData;

	/// <summary>
	/// Must be run with StartCoroutine. Steps are ordered: items and events are generated before
	/// mobs, and mobs before traps, doors and the player.
	/// </summary>
	public virtual IEnumerator StartGame()
	{
		bool executeDebug = true;
		
		Mission mission = Game.GetMission();
		UI_LoadingScreen loader = UI_LoadingScreen.GetInstance();
		if (loader != null)
			loader.SetLoadingBar(0.50f);
		
		// Cached here because InitCombatManager later passes the player to this instance.
		CombatManagerScript = CombatManager.GetInstance();
		
		InitMobManager();
		InitStoryteller();
		DoStorytellerEvents();

		if (loader != null)
			loader.SetLoadingBar(0.55f);

		yield return null;

		SetGameState ("explore");
		
		if (loader != null)
			loader.SetLoadingBar(0.60f);

		yield return null;
		
		Map map = mission.GetMap();
		int phase = 0;

        MusicPlayer.GetInstance().PlaySong(map.GetMapTrack());
        StartCoroutine(MusicPlayer.GetInstance().PlayAmbientSong(map.GetAmbientTrack()));
        yield return null;
		
		yield return null;

		// Generate Mini-events.
        map.GenerateMiniEvents_Terminal();
		yield return null;

		// Clean up the quest target items before we start spawning other things
		mission.GetPrimaryObjective().CleanUp_QuestElements();
		
		// Create Mission Item Replacement Nodes for the generation phase
		mission.CheckCustomization();
		yield return null;
		
		CredGenerator credGen = CredGenerator.GetInstance();
		if (credGen != null) {
			// The credstick amount is based on the retail cost of an item at the mission's mob
			// level.
			credGen.GenerateCredsticks(ItemGenerator.GetInstance().GetRetailCostForItem(mission.GetMobLevel()));
		}
		map.GenerateSecretDoors();

		if (loader != null)
			loader.SetLoadingBar(0.65f);

		// Generate Mini-events.
		yield return null;
		map.GenerateWallSafe();
		yield return null;
		map.GenerateDataJacks();
		yield return null;
		map.GenerateJammedDoors();
		yield return null;
		map.GenerateSecurityDoors();
		yield return null;
		
		// Handle Ragnarok here first, as the hologram itself is a large particle fx
		if (Game.GetPlayerInfo().Inventory.GetItemWithTag("RAGNAROK_MISSION") != null) {
			// Started but not awaited; the two following yields only give it two frames before
			// generation continues.
			StartCoroutine(map.GenerateRagnarokObjective());
			yield return null;
			yield return null;
		}
		
		if (loader != null)
			loader.SetLoadingBar(0.70f);

		map.GenerateEvents();
		yield return null;
		
		// Generate Other Things
		yield return null;
		map.GenerateLoreItem();
		yield return null;
		map.GenerateFactionItems();
		yield return null;
		map.GenerateMiniEvents_Item();
		yield return null;
		map.GenerateFactionItemFillers();
		yield return null;
		map.GenerateMiniEvents_Hatch();
		yield return null;
		map.GenerateMiniEvents_Robots();
		yield return null;
		map.GenerateMiniEvents_VendingMachines();
		yield return null;
		map.GenerateMiniEvents_Wall();
		yield return null;
		map.GenerateMiniEvents_Filler();
		// Generate Mobs
		yield return null;
		// Runs after every item and mini-event generator so that mob placement sees the final set
		// of locations.
		map.CleanUpInteractiveItemLocations();
		// NOTE: Ideally we should have filled these locations
		//	so that the mobs don't end up hiding behind an object
		//	and sitting still - but I can't figure out a group logic system yet
		yield return null;
		MobPlacer.GetInstance().PlaceMobs(mission);
		yield return null;
		
		if (loader != null)
			loader.SetLoadingBar(0.75f);

		Cartographer.GetInstance().SetTraps();
		yield return null;

		// Generate Hack Map
		if (Game.GetIsWireLive() == true) {
			map.GenerateHackMap();
			yield return null;
		}
		map.GatherDoors();
		yield return null;
		
		// After this, the Atlas object and the game's map list are gone, so any generation that
		// needs them has to come earlier.
		Destroy (Atlas.GetInstance().gameObject);
		Game.GetInstance().ClearMaps();
		yield return null;

		// Turned on only after generation, so the save loading and play that follow run with
		// logging enabled.
		map.SetDestructionLogging(true);
		
		// If saved data exists, apply it now.  Otherwise, skip this step
		if (MissionSaveData != null)
		{
			if (loader != null)
				loader.SetLoadingBar(0.80f);
		
			yield return null;
			yield return null;
			// `yield return StartCoroutine` waits for the mission load to finish before the map
			// load starts, so the two loads never overlap.
			yield return StartCoroutine(Game.GetMission().LoadFrom(MissionSaveData.MISSION_Data));
			
			if (loader != null)
				loader.SetLoadingBar(0.90f);
		
			yield return null;
			yield return null;
			yield return StartCoroutine(map.LoadFrom(MissionSaveData.MISSION_MapData));
			
			if (loader != null)
				loader.SetLoadingBar(1.00f);
		
			yield return null;
			
		}
		else
		{
			if (loader != null)
				loader.SetLoadingBar(1.00f);
		}

		// Apply the player position and rotation from saved data
		if (MissionSaveData != null)
		{
			Vector3 savedPosition = new Vector3(MissionSaveData.MISSION_PlayPositionX, MissionSaveData.MISSION_PlayPositionY, MissionSaveData.MISSION_PlayPositionZ);
			// Snaps the saved coordinates to the closest nav node; the player starts on that node,
			// not at the exact saved point.
			NavNode savedMapNode = map.FindNearestNodeTo(savedPosition);
			
			InitPlayer(savedMapNode, map.InitialPlayerRotation);
			Room playerCurrentRoom = player.Mover.GetCurrentNode().GetRoom();
		}
		else
			InitPlayer(map.GetPlayerSpawnNode(), map.InitialPlayerRotation);

		// Depends on `player`, so it must follow one of the InitPlayer calls above.
		minimapSize.GetInstance().SetPlayer(player.gameObject);
		MobManager.GetInstance().CheckForPlayer();
		InitCombatManager();
		yield return null;

		MapOccluder.CheckOcclusion();
		yield return null;
		
		player.UpdateGameState("explore");
		yield return null;	
		
		// Apply Rotation from saved data.  Occurs here to override anything set in generation
		if (MissionSaveData != null)
			PlayerControl.GetInstance().LoadRotation((MissionSaveData.MISSION_MapData as MapData).playerRotX,
				(MissionSaveData.MISSION_MapData as MapData).playerRotY);

		// Unload the Assets Scene (PseudoLoader)
		yield return StartCoroutine(MissionLoader.GetInstance().UnloadLoadingScene());

		// The save data is cleared only after the loading scene is unloaded and a frame has ended.
		yield return new WaitForEndOfFrame();

		// Just in case, because sometimes when we relaunch the game, it doesn't
		//	reset it to null in this update cycle?
		MissionSaveData = null;

		AsyncOperation async = Resources.UnloadUnusedAssets();
		yield return async;
		
		// Forced after unused assets are unloaded, so it runs while the loading screen is still
		// covering the view, before FadeIn.
		System.GC.Collect();
		CameraFader.GetInstance().FadeIn();

        if (MainScreen.GetInstance())
            MainScreen.GetInstance().CleanupMissionSaveData();

        DEBUG_FLAGS();
		
		Game.GetInstance().MissionStart();
		
		// These flags are reset only after MissionStart, so they stay set for the whole load.
		Game.ExecutingMissionLoad = false;			
		
		Game.IsBuildingMap = false;
		Game.SetExploreLockEscKey(false); // set by MissionLoader.Load while the mission loads
		Map.UseMapSeed();		
		
		yield return new WaitForEndOfFrame();
		
		async = null;
	}

	void InitCombatManager() {
		// Not awaited, so combat setup keeps running alongside the rest of StartGame.
		StartCoroutine(CombatManagerScript.Init(player));
	}
	
	void InitStoryteller() {
		Storyteller.GetInstance().Init();
	}
	
	void DoStorytellerEvents() {
		Storyteller.GetInstance().BeginMapEvents();
		Storyteller.GetInstance().GenerateEvents();
	}
	
	void InitMobManager()
	{
		// Takes the MobManager from the scene object named "Main" instead of from this component's
		// own object.
		mobManager = GameObject.Find("Main").GetComponent<MobManager>();
		mobManager.Init();
	}

	public virtual void InitPlayer(NavNode node, Vector3 initPlayerRot)
	{
		// The player prefab is created at the origin, then Init receives the start node; rotation
		// is applied as local Euler angles after Init.
		GameObject playerGO = Instantiate(Resources.Load("Prefabs/Player"),new Vector3(0,0,0), Quaternion.identity) as GameObject;			
		player = playerGO.GetComponent<PlayerControl>();
		player.Init(node);
		player.transform.localEulerAngles = initPlayerRot;
		player.gameObject.name = "Player";
	}

	public virtual void DEBUG_FLAGS()
	{
		bool executeDebug = true;
		// Each action runs only when its flag equals true; if both are set, mobs are primed and
		// then destroyed.
		if(DEBUG_alwaysDrawMobs == executeDebug)
			mobManager.PrimeAll();
		if(DEBUG_noEnemies == executeDebug)
			mobManager.DestructAll();
	}

	public virtual NavNode[] GetNavNodesArray() {
		// Reads the game's current map, not the map local to StartGame.
		return Game.GetMap().GetNavNodes().ToArray();
	}
	
	public virtual int GetNavNodesCount() {
		return Game.GetMap().GetNavNodes().Count;
	}

	/// <summary>
	/// Only stores the values; StartGame places the player from the map's own spawn node and
	/// rotation, not from these.
	/// </summary>
	public virtual void SetPlayerStart(NavNode node, Vector3 initRot){
		playerStartNode = node;
		initialPlayerRotation = initRot;
	}

	public virtual NavNode GetPlayerStartNode()
	{return playerStartNode;}

	public virtual Room[] GetRoomArray()
	{
		return Game.GetMap().GetRooms().ToArray();
	}

	public virtual void SetCurrentRoomId(int id)
	{currentRoomId = id;}

	public virtual int GetCurrentRoomId()
	{return currentRoomId;}

	public virtual void SetGameState(string @string){gameState = @string;}
	public virtual string GetGameState(){return gameState;}
	
	public virtual void UpdateGameState(){
	}

/// <summary>
/// Cached on first lookup. GetInstance finds the first Main in the scene, logs an error if there is
/// none, and returns null in that case.
/// </summary>
[System.NonSerialized] public static Main _instance;
        public static Main GetInstance()
        {
            if (_instance == null)
            {
                _instance = (Main)GameObject.FindObjectOfType(typeof(Main));
                if(_instance == null)
                    Debug.LogError("Main.GetInstance(): No Main component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
            }

            return _instance;
        }
}
