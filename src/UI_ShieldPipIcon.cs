/*
 * Shield pip icon that reports a fixed local size of 9 by 24; SetOn is an empty hook.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keyboard.Effects;

[Serializable]
public class UI_ShieldPipIcon : MonoBehaviour{
	public string SpriteName_On;
	public string SpriteName_Off;
	
	/// <summary>
	/// The size is private and can only be read through the getters below.
	/// </summary>
	private float spriteWidth = 9;
	private float spriteHeight = 24;
	public GameObject myParticle;
	
	
	
	// Is this pip active?
	public virtual void SetOn(bool isOn) {
	}
	
	
	
	public virtual float GetLocalWidth() { return spriteWidth; }
	public virtual float GetLocalHeight() { return spriteHeight; }
	
	public virtual void Main () {}
}
