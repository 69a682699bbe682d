/*
 * Answers an incoming death with a heal of deathHeal times max health, rounded; 0.25 with 200 max
 * gives 50.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_DeathEvade : Effect 
{	
	public float deathHeal;
	
	public override int IncomingDeath (Character c)
	{
		return (int)Mathf.Round(deathHeal * c.GetMaxHealth());
	}
}
