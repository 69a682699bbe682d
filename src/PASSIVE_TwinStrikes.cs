/*
 * Stores ability level and tuning values as serialized fields, with cpMax_heavy starting at 3.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_TwinStrikes : MonoBehaviour {
	

	public int abilityLevel;
	
	public float tuReduction;
	public int cp_light;
	public int cpMax_paired;
	public int cpMax_heavy;
	
	public float critBoost;

	public PASSIVE_TwinStrikes()
	{
		cpMax_heavy = 3;	
	}

    public virtual void Main()
    {
        
    }

}
