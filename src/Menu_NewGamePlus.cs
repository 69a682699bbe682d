/*
 * Builds the New Game Plus screen: it loads saves from disk, lists the finished ones as selectable
 * grid entries, and lets the player choose a difficulty and ironmode for the new run. RefreshGrid
 * gets saves from GetSaveData and keeps those that pass Game.VersionCheck and have FLAG_Complete
 * of at least 1. Select stores the chosen entry in _selectedData, which the difficulty panel, the
 * delete actions and GetSelectedSaveData all read. Difficulty and ironmode choices are written to
 * the shared MainScreen fields NGDifficulty and NGIronmode.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections;
using System.Runtime.CompilerServices;

[Serializable]
public class Menu_NewGamePlus : SCMenu {

	public string SavePath;

	private string SaveExtension;

	public LayoutGroup SaveDataGrid;

	public UISaveData SaveDataPrefab;

	public UISaveData EmptyDataPrefab;

	public GameObject Highlight;

	public Scrollbar ScrollBar;

	public Button LoadButton;

	private List<UISaveData> _uiSaveDatas;

	public UISaveData _selectedData;

	public GameObject DeleteSavePanel;

	public Text DeleteInfo;

	public MainScreen main;

	public Text NGtext;

	public GameObject difficultyPanel;

	public string[] difficultyNames;

	public Toggle permadeathToggle;

	public Toggle ironmodeToggle;

	public GameObject ironmodeWarning;

	public GameObject difficultySlider;

	public Text difficultyText;

	public Text difficultyTitle;

	public GameObject[] GameObjectsToDisable;

	public string[] difficultyDesc;

	public string permadeathDesc;

	public string ironmodeDesc;

	public GameObject DIFF_story;

	public GameObject DIFF_standard;

	public GameObject DIFF_challenge;

	public GameObject DIFF_hardcore;

	/// <summary>
	/// Last applied difficulty, in the -1 (story) to 2 (hardcore) range the switches use.
	/// </summary>
	private int setDiff;

	public GameObject newGamePlusText;

	public Menu_NewGamePlus()
	{
		SavePath = "SaveGame";
		SaveExtension = ".sc";
		_uiSaveDatas = new List<UISaveData>();
	}

	public override void describeIronmode()
	{
		// <BRK> markers in the description strings become line breaks.
		difficultyText.text = ironmodeDesc.Replace("<BRK>", '\n'.ToString());
	}

	public virtual void ShowDifficultyTip(int i)
	{
		// i indexes difficultyDesc directly; callers pass difficulty + 1, so story (-1) maps to
		// entry 0 and hardcore (2) to entry 3.
		difficultyText.text = difficultyDesc[i].Replace("<BRK>", '\n'.ToString());
	}

	public virtual void ClearDifficultyTip()
	{
		// Restores the tip for the committed difficulty; for example, setDiff 1 shows
		// difficultyDesc[2].
		ShowDifficultyTip(setDiff + 1);
	}

	public virtual void BTN_ShowDifficultyPanel()
	{
		difficultyPanel.SetActive(true);
		difficultyText.text = "Try increasing the difficulty setting of your New Game for a greater challenge and better loot!\n\n";
		// All four markers are enabled first so the switch below can hide those easier than the
		// save's level; a challenge (1) save leaves only the challenge and hardcore markers shown.
		DIFF_story.SetActive(true);
		DIFF_standard.SetActive(true);
		DIFF_challenge.SetActive(true);
		DIFF_hardcore.SetActive(true);
		// Reads the selected save, so an entry must have been chosen through Select before the
		// panel opens.
		PlayerInfoData playerInfoData = _selectedData.GetSaveData().PlayerInfoData as PlayerInfoData;
		GameplaySettings gameplaySettings = playerInfoData.Settings;
		ironmodeToggle.isOn = gameplaySettings.Ironmode;
		// Running the toggle handler updates the warning and main.NGIronmode for the value loaded
		// from the save.
		BTN_IronmodeToggle();
		int difficulty = gameplaySettings.Difficulty;
		// Appends to the intro text; difficulty + 1 turns the range -1 to 2 into array indices 0
		// to 3.
		difficultyText.text += difficultyDesc[difficulty + 1].Replace("<BRK>", '\n'.ToString());
		switch (difficulty)
		{
			case -1:
				difficultyTitle.text = "STORY";
				difficultySlider.transform.position = DIFF_story.transform.position;
				break;
			case 0:
				difficultyTitle.text = "STANDARD";
				difficultySlider.transform.position = DIFF_standard.transform.position;
				DIFF_story.SetActive(false);
				break;
			case 1:
				difficultyTitle.text = "CHALLENGE";
				difficultySlider.transform.position = DIFF_challenge.transform.position;
				DIFF_story.SetActive(false);
				DIFF_standard.SetActive(false);
				break;
			case 2:
				difficultyTitle.text = "HARDCORE";
				difficultySlider.transform.position = DIFF_hardcore.transform.position;
				DIFF_story.SetActive(false);
				DIFF_standard.SetActive(false);
				DIFF_challenge.SetActive(false);
				break;
		}
		// Seeds the shared MainScreen settings with the save's own values, so confirming without
		// changes keeps them.
		main.NGIronmode = ironmodeToggle.isOn;
		main.NGDifficulty = difficulty;
		setDiff = difficulty;
	}

	public virtual void BTN_SetNewDifficulty(int diff)
	{
		// A value outside -1 to 2 leaves the slider where it is, but it is still stored below.
		switch (diff)
		{
			case -1:
				difficultySlider.transform.position = DIFF_story.transform.position;
				break;
			case 0:
				difficultySlider.transform.position = DIFF_standard.transform.position;
				break;
			case 1:
				difficultySlider.transform.position = DIFF_challenge.transform.position;
				break;
			case 2:
				difficultySlider.transform.position = DIFF_hardcore.transform.position;
				break;
		}
		main.NGDifficulty = diff;
		setDiff = diff;
	}

	public virtual void BTN_IronmodeToggle()
	{
		if (ironmodeToggle.isOn)
		{
			// The warning appears only when ironmode is switched on and Game.GetIronmodeSave
			// returns a save; the bool cast skips an unassigned warning object.
			if (Game.GetIronmodeSave() != null && (bool)ironmodeWarning)
			{
				ironmodeWarning.SetActive(true);
			}
		}
		else if ((bool)ironmodeWarning)
		{
			ironmodeWarning.SetActive(false);
		}
		main.NGIronmode = ironmodeToggle.isOn;
	}

	public override void OnDisable()
	{
		// Select(null) drops the selection and shows newGamePlusText again before MainScreen
		// re-checks New Game Plus.
		Select(null);
		main.NewGamePlusCheck();
	}

	public override SaveData GetSelectedSaveData()
	{
		// Unity's bool conversion also treats a destroyed entry as no selection.
		return (!_selectedData) ? null : _selectedData.GetSaveData();
	}

	public override void Refresh()
	{
		RefreshGrid();
	}

	private void ClearGrid()
	{
		for (int i = 0; i < _uiSaveDatas.Count; i++)
		{
			UISaveData uISaveData = _uiSaveDatas[i];
			if ((bool)uISaveData)
			{
				global::UnityEngine.Object.Destroy(uISaveData.gameObject);
			}
		}
		// Emptying the list keeps destroyed entries out of later Select loops.
		_uiSaveDatas.Clear();
	}

	public override void Show()
	{
		base.Show();
		Highlight.SetActive(false);
	}

	public override void Hide()
	{
		base.Hide();
		Highlight.SetActive(false);
	}

	private void RefreshGrid()
	{
		// Compared with Game.VersionCheck, so only saves that it passes are listed.
		bool versionOk = true;
		if ((bool)this.newGamePlusText)
		{
			this.newGamePlusText.SetActive(true);
		}
		if ((bool)LoadButton)
		{
			LoadButton.gameObject.SetActive(false);
		}
		_selectedData = null;
		HideHighlight();
		ClearGrid();
		List<SaveData> saveData = GetSaveData();
		UISaveData uISaveData = null;
		if (saveData.Count > 0)
		{
			// Walks GetSaveData's oldest-first order backwards, so the newest save is added to the
			// grid first.
			for (int i = saveData.Count - 1; i > -1; i--)
			{
				if (!object.ReferenceEquals(saveData[i], null))
				{
					if (Game.VersionCheck(saveData[i].Version) == versionOk)
					{
						// Only saves with FLAG_Complete of 1 or more are listed.
						if (saveData[i].FLAG_Complete == 0 || saveData[i].FLAG_Complete < 1)
						{
							continue;
						}
						uISaveData = UnityEngine.Object.Instantiate<UISaveData>(SaveDataPrefab);
						uISaveData.SetSaveData(saveData[i]);
						uISaveData.isEmpty = false;
						uISaveData.transform.SetParent(SaveDataGrid.transform, false);
						_uiSaveDatas.Add(uISaveData);
						// Each entry gets a link component and a saveMenuNG reference that point
						// back to this menu.
						uISaveData.gameObject.AddComponent<UISaveDataMenuLink>().SetMenu(this);
						uISaveData.saveMenuNG = this;
					}
				}
			}
		}
		for (int i = 0; i < _uiSaveDatas.Count; i++)
		{
			UISaveData item = _uiSaveDatas[i];
			if ((bool)item)
			{
				item.OnDeselect();
			}
		}
		// Turning the LayoutGroup off and on makes it lay out the new children.
		SaveDataGrid.enabled = false;
		SaveDataGrid.enabled = true;
	}

	/// <summary>
	/// Only shows the confirmation panel; Confirm_DeleteThisData deletes _selectedData, not d.
	/// </summary>
	public override void DeleteThisData(UISaveData d)
	{
		if ((bool)DeleteSavePanel)
		{
			if ((bool)DeleteInfo)
			{
				DeleteInfo.text = "<color=#72caee>" + d.GetSaveData().Location + "</color>\n" + d.GetSaveData().Timestamp + "\n" + d.GetSaveData().Name;
			}
			DeleteSavePanel.SetActive(true);
			if ((bool)LoadButton)
			{
				LoadButton.gameObject.SetActive(false);
			}
		}
	}

	public override void Confirm_DeleteThisData()
	{
		if ((bool)_selectedData)
		{
			// The path is rebuilt from SavePath and the fileName that GetSaveData stored.
			Serializer.DeleteFileAt(SavePath + "/" + _selectedData.GetSaveData().fileName);
		}
		if ((bool)_selectedData)
		{
			global::UnityEngine.Object.Destroy(_selectedData.gameObject);
			HideHighlight();
		}
		_selectedData = null;
		if ((bool)LoadButton)
		{
			LoadButton.gameObject.SetActive(false);
		}
		// Rebuilding from disk leaves out the deleted file and resets the Load button and
		// highlight.
		Refresh();
	}

	public override int IntParseFast(string value)
	{
		int result = 0;
		// Characters for which char.GetNumericValue returns -1 are skipped, so "a1b2" builds 1,
		// then 12.
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (!(char.GetNumericValue(c) < 0))
			{
				result = (int)(10 * result + char.GetNumericValue(c));
			}
		}
		return result;
	}

	public override List<SaveData> GetSaveData()
	{
		List<SaveData> list = new List<SaveData>();
		if (!Serializer.DirectoryExists("SaveGame"))
		{
			// Creates the folder under Application.persistentDataPath when Serializer reports it
			// as missing.
			Directory.CreateDirectory(Application.persistentDataPath + "/SaveGame");
		}
		FileInfo[] filesAtPath = Serializer.FilesAtPath(SavePath, ".sc");
		// Sorted oldest first by creation time; RefreshGrid walks the result in reverse.
		filesAtPath = filesAtPath.OrderBy((FileInfo f) => f.CreationTime).ToArray();
		foreach (FileInfo file in filesAtPath)
		{
			if (file != null)
			{
				SaveData saveData = Serializer.Load(SavePath + "/" + file.Name) as SaveData;
				// Files that don't load as SaveData are left out.
				if (object.ReferenceEquals(saveData, null))
				{
					continue;
				}
				// fileName and dataPath are set here because the delete methods rebuild paths from
				// fileName.
				saveData.fileName = file.Name;
				saveData.dataPath = SavePath + "/" + file.Name;
				list.Add(saveData);
			}
		}
		return list;
	}

	private IEnumerator RefreshScrollbar()
	{
		// Waits one frame, then moves the scrollbar value to 1, and does so only when the menu is
		// active.
		if (base.gameObject.activeInHierarchy)
		{
			yield return null;
			if ((bool)ScrollBar)
			{
				ScrollBar.value = 1f;
			}
		}
	}

	public override void Select(UISaveData data)
	{
		_selectedData = data;
		// Every other entry gets OnDeselect; the passed entry keeps its state.
		for (int i = 0; i < _uiSaveDatas.Count; i++)
		{
			UISaveData uISaveData = _uiSaveDatas[i];
			if ((bool)uISaveData && uISaveData != data)
			{
				uISaveData.OnDeselect();
			}
		}
		if ((bool)data)
		{
			if ((bool)NGtext)
			{
				NGtext.text = _selectedData.GetSaveData().Location;
			}
			if ((bool)this.newGamePlusText)
			{
				this.newGamePlusText.SetActive(false);
			}
			if ((bool)LoadButton)
			{
				LoadButton.gameObject.SetActive(true);
				LoadButton.interactable = true;
			}
		}
		else if ((bool)this.newGamePlusText)
		{
			this.newGamePlusText.SetActive(true);
		}
		// Unity can't start a coroutine on an inactive object, so the highlight is updated only
		// while the menu is active.
		if (base.gameObject.activeInHierarchy)
		{
			StartCoroutine(HighlightData(data));
		}
	}

	private IEnumerator HighlightData(UISaveData data)
	{
		if ((bool)data)
		{
			// Positions the highlight a frame later; switching it off and on restarts it, and the
			// second check covers an entry destroyed during that frame.
			yield return null;
			Highlight.SetActive(false);
			Highlight.SetActive(true);
			if ((bool)data)
			{
				Highlight.transform.position = data.gameObject.transform.position;
			}
			yield break;
		}
		Highlight.SetActive(false);
	}

	public override void HideHighlight()
	{
		Highlight.SetActive(false);
	}

	public override void DeselectData()
	{
		// Unlike Select(null), this keeps the Load button visible and only makes it
		// non-interactable.
		_selectedData = null;
		if ((bool)LoadButton)
		{
			LoadButton.interactable = false;
		}
	}

	public virtual void Confirm_DeleteDataNG(SaveData d)
	{
		if (d != null)
		{
			// Deletes the file only; the grid keeps its entry until Refresh runs.
			Serializer.DeleteFileAt(SavePath + "/" + d.fileName);
		}
	}
}
