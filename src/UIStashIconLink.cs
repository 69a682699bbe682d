/*
 * Right-clicking a stash icon asks the assigned stash to move that item into the backpack. Other
 * buttons do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class UIStashIconLink : MonoBehaviour
{
    public PlayerStash Stash;

    public virtual void OnPointerClickUIItem( PointerEventData data )
    {
        PointerEventData.InputButton button = data.button;
        if( button == PointerEventData.InputButton.Left )
            return;
        if( button == PointerEventData.InputButton.Right && (bool) this.Stash )
            this.Stash.DropFromStashToBackpack(data);
    }
}
