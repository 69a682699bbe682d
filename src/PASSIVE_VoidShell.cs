/*
 * Void Shell passive: when the owner is attacked, the chance to trigger grows with the owner's
 * current void energy. Each trigger either creates an EFFECT_VoidShell on the owner or stacks the
 * existing one. SM_Init must run first, because it links the PASSIVE_VoidEnergy component and adds
 * one if it is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PASSIVE_VoidShell : MonoBehaviour
{
	public Character character;

	public int voidEnergy;

	public PASSIVE_VoidEnergy voidEnergyScript;

	public float _triggerChance;

	public float _shellAmount;

	public int _stackMax;

	public float _reflectMod;

	public Ability_VoidShell reference;

	public EFFECT_VoidShell myShell;

	public bool DEBUG_TEXT;

	public int stackCount;

	public int abilityLevel;

	public PASSIVE_VoidShell()
	{
	}

	public virtual void SM_Init()
	{
		if (this.abilityLevel <= 0)
		{
			return;
		}
		this.character = this.gameObject.GetComponent<Character>();
		this.voidEnergyScript = this.GetVoidEnergy(this.character);
		this.stackCount = 0;
	}

	protected virtual PASSIVE_VoidEnergy GetVoidEnergy(Character character)
	{
		PASSIVE_VoidEnergy voidEnergyEffect = null;
		if (character == null)
		{
			Debug.LogError("Owner is null!");
		}
		else
		{
			voidEnergyEffect = character.gameObject.GetComponent<PASSIVE_VoidEnergy>();
			if (voidEnergyEffect == null)
			{
				voidEnergyEffect = character.gameObject.AddComponent<PASSIVE_VoidEnergy>();
			}
		}
		return voidEnergyEffect;
	}

	public virtual void SM_Attacked(Character attacker)
	{
		if (this.abilityLevel <= 0)
		{
			return;
		}
		this.voidEnergy = this.voidEnergyScript.GetVoidEnergy();
		if (this.voidEnergy <= 0)
		{
			return;
		}
		if (this.DEBUG_TEXT)
		{
			print("found VE: " + voidEnergy);
		}
		// The threshold scales with energy and the roll runs from 1 to 99: 60 energy with
		// _triggerChance 0.5 gives 30, about a 30% chance.
		int threshold = (int)(voidEnergy * this._triggerChance);
		int roll = UnityEngine.Random.Range(1, 100);
		if (roll <= threshold)
		{
			if (this.DEBUG_TEXT)
			{
				print("void shell activated");
			}
			this.Activated(attacker);
		}
	}

	public virtual void Activated(Character attacker)
	{
		this.stackCount++;
		if (!this.myShell)
		{
			if (this.DEBUG_TEXT)
			{
				print("NEW SHELL");
			}
			// A new shell starts at one stack while stackCount restarts at 0. So with _stackMax 3,
			// Stack runs on the next two triggers, and later ones only hold the count at 3.
			this.stackCount = 0;
			this.myShell = this.character.gameObject.AddComponent<EFFECT_VoidShell>();
			this.myShell.SetStackCount(1);
			this.myShell.abilityLevel = this.abilityLevel;
			this.myShell.Init(this.character, -this._shellAmount);
			this.myShell._reflectMod = this._reflectMod;
			this.myShell.reference = this.reference;
		}
		else if (this.stackCount >= this._stackMax)
		{
			this.stackCount = this._stackMax;
		}
		else
		{
			if (this.DEBUG_TEXT)
			{
				print("STACK");
			}
			this.myShell.Stack();
		}
	}

	public virtual void Main()
	{
	}
}
