/*
 * Moves the game into a mission. Load accepts the current mission and keeps its object alive
 * across scene changes, then starts LoadAsync. LoadAsync runs LoadScene, which swaps in the
 * SC_Loading scene and adds the mission scene on top. It then fades the music and starts
 * InitializeMission, which builds the map, party, events and objectives, then starts Main's game.
 * Boolean flags turn overlapping calls of each step into no-ops, and the static MissionSaveData
 * carries saved state into one mission start.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


[Serializable]
public class MissionLoader : MonoBehaviour {
	public string MissionSceneName = "StarCrawlers_Mission";
	public AsyncOperation async;
	protected bool musicFaded = false;

	public UI_LoadingScreen loadingScreen;
	
	/// <summary>
	/// Static, so data set before the scene change is still there when InitializeMission reads it;
	/// that method clears it at its end.
	/// </summary>
	[NonSerialized]
	public static SaveData MissionSaveData;

	public List<string> LoadingTips = new List<string>();

	public virtual void SetLoadingScreen(UI_LoadingScreen s){loadingScreen = s;}

	/// <summary>
	/// Returns an empty string for an empty list; the int Range excludes its upper bound, so three
	/// tips give index 0, 1 or 2.
	/// </summary>
	public virtual string GetLoadingTip()
	{
		string tip = string.Empty;
		
		if (LoadingTips.Count > 0)
			tip = LoadingTips[UnityEngine.Random.Range(0,LoadingTips.Count)];
			
		return tip;
	}
	bool isLoadingSceneAsync = false;
	
	IEnumerator LoadAsync ()
	{
		if (isLoadingSceneAsync==false) {
			isLoadingSceneAsync = true;
			// Waits two frame ends after the mission scene becomes active, then fades both the hub
			// and title songs.
			yield return StartCoroutine (LoadScene (MissionSceneName));
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
			MusicPlayer.GetInstance ().FadeHubSong ();
			MusicPlayer.GetInstance ().FadeTitleSong ();
			yield return new WaitForSeconds (1f);
			// ... continue loading after second scene activated
			StartCoroutine (InitializeMission (Game.GetMission ()));
			isLoadingSceneAsync = false;
		}
	}
	/// <summary>
	/// DontDestroyOnLoad keeps the object through the Single-mode load of SC_Loading, and the hide
	/// flag keeps unused-asset unloading from releasing it.
	/// </summary>
	private void NoCleaning (GameObject Obj)
	{
		// Prevent object cleaning
		Obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
		DontDestroyOnLoad (Obj);
	}
	bool loadingActive = false;
	public virtual void Load()
	{
		if (loadingActive == true)
			return;

		loadingActive = true;

		// Prevent exit while loading
		Game.SetExploreLockEscKey (true);
                
		Game.GetMission().Accept();
		// DontDestroyOnLoad acts only on root objects, so the mission is detached first; otherwise
		// SC_Loading's load would destroy it.
		Game.GetMission().gameObject.transform.SetParent(null);
		NoCleaning(Game.GetMission().gameObject);

		StartCoroutine(LoadAsync());
		loadingActive = false;
	}



	bool asyncSet = false;

	bool isLoadingScene = false;
	/// <summary>
	/// Fades out, replaces every open scene with SC_Loading, fades back in, then loads the target
	/// scene additively with activation held back.
	/// </summary>
	public virtual IEnumerator LoadScene(string sceneName)
	{
		if (isLoadingScene == false) {

			isLoadingScene = true;
			CameraFader.GetInstance ().FadeOut ();

			yield return new WaitForSeconds (0.5f);
			yield return SceneManager.LoadSceneAsync ("SC_Loading", LoadSceneMode.Single);
			yield return new WaitForEndOfFrame ();
			CameraFader.GetInstance ().FadeIn ();
			yield return new WaitForSeconds (1f);
			async = SceneManager.LoadSceneAsync (sceneName, LoadSceneMode.Additive);
			// With activation disabled the operation's progress stops at 0.9, which is why the
			// loop below waits for 0.9 rather than 1.
			async.allowSceneActivation = false;
			UI_LoadingScreen loader = UI_LoadingScreen.GetInstance ();
			if (loader) {
						// After SetAsync, the loading screen gets the operation to track;
						// otherwise it gets null and a fixed bar of 0.15. The flag resets either
						// way, so SetAsync affects one load.
						if (asyncSet) { 
							loader.SetAsync (async); 
							asyncSet = false;
						} else {
							loader.SetAsync (null);
							asyncSet = false; 
							loader.SetLoadingBar (0.15f); 
						}
			}
			while (async.progress < 0.9f) { yield return null; }
			async.allowSceneActivation = true; 
			yield return async; 
			while (async.isDone == false) { yield return null; }
			// Making the mission scene active means objects created from here on go into it rather
			// than into SC_Loading.
			SceneManager.SetActiveScene (SceneManager.GetSceneByName (sceneName));
			Scene active = SceneManager.GetActiveScene ();
			isLoadingScene = false;
		}
	}

	public virtual void SetAsync () { asyncSet = true; }

	bool unloadingLoading = false;
	/// <summary>
	/// Fades out and unloads SC_Loading only if it is loaded. The flag skips overlapping calls and
	/// is cleared on both paths.
	/// </summary>
	public virtual IEnumerator UnloadLoadingScene()
	{
		if (unloadingLoading == false){

			unloadingLoading = true;
			if (SceneManager.GetSceneByName("SC_Loading").isLoaded) {

				CameraFader.GetInstance().FadeOut();
				yield return new WaitForSeconds(1f);
				yield return new WaitForEndOfFrame();

				yield return SceneManager.UnloadSceneAsync(
				                                    "SC_Loading"
				                                   );
				unloadingLoading = false;
			} else unloadingLoading = false;
		}
	}


	public virtual void Start() {
		// Keeps the loader alive through SC_Loading's Single-mode load, so the coroutines it runs
		// are not stopped.
		NoCleaning(gameObject);
	}

	/// <summary>
	/// Sets up a mission directly without the scene loads, first calling Game.Initialize when there
	/// is no player info.
	/// </summary>
	public virtual void DEBUG_ForceInitializeMission (Mission mission)
	{
		if (Game.GetPlayerInfo () == null)
			Game.Initialize ();

		StartCoroutine (InitializeMission (mission));
	}

	/// <summary>
	/// UnityEngine.Random and the cartographer take the same seed, from the save when there is one
	/// and otherwise from the mission's original seed. The loading bar steps from 0.3 to 0.5 as
	/// map, party, objectives and quest elements are set up.
	/// </summary>
	IEnumerator InitializeMission (Mission mission)
	{
		Game.IsLoadingMission = false;
		Game.IsBuildingMap = true;

		PlayerControl.SetIsLocked (false);

		if (MissionSaveData != null)
			UnityEngine.Random.seed = (int)MissionSaveData.MISSION_Seed;
		else
			UnityEngine.Random.seed = (int)mission.GetOriginalMissionSeed ();

		///////////////////////////
		// Set up the map
		
		UI_LoadingScreen loader = UI_LoadingScreen.GetInstance ();
		if (loader) {
			loader.SetAsync (null);
			loader.SetLoadingBar (0.3f);
		}
		Cartographer cartographer = Cartographer.GetInstance ();
		cartographer.Init ();
		
		if (MissionSaveData != null)
			cartographer.SetCartographerSeed (MissionSaveData.MISSION_Seed);
		else
			cartographer.SetCartographerSeed (mission.GetOriginalMissionSeed ());
			
		mission.SetMap (cartographer.BuildMap (mission));
		
		
		///////////////////////////////////
		// wait a little before continuing
		
		yield return null;
		yield return null;
		
		if (loader)
			loader.SetLoadingBar (0.35f);
		yield return null;

		// Apply any mission mods to the game (should only be 1 or so, at the start)
		// This should happen before events are initialized, as some mods place events.
		
		MissionMod[] missionMods = mission.gameObject.GetComponentsInChildren<MissionMod> (true);
		for (int i = 0, count = missionMods.Length; i < count; i++) {
			
			// The Unity null check skips components that have been destroyed; the search above
			// also includes inactive children.
			if (missionMods [i])
				missionMods [i].ApplyMissionMod (mission);
		}
		
		InitializePreplacedEvents ();
		
		///////////////////////////
		// Set up the party
		
		PlayerMain playerMain = PlayerMain.GetInstance ();
		if (playerMain == null)
			Debug.LogError ("No PlayerMain script found in the scene!");
		else {
			playerMain.Inventory = Game.GetPlayerInfo ().Inventory;
			playerMain.Init (Game.GetPlayerInfo ().Party.SelectedCharacters);
		}
		
		if (loader)
			loader.SetLoadingBar (0.4f);
		yield return null;
		
		///////////////////////////
		// Check everything's all good and start the game!
		
		Main main = Main.GetInstance ();
		
		// Hands the save to Main before the end of this method clears the static field.
		if (MissionSaveData != null)
			Main.MissionSaveData = MissionSaveData;

		///////////////////////////////
		// Mission objectives
		
		InitializePreplacedObjectives (mission);
		
		if (loader)
			loader.SetLoadingBar (0.45f);
		yield return null;
		///////////////////////////////
		// Spawn quest elements
		
		Game.GetMap ().ClearPlayerSpawnRoom ();
		// Allow cleanup of previous components ...
		yield return null;
		yield return null;

		yield return null;
		mission.SpawnQuestElements (Game.GetMap ());
		
		Game.GetPlayerInfo().Progression.SpawnEvents (mission);
		
		if (loader)
			loader.SetLoadingBar (0.5f);

		yield return null;
		// StartGame runs as a coroutine owned by this loader, not by Main.
		if (main == null)
			Debug.LogError ("No Main script found in the scene!");
		else
			StartCoroutine (main.StartGame ());
		// Cleared so a later mission without save data falls back to its original seed.
		MissionSaveData = null;
	}


	public virtual void DestroyLoadScreen()
	{
		if (loadingScreen)
			Destroy(loadingScreen.gameObject);
	}

	public virtual void ClearLoadingAsync ()
	{
		if (loadingScreen)
			loadingScreen.async = null;
	}

	/// <summary>
	/// FindObjectsOfType returns only active objects, so inactive objectives are never added, even
	/// if flagged for mission start.
	/// </summary>
	void InitializePreplacedObjectives (Mission mission)
	{
		MissionObjective[] objectives = (MissionObjective[]) FindObjectsOfType(typeof(MissionObjective));
		foreach (MissionObjective objective in objectives) {
			
			if (objective.ActiveAtMissionStart)
				mission.AddObjective (objective);
		}
	}

	void InitializePreplacedEvents ()
	{
		// Looks through inactive children too, but initializes only triggers that report
		// themselves active.
		EventTrigger[] events = Game.GetMap ().gameObject.GetComponentsInChildren<EventTrigger> (true);
		foreach (EventTrigger eventTrigger in events) {
			
			if (eventTrigger && eventTrigger.GetIsActive ())
				eventTrigger.Init ();
		}
	}

	/// <summary>
	/// Cached on the first lookup; searched again only if the cached loader was destroyed, logging
	/// an error when none exists.
	/// </summary>
	[NonSerialized]
	static MissionLoader _instance;
	
	public static MissionLoader GetInstance ()
	{
		if (_instance == null) {
			_instance = FindObjectOfType<MissionLoader> ();
			
			if (_instance == null)
				Debug.LogError ("MissionLoader.GetInstance(): No MissionLoader component found!  Make sure there's exactly one in the scene somewhere if it will be used!");

		}
		return _instance;
	}
}
