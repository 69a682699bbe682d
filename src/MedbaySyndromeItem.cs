/*
 * Builds one entry in the medbay list for a character. In Start it asks the medbay for a tooltip
 * title and a credit cost, for a revive, a syndrome cure or a wound heal; for an empty entry it
 * only hides the cleanse button. Purge just hands the entry to the medbay, while PurgeConfirm
 * cleanses the syndrome and destroys the entry.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

[Serializable]
public class MedBaySyndromeItem : MonoBehaviour
{
	public GameObject cleanseButton;

	public Character character;

	public Text description;

	public ShowSimpleTooltip tooltip;

	public Menu_Medbay medbay;

	public int cost;

	public Syndrome syndrome;

	public string internalName;

	public bool isEmpty;

	private PlayerInventory playerInventory;

	public MedBaySyndromeItem()
	{
		internalName = string.Empty;
	}

	public virtual void Start()
	{
		playerInventory = Game.GetPlayerInfo().Inventory;
		if (!isEmpty)
		{
			if ((bool)syndrome)
			{
				if (syndrome.internal_name == "DEATH")
				{
					tooltip.title = "Revive " + character.GetName();
					cost = medbay.getReviveCost(character, playerInventory.GetCredits());
				}
				else
				{
					tooltip.title = "Cure " + syndrome.GetDisplayNamePlain();
					cost = medbay.GetCleanseCost(syndrome, character.GetLevel());
				}
			}
			else if (internalName == medbay.woundedText)
			{
				tooltip.title = "Restore 100% Health";
				// A full heal is offered when the player can pay for it. Otherwise the price is
				// the partial amount the medbay reports times woundCost, rounded: 40 at a
				// woundCost of 2.5 costs 100 credits.
				if (playerInventory.GetCredits() >= medbay.HealRestoreCost(character))
				{
					tooltip.title = "Restore 100% Health";
					cost = medbay.HealRestoreCost(character);
				}
				else if (medbay.PartialRestoreAmount(character) > 0)
				{
					tooltip.title = "Restore " + Mathf.Round(character.GetHealth() / character.GetMaxHealth() * 100f) + "% Health";
					cost = (int)Mathf.Round(medbay.PartialRestoreAmount(character) * medbay.woundCost);
				}
				else
				{
					tooltip.title = "Restore All Hitpoints";
					cost = medbay.HealRestoreCost(character);
				}
			}
			// Runs for every non-empty entry, so if neither case above matched, the tip shows
			// whatever cost was already set.
			tooltip.tip = "Cost : " + cost + " credits";
		}
		else
		{
			cleanseButton.SetActive(false);
		}
	}

	public virtual void Purge()
	{
		medbay.Purge(this);
	}

	public virtual void PurgeConfirm()
	{
		if ((bool)syndrome)
		{
			syndrome.MedBayCleanse();
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void SetText(string s)
	{
		description.text = s;
	}
}
