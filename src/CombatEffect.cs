/*
 * Holds one serializable combat effect; the constructor starts the three strings empty rather than
 * null and leaves amount and duration at zero.
 */
using UnityEngine;
[System.Serializable]
public class CombatEffect {
	public string effectComponent;
	public string display_name;
	public string internal_name;
	public float amount;
	public int duration;
	
	public CombatEffect(){
		effectComponent = string.Empty;
		display_name = string.Empty;
		internal_name = string.Empty;
	}
}
