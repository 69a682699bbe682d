/*
 * Save button for the save menu: a click asks ParentUI to save into the selected slot, and the
 * menu toggles this component's enabled flag through Disable and Enable.
 */
using System;
using System.ComponentModel;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UI_Button_Save : MonoBehaviour
{
	public UIView_SaveMenu ParentUI;

	public UI_Button_Save()
	{
	}

	public virtual void OnClick()
	{
		ParentUI.SaveSelected();
	}

	public virtual void Disable()
	{
		enabled = false;
	}

	public virtual void Enable()
	{
		enabled = true;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void Main()
	{
	}
}
