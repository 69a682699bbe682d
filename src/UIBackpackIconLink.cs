/*
 * Forwards drag-begin, drag-end and click events from an item icon to the assigned backpack, or
 * logs a warning when no backpack is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class UIBackpackIconLink : MonoBehaviour
{
    public UIBackpack Backpack;

    public virtual void OnBeginDragUIItem( UIItem item )
    {
        // The bool cast uses Unity's object check, so a destroyed backpack also counts as missing.
        if( (bool) Backpack )
            this.Backpack.OnBeginDragItem( item );
        else
            Debug.LogWarning("Backpack was null!");
    }

    public virtual void OnEndDragUIItem( UIItem item )
    {
        if( (bool) Backpack )
            this.Backpack.OnEndDragItem( item );
        else
            Debug.LogWarning("Backpack was null!");
    }

    public virtual void OnPointerClickUIItem( PointerEventData data )
    {
        if( (bool) Backpack )
            this.Backpack.OnClickItem( data );
        else
            Debug.LogWarning("Backpack was null!");
    }
}
