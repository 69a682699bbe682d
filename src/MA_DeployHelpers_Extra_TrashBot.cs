using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_DeployHelpers_Extra_TrashBot : MobAbility_Combat
{
	public GameObject mobToSummon;
	public GameObject stuntHelper;
	
	//Internal variables
	private GameObject spawnRight;
	private GameObject spawnLeft;
	private int targetSlot = 0;
	private TrashBotHelper_SpawnHelper controller;
	private Animator helper01, helper02, helper03, helper04;
	
	//used to reveal this abilities after reaching a set point
	public bool unlocked = false;

	public override void SetStats()
	{
		_abilityName = "Deploy Helpers";
		_cooldown = 0;
		_animString = "specialA";
		_tuCost = 100;
		
		// This weight is set very high so that, once the ability is available, it far outweighs
		// the other abilities.
		_weight = 100000;
		
		TargetsSelfOnly = true;
	}

	public override bool CheckAvailability ()
	{
		// Disable Ability if not unlocked yet.
		if (!unlocked) return false;
		
		//Check if the mob has an open slot
		CombatMobSlot slot = CombatManagerScript.FindOpenMobSlot();
		
		//If there is no open slot, return false to reflect it
		if (slot == null) return false;
		
		return true;
	}
	
	public override void FindLinks()
	{
		//Find spawn bones, keep track of their positions
		Component[] test = null;
		test = GetComponentsInChildren(typeof(Transform));

		foreach (Transform ui in test) 
		{
			// The last child found with each name wins. If a name is missing, that spawn stays
			// null.
			if (ui.name == "HelperBot_Dispenser_R")
				spawnRight = ui.gameObject;
			if (ui.name == "HelperBot_Dispenser_L")
				spawnLeft = ui.gameObject;
		}
	}

	public override IEnumerator Execute()
	{
		
		// Availability is checked again on each pass, because Execute runs once for every helper
		// deployed and slots may fill in between.
		if (!CheckAvailability())
		{
			StartCoroutine(Complete(0.1f));
			yield break;
		}
			
		//Check if the mob has an open slot
		CombatMobSlot slot = CombatManagerScript.FindOpenMobSlot();
		
		//If there is no open slot, finish the ability
		if (slot == null)
		{
			StartCoroutine(Complete(0.1f));
			yield break;
		}
		
		//Save target slot to internal variable
		targetSlot = slot.SlotID;
		
		//Play casting sound and animation
		PlayCastSound();
		_caster.PlayAnimImmediate("SpecialA");
		yield return new WaitForSeconds(0.3f);

		//Spawn a helper
		StartCoroutine(CreateHelper());
	}
	
	IEnumerator CreateHelper() {
		
		GameObject spawnBone = null;
		
		//Select a spawn bone
		switch (targetSlot)
		{
			case 1:
			case 3:
				// Odd slots spawn from the left dispenser and even slots from the right. Any other
				// slot ID leaves spawnBone null, which fails at Instantiate.
				spawnBone = spawnLeft;
				break;
			case 2:
			case 4:
				spawnBone = spawnRight;
				break;
		}
		
		//Spawn at the correct slot and rotate
		GameObject helper = null;
		helper = Instantiate(stuntHelper, spawnBone.transform.position, Quaternion.identity);
		helper.transform.localScale = new Vector3(0.15f,0.15f,0.15f);
		
		Quaternion localRotation = helper.transform.localRotation;
		int rot = 180;
		// This writes into the raw quaternion's y component rather than setting a rotation in
		// degrees.
		localRotation.y = rot;
		helper.transform.localRotation = localRotation;
		
		//Begin the helper's spawning anim
		helper.GetComponent<Animator>().Play("BallForm");

		//Store a reference to the controller script in MobAbility and send data
		controller = helper.GetComponent<TrashBotHelper_SpawnHelper>();
		// The controller takes the slot ID as its ID, which places the summoned mob in that slot.
		controller.MyID = targetSlot;
		controller.startLoc = spawnBone.transform.position;
		controller.targetLoc = CombatManagerScript.GetSlotPositionByID(targetSlot);
		controller.mobToSummon = mobToSummon;
		controller.doLinearMove = true;
		controller.isFlying = true;

		// If a slot is still free after the 0.5-second pause, Execute starts over. This loop ends
		// only when no open slot remains, and Complete runs once, at the end.
		yield return new WaitForSeconds(0.5f);

		//Before deploying next helper, check for available mob slot
		CombatMobSlot openSlot = CombatManagerScript.FindOpenMobSlot();
		if (openSlot != null)
			StartCoroutine(Execute());
		else
			StartCoroutine(Complete(0.1f));
	}
}
