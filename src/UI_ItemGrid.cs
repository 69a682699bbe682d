/*
 * Shows the player inventory one page at a time in a fixed set of slots, optionally filtered by
 * item class name. Init stores the parent view and the inventory. Page changes and slot clicks
 * update state and call the parent view's Refresh. This grid's own Refresh takes a filter and
 * redraws: it filters the items, returns to page zero when the filter changes, computes the last
 * page and fills each slot from the current page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class UI_ItemGrid : MonoBehaviour
{
    public UIView ParentUI;
    
    private PlayerInventory   _inventory;
    private List<UI_ItemGridSlot> _gridSlots = new List<UI_ItemGridSlot>();
    private InventoryItem     _selectedItem;

    private int    _currentPage;
    private int    _lastPage;
    /// <summary>
    /// The last filter used. A different filter sends paging back to page zero.
    /// </summary>
    private string _filter;
    
    public virtual void Init(UIView parentUI, PlayerInventory inventory)
    {
        ParentUI    = parentUI;
        _inventory  = inventory;
        _gridSlots = GetGridSlots();
    }

    public virtual InventoryItem GetSelectedItem()
    {
        return _selectedItem;
    }

    public virtual void OnSlotClicked(UI_ItemGridSlot slot)
    {
        SetSelectedItem(slot.GetItem());
        ParentUI.Refresh();
    }
    
    public virtual void IncrementPage()
    {
        _currentPage++;
        ParentUI.Refresh();
    }

    public virtual void DecrementPage()
    {
        // Never goes below page zero.
        if (_currentPage > 0)
            _currentPage--;
        ParentUI.Refresh();
    }

    public virtual void Refresh(string filter)
    {
        var _this = this;

        _this.RefreshSlots(filter);
    }

    public virtual void SetSelectedItem(InventoryItem item)
    {
        _selectedItem = item;
    }

    private List<UI_ItemGridSlot> GetGridSlots()
    {
        return new List<UI_ItemGridSlot>();
    }
    
    private void RefreshSlots(string filter)
    {
        var _this = this;

        var items = _this.GetFilteredItems(filter);
        if (filter != _filter)
        {
            _currentPage = 0;
            _filter      = filter;
        }

        // Example: 25 items over 10 slots gives ceil(2.5) - 1 = 2, so pages 0 to 2. No items gives
        // -1.
        float lastFloat = Mathf.CeilToInt(items.Count / ((float)_gridSlots.Count)) - 1;
        _lastPage = (int)lastFloat;
        
        // Every slot is emptied first, so slots past the last item on the page stay empty.
        _this.ClearGrid();
        var pageItems = _this.GetPageItems(_currentPage, items);

        for (int i = 0; i < _gridSlots.Count; i++)
        {
            _gridSlots[i].SetItem(pageItems[i]);
            if (_selectedItem != null && pageItems[i] == _selectedItem)
            {
                _gridSlots[i].Highlight();
            }
        }
    }
	
    private void ClearGrid()
    {
        foreach (UI_ItemGridSlot slot in _gridSlots)
        {
            slot.Disable();
        }
    }

    private List<InventoryItem> GetFilteredItems(string filter)
    {
        List<InventoryItem> items = new List<InventoryItem>();

        foreach (InventoryItem i in _inventory.GetItems())
        {
            // A null filter keeps everything. Otherwise the runtime class name must match exactly,
            // so subclasses of the named type are left out.
            if (filter == null || i.GetType().Name == filter)
            {
                items.Add(i);
            }
        }

        return items;
    }

    /// <summary>
    /// Takes the slice that starts at the current page times the slot count. On page 2 with 10
    /// slots and 25 items, entries 0-4 get items 20-24 and the rest stay null, which the slots
    /// treat as empty.
    /// </summary>
    private InventoryItem[] GetPageItems(int page, List<InventoryItem> items)
    {
        var pageItems = new InventoryItem[_gridSlots.Count];
        var index = _currentPage * _gridSlots.Count;
        for(int i = 0; i < _gridSlots.Count; i++)
        { 
            if(i+index < items.Count)
                pageItems[i] = items[i + index];
            
        }
        
        return pageItems;
    }
}
