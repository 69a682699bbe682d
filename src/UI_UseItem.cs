/*
 * Drives one equipment slot of a character inventory. SetSlot binds the inventory and slot type,
 * and Refresh shows the item equipped there through ItemUI. A dropped UIItem is equipped via
 * SetItem, which takes it out of the player inventory and returns any displaced item there.
 * GetItem reads only weapon, armor, shield and accessory slots; other slot types show nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class UI_UseItem : MonoBehaviour
{
    public UIItem ItemUI;
    public Image HighlightImage;

    private CharacterInventory _inventory;
    private InventoryItem.ItemType _slotType;

    public void Highlight()
    {
        HighlightImage.gameObject.SetActive(true);
    }

    public void Unhighlight()
    {
        HighlightImage.gameObject.SetActive(false);
    }

    public void SetSlot(CharacterInventory inventory, InventoryItem.ItemType slotType)
    {
        _inventory = inventory;
        _slotType  = slotType;

        Refresh();
    }

    /// <summary>
    /// Ignores the item when no inventory is bound or its type differs from the slot's; the slot it
    /// came from is recorded before removal so a displaced item can go back into that slot.
    /// </summary>
    public void SetItem(InventoryItem item)
    {
        if (_inventory != null && item.Type == _slotType)
        {
            PlayerInventory pinv = Game.GetPlayerInfo().Inventory;

            int hoverSlot = pinv.GetSlotContaining(item);
            pinv.RemoveItem(item);
            // prev is treated as the displaced item, with null meaning the slot was empty.
            InventoryItem prev = _inventory.Equip(item, false, true);

            if (prev != null)
            {
                if (hoverSlot != null)
                    pinv.InsertItem(prev, hoverSlot);
                else
                    pinv.AddItem(prev);
            }

            Refresh();
        }
    }

    public InventoryItem GetItem()
    {
        InventoryItem result = null;
        if (_inventory != null)
        switch (_slotType)
        {
            case InventoryItem.ItemType.Weapon:
                result = _inventory.GetWeapon();
            break;
            case InventoryItem.ItemType.Armor:
                result = _inventory.GetArmor();
                break;
            case InventoryItem.ItemType.Shield:
                result = _inventory.GetShield();
                break;
            case InventoryItem.ItemType.Accessory:
                result = _inventory.GetAccessory();
                break;
        }

        return result;
    }

    public void Refresh()
    {
        ItemUI.SetItem(GetItem());
    }

    /// <summary>
    /// After Clear, SetItem ignores drops and GetItem returns null until SetSlot is called again.
    /// </summary>
    public void Clear()
    {
        ItemUI.Clear();
        _inventory = null;
    }

    public void AcceptDroppedItem(BaseEventData data)
    {
        UI_UseItem c = this;
        if (data is PointerEventData)
        {
            PointerEventData p = data as PointerEventData;

            InventoryItem hoverItem = c.GetHoverItem(p);
            if (hoverItem != null)
            {
                SetItem(hoverItem);
            }
        }
    }

    /// <summary>
    /// Reads the item from the UIItem on the dragged object; a drag of anything without a UIItem
    /// yields null and is ignored.
    /// </summary>
    private InventoryItem GetHoverItem(PointerEventData data)
    {
        GameObject hover = data.pointerDrag;
        if (hover == null) return null;
        UIItem itemUI = hover.GetComponent<UIItem>();
        return (itemUI == null) ? null : itemUI.GetItem();
    }
}
