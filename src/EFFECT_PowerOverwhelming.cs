/*
 * Buff that makes the next Manipulation ability hit all enemies with bonus weapon damage. Consumed
 * tells the ability and destroys the buff, and the Calculate methods give the bonus range.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_PowerOverwhelming : Effect
{
	public float dmg;
	public int lvl;
	public Ability_PowerOverwhelming reference;
	public GameObject p_highlight;
	
	public override void Start()
	{
		isBuff = true;
		display_name = "Dark Majesty";
		display_description = (("Next Manipulation ability affects all enemies and also deals " + Mathf.Round(dmg * 100)) + "% bonus weapon damage.");
		base.Start();
	}
	
	public override void Consumed()
	{
		if ( reference )
		{
			reference.Consumed();
		}
		Destroy(this);
	}
	
	public virtual int Calculate_DmgMin( Character c )
	{
		int dmgMin = c.Inventory.GetWeapon().DamageMin;
		// Scales first, then adds the damage mod, truncating each step: DamageMin 10, dmg 0.5 and
		// mod 0.2 give 5, then 5 + 1 = 6.
		dmgMin = (int)(dmgMin * dmg);
		dmgMin = (int)(dmgMin + (dmgMin * c.GetDamageMod()));
		return dmgMin;
	}
	
	public virtual int Calculate_DmgMax( Character c )
	{
		int dmgMax = c.Inventory.GetWeapon().DamageMax;
		dmgMax = (int)(dmgMax * dmg);
		dmgMax = (int)(dmgMax + (dmgMax * c.GetDamageMod()));
		return dmgMax;
	}
	
}
