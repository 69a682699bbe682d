/*
 * Holds the inventory item shown in one grid slot and the names of its normal, inactive and
 * highlighted background sprites. Setting a null item disables the slot.
 */
using System;
using UnityEngine;


[System.Serializable]
public class UI_ItemGridSlot : MonoBehaviour
{
    public UI_ItemGrid ItemGridInstance;

    public string ActiveBGSpriteName      = "ItemBG";
    public string InactiveBGSpriteName    = "ItemBG_Grey";
    public string HighlightBGSpriteName   = "ItemBG_On";

    /// <summary>
    /// The grid reads this back on click to set the selection.
    /// </summary>
    private InventoryItem _item;
    
    public virtual void SetItem(InventoryItem item)
    {
        _item = item;
        if (item != null)
        {

        }
        else
        {
            Disable();
        }
    }

    public virtual InventoryItem GetItem()
    {
        return _item;
    }
    
    public virtual void Disable()
    {
        _item = null;
    }
    
    public virtual void Highlight()
    {
    }
    
    public virtual void Unhighlight()
    {

    }
    
    public virtual void OnClick()
    {
    }
}
