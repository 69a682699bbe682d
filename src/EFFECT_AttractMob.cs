/*
 * Lets an effect on a character trigger a referenced summon ability from time to time. Each update
 * rolls 1 to 100 against summonChance. A success points the summon at the host, passes it the
 * message and starts its Execute coroutine, and a failure raises the chance by summonBoost. Start
 * clamps duration and records base values, and destroys the effect when it has no reference or is
 * inactive.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_AttractMob : Effect
{
	#region Helper Variables
	public MA_Summon reference;
	public bool active = true;
	int baseSummonChance;
	int baseDuration;
	#endregion
	
	#region Mod Variables
	
	public bool resetSummonChanceOnSummon = true;
	public bool resetDurationOnSummon = true;
	public int summonChance = 100;
	public int summonBoost = 10;
	public string summonMessage = string.Empty;
	
	#endregion

	public override void Start()
	{
		// A non-positive duration falls back to 3 and anything above 3 is capped, so duration ends
		// in 1 to 3.
		if (duration <= 0) {duration = 3;}
		
		if (duration > 3) {duration = 3;}
		
		// Taken after clamping, so a reset on summon restores the clamped duration.
		baseSummonChance = summonChance;
		baseDuration = duration;
		
		if (!reference || !active)
		{
			Destroy(this);
			return;
		}
				
		if (!target) {target = gameObject.GetComponent<Character>();}
		
		if (target)
		{
			summonMessage = summonMessage.Replace("<TARGET>", target.GetName());
		}
		
		base.Start ();
	}
	
	public override float EffectUpdate ()
	{
		if (!target) {target = gameObject.GetComponent<Character>();}
		
		if (!target){RemoveEffect(); return 0;}
		if (!target.GetIsAlive()){RemoveEffect(); return 0;}
		
		float chance = 0;
		
		if (reference && reference.CheckAvailability())
		{
			// The integer Random.Range excludes its upper bound, giving 1 to 100. With chance 30
			// and boost 10, each miss raises the chance to 40, then 50, and so on until a summon.
			int check = Random.Range(1,101);
			
			if (check <= summonChance)
			{			
				if (resetSummonChanceOnSummon){summonChance = baseSummonChance;}				
				if (resetDurationOnSummon){duration = baseDuration;}
				
				reference.summonMessage = summonMessage;
				reference.SetCasterAndTarget(target, target);				
				reference.executeFromEffect = true;				
				StartCoroutine(reference.Execute());
				
				// Returns 1 when a summon was started and 0 otherwise.
				chance = 1.0f;				
			}
			else
			{
				summonChance += summonBoost;
			}
		}
		
		
		if (!isPersistent)
		{
			duration--;
			if (duration <= 0) {RemoveEffect();}
		}
		
		return chance;
	}

	public override void RemoveEffect ()
	{
		Destroy(this);
	}

}
