/*
 * Save and load menu that maps each slot in Slots to a numbered file under SavePath and keeps the
 * save and load buttons in step with the selected slot. Selecting a slot, saving and loading each
 * end with Refresh, which checks the files again.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UIView_SaveMenu : UIView
{
	public string SavePath;

	private string SaveExtension;

	public UI_SaveSlot[] Slots;

	public UI_Button_Save SaveButton;

	public UI_Button_Load LoadButton;

	private UI_SaveSlot _selectedSlot;

	public UIView_SaveMenu() : base()
	{
		SavePath = "SaveGame";
		SaveExtension = ".sc";
	}

	public virtual void Awake()
	{
	}

	public virtual void Refresh()
	{
		Serializer.CreateDirectory(SavePath);
		int i = 0;
		int length = Slots.Length;
		while (i < length)
		{
			if (Serializer.FileExists(DataPath(i)))
			{
				Slots[i].SetFile(DataPath(i));
			}
			else
			{
				Slots[i].SetFile(null);
			}
			i++;
		}
		// With no slot selected both buttons are disabled; otherwise saving is allowed, and
		// loading only if the slot's file exists.
		if (_selectedSlot == null)
		{
			SaveButton.Disable();
			LoadButton.Disable();
		}
		else
		{
			SaveButton.Enable();
			if (Serializer.FileExists(DataPath()))
			{
				LoadButton.Enable();
			}
			else
			{
				LoadButton.Disable();
			}
		}
	}

	public virtual void SetSelectedSlot(UI_SaveSlot slot)
	{
		UI_SaveSlot previousSlot = _selectedSlot;
		if (previousSlot != null)
		{
			previousSlot.Deselect();
		}
		_selectedSlot = slot;
		Refresh();
	}

	public virtual void SaveSelected()
	{
		object saveData = Game.GetPlayerInfo().Serialize();
		Serializer.Save(saveData, DataPath());
		Refresh();
	}

	public virtual void LoadSelected()
	{
		object saveData = Serializer.Load(DataPath());
		// The current PlayerInfo object is destroyed before the loaded one is built and handed to
		// Game.SetPlayerInfo.
		UnityEngine.Object.Destroy(Game.GetPlayerInfo().gameObject);
		PlayerInfo playerInfo = PlayerInfo.LoadFrom(saveData, false);
		Game.SetPlayerInfo(playerInfo);
		Refresh();
	}

	private string DataPath()
	{
		// If the selected slot is not found in Slots, index stays 0 and the first file is used.
		int index = default(int);
		int i = 0;
		int length = Slots.Length;
		while (i < length)
		{
			if (Slots[i] == _selectedSlot)
			{
				index = i;
				break;
			}
			i++;
		}
		return DataPath(index);
	}

	private string DataPath(int index)
	{
		// Example: index 0 with the default SavePath gives "SaveGame/Save1.sc".
		return SavePath + "/Save" + (index + 1) + ".sc";
	}
}
