/*
 * SecurityDoor variant that jams a door instead of only locking it, and scales engineer event
 * options instead of hacker ones. SM_Jam finds the node nearest the helper, or nearest itself when
 * there is no helper, attaches to that node's door, runs Init and locks the door; with no door
 * found the object destroys itself. Init replaces the base version: it jams the door, colours
 * myLight only, and writes engineer outcome weights, leaving hacker weights and the server-room
 * step untouched. SM_Unlocked clears the jam and destroys the object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class JammedDoor : SecurityDoor
{
	public EventOption_Class eoc_engineer_default;
	/// <summary>
	/// Indexed by SecurityRating as 0 to 3, so each table needs at least four entries.
	/// </summary>
	public int[] engineer_default_success; // success and failure values based on SecurityRating
	public int[] engineer_default_fail;
	public EventOption_Class eoc_engineer_special;
	public int[] engineer_special_success; // success and failure values based on SecurityRating
	public int[] engineer_special_fail;
	
	public JammedDoor()
	{
		// The SecurityDoor constructor runs first, so the object is also registered as
		// "SecurityDoor".
		if (Game.GetMapFoo()) Game.GetMapFoo().RegisterComponent(this, "JammedDoor");
	}




	public override int GetIsHeldChance()
	{
		// 0% - Engineer can't resolve
		return 0;
	}
	public virtual void SM_Jam()
	{
		// attach to nearest door
		NavNode n = null;
		Map m = Game.GetMap();
		if ((helper))
			n = m.FindNearestNodeTo(helper.transform.position);
		else
			n = m.FindNearestNodeTo(this.transform.position);
		
		if (!n.GetDoor())
		{
			// An optional room can leave a node without a door; n is cleared, so the attach block
			// is skipped and the object is destroyed below.
			Debug.Log ("Jammed Door next to NavNode " + n + " in " + n.GetRoom() + " has no Door - this may happen because of an optional room", n.gameObject);
			used = false;
			n=null;
		}
		
		if ((n))
		{
			Door d = n.GetDoor();
			if ((d))
			{
				// Parenting to the door keeps this object with it, and Init stores the door for
				// SM_Unlocked.
				transform.SetParent(d.transform);
				Init(d);
				// set the door lock
				d.SetDoorLock(true);
				used = true;
			}
			else
			{
				Debug.Log ("Attempting to place security door on invalid node (no door found) - destroying");
			}
			
		}
		
		
		if (!used)
			Destroy (this.gameObject);
		
	}
	public override void Init(Door d)
	{
		// The helper is destroyed here, after SM_Jam has already used its position.
		if ((helper)) Destroy(helper);
		if (!altSideAutoUnlock)
		{
			if ((altSideUnlocker))
			{
				DestroyImmediate(altSideUnlocker);
			}
		}
		
		

		door = d;
		door.DoJam();

		
		// grab an event text description
		if ((myLight) && (EventTriggerText))
		{
			switch (SecurityRating)
			{
			case SecurityDoorRating.Low:
				myLight.color = LowColor;
				EventTriggerText.mainText = LowText;
				break;
			case SecurityDoorRating.Medium:
				myLight.color = MediumColor;
				EventTriggerText.mainText = MediumText;
				break;
			case SecurityDoorRating.High:
				myLight.color = HighColor;
				EventTriggerText.mainText = HighText;
				break;
			case SecurityDoorRating.Ultra:
				myLight.color = UltraColor;
				EventTriggerText.mainText = UltraText;
				break;
			}
		}
		
		if ((securitySummonEffect))
		{
			// scaling for threat level
			securitySummonEffect.boostThreatBy = (int)SecurityRating;
		}
		
		
		// Outcome 0 takes the success weight and outcome 1 the fail weight. For High (2), element
		// 2 of each table is used.
		eoc_engineer_default.outcomes[0].Weight = engineer_default_success[(int)SecurityRating];
		eoc_engineer_default.outcomes[1].Weight = engineer_default_fail[(int)SecurityRating];
		
		eoc_engineer_special.outcomes[0].Weight = engineer_special_success[(int)SecurityRating];
		eoc_engineer_special.outcomes[1].Weight = engineer_special_fail[(int)SecurityRating];

	}
	public override void SM_Unlocked() {


		if ((door))
		{
			door.ClearJam();
		}
		Destroy(this.gameObject);
		
	}
	/// <summary>
	/// Unlike the base OnDestroy, this never unlocks the door. b is always true, so the check
	/// returns when the game is leaving a mission.
	/// </summary>
	public override void OnDestroy()
	{
		bool b = true;
		if (Game.IsQuitting) return;
		if (typeof(Game) != null)
		{
			if (Game.IsLeavingMission==b) 
				return;
			if ((Game.GetMap())) Game.GetMap().LogDestruction(this.gameObject, this);
			
		}
		
		
		
	}

}
