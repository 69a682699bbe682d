/*
 * Sets up a save panel each time it is enabled, and saves the mission before returning to the
 * title screen or quitting. OnEnable first makes both save buttons usable and hides the tip. It
 * hides the save-and-load button on a nonzero difficulty or in iron mode. It then disables both
 * buttons and shows the tip when saving is locked, quicksave is switched off, combat is running or
 * the tutorial map is loaded. Each exit path shows the save screen, then saves one frame later
 * through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Quicksave : MonoBehaviour
{
	public GameObject saveScreen;
	public Button saveButton;
	public Button saveLoadButton;
	public Text tipText;
	public CombatManager combatManager;

	public virtual void OnEnable()
	{
		bool tru = true;
		if (tipText)
		{
			tipText.gameObject.SetActive(false);
		}

		if (saveButton)
		{
			saveButton.interactable = true;
            saveLoadButton.interactable = true;
            saveLoadButton.gameObject.SetActive(true);
            // This button is hidden outright, not just made non-interactable, when difficulty is
            // above zero or iron mode is on.
            if(Game.GetDifficulty() > 0 || Game.GetPlayerInfo().Settings.Ironmode == tru)
            {
                saveLoadButton.gameObject.SetActive(false);
            }

			// The checks are tested in order and only the first match runs, but every branch has
			// the same effect, so the tip only appears when saving is blocked.
			if (Game.GetQuicksaveLock())
			{
				saveButton.interactable = false;
                saveLoadButton.interactable = false;
				if (tipText)
				{
					tipText.gameObject.SetActive(true);
				}
			}
			else if (Game.QuicksaveEnabled == false)
			{
				saveButton.interactable = false;
                saveLoadButton.interactable = false;
				if (tipText)
				{
					tipText.gameObject.SetActive(true);
				}
			}
			else if (combatManager && combatManager.GetInCombat())
			{
				saveButton.interactable = false;
                saveLoadButton.interactable = false;
				if (tipText)
				{
					tipText.gameObject.SetActive(true);
				}
			}
			else if (Game.GetMap() && Game.GetMap().GetInternalName() == "TUTORIALMAP")
			{
				saveButton.interactable = false;
                saveLoadButton.interactable = false;
				if (tipText)
				{
					tipText.gameObject.SetActive(true);
				}
			}
		}
	}

	public virtual void Quicksave_ToTitle()
	{
		saveScreen.SetActive(true);
		StartCoroutine(Save_ToTitle());
	}

	private IEnumerator Save_ToTitle()
	{
		// Waiting one frame lets the save screen activated by the caller be drawn before
		// DoMissionSave runs.
		yield return null;
		Game.DoMissionSave();
		Game.MissionSave_ReturnToTitle();
	}

	public virtual void Quicksave_ToExit()
	{
		saveScreen.SetActive(true);
		StartCoroutine(Save_ToExit());
	}

	private IEnumerator Save_ToExit()
	{
		yield return null;
		Game.DoMissionSave();
		Game.MissionSave_QuitGame();
	}

	public virtual void Main()
	{
	}
}
