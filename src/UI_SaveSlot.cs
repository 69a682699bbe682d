/*
 * One save-menu slot that holds sprite names for its selected and unselected backgrounds; a click
 * calls Select, and the menu passes it a file path or null through SetFile.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UI_SaveSlot : MonoBehaviour
{
	public string UnselectedBGSpriteName;

	public string SelectedBGSpriteName;

	public UI_SaveSlot() : base()
	{
		UnselectedBGSpriteName = "Main_ButtonBG";
		SelectedBGSpriteName = "Main_ButtonBG_hit";
	}

	public virtual void SetFile(string fileName)
	{
	}

	public virtual void Select()
	{
	}

	public virtual void Deselect()
	{
	}

	public virtual void OnClick()
	{
		Select();
	}
}
