/*
 * A loot crate widget. SetItem copies an item's crate text and rarity and tints the lock image by
 * rarity. The UnlockTheCrate coroutine opens the crate once: it moves the crate up the hierarchy,
 * then one frame later it uncrates the item, shows the loot popup, colours the sparkles and plays
 * the open animation.
 */
using System.Collections;
using System;

[System.Serializable]
public class UICrate : UnityEngine.MonoBehaviour 
{
	public UnityEngine.Animator anim;
	public InventoryItem item;
	public UnityEngine.UI.Image lockImage;
	public UnityEngine.UI.Image itemImage;
	private string crateText;
	private string unlockText;
	public UnityEngine.Color crateColor;
	public UnityEngine.ParticleSystem sparkles;
	public UIItem uiItem;
	public UnityEngine.Color crateColor_uncommon;
	public UnityEngine.Color crateColor_rare;
	public UnityEngine.Color crateColor_epic;
	public UnityEngine.Color crateColor_legendary;
	public UnityEngine.Sprite wSprite;
	public UnityEngine.Sprite sSprite;
	public UnityEngine.Sprite aSprite;
	public int crateCost;
	public bool owned;
	public int crateRarity;
	private bool unlocked;
	public UICrate()
	{
		crateColor = UnityEngine.Color.white;
		crateText = String.Empty;
		unlockText = String.Empty;
	}
	public virtual void SetItem(InventoryItem i)
	{
		UICrate icrate = this;
		icrate.crateText = i.crateText;
		icrate.unlockText = i.unlockText;
		icrate.crateColor = icrate.GetCrateColor(i.crateColor);
		crateRarity = i.crateColor;
		item = i;
		bool temp = (lockImage != null);
		if (temp)
		{
			lockImage.color = crateColor;
		}
	}
	/// <summary>
	/// Maps rarity to colour: 1 to 4 use the inspector colours, and 0 or any other value gives
	/// white.
	/// </summary>
	private UnityEngine.Color GetCrateColor(int i)
	{
		UnityEngine.Color tempCol;
		var temp = i;
		if (temp == 0)
		{
			tempCol = UnityEngine.Color.white;
		}
		else if (temp == 1)
		{
			tempCol = crateColor_uncommon;
		}
		else if (temp == 2)
		{
			tempCol = crateColor_rare;
		}
		else if (temp == 3)
		{
			tempCol = crateColor_epic;
		}
		else if (temp == 4)
		{
			tempCol = crateColor_legendary;
		}
		else
		{
			tempCol = UnityEngine.Color.white;
		}
		return tempCol;
	}
	public virtual IEnumerator UnlockTheCrate()
	{
		// The unlocked flag makes later calls end at once, so the popup and the animation happen
		// only once.
		if (unlocked)
		{
			yield break;
		}
		unlocked = true;
		// Moves the crate three levels up, so it needs at least that many ancestors. It is placed
		// on the linked UIItem if there is one.
		this.gameObject.transform.parent = this.gameObject.transform.parent.parent.parent;
		if (uiItem)
		{
			this.gameObject.transform.position = uiItem.gameObject.transform.position;
		}
		yield return null;
		item.SetIsCrated(false);
		PopupMessage.GetInstance().ShowMessage_Loot(item);
		if (uiItem)
		{
			uiItem.hideTooltip();
			uiItem.UnCrated();
		}
		if (sparkles)
		{
			sparkles.startColor = item.GetRarityColor();
		}
		if (anim)
		{
			anim.Play("ItemCrate_Open");
		}
		// Needs a ParticleCleaner component on the same object.
		this.gameObject.GetComponent<ParticleCleaner>().enabled = true;
	}
}
