/*
 * At Start this creates a GameObject named "Sandbox Mission" holding a Mission that uses
 * MapPrefab. It makes that the game's mission and accepts it, then hands it to the scene's
 * MissionLoader to initialise directly. If no MissionLoader exists, it only logs an error.
 */
using UnityEngine;

[System.Serializable]
public class Debug_MapAutoLoader : MonoBehaviour {

	public Map MapPrefab;

	// START
	public virtual void Start () {
		Load();
	}

	//===============================================
	// Load
	//===============================================
	private void	Load() {
		var go = new GameObject();
		go.name = "Sandbox Mission";
		var mission = go.AddComponent<Mission>();
		mission.MapPrefab = MapPrefab;

		InitializeMission(mission);
	}

	//===============================================
	// InitializeMission
	//===============================================
	private void	InitializeMission(Mission mission) {
		// The mission is set and accepted before the loader is searched for, so it is already
		// current even when no loader is found.
		Game.SetMission(mission);
		mission.Accept();

		//start the mission
		var missionLoader = FindObjectOfType<MissionLoader>();
		if(missionLoader != null)
			missionLoader.DEBUG_ForceInitializeMission(mission);
		else
			Debug.LogError("No MissionLoader found.  Is the Core prefab in the scene?");
	}
}
