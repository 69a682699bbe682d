/*
 * Shows a loot container's contents and moves them into the player's inventory. SetLootContainer
 * must run before Init, because Init, Refresh and both take methods read the stored container.
 * Init binds the grid to the container's loot package, preselects the first item and calls
 * Refresh. Refresh also moves any credits to the player and shows the credit alert. TakeSelected
 * and TakeAll move items out of the package, and once it is empty the view transitions to
 * ExploreModeView and closes the container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UIView_LootContainer : UIView
{
    public PlayerMain PlayerInstance;
    public UI_ContainerInventoryGrid ContainerInventoryGrid;
    public UI_LootCreditAlert         CreditsAlert;

    public UIView ExploreModeView;
    
    /// <summary>
    /// Set by SetLootContainer and null until then, so Init throws if it runs first.
    /// </summary>
    private LootContainer _lootContainer;


    public override void Init()
    {
        var _lootPackage = _lootContainer.GetLootPackage();

        ContainerInventoryGrid.Init(
            this,
            _lootPackage
        );

        if (_lootPackage.Items.Count > 0)
        {
            ContainerInventoryGrid.SetSelectedItem(_lootPackage.Items[0]);
        }

        Refresh();
    }

    public virtual void SetLootContainer(LootContainer container)
    {
        _lootContainer = container;
    }

    public override void OnStartTransitionOut()
	{
		// Closing here means the container is closed however the transition out was started.
		_lootContainer.Close();
        base.OnStartTransitionOut();
	}


	public override void ActivateUIView()
	{
        base.ActivateUIView();
    }
	
	public override void DeactivateUIView()
	{
		base.DeactivateUIView();
		CreditsAlert.Reset();

	}

    public virtual void TakeSelected()
    {
        var _this  = this;
        
        InventoryItem selectedItem = ContainerInventoryGrid.GetSelectedItem();
        if (selectedItem != null)
        {
            // The item is removed from the package before it is added to the inventory, so it is
            // never in both. Clearing the selection lets Refresh pick the new first item.
            _lootContainer.GetLootPackage().Remove(selectedItem);
            PlayerInstance.Inventory.AddItem(selectedItem);
            ContainerInventoryGrid.SetSelectedItem(null);
        }

        // This check runs even when nothing was selected, so an empty package always closes the
        // view.
        if (_lootContainer.GetLootPackage().Items.Count < 1)
        {
            _this.CloseLocker();
        }
        else
        {
            Refresh();
        }
    }

    public virtual void TakeAll()
    {
        var _this = this;
        
        LootPackage _lootPackage = _lootContainer.GetLootPackage();
        
        foreach (InventoryItem item in _lootPackage.Items)
        {
            PlayerInstance.Inventory.AddItem(item);
        }

        // The list is cleared after the loop because changing a List while foreach enumerates it
        // throws.
        _lootPackage.Items.Clear();

        _this.CloseLocker();
    }

    private void CloseLocker()
    {
        UIViewTransitioner.GetInstance().TransitionTo(ExploreModeView, 0);
        _lootContainer.Close();
    }
    
    public override void Refresh()
    {
        var _lootPackage = _lootContainer.GetLootPackage();
        // Each Refresh with credits left moves them to the player. Because Init calls Refresh,
        // opening a container that holds credits pays them out at once.
        if (_lootPackage.Credits > 0)
        {
            int creditsTaken = _lootPackage.TakeCredits();
            PlayerInstance.Inventory.AdjustCredits(creditsTaken);
            CreditsAlert.Display(creditsTaken);
        }

        if (ContainerInventoryGrid.GetSelectedItem() == null && _lootPackage.Items.Count > 0)
        {
            ContainerInventoryGrid.SetSelectedItem(_lootPackage.Items[0]);
        }

        ContainerInventoryGrid.Refresh();
        if (PlayerInstance.Inventory.GetNumFreeSlots() < _lootPackage.Items.Count && PlayerInstance.Inventory.GetNumFreeSlots() < 1)
        {
        }
    }
}
