/*
 * While GivePoints is set, Update adds Points to the unspent points of every AbilitySet under this
 * object and clears the flag. GiveOnStart sets the flag in Start, so the grant happens on the
 * first Update.
 */
using UnityEngine;

[System.Serializable]
public class DEBUG_GiveAbilityPoints : MonoBehaviour {
	
	public bool GiveOnStart = false;
	
	public int Points = 100;
	
	public bool GivePoints = false;

	// START
	public virtual void Start () {
		
		if(GiveOnStart)
			GivePoints = true;
	}//End Start

	// UPDATE
	public virtual void Update () {
		if(GivePoints)
		{
			// The flag is cleared before granting, so each request adds Points exactly once per
			// set.
			GivePoints = false;
			
	 		AbilitySet[] subjects = this.gameObject.GetComponentsInChildren<AbilitySet>();
	
			for(int i=0; i<subjects.Length; i++) {
				AbilitySet set = subjects[i];
				
				
				set.AdjustUnspentPoints(Points);
			}
		}
	}// End Update
}
