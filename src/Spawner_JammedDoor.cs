/*
 * Spawner that may place a jammed-door object and then always removes itself. The spawn chance
 * grows with mission difficulty, and AlwaysSpawn forces a spawn. The new object's JammedDoor gets
 * this spawner's rating, optionally raised by the difficulty modifier. With SpawnOnAwake the roll
 * happens in Awake; otherwise an outside SM_Spawn call performs it and also jams at once.
 */
using UnityEngine;

[System.Serializable]
public class Spawner_JammedDoor : Spawner {
	public SecurityDoor.SecurityDoorRating SecurityRating = SecurityDoor.SecurityDoorRating.Low;
	public bool ModByMissionDifficulty = true;
	public int SpawnChanceDifficultyBoost=10;
	public bool AlwaysSpawn=false;
	public bool SpawnOnAwake = true;
	public Spawner_JammedDoor()
	{

	}

	public override void Awake()
	{
		if ((helper)) Destroy(helper);
		
		if (SpawnOnAwake)
			SM_Spawn ();

	}
	
	
	public virtual void SM_Spawn()
	{
		
		// spawn the item
		if ((@object))
		{
			if (AlwaysSpawn)
				SpawnChance = 100000;
			// Example: SpawnChance 40, boost 10, difficulty 2 gives a threshold of 60, so rolls 1
			// to 60 out of 1 to 99 spawn.
			if ((Random.Range(1, 100) <= (SpawnChance + (SpawnChanceDifficultyBoost*Game.GetMission().GetDifficultyMod()))  ))
			{
				GameObject go = Instantiate (@object, this.transform.position, Quaternion.identity);
				
				if ((inheritRotation))
					go.transform.localEulerAngles = this.transform.localEulerAngles;
				
				if ((attachToRoom))
					go.transform.SetParent(this.transform.parent.transform);
				
				JammedDoor sec = go.GetComponent<JammedDoor>();
				if ((sec))
				{
					// The rating is set before the difficulty change, so the change builds on it
					// and is clamped to Ultra.
					sec.SecurityRating = SecurityRating;
					if (ModByMissionDifficulty)
						sec.ModSecurityRating(Game.GetMission().GetDifficultyMod());
				}
				// SM_Jam is called here only on the late-spawn path; spawning in Awake leaves the
				// object unjammed.
				if (!SpawnOnAwake)
				{
					if ((sec))
						sec.SM_Jam();
				}
				
				
			}
			
			
		}
		
		// destroy us
		Destroy(this.gameObject);
		
	}
	
	
}
