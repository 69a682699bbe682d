/*
 * Shows up to four sprites of an inventory item in four Image slots. SetSprites first clears every
 * slot. It then fills and enables slot i only when item.Sprites has an i-th entry that passes the
 * checks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class ItemIcon : MonoBehaviour
{
	public InventoryItem item;

	public Image[] images;

	public virtual void SetSprites()
	{
		if ((bool)item)
		{
			// Clearing first means slots left over from a previous item with more sprites end up
			// empty and hidden.
			Clear();
			if (images != null && item.Sprites != null)
			{
				// Slots 0 to 2 also need a non-empty sprite name before they are shown.
				if (Extensions.get_length(item.Sprites) >= 1 && (bool)item.Sprites[0] && !string.IsNullOrEmpty(item.Sprites[0].name))
				{
					images[0].sprite = item.Sprites[0];
					images[0].enabled = true;
				}
				if (Extensions.get_length(item.Sprites) >= 2 && (bool)item.Sprites[1] && !string.IsNullOrEmpty(item.Sprites[1].name))
				{
					images[1].sprite = item.Sprites[1];
					images[1].enabled = true;
				}
				if (Extensions.get_length(item.Sprites) >= 3 && (bool)item.Sprites[2] && !string.IsNullOrEmpty(item.Sprites[2].name))
				{
					images[2].sprite = item.Sprites[2];
					images[2].enabled = true;
				}
				// Unlike the first three slots, this one checks only that the sprite exists, not
				// its name.
				if (Extensions.get_length(item.Sprites) >= 4 && (bool)item.Sprites[3] && item.Sprites[3] != null)
				{
					images[3].sprite = item.Sprites[3];
					images[3].enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Indexes 0 to 3 directly, so images needs at least four entries.
	/// </summary>
	public virtual void Clear()
	{
		images[0].sprite = null;
		images[0].enabled = false;
		images[1].sprite = null;
		images[1].enabled = false;
		images[2].sprite = null;
		images[2].enabled = false;
		images[3].sprite = null;
		images[3].enabled = false;
	}
}
