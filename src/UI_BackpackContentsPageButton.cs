/*
 * A page button forwards clicks to the backpack panel as next or previous page, but only while
 * RefreshSlots has left it enabled.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;

[Serializable]
public class UI_BackpackContentsPageButton : MonoBehaviour
{
	public UI_BackpackContents BackpackContentsPanel;
	public bool SelectsPrevious;
	/// <summary>
	/// Starts enabled, so clicks work before the first refresh.
	/// </summary>
	private bool IsEnabled = true;

	public virtual void OnClick ()
	{
		if (IsEnabled)
		{
			if (SelectsPrevious)
			{
				BackpackContentsPanel.DecrementPage();
			}
			else
			{
				BackpackContentsPanel.IncrementPage();
			}
		}
	}

	public virtual void Disable ()
	{
		IsEnabled = false;
	}

	public virtual void Enable ()
	{
		IsEnabled = true;
	}
}
