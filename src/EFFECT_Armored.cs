/*
 * Shows a character's armor as a neutral effect, using the Item_Armor and Character on the same
 * GameObject. RefreshArmorRating names it from LevelScaling's rating and describes the character's
 * damage reduction. DestroyArmor is the only path here that destroys it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EFFECT_Armored : Effect {

	public Item_Armor myArmor;
	public Character character;
	public String armorRating;

	public override void Start() {
		if( !myArmor )
			myArmor = gameObject.GetComponent<Item_Armor>();
		if( !character ) {
			character = gameObject.GetComponent<Character>();
			target = character;
		}
		base.Start();
	}

	/// <summary>
	/// Replaces base SM_Init, so the initOnCombatStart settings are not used here.
	/// </summary>
	public override void SM_Init() {
		internal_name = "Armored";
		isBuff = false;
		isDebuff = false;
		if( !myArmor )
			myArmor = gameObject.GetComponent<Item_Armor>();
		if( !character ) {
			character = gameObject.GetComponent<Character>();
			target = character;
			if( character._battleIconScript )
				character._battleIconScript.UpdateEffects();
		}
		RefreshArmorRating();
	}
	
	public virtual void DestroyArmor() {
		if( myArmor )
			myArmor.SetDamageReduction( 0 );
		Destroy( this );
		if( character._battleIconScript )
			character._battleIconScript.UpdateEffects();
	}
	
	/// <summary>
	/// Empty, so Purge, Cleanse and TargetDied leave the armor effect in place.
	/// </summary>
	public override void RemoveEffect(){
	}
	
	public virtual void RefreshArmorRating() {
		if( this) {
			if( !character ) {
				character = gameObject.GetComponent<Character>();
				target = character;
			}
			armorRating = LevelScaling.GetMobArmorRating(character.GetDamageReduction(), character.GetLevel(), myArmor);
			amount = character.GetDamageReduction();
			display_name = armorRating;
			display_nameShort = armorRating;
			display_description = "Incoming damage is reduced by " + amount + ". ";
			// Reruns Start so battle icons show the new name; Start skips the combat-log line for
			// internal_name "Armored".
			Start();
		}
	}
}
