/*
 * Lists, creates, overwrites, deletes and loads save files shown in a Unity save/load menu, and
 * writes the special end-of-game and on-mission saves. GetSaveData reads every save file from
 * disk, and RefreshGrid turns that list into rows in a layout grid, filtered by whether the menu
 * is in save or load mode. Select, the Confirm_ methods and SaveSelected act on the row held in
 * _selectedData, and most of them call Refresh afterwards so the grid matches the disk again. A
 * running save counter is kept both in saveNumber and in PlayerPrefs under "PREF_SaveNumber", and
 * each new save raises it before building its file path. The path of the latest written save is
 * stored in PlayerPrefs as "lastSave".
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using String = System.String;
using UnityScript.Lang;
using Debug = UnityEngine.Debug;
using UI = UnityEngine.UI;

[Serializable]
public class Menu_SaveLoad : SCMenu
{
	public string SavePath = "SaveGame";

	private string SaveExtension = ".sc";

	private int NumberOfSaveSlots = 6;

	public UI.LayoutGroup SaveDataGrid;

	public UISaveData SaveDataPrefab;

	public UISaveData EmptyDataPrefab;

	public GameObject NullWidgetPrefab;

	public GameObject Highlight;

	public GameObject SaveGUI;

	public GameObject LoadGUI;

	public UI.Scrollbar ScrollBar;

	public UI.Button SaveButton;

	public UI.Button LoadButton;

	public GameObject MainPanel;

	public GameObject BG;

	/// <summary>
	/// Every row currently in the grid, including the autosave row when it was added; ClearGrid
	/// destroys these and empties the list.
	/// </summary>
	private List<UISaveData> _uiSaveDatas = new List<UISaveData>();

	public UISaveData _selectedData;

	/// <summary>
	/// Filled by GetSaveData from "SaveGame/Autosave.sc" when that file exists. RefreshGrid shows
	/// it as a separate row in load mode.
	/// </summary>
	private SaveData AutoSave;

	private UISaveData UIAutoSave;

	public GameObject hotkeys;

	/// <summary>
	/// Running save counter, mirrored in PlayerPrefs through SetSaveNumber. New saves increment it
	/// first and use the new value in their file name.
	/// </summary>
	private int saveNumber;

	public GameObject newSaveBtn;

	public GameObject newSavePanel;

	public UI.InputField saveInputText;

	public string saveTextString;

	public UI.Text infoText;

	public GameObject escapeHotKey;

	public GameObject DeleteSavePanel;

	public UI.Text DeleteInfo;

	public GameObject OverwriteSavePanel;

	public UI.Text OverwriteInfo;

	public GameObject fadeCanvas;

	public bool isHub;

	public bool isTitle;

	public bool isCore;

	/// <summary>
	/// Set by EnterSaveMode and cleared by EnterLoadMode. It decides which rows RefreshGrid builds
	/// and whether Select enables the save or the load button.
	/// </summary>
	private bool _inSaveMode;

	/// <summary>
	/// GetSaveData leaves out files whose save is named "AUTOSAVE", so an autosave alone does not
	/// count here. The call also updates AutoSave and the save counter as side effects.
	/// </summary>
	public virtual bool SaveDataFound()
	{
		List<SaveData> saveData = GetSaveData();
		return (saveData.Count <= 0 ? 0 : 1) != 0;
	}

	public override void Awake()
	{
		Menu_SaveLoad menuSaveLoad = this;
		// The counter lives in PlayerPrefs so numbering continues across sessions. A missing key
		// starts it at 0, and a stored value above 999999 resets it to 0.
		if (!PlayerPrefs.HasKey("PREF_SaveNumber"))
		{
			PlayerPrefs.SetInt("PREF_SaveNumber", 0);
			PlayerPrefs.Save();
		}
		if (PlayerPrefs.GetInt("PREF_SaveNumber") > 999999)
		{
			menuSaveLoad.SetSaveNumber(0);
		}
		else
		{
			menuSaveLoad.SetSaveNumber(PlayerPrefs.GetInt("PREF_SaveNumber"));
		}
		// On the title menu, ironmode is switched off on any PlayerInfo that is still present.
		if (isTitle && (bool)Game.GetPlayerInfo() && Game.GetPlayerInfo().Settings != null)
		{
			Game.GetPlayerInfo().Settings.Ironmode = false;
		}
	}

	public virtual void Show_NewSave()
	{
		Menu_SaveLoad menuSaveLoad = this;
		saveInputText.text = string.Empty;
		newSavePanel.SetActive(true);
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		// This is the default label if the player leaves the input empty, for example "Name, Level
		// 12 ClassName". With no hero it is "Crawler".
		saveTextString = ((!hero))
			? ("Crawler")
			: RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(hero.GetName(), ", Level "), hero.GetLevel()), " "), hero.Class.DisplayName);
		// The preview shows saveNumber + 1 because Confirm_NewSave increments the counter before
		// it saves. With a counter of 4, the preview reads "SAVE 5" and the file is written as
		// slot 5.
		infoText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>", saveTextString), "</color>\n"), DateTime.Now.ToString()), "\nSAVE "), saveNumber + 1);
		StartCoroutine(menuSaveLoad.AutoSelectInput());
	}

	/// <summary>
	/// Waits one frame so the newly activated panel and input field are live before focus and the
	/// caret are given to the input.
	/// </summary>
	private IEnumerator AutoSelectInput()
	{
		yield return null;
		saveInputText.OnSelect(null);
		saveInputText.ActivateInputField();
		saveInputText.Select();
	}

	private void Hide_NewSave()
	{
		newSavePanel.SetActive(false);
	}

	private void Hide_OverwriteSave()
	{
		OverwriteSavePanel.SetActive(false);
	}

	/// <summary>
	/// An empty input keeps the hero-based label set by Show_NewSave.
	/// </summary>
	public virtual void Set_CustomSaveText()
	{
		if (saveInputText.text != string.Empty)
		{
			saveTextString = saveInputText.text;
		}
	}

	private void ShowSaveGameMessage()
	{
		if ((bool)PopupMessage.GetInstance())
		{
			PopupMessage.GetInstance().ShowMessage("Saving...");
		}
	}

	/// <summary>
	/// Builds the end-of-game save into an NGSave file, separate from the normal Save files. Each
	/// missing piece (player info, party, hero) only logs an error and stops, so nothing is written
	/// in that case. The party is revived and the counter raised before the save is built.
	/// </summary>
	public virtual void DoWinGameSave(PlayerInfo pi)
	{
		Menu_SaveLoad menuSaveLoad = this;
		if (!pi)
		{
			Debug.LogError("GAME : Could not create end game save - no playerinfo");
			return;
		}
		if (!pi.Party)
		{
			Debug.LogError("GAME : Could not create end game save - no party found");
			return;
		}
		if (!pi.Party.GetHero())
		{
			Debug.LogError("GAME : Could not create end game save - no hero found");
			return;
		}
		pi.Party.NewGameRevive();
		menuSaveLoad.IncrementSaveNumber();
		string text = "NEW GAME +";
		// The label gains an extra " +" when the playthrough index read before the increment is
		// above 1. For example, index 2 gives "NEW GAME + + 7" when the counter is 7, and the
		// index then becomes 3.
		if (pi.GetPlaythroughIndex() > 1)
		{
			text = RuntimeServices.op_Addition(text, " +");
		}
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(" ", saveNumber));
		string location = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(pi.Party.GetHero().GetName(), ", Level "), pi.Party.GetHero().GetLevel()), " "), pi.Party.GetHero().Class.DisplayName);
		location = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#feaf35>", location), "</color>");
		// The playthrough index goes up by one and is capped at 3. From 3 upward it is also stored
		// as the "PLAYTHROUGH_KEY" key.
		pi.PlaythroughIndex = pi.PlaythroughIndex + 1;
		if (pi.GetPlaythroughIndex() > 3)
		{
			pi.PlaythroughIndex = 3;
		}
		int playthroughIndex = pi.PlaythroughIndex;
		if (playthroughIndex > 2)
		{
			pi.SetKey("PLAYTHROUGH_KEY", playthroughIndex);
		}
		SaveData saveData = new SaveData(pi, location, text);
		// RefreshGrid skips any save whose FLAG_Complete is 1 or more, so these end-of-game saves
		// do not appear as rows. The third playthrough is marked with 2 instead of 1.
		saveData.FLAG_Complete = 1;
		if (pi.GetPlaythroughIndex() == 3)
		{
			saveData.FLAG_Complete = 2;
		}
		PlayerPrefs.Save();
		Serializer.Save(saveData, menuSaveLoad.DataPathNG(saveNumber));
	}

	/// <summary>
	/// Calls Confirm_NewSave again, which raises the counter once more. Together they step past
	/// taken slots until a free file name is found.
	/// </summary>
	private void SafetySave()
	{
		Confirm_NewSave();
	}

	public virtual void Confirm_NewSave()
	{
		Menu_SaveLoad menuSaveLoad = this;
		menuSaveLoad.ShowSaveGameMessage();
		menuSaveLoad.IncrementSaveNumber();
		// If the file for the new number already exists, the save moves on to the next number
		// instead of overwriting. For example, with Save05 and Save06 on disk and a counter of 4,
		// the numbers 5 and 6 are skipped and Save07 is written.
		if (Serializer.FileExists(menuSaveLoad.DataPath(saveNumber)))
		{
			menuSaveLoad.SafetySave();
			return;
		}
		string text = RuntimeServices.op_Addition("SAVE ", saveNumber);
		string location = saveTextString;
		if (location == string.Empty)
		{
			location = "Crawler Crew";
		}
		location = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>", location), "</color>");
		SaveData saveData = new SaveData(Game.GetPlayerInfo(), location, text);
		// A save made after a completed playthrough carries that playthrough key as its
		// FLAG_Complete value, which RefreshGrid then uses to hide the row.
		if (Game.GetPlayerInfo().HasKey("PLAYTHROUGH_KEY"))
		{
			saveData.FLAG_Complete = Game.GetPlayerInfo().Progression.GetKey("PLAYTHROUGH_KEY");
		}
		PlayerPrefs.SetString("lastSave", menuSaveLoad.DataPath(saveNumber));
		PlayerPrefs.Save();
		Serializer.Save(saveData, menuSaveLoad.DataPath(saveNumber));
		menuSaveLoad.Hide_NewSave();
		Refresh();
	}

	private void SafetySave_OnMission()
	{
		Confirm_NewSave_OnMission();
	}

	/// <summary>
	/// Same slot search and labelling as Confirm_NewSave, but it also captures the current mission
	/// so the save can restore it. Unlike Confirm_NewSave, it leaves the new-save panel and the
	/// grid as they are.
	/// </summary>
	public virtual void Confirm_NewSave_OnMission()
	{
		Menu_SaveLoad menuSaveLoad = this;
		// Game.ExecutingMissionSave stays true while the mission and map are serialized, and is
		// cleared before the file is written.
		Game.ExecutingMissionSave = true;
		menuSaveLoad.ShowSaveGameMessage();
		menuSaveLoad.IncrementSaveNumber();
		if (Serializer.FileExists(menuSaveLoad.DataPath(saveNumber)))
		{
			menuSaveLoad.SafetySave_OnMission();
			return;
		}
		string text = RuntimeServices.op_Addition("SAVE ", saveNumber);
		string location = saveTextString;
		if (location == string.Empty)
		{
			location = "Crawler Crew";
		}
		location = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>", location), "</color>");
		SaveData saveData = new SaveData(Game.GetPlayerInfo(), location, text);
		PlayerControl instance = PlayerControl.GetInstance();
		saveData.isMissionSave = 1;
		if (Game.GetMission().StaticMission)
		{
			saveData.isStaticMission = 1;
		}
		else
		{
			saveData.isStaticMission = 0;
		}
		saveData.onMissionText = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#feaf35>ON MISSION : ", Game.GetMission().Name), "</color>");
		saveData.MISSION_DisplayName = Game.GetMission().Name;
		saveData.MISSION_InternalName = Game.GetMission().InternalName;
		// The mission is stored as its original seed plus serialized mission and map data, along
		// with the player's world position taken from PlayerControl.
		saveData.MISSION_Seed = Game.GetMission().GetOriginalMissionSeed();
		saveData.MISSION_PlayPositionX = instance.transform.position.x;
		saveData.MISSION_PlayPositionY = instance.transform.position.y;
		saveData.MISSION_PlayPositionZ = instance.transform.position.z;
		saveData.MISSION_Data = Game.GetMission().Serialize();
		saveData.MISSION_MapData = Game.GetMap().Serialize();
		Game.ExecutingMissionSave = false;
		PlayerPrefs.SetString("lastSave", menuSaveLoad.DataPath(saveNumber));
		PlayerPrefs.Save();
		Serializer.Save(saveData, menuSaveLoad.DataPath(saveNumber));
	}

	/// <summary>
	/// Writes a regular numbered save right after a new-game transition. "PLAYTHROUGH_KEY" is
	/// removed before the SaveData is built, and FLAG_Complete is not set here, so this save is
	/// still listed in the grid. Unlike Confirm_NewSave, it does not check whether the file already
	/// exists.
	/// </summary>
	public virtual void Confirm_NewSave_NG()
	{
		Menu_SaveLoad menuSaveLoad = this;
		menuSaveLoad.IncrementSaveNumber();
		PlayerInfo playerInfo = Game.GetPlayerInfo();
		string text = RuntimeServices.op_Addition("SAVE ", saveNumber);
		string location = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(playerInfo.Party.GetHero().GetName(), ", Level "), playerInfo.Party.GetHero().GetLevel()), " "), playerInfo.Party.GetHero().Class.DisplayName);
		location = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#feaf35>", location), "</color>");
		playerInfo.Progression.RemoveKey("PLAYTHROUGH_KEY");
		SaveData saveData = new SaveData(Game.GetPlayerInfo(), location, text);
		PlayerPrefs.SetString("lastSave", menuSaveLoad.DataPath(saveNumber));
		PlayerPrefs.Save();
		Serializer.Save(saveData, menuSaveLoad.DataPath(saveNumber));
	}

	/// <summary>
	/// All counter changes go through here so that the field and PlayerPrefs stay the same.
	/// PlayerPrefs.Save flushes the value to disk right away.
	/// </summary>
	private void SetSaveNumber(int n)
	{
		saveNumber = n;
		PlayerPrefs.SetInt("PREF_SaveNumber", n);
		PlayerPrefs.Save();
	}

	private void IncrementSaveNumber()
	{
		Menu_SaveLoad menuSaveLoad = this;
		menuSaveLoad.SetSaveNumber(saveNumber + 1);
	}

	public override SaveData GetSelectedSaveData()
	{
		return ((!_selectedData))
			? (null)
			: (_selectedData.GetSaveData());
	}

	public override void Refresh()
	{
		Menu_SaveLoad menuSaveLoad = this;
		menuSaveLoad.RefreshGrid();
	}

	/// <summary>
	/// Destroys each row's GameObject, including the autosave row when it is in the list, and then
	/// empties the list. Rows stay in the list if they are already destroyed, but the final Clear
	/// removes them.
	/// </summary>
	private void ClearGrid()
	{
		UISaveData _current;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_uiSaveDatas);
		while (enumerator.MoveNext())
		{
			_current = (UISaveData)(enumerator.Current is UISaveData ? enumerator.Current : RuntimeServices.Coerce(enumerator.Current, typeof(UISaveData)));
			{
				if ((bool)_current)
				{
					Object.Destroy(_current.gameObject);
					UnityRuntimeServices.Update(enumerator, _current);
				}
			}
		}
		_uiSaveDatas.Clear();
	}

	/// <summary>
	/// While the menu is open, the hotkey object, found by name "cObject" if it was not assigned,
	/// is hidden. Hide turns it back on along with escapeHotKey.
	/// </summary>
	public override void Show()
	{
		if ((bool)newSavePanel)
		{
			newSavePanel.SetActive(false);
		}
		base.Show();
		Highlight.SetActive(false);
		if (!hotkeys)
		{
			hotkeys = GameObject.Find("cObject");
		}
		if ((bool)hotkeys)
		{
			hotkeys.SetActive(false);
		}
	}

	public override void Hide()
	{
		base.Hide();
		Highlight.SetActive(false);
		if (!hotkeys)
		{
			hotkeys = GameObject.Find("cObject");
		}
		if ((bool)hotkeys)
		{
			hotkeys.SetActive(true);
		}
		if ((bool)escapeHotKey)
		{
			escapeHotKey.SetActive(true);
		}
	}

	/// <summary>
	/// Rebuilds the whole grid from disk and clears the selection and highlight first. The autosave
	/// row comes first and is added only in load mode without ironmode. GetSaveData has just
	/// refreshed AutoSave from disk before this check runs.
	/// </summary>
	private void RefreshGrid()
	{
		var condition = true;
		Menu_SaveLoad menuSaveLoad = this;
		_selectedData = null;
		HideHighlight();
		menuSaveLoad.ClearGrid();
		List<SaveData> saveData = GetSaveData();
		UISaveData uISaveData = null;
		if (!_inSaveMode && !Game.GetPlayerInfo().Settings.Ironmode)
		{
			// An autosave taken during a mission is dropped from the list and its old row
			// destroyed.
			if (AutoSave != null && AutoSave.isMissionSave != 0 && AutoSave.isMissionSave == 1)
			{
				AutoSave = null;
				if ((bool)UIAutoSave)
				{
					Object.Destroy(UIAutoSave.gameObject);
				}
			}
			if (AutoSave != null)
			{
				// A new autosave row is built only when the autosave version matches the game
				// version exactly. Otherwise any existing row is reused.
				if (AutoSave.Version == Game.GetVersion())
				{
					UIAutoSave = Object.Instantiate<UISaveData>(SaveDataPrefab);
					UIAutoSave.SetSaveData(AutoSave);
					UIAutoSave.HideDeleteButton();
				}
				if ((bool)UIAutoSave)
				{
					UIAutoSave.transform.SetParent(SaveDataGrid.transform, false);
					_uiSaveDatas.Add(UIAutoSave);
					UIAutoSave.gameObject.AddComponent<UISaveDataMenuLink>().SetMenu(this);
					UIAutoSave.Name.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#feaf35>", UIAutoSave.Name.text), "</color>");
				}
			}
		}
		if (saveData.Count > 0)
		{
			var ironmodeSaveFound = false;
			// Walks the list from last to first. GetSaveData sorts oldest first by creation time,
			// so the newest save appears at the top of the grid.
			for (var i = saveData.Count - 1; i > -1; i--)
			{
				// Only saves passing Game.VersionCheck get a new row. Autosaves are hidden in save
				// mode, and completed end-of-game saves are always hidden.
				if (!RuntimeServices.EqualityOperator(saveData[i], null) && Game.VersionCheck(saveData[i].Version) == condition)
				{
					if (_inSaveMode && saveData[i].Name == "AUTOSAVE")
					{
						continue;
					}
					if (saveData[i].FLAG_Complete != 0 && saveData[i].FLAG_Complete >= 1)
					{
						continue;
					}
					// Ironmode saves cannot be chosen in save mode. In load mode only the first
					// one met, which is the newest, is shown and registered with
					// Game.SetIronmodeSave.
					if (_inSaveMode)
					{
						if (!String.IsNullOrEmpty(saveData[i].ironmodeKey) && saveData[i].ironmodeKey != string.Empty)
						{
							continue;
						}
					}
					else if (!String.IsNullOrEmpty(saveData[i].ironmodeKey) && saveData[i].ironmodeKey != string.Empty)
					{
						if (ironmodeSaveFound)
						{
							continue;
						}
						ironmodeSaveFound = true;
						Game.SetIronmodeSave(saveData[i]);
					}
					uISaveData = Object.Instantiate<UISaveData>(SaveDataPrefab);
					uISaveData.SetSaveData(saveData[i]);
					uISaveData.isEmpty = false;
					uISaveData.saveMenu = this;
				}
				if (uISaveData != null)
				{
					uISaveData.transform.SetParent(SaveDataGrid.transform, false);
					_uiSaveDatas.Add(uISaveData);
					uISaveData.gameObject.AddComponent<UISaveDataMenuLink>().SetMenu(this);
					uISaveData.saveMenu = this;
				}
			}
		}
		UISaveData iSaveData;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_uiSaveDatas);
		while (enumerator.MoveNext())
		{
			iSaveData = (UISaveData)(enumerator.Current is UISaveData ? enumerator.Current : RuntimeServices.Coerce(enumerator.Current, typeof(UISaveData)));
			{
				if ((bool)iSaveData)
				{
					iSaveData.OnDeselect();
					UnityRuntimeServices.Update(enumerator, iSaveData);
					// An ironmode row is moved to the top of the grid, or just below the autosave
					// row when that row exists.
					if (iSaveData.isIronmode)
					{
						if ((bool)UIAutoSave)
						{
							iSaveData.transform.SetSiblingIndex(1);
							UnityRuntimeServices.Update(enumerator, iSaveData);
						}
						else
						{
							iSaveData.transform.SetAsFirstSibling();
							UnityRuntimeServices.Update(enumerator, iSaveData);
						}
					}
				}
			}
		}
		// Toggling the layout group off and on makes it recalculate the positions of the rows that
		// were just added.
		SaveDataGrid.enabled = false;
		SaveDataGrid.enabled = true;
		if (!_selectedData && (bool)SaveButton)
		{
			SaveButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only fills and opens the confirmation panel. The deletion itself happens in
	/// Confirm_DeleteThisData.
	/// </summary>
	public override void DeleteThisData(UISaveData d)
	{
		if ((bool)DeleteSavePanel)
		{
			if ((bool)DeleteInfo)
			{
				DeleteInfo.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>", d.GetSaveData().Location), "</color>\n"), d.GetSaveData().Timestamp), "\n"), d.GetSaveData().Name);
			}
			DeleteSavePanel.SetActive(true);
			if ((bool)SaveButton)
			{
				SaveButton.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Deletes the file of _selectedData, not of the row passed to DeleteThisData, so the row being
	/// deleted must also be the selected one. The file path is rebuilt from SavePath and the stored
	/// file name.
	/// </summary>
	public override void Confirm_DeleteThisData()
	{
		if ((bool)_selectedData)
		{
			Serializer.DeleteFileAt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(SavePath, "/"), _selectedData.GetSaveData().fileName));
		}
		if ((bool)_selectedData)
		{
			Object.Destroy(_selectedData.gameObject);
			HideHighlight();
		}
		_selectedData = null;
		if ((bool)SaveButton)
		{
			SaveButton.gameObject.SetActive(false);
		}
		Refresh();
	}

	public virtual void OverwriteSelectedData()
	{
		if ((bool)OverwriteSavePanel)
		{
			if ((bool)OverwriteInfo)
			{
				OverwriteInfo.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>", _selectedData.GetSaveData().Location), "</color>\n"), _selectedData.GetSaveData().Timestamp), "\n"), _selectedData.GetSaveData().Name);
			}
			OverwriteSavePanel.SetActive(true);
		}
	}

	/// <summary>
	/// The old save's name, location and path are kept before its file is deleted, so the new save
	/// reuses the same slot, label and file name.
	/// </summary>
	public virtual void Confirm_OverwriteThisData()
	{
		Menu_SaveLoad menuSaveLoad = this;
		string name = default(string);
		string location = default(string);
		string dataPath = default(string);
		if ((bool)_selectedData)
		{
			name = _selectedData.GetSaveData().Name;
			location = _selectedData.GetSaveData().Location;
			dataPath = _selectedData.GetSaveData().dataPath;
			Serializer.DeleteFileAt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(SavePath, "/"), _selectedData.GetSaveData().fileName));
		}
		if ((bool)_selectedData)
		{
			Object.Destroy(_selectedData.gameObject);
			HideHighlight();
		}
		menuSaveLoad.Create_OverwriteSave(name, location, dataPath);
	}

	private void Create_OverwriteSave(string name, string location, string dataPath)
	{
		Menu_SaveLoad menuSaveLoad = this;
		menuSaveLoad.ShowSaveGameMessage();
		// Arguments are passed as (location, name), matching the (location, text) order used by the
		// other SaveData constructor calls.
		SaveData saveData = new SaveData(Game.GetPlayerInfo(), location, name);
		if (Game.GetPlayerInfo().HasKey("PLAYTHROUGH_KEY"))
		{
			saveData.FLAG_Complete = Game.GetPlayerInfo().Progression.GetKey("PLAYTHROUGH_KEY");
		}
		PlayerPrefs.SetString("lastSave", dataPath);
		PlayerPrefs.Save();
		Serializer.Save(saveData, dataPath);
		// After the save, the file's creation time is set to now. GetSaveData sorts by creation
		// time, so the overwritten slot then appears as the newest row.
		System.IO.FileInfo fileInfo = Serializer.GetFileInfo(dataPath);
		if (fileInfo != null)
		{
			fileInfo.CreationTime = DateTime.Now;
		}
		menuSaveLoad.Hide_OverwriteSave();
		Refresh();
	}

	/// <summary>
	/// Joins every digit character in the string into one number and skips anything else, because
	/// char.GetNumericValue returns -1 for non-digits. For example, "Save07.sc" gives 7 and
	/// "NGSave12.sc" gives 12.
	/// </summary>
	public override int IntParseFast(string value)
	{
		int i = 0;
		for (int j = 0; j < value.Length; j++)
		{
            var c = value[j];
			if (!(char.GetNumericValue(c) < 0))
			{
				i = (int)(10 * i + char.GetNumericValue(c));
			}
		}
		return i;
	}

	/// <summary>
	/// Loads every .sc file under SavePath, oldest first by creation time, and skips files that do
	/// not load as SaveData. Each loaded entry gets its file name, its slot number taken from the
	/// digits in that name, and its relative path.
	/// </summary>
	public override List<SaveData> GetSaveData()
	{
		Menu_SaveLoad menuSaveLoad = this;
		List<SaveData> saveDataAsList = new List<SaveData>();
		if (Serializer.FileExists("SaveGame/Autosave.sc"))
		{
			AutoSave = Serializer.Load("SaveGame/Autosave.sc") as SaveData;
		}
		// Creates the save folder under Application.persistentDataPath when it is missing, so the
		// listing below has a folder to read.
		if (!Serializer.DirectoryExists("SaveGame"))
		{
			System.IO.Directory.CreateDirectory(RuntimeServices.op_Addition(Application.persistentDataPath, "/SaveGame"));
		}
		bool mSkip = false;
		System.IO.FileInfo[] _saveFiles = Serializer.FilesAtPath(SavePath, ".sc");
		_saveFiles = _saveFiles.OrderBy((System.IO.FileInfo f) => f.CreationTime).ToArray();
		foreach (System.IO.FileInfo fileInfo in _saveFiles)
		{
			if (fileInfo != null)
			{
				SaveData d = Serializer.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition(SavePath, "/"), fileInfo.Name)) as SaveData;
				if (d == null)
				{
					continue;
				}
				d.fileName = fileInfo.Name;
				d.saveNumber = IntParseFast(fileInfo.Name);
				// The counter is raised to the highest slot number found on disk, so a new save
				// does not reuse an existing number.
				if (d.saveNumber >= saveNumber)
				{
					menuSaveLoad.SetSaveNumber(d.saveNumber);
				}
				d.dataPath = RuntimeServices.op_Addition(RuntimeServices.op_Addition(SavePath, "/"), fileInfo.Name);
				if (d.Name != "AUTOSAVE")
				{
					saveDataAsList.Add(d);
				}
				else
				{
					mSkip = true;
				}
			}
		}
		// If the counter is still below the number of files, it is raised to the file count, minus
		// one when an "AUTOSAVE" file was among them. For example, with 5 files including an
		// autosave and a counter of 2, the counter becomes 4.
		if (saveNumber < _saveFiles.Length && _saveFiles.Length > 0)
		{
			if (mSkip)
			{
				menuSaveLoad.SetSaveNumber(_saveFiles.Length - 1);
			}
			else
			{
				menuSaveLoad.SetSaveNumber(_saveFiles.Length);
			}
		}
		return saveDataAsList;
	}

	/// <summary>
	/// Builds a path of the form SavePath + "/Save" + the index padded by
	/// TextFormatter.AddLeadingZeroes to width 2 + ".sc". DataPathNG uses the same pattern with
	/// "/NGSave".
	/// </summary>
	private string DataPath(int index)
	{
		return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(SavePath, "/Save"), TextFormatter.AddLeadingZeroes(RuntimeServices.op_Addition(string.Empty, index), 2)), ".sc");
	}

	private string DataPathNG(int index)
	{
		return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(SavePath, "/NGSave"), TextFormatter.AddLeadingZeroes(RuntimeServices.op_Addition(string.Empty, index), 2)), ".sc");
	}

	/// <summary>
	/// The flag is set before Refresh so that RefreshGrid filters rows for save mode. In ironmode
	/// the new-save button stays hidden, and the autosave row is hidden after the rebuild.
	/// </summary>
	public virtual void EnterSaveMode()
	{
		var condition = true;
		Menu_SaveLoad menuSaveLoad = this;
		if ((bool)LoadButton)
		{
			LoadButton.gameObject.SetActive(false);
		}
		if ((bool)SaveButton)
		{
			SaveButton.gameObject.SetActive(false);
		}
		if ((bool)newSaveBtn)
		{
			newSaveBtn.SetActive(true);
		}
		if (Game.GetPlayerInfo().Settings.Ironmode == condition && (bool)newSaveBtn)
		{
			newSaveBtn.SetActive(false);
		}
		_inSaveMode = true;
		_selectedData = null;
		Highlight.SetActive(false);
		LoadGUI.SetActive(false);
		if ((bool)SaveGUI)
		{
			SaveGUI.SetActive(true);
		}
		Refresh();
		if ((bool)UIAutoSave)
		{
			UIAutoSave.gameObject.SetActive(false);
		}
		if ((bool)this && this.gameObject.activeInHierarchy)
		{
			StartCoroutine(menuSaveLoad.RefreshScrollbar());
		}
	}

	/// <summary>
	/// Switches to load mode before refreshing. In the hub with ironmode on, the autosave row stays
	/// hidden. Every row is then deselected so no stale selection state is left.
	/// </summary>
	public virtual void EnterLoadMode()
	{
		var condition = true;
		Menu_SaveLoad menuSaveLoad = this;
		if ((bool)LoadButton)
		{
			LoadButton.gameObject.SetActive(false);
		}
		if ((bool)SaveButton)
		{
			SaveButton.gameObject.SetActive(false);
		}
		if ((bool)newSaveBtn)
		{
			newSaveBtn.SetActive(false);
		}
		_inSaveMode = false;
		_selectedData = null;
		Highlight.SetActive(false);
		LoadGUI.SetActive(true);
		if ((bool)SaveGUI)
		{
			SaveGUI.SetActive(false);
		}
		Refresh();
		if ((bool)UIAutoSave)
		{
			UIAutoSave.gameObject.SetActive(true);
		}
		if (isHub && Game.GetPlayerInfo().Settings.Ironmode == condition && (bool)UIAutoSave)
		{
			UIAutoSave.gameObject.SetActive(false);
		}
		UISaveData _current;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_uiSaveDatas);
		while (enumerator.MoveNext())
		{
			_current = (UISaveData)(enumerator.Current is UISaveData ? enumerator.Current : RuntimeServices.Coerce(enumerator.Current, typeof(UISaveData)));
			{
				if ((bool)_current)
				{
					_current.OnDeselect();
					UnityRuntimeServices.Update(enumerator, _current);
				}
			}
		}
		if ((bool)this && this.gameObject.activeInHierarchy)
		{
			StartCoroutine(menuSaveLoad.RefreshScrollbar());
		}
	}

	/// <summary>
	/// Waits one frame so the rebuilt grid has updated the scroll view, then sets the scrollbar
	/// value to 1. StartCoroutine is only called while the object is active, because Unity cannot
	/// start coroutines on an inactive object.
	/// </summary>
	private IEnumerator RefreshScrollbar()
	{
		if (this.gameObject.activeInHierarchy)
		{
			yield return null;
			if ((bool)ScrollBar)
			{
				ScrollBar.value = 1;
			}
		}
	}

	/// <summary>
	/// Deselects every other row and enables the matching action button. In save mode with ironmode
	/// on, data is replaced by null, so no save button is enabled for the row.
	/// </summary>
	public override void Select(UISaveData data)
	{
		var condition = true;
		Menu_SaveLoad menuSaveLoad = this;
		_selectedData = data;
		UISaveData _current;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_uiSaveDatas);
		while (enumerator.MoveNext())
		{
			_current = (UISaveData)(enumerator.Current is UISaveData ? enumerator.Current : RuntimeServices.Coerce(enumerator.Current, typeof(UISaveData)));
			{
				if ((bool)_current && _current != data)
				{
					_current.OnDeselect();
					UnityRuntimeServices.Update(enumerator, _current);
				}
			}
		}
		if (_inSaveMode)
		{
			if (Game.GetPlayerInfo().Settings.Ironmode == condition)
			{
				data = null;
			}
			if ((bool)data)
			{
				if ((bool)SaveButton)
				{
					SaveButton.gameObject.SetActive(true);
					SaveButton.interactable = true;
				}
			}
			else if ((bool)SaveButton)
			{
				SaveButton.gameObject.SetActive(false);
			}
		}
		else if (!_inSaveMode && (bool)LoadButton)
		{
			LoadButton.gameObject.SetActive(true);
			LoadButton.interactable = true;
		}
		if (this.gameObject.activeInHierarchy)
		{
			StartCoroutine(menuSaveLoad.HighlightData(data));
		}
	}

	/// <summary>
	/// Waits a frame so the layout has placed the row, then restarts the highlight by turning it
	/// off and on and moves it onto the row. A null row hides the highlight instead.
	/// </summary>
	private IEnumerator HighlightData(UISaveData data)
	{
		if ((bool)data)
		{
			yield return null;
			Highlight.SetActive(false);
			Highlight.SetActive(true);
			if ((bool)data)
			{
				Highlight.transform.position = data.gameObject.transform.position;
			}
		}
		else
		{
			Highlight.SetActive(false);
			if ((bool)SaveButton)
			{
				SaveButton.gameObject.SetActive(true);
			}
		}
	}

	public override void HideHighlight()
	{
		Highlight.SetActive(false);
	}

	/// <summary>
	/// Clears the selection and leaves the buttons visible but not clickable.
	/// </summary>
	public override void DeselectData()
	{
		_selectedData = null;
		if ((bool)LoadButton)
		{
			LoadButton.interactable = false;
		}
		if ((bool)SaveButton)
		{
			SaveButton.interactable = false;
		}
	}

	/// <summary>
	/// Ironmode blocks overwriting a chosen slot. The label becomes "SAVE " plus the slot number
	/// padded to width 2, and an empty row text falls back to "Space Station".
	/// </summary>
	public virtual void SaveSelected()
	{
		var condition = true;
		Menu_SaveLoad menuSaveLoad = this;
		if (Game.GetPlayerInfo().Settings.Ironmode == condition)
		{
			return;
		}
		if ((bool)_selectedData)
		{
			// The slot number and path come from the selected save's file, so that file is the one
			// written.
			int slotNumber = _selectedData.GetSaveData().saveNumber;
			string dataPath = _selectedData.GetSaveData().dataPath;
			string text = RuntimeServices.op_Addition("SAVE ", TextFormatter.AddLeadingZeroes(RuntimeServices.op_Addition(slotNumber, string.Empty), 2));
			string location = _selectedData.SaveText.text;
			if (location == string.Empty)
			{
				location = "Space Station";
			}
			SaveData saveData = new SaveData(Game.GetPlayerInfo(), location, text);
			if (Game.GetPlayerInfo().HasKey("PLAYTHROUGH_KEY"))
			{
				saveData.FLAG_Complete = Game.GetPlayerInfo().Progression.GetKey("PLAYTHROUGH_KEY");
			}
			PlayerPrefs.SetString("lastSave", dataPath);
			PlayerPrefs.Save();
			Serializer.Save(saveData, dataPath);
			_selectedData.SaveCommit();
			Refresh();
		}
	}

	public virtual void LoadSelected()
	{
		Menu_SaveLoad menuSaveLoad = this;
		if ((bool)_selectedData)
		{
			StartCoroutine(menuSaveLoad.DoLoading());
		}
	}

	/// <summary>
	/// The old PlayerInfo object is destroyed before the new one is built from the saved
	/// PlayerInfoData and registered with Game. The fade-out then gets one second before the hub
	/// scene "StarCrawlers_Hub" is loaded, and this scene is used even when the save was made
	/// during a mission.
	/// </summary>
	private IEnumerator DoLoading()
	{
		if (isHub && (bool)fadeCanvas)
		{
			fadeCanvas.SetActive(true);
			Animator fadeAnimator = fadeCanvas.GetComponent<Animator>();
			if ((bool)fadeAnimator)
			{
				fadeAnimator.enabled = false;
			}
		}
		GameObject oldInfo = Game.GetPlayerInfo().gameObject;
		Object.Destroy(oldInfo);
		SaveData saveData = _selectedData.GetSaveData();
		PlayerInfo newPlayerInfo = PlayerInfo.LoadFrom(saveData.PlayerInfoData, isHub);
		Game.SetPlayerInfo(newPlayerInfo);
		Hide();
		if ((bool)MainPanel)
		{
			MainPanel.SetActive(false);
		}
		if ((bool)BG)
		{
			BG.SetActive(false);
		}
		if ((bool)hotkeys)
		{
			hotkeys.SetActive(true);
		}
		FactionManager.GetInstance().ResetOpStatus();
		CameraFader.GetInstance().FadeOut();
		yield return new WaitForSeconds(1f);
		Game.GetPlayerInfo().IsLoadingSave();
		UnityEngine.SceneManagement.SceneManager.LoadScene("StarCrawlers_Hub");
		CameraFader.GetInstance().FadeIn();
	}

	/// <summary>
	/// Sets the same defaults as the field initializers.
	/// </summary>
	public Menu_SaveLoad()
	{
		SavePath = "SaveGame";
		SaveExtension = ".sc";
		NumberOfSaveSlots = 6;
		_uiSaveDatas = new List<UISaveData>();
	}
}
