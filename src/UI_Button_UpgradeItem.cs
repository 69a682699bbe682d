/*
 * Links to the player inventory view and offers click, disable and enable methods, all with empty
 * bodies.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UI_Button_UpgradeItem : MonoBehaviour
{

    public UIView_PlayerInventory ParentUI;

    public virtual void OnClick()
    {
        
    }

    public virtual void Disable()
    {
        
    }
    
    public virtual void Enable()
    {
        
    }
}
