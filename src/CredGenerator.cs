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
		CredGenerator credGenerator = this;
		// Seeding from the mission seed makes the same mission place the same credsticks.
		UnityEngine.Random.seed = (int)Game.GetMission().GetOriginalMissionSeed();
		credGenerator.Init();
		CredAmount = amount;
		// Amounts under 5 place nothing; all locators are simply removed.
		if (amount < 5)
		{
			CredLocater[] array = locs;
			foreach (var loc in array)
				UnityEngine.Object.Destroy(loc.gameObject);
		}
		else
		{
			if (DEBUG_DoCredGenSpam)
			{
				MonoBehaviour.print("looking to place " + amount + " creds");
				MonoBehaviour.print("found " + credLocs.Count + " cred locations");
			}
			int num = 0;
			int num2 = CredAmount;
			int num3 = 0;
			// Stops when either the amount is spent or the locations run out; in the latter case
			// less than the amount is placed.
			while (credLocs.Count > 0 && num2 > 0)
			{
				num = UnityEngine.Random.Range(0, credLocs.Count);
				// The seed is bumped after each draw so that successive picks differ but stay
				// reproducible.
				UnityEngine.Random.seed++;
				int num4 = UnityEngine.Random.Range(0, 5);
				UnityEngine.Random.seed++;
				switch (num4)
				{
				case 0:
					// Each stick is 1, 2.5, 5, 7.5 or 10 percent of the total, truncated. For
					// example, a total of 1000 gives 10, 25, 50, 75 or 100.
					num3 = (int)(CredAmount * 0.01f);
					break;
				case 1:
					num3 = (int)(CredAmount * 0.025f);
					break;
				case 2:
					num3 = (int)(CredAmount * 0.05f);
					break;
				case 3:
					num3 = (int)(CredAmount * 0.075f);
					break;
				case 4:
					num3 = (int)(CredAmount * 0.1f);
					break;
				}
				// Each stick is worth at least 5.
				if (num3 < 5)
				{
					num3 = 5;
				}
				// The remaining amount may go below zero, so the total placed can exceed the
				// amount by up to one stick.
				num2 -= num3;
				AmountPlaced += num3;
				GameObject gameObject = credLocs[num].gameObject;
				GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Doodads/Loot/Credsticks/LOOT_Credstick"));
				CredstickControl component = gameObject2.GetComponent<CredstickControl>();
				if ((bool)component)
				{
					component.credAmount = num3;
					if ((bool)gameObject.transform.parent)
					{
						gameObject2.transform.parent = gameObject.transform.parent.transform;
						gameObject2.transform.position = gameObject.gameObject.transform.position;
						gameObject2.transform.localEulerAngles = gameObject.gameObject.transform.localEulerAngles;
						gameObject2.gameObject.name = "CREDSTICK_" + num3;
					}
				}
				else if (DEBUG_DoCredGenSpam)
				{
					MonoBehaviour.print("Could not find CredstickControl on created credstick - destroying");
					UnityEngine.Object.Destroy(gameObject2);
				}
				if (DEBUG_DoCredGenSpam)
				{
					MonoBehaviour.print("Created a credstick with a value of " + num3);
				}
				// Each locator is used at most once.
				credLocs.RemoveAt(num);
				gameObject2.transform.parent = gameObject.transform.parent;
				GameObject gameObject3 = gameObject;
				UnityEngine.Object.Destroy(gameObject3);
			}
			if (DEBUG_DoCredGenSpam)
			{
				MonoBehaviour.print("Placed a total of " + AmountPlaced + " of " + CredAmount + " credits");
			}
			// Every locator, used or not, is removed once placement ends.
			CredLocater[] array2 = locs;
			foreach (var loc in array2)
				UnityEngine.Object.Destroy(loc.gameObject);
		}
	}

	private void Init()
	{
		// Inactive locators are included.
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
		CredLocater[] array = locs;
		foreach (var loc in array)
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
