/*
 * Locks a door behind a security panel graded by a four-level rating, and unlocks it by hacking or
 * by an event. A spawner sets SecurityRating and may raise it with ModSecurityRating. Init then
 * receives the Door: it removes the helper, locks the door, colours the lights, sets the event
 * text by rating, scales the summon-security effect and writes hacker outcome weights from
 * per-rating tables. HackingUnlock recolours the lights, changes the text, destroys listed objects
 * and unlocks without opening. SM_Unlocked unlocks and opens the door at once. Destruct and
 * OnDestroy release the lock. The door field is shared with JammedDoor.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class SecurityDoor : MonoBehaviour
{
	[System.Serializable]
	public enum SecurityDoorRating { Low, Medium, High, Ultra };
	public bool isDisarmed = false;
	public GameObject key;

	public int keyChance;
	public InventoryItem keyInventory;
	public List<string> validKeyHolders;
	public int isHeldChance;
	/// <summary>
	/// Added once per rating level in GetIsHeldChance.
	/// </summary>
	private int ratingHoldBoost = 20;
	/// <summary>
	/// When false, Init destroys altSideUnlocker.
	/// </summary>
	public bool altSideAutoUnlock = true;
	public GameObject altSideUnlocker;
	
	public GameObject helper;
	
	public SecurityDoorRating SecurityRating = SecurityDoorRating.Low;
	public EventEffect_SummonSecurity securitySummonEffect;
	public Light myLight;
	public Light alsoMyLight;
	public Color LowColor;
	public Color MediumColor;
	public Color HighColor;
	public Color UltraColor;
	public Color unlockColor;
	public GameObject[] onUnlockDestroyThese;



	public GameObject SecurityEvent;
	public EventClass EventTriggerText;
	public string LowText = string.Empty;
	public string MediumText = string.Empty;
	public string HighText = string.Empty;
	public string UltraText = string.Empty;
	
	public EventOption_Class eoc_hacker_default;
	/// <summary>
	/// One entry per rating, indexed 0 to 3, so each table needs at least four entries.
	/// </summary>
	public int[] hacker_default_success; // success and failure values based on SecurityRating
	public int[] hacker_default_fail;

	public EventOption_Class eoc_hacker_special;
	public int[] hacker_special_success; // success and failure values based on SecurityRating
	public int[] hacker_special_fail;

	
	public EventOption_Random eoc_autocipher;
	public int[] autocipher_success; // success and failure values based on SecurityRating
	public int[] autocipher_fail;

	
	/// <summary>
	/// Null until Init runs, which is why the unlock and destroy paths check it.
	/// </summary>
	protected Door door;
	/// <summary>
	/// Set by JammedDoor.SM_Jam once it has attached to a door; if it stays false, the jammed door
	/// is destroyed.
	/// </summary>
	public bool used = false;
	public bool isServerRoom = false;
	
	public SecurityDoor()
	{
		keyChance = 70;
		validKeyHolders = new List<string>();
		isHeldChance = 40;
		ratingHoldBoost = 20;
		altSideAutoUnlock = true;
		SecurityRating = SecurityDoorRating.Low;
		LowText = string.Empty;
		MediumText = string.Empty;
		HighText = string.Empty;
		UltraText = string.Empty;
		// Registration happens only when Game.GetMapFoo() returns a map.
		if (Game.GetMapFoo()) Game.GetMapFoo().RegisterComponent(this, "SecurityDoor");
	}
	public virtual void HackingUnlock()
	{
		if ((myLight)) 
			myLight.color = unlockColor;
		if ((alsoMyLight))
			alsoMyLight.color = unlockColor;

		// Unlike Init, EventTriggerText is used here without a check, so it must be assigned.
		EventTriggerText.mainText = "The security panel has been unlocked.";
		foreach (GameObject go in onUnlockDestroyThese)
		{
			if ((go)) Destroy(go.gameObject);
		}
		// Passing true unlocks the door but leaves it closed.
		UnlockThisDoor(true);
		
	}
	
	
	
	public virtual void Destruct()
	{
		
		// The lock is released before the panel goes away; OnDestroy then releases it a second
		// time.
		if ((door)) door.SetDoorLock(false);
		if ((key)) Destroy(key);
		if ((keyInventory)) Destroy(keyInventory.gameObject);
		Destroy(this.gameObject);
	}
	
	public virtual void OnDestroy()
	{
		// When the game is quitting or leaving a mission, neither the destruction log nor the
		// unlock runs.
		if (Game.IsQuitting) return;
		
		
		if (typeof(Game) != null)
		{
			if (Game.IsLeavingMission) return;
			if ((Game.GetMap())) Game.GetMap().LogDestruction(this.gameObject, this);
		}
		
		if ((door)) door.SetDoorLock(false);
	}
	
	public virtual void ModSecurityRating(int i)
	{
		int oldR = (int)SecurityRating;
		int newR = (int)SecurityRating + i;
		// Example: Medium (1) + 3 = 4, clamped to 3 (Ultra); Low (0) - 2 = -2, clamped to 0 (Low).
		newR = Mathf.Clamp(newR, 0, 3);
		
		SecurityRating = (SecurityDoorRating)newR;
		
	}
	
	public virtual GameObject GetHelper()
	{
		return helper;
	}
	
	public virtual int GetIsHeldChance()
	{
		int rating = (int)SecurityRating;
		// Example with the defaults: High (2) gives 40 + 20 * 2 = 80.
		return isHeldChance + (ratingHoldBoost * rating);
	}
	
	/// <summary>
	/// Needs a non-null Door, since SetDoorLock is called on it directly. Text and colours change
	/// only when both myLight and EventTriggerText are assigned.
	/// </summary>
	public virtual void Init(Door d)
	{
		
		if ((helper)) Destroy(helper);
		if (!altSideAutoUnlock)
		{
			if ((altSideUnlocker))
			{
				DestroyImmediate(altSideUnlocker);
			}
		}
		
		

		door = d;
		door.SetDoorLock(true);
		
		// grab an event text description
		if ((myLight) && (EventTriggerText))
		{
			switch (SecurityRating)
			{
			case SecurityDoorRating.Low:
				myLight.color = LowColor;
				if ((alsoMyLight))
					alsoMyLight.color = LowColor;
				EventTriggerText.mainText = LowText;
				break;
			case SecurityDoorRating.Medium:
				myLight.color = MediumColor;
				if ((alsoMyLight))
					alsoMyLight.color = MediumColor;
				EventTriggerText.mainText = MediumText;
				break;
			case SecurityDoorRating.High:
				myLight.color = HighColor;
				if ((alsoMyLight))
					alsoMyLight.color = HighColor;
				EventTriggerText.mainText = HighText;
				break;
			case SecurityDoorRating.Ultra:
				myLight.color = UltraColor;
				if ((alsoMyLight))
					alsoMyLight.color = UltraColor;
				EventTriggerText.mainText = UltraText;
				break;
			}
		}
		
		if ((securitySummonEffect))
		{
			// scaling for threat level
			securitySummonEffect.boostThreatBy = (int)SecurityRating;
		}
		
		
		// Outcome 0 is success and outcome 1 is fail, both taken from the entry for the current
		// rating.
		eoc_hacker_default.outcomes[0].Weight = hacker_default_success[(int)SecurityRating];
		eoc_hacker_default.outcomes[1].Weight = hacker_default_fail[(int)SecurityRating];
		
		eoc_hacker_special.outcomes[0].Weight = hacker_special_success[(int)SecurityRating];
		eoc_hacker_special.outcomes[1].Weight = hacker_special_fail[(int)SecurityRating];
		
		
		
		// Server-room panels are also attached through the map to the door nearest them.
		if (isServerRoom)
			Game.GetMap().AttachToNearestDoor(this.gameObject);
		
	}
	public virtual void SM_Unlocked() {
		UnlockThisDoor(false);
		
		
		
	}
	public virtual void UnlockThisDoor(bool isHacking)
	{
		// Marked disarmed even when no door was ever linked.
		isDisarmed = true;
		if ((door))
		{
			
			
			door.SetDoorLock(false);
			// Only the event path opens the door at once; hacking leaves it closed.
			if (!isHacking)
				door.InstantOpen();

		}
		
	}
}
