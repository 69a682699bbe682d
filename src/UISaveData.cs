/*
 * Shows one save slot and passes its selection and deletion on to whichever of its two menus,
 * save/load or new game plus, is set. SetSaveData stores the slot's SaveData and redraws the texts
 * through Refresh. A null SaveData makes Refresh call Clear instead. Selection reaches the menus
 * only while isLoading is set.
 */
using UnityEngine;

public class UISaveData : MonoBehaviour
{
	public UnityEngine.UI.Text Name;
	public UnityEngine.UI.Text TagText;
	public UnityEngine.UI.Text Location;
	public UnityEngine.UI.Text OnMissionText;
	public UnityEngine.UI.Text Timestamp;
	public UnityEngine.UI.InputField SaveText;
	public Menu_SaveLoad saveMenu;
	public Menu_NewGamePlus saveMenuNG;
	public UnityEngine.UI.Image bg;
	public GameObject deleteButton;
	public bool isEmpty;
	private SaveData _saveData;
	public Color ironModeColor;
	public bool isLoading;
	public bool isIronmode;
	/// <summary>
	/// Each set menu first gets this slot as its selection and is then asked to delete it; with
	/// both menus set, both do this.
	/// </summary>
	public virtual void DeleteThisData()
	{
		if (saveMenu)
		{
			saveMenu.Select(this);
			saveMenu.DeleteThisData(this);
		}
		if (saveMenuNG)
		{
			saveMenuNG.Select(this);
			saveMenuNG.DeleteThisData(this);
		}
	}
	public virtual void UI_SOUND(string s)
	{
		MusicPlayer.GetInstance().PlayUiPreset(s);
	}
	public virtual void SetSaveData(SaveData saveData)
	{
		_saveData = saveData;
		Refresh();
	}
	public virtual SaveData GetSaveData()
	{
		return _saveData;
	}
	public virtual void HideDeleteButton()
	{
		if (deleteButton) deleteButton.SetActive(false);
	}
	public virtual void OnSelect()
	{
		if (isLoading)
		{
			Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("Set active ", this));
			if (saveMenu) saveMenu.Select(this);
			if (saveMenuNG) saveMenuNG.Select(this);
		}
	}
	public virtual void SaveCommit()
	{
		UI_SOUND("subMenu");
	}
	public virtual void OnDeselect()
	{
	}
	public virtual void Refresh()
	{
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(_saveData, null))
		{
			// The iron-mode tint and flag are set only here and never undone, so a slot that gets
			// a normal save keeps them.
			if (bg && !string.IsNullOrEmpty(_saveData.ironmodeKey) && _saveData.ironmodeKey != string.Empty)
			{
				bg.color = ironModeColor;
				isIronmode = true;
			}
			if (Name != null) Name.text = _saveData.Name;
			if (Location != null) Location.text = _saveData.Location;
			if (OnMissionText && !string.IsNullOrEmpty(_saveData.onMissionText) && _saveData.onMissionText != string.Empty)
			{
				OnMissionText.text = _saveData.onMissionText;
				OnMissionText.gameObject.SetActive(true);
			}
			// The input field starts with the location as its text, while Clear hides the field
			// instead of emptying it.
			if (SaveText) SaveText.text = _saveData.Location;
			if (Timestamp != null) Timestamp.text = _saveData.Timestamp;
			if (TagText) if (!string.IsNullOrEmpty(_saveData.saveTag)) TagText.text = _saveData.saveTag; else TagText.text = string.Empty;
		}
		else Clear();
	}
	public virtual void Clear()
	{
		_saveData = null;
		if (Name != null) Name.text = string.Empty;
		if (Location != null) Location.text = string.Empty;
		if (OnMissionText) OnMissionText.text = string.Empty;
		if (Timestamp != null) Timestamp.text = string.Empty;
		if (TagText) TagText.text = string.Empty;
		if (SaveText) SaveText.gameObject.SetActive(false);
	}
}
