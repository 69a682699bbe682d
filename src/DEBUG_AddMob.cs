/*
 * Pressing the Jump button asks the CombatManager on the object named "Main" to add the assigned
 * mob prefab at tuPosition. It then prints whether the call reported success.
 */
using UnityEngine;

[System.Serializable]
public class DEBUG_AddMob : MonoBehaviour {
	
	public GameObject mobToAdd;
	
	public int tuPosition = -1;
	
	public Vector3 position = new Vector3(-1, -1, -1);

	public bool doReset = false;
	
	// Component References
	public CombatManager CombatManagerScript;

	// START
	public virtual void Start () {
		// The lookup happens once, so an object named "Main" with a CombatManager must exist by
		// Start for AddMob to work.
		CombatManagerScript = GameObject.Find("Main").GetComponent<CombatManager>();
	}
	
	// UPDATE
	public virtual void Update () {
		if(Input.GetButtonDown("Jump"))
			AddMob();
		
		if(doReset == true)
			doReset = false;
	}//End Update
	
	// ADD MOB
	public virtual void AddMob () {
		
		bool mob = false;
		
		mob = CombatManagerScript.AddMob(mobToAdd, tuPosition, -1);
		
		// The boolean returned by CombatManager.AddMob alone decides which message is printed.
		if(mob == true)
			print(mobToAdd + " was added to battle. ");
		else
			print(mobToAdd + " was NOT added to battle. ");
		
	}//End AddMob
}
