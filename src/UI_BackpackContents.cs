/*
 * Shows the player's inventory one page at a time in a fixed row of grid slots, with an optional
 * filter and one selected item. A refresh gathers the items that pass the filter and works out the
 * last page. It then enables or disables the page buttons, empties every slot and fills them from
 * the current page. Clicks on slots or page buttons change the selection or page, then hand the
 * redraw to ParentUI.Refresh. Init must run before any refresh, because the inventory reference
 * comes only from there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.Scripting;
using UnityScript.Lang;
using Extensions = UnityScript.Lang.Extensions;

[Serializable]
public class UI_BackpackContents : MonoBehaviour
{
	public UIView ParentUI;
	public GameObject GridSlotPrefab;
	public UI_BackpackContentsPageButton NextPageButton;
	public UI_BackpackContentsPageButton PreviousPageButton;
	/// <summary>
	/// Items shown per page; also the number of entries read from _gridSlots on each refresh.
	/// </summary>
	public int NumberOfSlots = 5;
	private PlayerInventory _inventory;
	/// <summary>
	/// Filter used on the last refresh; a different one sends the view back to page 0.
	/// </summary>
	private string _filter;
	private List<UI_BackpackGridSlot> _gridSlots = new List<UI_BackpackGridSlot>();
	private int _currentPage;
	private int _lastPage;
	private InventoryItem _selectedItem;

	public virtual void Init (UIView parentUI, PlayerInventory inventory)
	{
		ParentUI = parentUI;
		_inventory = inventory;
	}

	public virtual InventoryItem GetSelectedItem ()
	{
		return _selectedItem;
	}

	public virtual void OnSlotClicked (UI_BackpackGridSlot slot)
	{
		SetSelectedItem(slot.GetItem());
		ParentUI.Refresh();
	}

	public virtual void IncrementPage ()
	{
		// There is no clamp here, so page bounds depend only on RefreshSlots disabling the page
		// buttons at either end.
		_currentPage++;
		ParentUI.Refresh();
	}

	public virtual void DecrementPage ()
	{
		_currentPage--;
		ParentUI.Refresh();
	}

	public virtual void Refresh ()
	{
		Refresh(null);
	}

	public virtual void Refresh (string filter)
	{
		RefreshSlots(filter);
		if (!_inventory.Contains(_selectedItem))
		{
			_selectedItem = null;
		}
	}

	public virtual void SetSelectedItem (InventoryItem item)
	{
		_selectedItem = item;
	}

	private void RefreshSlots (string filter)
	{
		List<InventoryItem> filteredItems = GetFilteredItems(filter);
		if (filter != _filter)
		{
			_currentPage = 0;
			_filter = filter;
		}
		// Last page index is ceil(count / slots) - 1. For example, 12 items with 5 slots gives
		// ceil(2.4) - 1 = 2, and 0 items gives -1, which still disables Next on page 0.
		float lastPage = Mathf.CeilToInt(UnityBuiltins.parseFloat(filteredItems.Count) / UnityBuiltins.parseFloat(NumberOfSlots)) - 1;
		_lastPage = (int) lastPage;
		// Both buttons are enabled first, so only the ends of the range get disabled again below.
		PreviousPageButton.Enable();
		NextPageButton.Enable();
		if (_currentPage == 0)
		{
			PreviousPageButton.Disable();
		}
		if (_currentPage >= _lastPage)
		{
			NextPageButton.Disable();
		}
		ClearGrid();
		InventoryItem[] pageItems = GetPageItems(_currentPage, filteredItems);
		for (int i = 0; i < NumberOfSlots; i++)
		{
			// Slots past the end of the items get null, and UI_BackpackGridSlot.SetItem treats
			// that as empty.
			_gridSlots[i].SetItem(pageItems[i]);
			if (_selectedItem != null && pageItems[i] == _selectedItem)
			{
				_gridSlots[i].Highlight();
			}
		}
	}

	private void ClearGrid ()
	{
		UI_BackpackGridSlot uI_BackpackGridSlot;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_gridSlots);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			uI_BackpackGridSlot = (UI_BackpackGridSlot) current;
			uI_BackpackGridSlot.Disable();
			UnityRuntimeServices.Update(enumerator, uI_BackpackGridSlot);
		}
	}

	private List<InventoryItem> GetFilteredItems (string filter)
	{
		List<InventoryItem> list = new List<InventoryItem>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_inventory.GetItems());
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			InventoryItem inventoryItem = (InventoryItem) current;
			// A null filter keeps every item; otherwise the item's runtime class name must match
			// the filter exactly.
			if (filter == null || inventoryItem.GetType().Name == filter)
			{
				list.Add(inventoryItem);
				UnityRuntimeServices.Update(enumerator, inventoryItem);
			}
		}
		return list;
	}

	private InventoryItem[] GetPageItems (int page, List<InventoryItem> items)
	{
		InventoryItem[] inventoryItemArray = new InventoryItem[NumberOfSlots];
		// Page 1 with 5 slots starts at item 5; positions past the list end stay null.
		int offset = _currentPage * NumberOfSlots;
		for (int i = 0; i < NumberOfSlots; i++)
		{
			if (i + offset < items.Count)
			{
				inventoryItemArray[i] = items[i + offset];
			}
		}
		return inventoryItemArray;
	}
}
