/*
 * A character portrait that the player can click in the medbay. Any click selects its character in
 * the medbay and may refresh abilities. makeTooltip and hideTooltip show and hide a revive-cost
 * tooltip for dead characters.
 */
using System;

[System.Serializable]
public class UICharacter_Selectable : UICharacter, UnityEngine.EventSystems.IPointerClickHandler
{
	public Menu_Medbay medbayPanel;
	public UICharacter characterPanel;
	public UIReviveTooltip reviveTooltip;
	private PlayerCharacter _activeCharacter;
	private PlayerInventory playerInventory;
	/// <summary>
	/// Takes the character from characterPanel, not from this panel's own Character, and passes it
	/// on to the medbay.
	/// </summary>
	public virtual void setActiveCharacter()
	{
		if (characterPanel != null)
		{
			this._activeCharacter = characterPanel.Character;
			if (medbayPanel != null)
			{
				medbayPanel.setActiveCharacter(_activeCharacter);
			}
		}
	}
	/// <summary>
	/// The dead check uses this panel's Character, while the price and the tooltip use
	/// characterPanel's character. The price also depends on current credits.
	/// </summary>
	public virtual void makeTooltip()
	{
		if (!playerInventory)
		{
			playerInventory = Game.GetPlayerInfo().Inventory;
		}
		PlayerCharacter selectedChar = characterPanel.Character;
		int cost = 0;
		if (reviveTooltip != null && !this.Character.GetIsAlive())
		{
			cost = medbayPanel.getReviveCost(selectedChar, playerInventory.GetCredits());
			reviveTooltip.updateTooltip(selectedChar, cost);
			reviveTooltip.gameObject.SetActive(true);
		}
	}
	public virtual void hideTooltip()
	{
		if (reviveTooltip != null)
		{
			reviveTooltip.clearTooltip();
			reviveTooltip.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Abilities are refreshed only while the medbay's reset-points button is active in the
	/// hierarchy.
	/// </summary>
	public virtual void contextAction()
	{
		Boolean active = true;
		if (medbayPanel.resetPointsButton.gameObject.activeInHierarchy == active)
		{
			medbayPanel.refreshAbilities();
		}
	}
	/// <summary>
	/// A left click, a Ctrl+left click and a right click all select the character and then run
	/// contextAction.
	/// </summary>
	public virtual void OnPointerClick(UnityEngine.EventSystems.PointerEventData data)
	{
		var temp = data.button;
		if (temp == UnityEngine.EventSystems.PointerEventData.InputButton.Left)
		{
			if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftControl))
			{
				this.setActiveCharacter();
				this.contextAction();
			}
			else
			{
				this.setActiveCharacter();
				this.contextAction();
			}
		}
		else if (temp == UnityEngine.EventSystems.PointerEventData.InputButton.Right)
		{
			this.setActiveCharacter();
			this.contextAction();
		}
	}
}
