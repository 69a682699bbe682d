/*
 * Inventory button whose click, enable and disable methods are empty virtual hooks, so the view's
 * calls to them do nothing here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keyboard.Effects;

[Serializable]
public class UI_Button_UseItem : MonoBehaviour{
	// The Backpack parent
	public UIView_PlayerInventory ParentUI;

	public virtual void OnClick(){
	}
	
	public virtual void Disable(){
	}
	public virtual void Enable(){
	}

	public virtual void Main () {
		
	}
}
