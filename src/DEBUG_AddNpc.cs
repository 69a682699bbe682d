/*
 * Pressing Jump hands the assigned NPC prefab and tuPosition to the CombatManager on the "Main"
 * object, with false as the third argument. The returned Character is not kept.
 */
using UnityEngine;

[System.Serializable]
public class DEBUG_AddNpc : MonoBehaviour {
	
	public GameObject npcToAdd;
	
	public int tuPosition = -1;
	
	// Component References
	public CombatManager CombatManagerScript;

	// START
	public virtual void Start () {
		// Resolved once in Start, so "Main" must already exist at that point.
		CombatManagerScript = GameObject.Find("Main").GetComponent<CombatManager>();
	}
	
	// UPDATE
	public virtual void Update () {
		if(Input.GetButtonDown("Jump"))
			AddNpc();
	}//End Update
	
	// ADD NPC
	public virtual void AddNpc () {
		
		Character npc = null;
		
		npc = CombatManagerScript.AddNpc(npcToAdd, tuPosition, false);
		
	}//End AddNpc
}
