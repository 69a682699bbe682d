using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class BattleOutro : UnityEngine.MonoBehaviour
{
	public BattleOutroProfile[] Profiles;
	public float CountdownDuration;
	public float RelativeProfileXSpacing;

	private int counter;

	private bool _isAnimatingIntro;

	// Misc Stuff
	public float tabDelay;

	// Pointers
	private CombatManager CM;

	public BattleOutro()
	{
		Profiles = new BattleOutroProfile[4];
		CountdownDuration = 10f;
		RelativeProfileXSpacing = 0.115f;
		tabDelay = 0.15f;
	}

	/// <summary>
	/// Replaces the array with four empty slots, so every Add after this writes into a fresh array.
	/// </summary>
	public virtual void Prep()
	{
		Profiles = new BattleOutroProfile[4];
		counter = 0;
	}

	/// <summary>
	/// Preconditions: Prep has reset the counter and the slot already holds a profile. A fifth Add
	/// overruns the four-slot array.
	/// </summary>
	public virtual void Add(PlayerCharacter p, float xp)
	{
		Profiles[counter].Initialize(p, xp, CountdownDuration);
		counter++;
	}

	/// <summary>
	/// Slots past the last added character are hidden, and only the filled ones are arranged.
	/// </summary>
	public virtual void Trigger()
	{
		for (int i = counter; i < Profiles.Length; i++)
		{
			Profiles[i].Hide();
		}

		ArrangeProfiles(counter);
	}

	public virtual void OnIntroAnimationComplete()
	{
		StartCoroutine(ShowProfilesOnDelay());
	}

	/// <summary>
	/// Profiles start one after another, tabDelay apart; empty slots are skipped with no wait.
	/// </summary>
	private IEnumerator ShowProfilesOnDelay()
	{
		enabled = true;
		var enumerator = Profiles.GetEnumerator();

		while (enumerator.MoveNext())
		{
			BattleOutroProfile ui = (BattleOutroProfile) enumerator.Current;

			if (ui)
			{
				yield return new WaitForSeconds(tabDelay);
				ui.StartCountdown();
			}
		}
	}

	/// <summary>
	/// Any tap or click first skips the running countdowns, and only a later tap after all have
	/// finished leaves the screen.
	/// </summary>
	public virtual void Update()
	{
		if (UnityEngine.Input.touchCount > 0 || UnityEngine.Input.GetMouseButtonDown(0))
		{
			if (CountdownComplete())
			{
				Exit();
			}
			else
			{
				SkipCountdown();
			}
		}
	}

	/// <summary>
	/// Symmetric about zero in steps of two spacings for odd counts, and spacings of one and three
	/// for even counts. With four profiles and 0.115 spacing the offsets are -0.345, -0.115, 0.115,
	/// 0.345. Any other count leaves offsets unchanged.
	/// </summary>
	private void ArrangeProfiles(int numCharacters)
	{
		switch (numCharacters)
		{
			case 1:
				Profiles[0].SetRelativeXOffset(0);
				break;
			case 2:
				Profiles[0].SetRelativeXOffset(-1 * RelativeProfileXSpacing);
				Profiles[1].SetRelativeXOffset(1 * RelativeProfileXSpacing);
				break;
			case 3:
				Profiles[0].SetRelativeXOffset(-2 * RelativeProfileXSpacing);
				Profiles[1].SetRelativeXOffset(0);
				Profiles[2].SetRelativeXOffset(2 * RelativeProfileXSpacing);
				break;
			case 4:
				Profiles[0].SetRelativeXOffset(-3 * RelativeProfileXSpacing);
				Profiles[1].SetRelativeXOffset(-1 * RelativeProfileXSpacing);
				Profiles[2].SetRelativeXOffset(1 * RelativeProfileXSpacing);
				Profiles[3].SetRelativeXOffset(3 * RelativeProfileXSpacing);
				break;
		}
	}
	
	/// <summary>
	/// Checks every slot, so each slot must hold a profile or this throws.
	/// </summary>
	private bool CountdownComplete()
	{
		bool returnValue = true;

		var enumerator = Profiles.GetEnumerator();

		while (enumerator.MoveNext())
		{
			BattleOutroProfile ui = (BattleOutroProfile) enumerator.Current;

			if (!ui.CountdownComplete())
			{
				returnValue = false;
			}
		}
	
		return returnValue;
	}

	private void SkipCountdown()
	{
		var enumerator = Profiles.GetEnumerator();

		while (enumerator.MoveNext())
		{
			BattleOutroProfile ui = (BattleOutroProfile) enumerator.Current;

			ui.SkipCountdown();
		}
	}

	/// <summary>
	/// Disabled first so further input in this frame's successors cannot call BattleOutroComplete
	/// again.
	/// </summary>
	private void Exit()
	{
		enabled = false;
		if (!CM)
		{
			CM = CombatManager.GetInstance();
		}

		CM.BattleOutroComplete();
	}
}
