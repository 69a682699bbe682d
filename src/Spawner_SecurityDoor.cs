/*
 * Spawner that may place a security-door object in Awake and then always removes itself. The roll
 * works as in Spawner_JammedDoor: SpawnChance plus SpawnChanceDifficultyBoost times the mission
 * difficulty, with AlwaysSpawn forcing it. The spawned SecurityDoor receives this rating,
 * optionally raised by difficulty. Init is not called from here.
 */
using UnityEngine;

[System.Serializable]
public class Spawner_SecurityDoor : Spawner {
	public SecurityDoor.SecurityDoorRating SecurityRating = SecurityDoor.SecurityDoorRating.Low;
	public bool ModByMissionDifficulty = true;
	public int SpawnChanceDifficultyBoost=10;
	public bool AlwaysSpawn=false;
	public Spawner_SecurityDoor()
	{

	}
	
	
	
	public override void Awake()
	{
		if ((helper)) Destroy(helper);
		
		// spawn the item
		if ((@object))
		{
			if (AlwaysSpawn)
				SpawnChance = 100000;
			
			// Random.Range(1, 100) yields 1 to 99; a threshold of 50 spawns on rolls 1 to 50.
			if ((Random.Range(1, 100) <= (SpawnChance + (SpawnChanceDifficultyBoost*Game.GetMission().GetDifficultyMod())  )))
			{
				GameObject go = Instantiate (@object, this.transform.position, Quaternion.identity);
				
				if ((inheritRotation))
					go.transform.localEulerAngles = this.transform.localEulerAngles;
				
				if ((attachToRoom))
					go.transform.SetParent(this.transform.parent.transform);
				
				SecurityDoor sec = go.GetComponent<SecurityDoor>();
				if ((sec))
				{
					sec.SecurityRating = SecurityRating;
					// Example: Medium with difficulty 3 gives 1 + 3 = 4, clamped to Ultra.
					if (ModByMissionDifficulty)
						sec.ModSecurityRating(Game.GetMission().GetDifficultyMod());
				}
				
				
			}
			
			
		}
		
		// destroy us
		Destroy(this.gameObject);
	}
	
}
