/*
 * Inventory screen view. Init binds the backpack list to the player's inventory when the view
 * activates, and Refresh redraws the list and sets button states by whether an item is selected.
 * Discarding, selling and upgrading all act on the selected item and then refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keyboard.Effects;

[Serializable]
public class UIView_PlayerInventory : UIView {
	
	public UI_BackpackContents BackpackContents;
	public UI_Button_UseItem UseButton;
	public UI_Button_SellItem SellButton;
	
	// -----------------------------------------------------------------------------------------------------------
	public virtual void UseSelectedItem() {
	}
	
	// -----------------------------------------------------------------------------------------------------------
	public virtual void DiscardSelectedItem() {
		InventoryItem item = BackpackContents.GetSelectedItem();
		if ( item != null ) {
			Game.GetPlayerInfo().Inventory.RemoveItem( item );
			// OnDiscard runs after the item leaves the inventory and before its GameObject is
			// destroyed.
			item.OnDiscard();
			Destroy( item.gameObject );
			Refresh();
		}
	}
	public virtual void SellSelectedItem() {
		InventoryItem item = BackpackContents.GetSelectedItem();
		if ( item != null ) {
			Game.GetPlayerInfo().Inventory.AdjustCredits( item.SellValue );
			// Credits are added first; discarding then removes and destroys the item and refreshes
			// the view.
			DiscardSelectedItem();
		}
	}
	
	// -----------------------------------------------------------------------------------------------------------
	public virtual void UpgradeSelectedItem() {
		InventoryItem item = BackpackContents.GetSelectedItem();
		PlayerInventory playerInventory = Game.GetPlayerInfo().Inventory;
		
		if ( item == null ) return;
		if ( !item.HasLockedUpgrades() ) return;
		// The credits only need to equal the next cost; e.g. 100 credits against a cost of 100 is
		// allowed and leaves 0.
		if ( playerInventory.GetCredits() < item.NextUpgradeCost() ) return;
		
		playerInventory.AdjustCredits( -item.NextUpgradeCost() );
		item.UnlockNextUpgrade();
		Refresh();
	}
	
	public override void ActivateUIView() {
		base.ActivateUIView();
	}
	public override void DeactivateUIView() {
		base.DeactivateUIView();
	}
	
	public override void Init() {
		BackpackContents.Init(this, Game.GetPlayerInfo().Inventory);
	}
	public override void Refresh() {
		BackpackContents.Refresh();
		InventoryItem item = BackpackContents.GetSelectedItem();
		if ( item == null ) {
			if ( UseButton != null ) UseButton.Disable();
			if ( SellButton != null ) SellButton.Disable();
		}
		else {
			if ( UseButton != null ) UseButton.Disable();
			if ( SellButton != null ) SellButton.Enable();
		}
		
		PlayerInventory inv = Game.GetPlayerInfo().Inventory;
	}
}
