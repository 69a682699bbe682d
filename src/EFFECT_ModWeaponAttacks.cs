/*
 * Raises a weapon's maximum attacks as a buff and, on removal, sets the weapon's shot count back
 * to resetAmount.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class EFFECT_ModWeaponAttacks : Effect {
	public Item_Weapon item;
	public int resetAmount;

	public EFFECT_ModWeaponAttacks () {
		resetAmount = 2;
	}

	override
	public void Start () {
		showAsBuff = true;
		if ( display_name == string.Empty)
			display_name = "Fury of the Storm";
		
		if ( display_description == string.Empty)
			display_description = "Maximum attacks increased by " + amount + ".";

		base.Start();
	}
	
	override
	public void RemoveEffect () {
		if (!removed)
		{
			removed = true;
			if ( item != null )
			{	
				// The shot count is set to resetAmount, which defaults to 2, instead of
				// subtracting amount.
				item.ShotCount = resetAmount;
				Destroy ( this );
			}
		}
	}
}
