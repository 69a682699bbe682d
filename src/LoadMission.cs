/*
 * Heals every living party member to full health and refills each character's shield, then, if a
 * mission is set, records it as complete and opens the debrief view for it; this runs on scene
 * start and again after each level load.
 */
using UnityEngine;


[System.Serializable]
public class LoadMission : MonoBehaviour {

	//UI views
	public Menu_Debrief missionReturn;

	// Use this for initialization
	public void Start () {
		Initialize();
	}

	public void OnLevelWasLoaded(int level){
		Initialize();
	}

	void Initialize(){
		ResetCharacters();
		ShowAppropriateUIView();
	}

	void ResetCharacters(){
		PlayerInfo info = Game.GetPlayerInfo();
		
		if(info != null){
			foreach(PlayerCharacter pc in info.Party.AllCharacters){
				// Dead characters keep their hit points, but their shields are still refilled.
				if(pc.GetIsAlive() == true){
					pc.hP_current = pc.hP_max;
					pc.SetIsAlive(true);
				}
				
				Item_Shield shield = pc.Inventory.GetShield();
				if(shield != null)
					shield.CurrentCapacity = shield.MaxCapacity;
			}
		}
	}

	void ShowAppropriateUIView(){
		Mission mission = Game.GetMission();
		if(mission != null){
			if(missionReturn == null){
				Debug.LogError("No mission return uiview found!");
				return;
			}
			
			// Completion is recorded only once a debrief view is assigned.
			Game.GetPlayerInfo().Progression.Complete(mission);
			
			missionReturn.gameObject.SetActive(true);
			missionReturn.SetMission(mission);
		}
	}
}
