/*
 * Holds the item shown in one loot grid slot, plus background sprite names for its normal,
 * disabled, highlighted and hover states. Setting an item unhides the slot. Setting null disables
 * it, which also clears the item.
 */
using System;
using UnityEngine;


[System.Serializable]
public class UI_LootGridSlot : MonoBehaviour
{

    public UI_ContainerInventoryGrid  InventoryGridInstance;

    public string ActiveBGSpriteName      = "Main_ButtonBG";
    public string InactiveBGSpriteName    = "Main_ButtonBG_disabled";
    public string HighlightBGSpriteName   = "Main_ButtonBG_hit";
    public string HoverBGSpriteName       = "Main_ButtonBG_hover";

    private InventoryItem _item;

    public virtual void SetItem(InventoryItem item)
    {
        _item = item;
        if (item != null)
        {
            Unhide();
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
    
    /// <summary>
    /// Disabling also forgets the item, so a later click on this slot passes null as the selection.
    /// </summary>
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

    public virtual void Unhide()
    {
        
    }
	
	public virtual void Hide()
    {
        
    }

    public virtual void OnHover(bool isOver)
    {
        
    }
    
    public virtual void OnClick()
    {
    }
}
