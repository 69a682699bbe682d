/*
 * Drives the loot confirmation popup's UI. FactionLootItem fills in its title, stars and texts,
 * and the yes/no buttons forward to the Caller assigned when the popup was created.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class FactionLootItemEvent : MonoBehaviour
{
	public FactionLootItem Caller;
	public Canvas popCanvas;
	public Text confirmTitle;
	public Text confirmText;
	public Text valueText;
	public Button btn_yes;
	public Button btn_no;
	public Text rating;
	[System.NonSerialized]
	private bool ratingSet;

	public virtual void Start()
	{
		// The canvas depth is reset to 0 both on start and on every enable.
		Vector3 position = popCanvas.transform.position;
		position.z = 0;
		popCanvas.transform.position = position;
	}

	public virtual void OnEnable()
	{
		Vector3 position = popCanvas.transform.position;
		position.z = 0;
		popCanvas.transform.position = position;
	}

	public virtual void SetTitleText(string t)
	{
		confirmTitle.text = t;
	}

	/// <summary>
	/// Only the first call takes effect; later ratings are ignored. Example: 4 yields four stars.
	/// </summary>
	public virtual void SetRating(int total)
	{
		if (ratingSet)
		{
			return;
		}
		ratingSet = true;
		rating.text = string.Empty;
		while (total > 0)
		{
			total--;
			rating.text = rating.text + "★";
		}
	}

	public virtual void SetValueText(string t)
	{
		valueText.text = t;
	}

	public virtual void SetText(string t)
	{
		confirmText.text = t;
	}

	public virtual void Button_ConfirmLoot()
	{
		Caller.Button_ConfirmLoot();
	}

	public virtual void Button_Cancel()
	{
		Caller.Button_Cancel();
	}
}
