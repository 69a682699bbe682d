using UnityEngine;

[System.Serializable]
public class EFFECT_DEBUG_TAUNT : Effect {

	public bool trigger = false;

	// Update is called once per frame
	public override void Update () {

		// Makes every mob in combat taunt onto the target; assumes a CombatManager exists and each
		// mob has battle AI.
		if (trigger == true)
		{
			// Find the target if none are specified
			if (!target)
			{
				// With no Character here, target stays null and mobs are given a null taunt
				// target.
				target = this.gameObject.GetComponent<Character>();
			}

			// Reset the trigger
			trigger = false;

			// Find all mobs in combat
			Character[] mobs = CombatManager.GetInstance().GetMobArray();

			// Iterate through all mobs in combat
			foreach (Character m in mobs)
			{
				// Taunt them to face our target
				m.mobBattleAi.ThreatTracker.SetTauntTarget (target);
			}
		}
	}
}
