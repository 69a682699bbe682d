/*
 * Sends a click to the loot view, taking every item when IsTakeAll is set and only the selected
 * one otherwise.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UI_Button_LootTake : MonoBehaviour
{
    public UIView_LootContainer LootContainerView;
    
    public bool IsTakeAll;


    public virtual void OnClick()
    {
        if (IsTakeAll)
        {
            LootContainerView.TakeAll();
        }
        else
        {
            LootContainerView.TakeSelected();
        }
    }
}
