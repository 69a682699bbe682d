/*
 * Places credstick loot at locator objects under the current mission map, splitting a requested
 * total into sticks. GenerateCredsticks seeds Unity's global random generator from the mission's
 * original seed, so the same mission yields the same layout. It then calls Init to collect the
 * locators, and repeatedly picks an unused locator and spawns a stick there until either locators
 * or credits run out. Afterwards every locator object is destroyed. Wipe only destroys the
 * locators, and GetInstance lazily finds the single scene instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CredGenerator : MonoBehaviour
{
	[NonSerialized]
	private static CredGenerator _instance;

	private int CredAmount;

	private List<CredLocater> credLocs;

	private int AmountPlaced;

	private bool init;

	private bool DEBUG_DoCredGenSpam;

	private CredLocater[] locs;

	private UnityEngine.Random random;

	public CredGenerator()
	{
		credLocs = new List<CredLocater>();
		random = new UnityEngine.Random();
	}

	public virtual void GenerateCredsticks(int amount)
	{
		// The seed is set before any draw, so every Range call below depends only on the mission
		// seed.
		UnityEngine.Random.seed = (int)Game.GetMission().GetOriginalMissionSeed();
		Init();
		CredAmount = amount;
		// The smallest stick is worth 5, so totals under 5 place nothing; the locators are still
		// removed.
		if (amount < 5)
		{
			foreach (var loc in locs)
				UnityEngine.Object.Destroy(loc.gameObject);
		}
		else
		{
			if (DEBUG_DoCredGenSpam)
			{
				MonoBehaviour.print("looking to place " + amount + " creds");
				MonoBehaviour.print("found " + credLocs.Count + " cred locations");
			}
			int locIndex = 0;
			int remaining = CredAmount;
			int stickValue = 0;
			// The last stick can overshoot: with 3 remaining and a stick worth 10, remaining
			// becomes -7 and AmountPlaced exceeds CredAmount.
			while (credLocs.Count > 0 && remaining > 0)
			{
				locIndex = UnityEngine.Random.Range(0, credLocs.Count);
				// Bumping the seed after each draw gives the next draw a fresh but still
				// repeatable sequence.
				UnityEngine.Random.seed++;
				int sizeRoll = UnityEngine.Random.Range(0, 5);
				UnityEngine.Random.seed++;
				switch (sizeRoll)
				{
				case 0:
					// Values are fractions of the full total, not of what remains. Example: a
					// total of 200 with roll 2 gives 200 * 0.05 = 10.
					stickValue = (int)(CredAmount * 0.01f);
					break;
				case 1:
					stickValue = (int)(CredAmount * 0.025f);
					break;
				case 2:
					stickValue = (int)(CredAmount * 0.05f);
					break;
				case 3:
					stickValue = (int)(CredAmount * 0.075f);
					break;
				case 4:
					stickValue = (int)(CredAmount * 0.1f);
					break;
				}
				// Example: a total of 100 with roll 0 gives 1, which is raised to 5.
				if (stickValue < 5)
				{
					stickValue = 5;
				}
				remaining -= stickValue;
				AmountPlaced += stickValue;
				GameObject locatorObject = credLocs[locIndex].gameObject;
				GameObject credstick = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Doodads/Loot/Credsticks/LOOT_Credstick"));
				CredstickControl component = credstick.GetComponent<CredstickControl>();
				if ((bool)component)
				{
					component.credAmount = stickValue;
					// The stick is positioned only when the locator has a parent; otherwise it
					// stays where the prefab spawned it.
					if ((bool)locatorObject.transform.parent)
					{
						credstick.transform.parent = locatorObject.transform.parent.transform;
						credstick.transform.position = locatorObject.gameObject.transform.position;
						credstick.transform.localEulerAngles = locatorObject.gameObject.transform.localEulerAngles;
						credstick.gameObject.name = "CREDSTICK_" + stickValue;
					}
				}
				else if (DEBUG_DoCredGenSpam)
				{
					MonoBehaviour.print("Could not find CredstickControl on created credstick - destroying");
					UnityEngine.Object.Destroy(credstick);
				}
				if (DEBUG_DoCredGenSpam)
				{
					MonoBehaviour.print("Created a credstick with a value of " + stickValue);
				}
				// Removing the locator from the list means each locator gets at most one stick.
				credLocs.RemoveAt(locIndex);
				credstick.transform.parent = locatorObject.transform.parent;
				UnityEngine.Object.Destroy(locatorObject);
			}
			if (DEBUG_DoCredGenSpam)
			{
				MonoBehaviour.print("Placed a total of " + AmountPlaced + " of " + CredAmount + " credits");
			}
			foreach (var loc in locs)
				UnityEngine.Object.Destroy(loc.gameObject);
		}
	}

	private void Init()
	{
		// Passing true includes locators on inactive objects.
		locs = Game.GetMission().GetMap().gameObject.GetComponentsInChildren<CredLocater>(true);
		credLocs = new List<CredLocater>();
		foreach (var loc in locs)
			credLocs.Add(loc);
		AmountPlaced = 0;
		CredAmount = 0;
	}

	public virtual void Wipe()
	{
		locs = Game.GetMission().GetMap().gameObject.GetComponentsInChildren<CredLocater>(true);
		foreach (var loc in locs)
			UnityEngine.Object.Destroy(loc.gameObject);
	}

	public static CredGenerator GetInstance()
	{
		if (_instance == null)
		{
			_instance = UnityEngine.Object.FindObjectOfType<CredGenerator>();
			if (_instance == null)
			{
				Debug.LogError("CredGenerator.GetInstance(): No CredGenerator component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
			}
		}
		return _instance;
	}
}
