/*
 * Marks a character as having elemental armor while an Item_Armor with positive DamageReduction is
 * on the same object. Start fills caster and target from the object's Character and sets the flag.
 * EffectUpdate clears the flag once the armor is gone or its reduction drops to 0 or below.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EFFECT_ElementalArmor : Effect
{

	private Item_Armor myArmor;

	public override void Start ()
	{
		if (!this.caster)
		{
			this.caster = this.gameObject.GetComponent<Character> ();
			if (!this.caster)
			{
				this.RemoveEffect ();
				return;
			}
			// The flag and target are set only when the caster is taken from the object, not when
			// a caster was already assigned.
			this.caster.hasElementalArmor = true;
			this.target = this.caster;
		}
		if (!this.myArmor)
		{
			this.myArmor = this.gameObject.GetComponent<Item_Armor>();
			if (!this.myArmor)
			{
				this.RemoveEffect ();
				return;
			}
			if (!(this.myArmor.DamageReduction > 0))
			{
				this.RemoveEffect ();
				return;
			}
		}
		if (this.display_name == string.Empty)
		{
			this.display_name = "Elemental Armor";
		}
		if (this.display_description == string.Empty)
		{
			this.display_description = "Armor block is applied to incoming elemental damage.";
		}
		base.Start ();
	}

	public virtual void DestroyArmor ()
	{
		this.RemoveEffect ();
	}

	/// <summary>
	/// Clears the caster's flag; base.RemoveEffect is not called.
	/// </summary>
	public override void RemoveEffect ()
	{
		if (this.caster)
		{
			this.caster.hasElementalArmor = false;
		}
	}
	
	public override float EffectUpdate ()
	{
		if (!this.myArmor)
		{
			this.RemoveEffect ();
		}
		else if (!(this.myArmor.DamageReduction > 0))
		{
			this.RemoveEffect ();
		}
		return 0f;
	}

}
