/*
 * Shows the item the active character has equipped in the same slot as the hovered item, next to
 * the main tooltip, with a label naming that character. The main tooltip's Check coroutine
 * activates this panel and passes it the hovered item. The panel hides itself when there is no
 * equipped counterpart to show.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIItem_SubTooltip : UIItem_Tooltip
{
    public Text equipText;
    private InventoryItem equippedItem;

    /// <summary>
    /// The override only sets the label text and does not run the base alpha reset, stat reset or
    /// alignment.
    /// </summary>
    public override void showTooltip()
    {
        this.characterEquip();
    }

    public override void SetItem( InventoryItem item )
    {
        InventoryItem equippedItem = this.getEquippedItem( item );
        // getEquippedItem returns the item itself when no character is set or the type is not
        // Weapon, Shield or Armor, so in those cases the panel is hidden.
        if( item != equippedItem)
        {
            this._item = equippedItem;
            this.Refresh();
        }
        else
        {
            this.gameObject.SetActive( false );
        }
    }

    public virtual InventoryItem getEquippedItem( InventoryItem tooltipItem )
    {
        InventoryItem.ItemType type = tooltipItem.Type;
        InventoryItem inventoryItem;
        if(_activeCharacter != null) 
        {
            // The slot is chosen by the enum member's name, so renaming those members changes
            // which branch runs.
            if( ((Enum)(object) type).ToString() == "Weapon" )
            {
                inventoryItem = this._activeCharacter.Inventory.GetWeapon();
            }
            else if( ((Enum)(object) type).ToString() == "Shield" )
            {
                inventoryItem = this._activeCharacter.Inventory.GetShield();
            }
            else if( ((Enum)(object) type).ToString() == "Armor" )
            {
                inventoryItem = this._activeCharacter.Inventory.GetArmor();
            }
            else
                inventoryItem = tooltipItem;
        }
        else
            inventoryItem = tooltipItem;
        return inventoryItem;
    }

    public virtual void characterEquip()
    {
        if( !(equipText != null) )
            return;
        this.equipText.text = RuntimeServices.op_Addition( this._activeCharacter.DisplayName, " Currently Equipped:" );
    }
}
