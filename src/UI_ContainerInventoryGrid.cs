/*
 * Draws a loot package as a fixed set of slot widgets and tracks which item is selected. Init
 * records the package and takes its current item count as the grid's capacity. Refresh then fills
 * the slots from the package. Slot clicks set the selection and ask the parent view to redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UI_ContainerInventoryGrid : MonoBehaviour
{
    public UIView ParentUI;
    
    private LootPackage            _lootPackage;
    private List<UI_LootGridSlot>  _gridSlots      = new List<UI_LootGridSlot>();
    private InventoryItem          _selectedItem;

    /// <summary>
    /// This is the item count at Init, so slots below it stay visible even after their item is
    /// taken.
    /// </summary>
    private int   _capacity;

    public virtual void Init(UIView parentUI, LootPackage lootPackage)
    {
        var _this = this;

        ParentUI       = parentUI;
        _gridSlots    = _this.GetGridSlots();
        // A null package leaves the previous package and capacity in place.
        if (!ReferenceEquals(lootPackage, null))
        {
            _lootPackage   = lootPackage;
            _capacity      = _lootPackage.Items.Count;
        }
    }

    public virtual InventoryItem GetSelectedItem()
    {
        return _selectedItem;
    }
    
    public virtual void OnSlotClicked(UI_LootGridSlot slot)
    {
        SetSelectedItem(slot.GetItem());
		ParentUI.Refresh();
    }

    public virtual void SetSelectedItem(InventoryItem item)
    {
        _selectedItem = item;
    }

    public virtual void Refresh()
    {
        for (int i = 0; i < _gridSlots.Count; i++)
        {
            // Example: 3 items at Init and 6 slots leaves slots 0-2 filled and slots 3-5 hidden.
            // After one item is taken the list shifts down, and slot 2 is disabled rather than
            // hidden.
            if (i < _capacity)
            {
                if (i < _lootPackage.Items.Count)
                {
                    _gridSlots[i].SetItem(_lootPackage.Items[i]);
                    if (_selectedItem != null && _lootPackage.Items[i] == _selectedItem)
                    {
                        _gridSlots[i].Highlight();
                    }
                }
                else
                {
                    _gridSlots[i].Disable();
                }
            }
			else
			{
				_gridSlots[i].Hide();
			}
        }
    }
    
    private List<UI_LootGridSlot> GetGridSlots()
    {
        return new List<UI_LootGridSlot>();
    }
}
