/*
 * Ascendance passive: holds the void resistance and per-turn void gain that PASSIVE_VoidEnergy
 * reads, and turns the current void energy into a damage bonus on the caster. PASSIVE_VoidEnergy
 * calls Ascendance with the new energy total after every add or loss. The bonus then stays applied
 * until the next late update while the caster lives, which takes it back off. RemoveEffect strips
 * any bonus once, guarded by negated, which SM_Init clears.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_Ascendance : Effect
{
	public int abilityLevel;

	public float dmgMod;

	public float voidResist;

	public int voidGain;

	public float teamResist;

	private float dmgStack;

	private bool negated;

	private bool isOn;

	public PASSIVE_Ascendance()
	{
	}

	public virtual float GetVoidResistance()
	{
		return this.voidResist;
	}

	public virtual int GetVoidGain()
	{
		return this.voidGain;
	}

	public virtual float GetTeamResist()
	{
		return this.teamResist;
	}

	public override void SM_Init()
	{
		if (!this.caster)
		{
			this.caster = this.gameObject.GetComponent<Character>();
		}
		this.dmgStack = 0f;
		this.negated = false;
		this.isOn = false;
	}

	/// <summary>
	/// Only ability level 3 and up turns energy into damage; below that the call does nothing.
	/// Example: a = 50 and dmgMod 0.002 give a stack of 0.1, which is added to the caster's damage
	/// mod after the previous stack is subtracted.
	/// </summary>
	public virtual void Ascendance(int a)
	{
		if (this.abilityLevel < 3)
		{
			return;
		}
		if (this.caster == null)
		{
			return;
		}
		if (!this.caster.GetIsAlive())
		{
			return;
		}
		// The local copy starts from zero, so the new value replaces the old stack.
		float stack = 0f;
		if (this.dmgStack > 0)
		{
			this.caster.UpdateDamageMod(-this.dmgStack);
		}
		stack += a * this.dmgMod;
		this.dmgStack = stack;
		this.caster.UpdateDamageMod(this.dmgStack);
	}

	private void Refresh()
	{
		if (this.dmgStack > 0)
		{
			this.isHidden = false;
			this.isBuff = true;
			this.display_name = "Ascendance";
			this.display_description = "Your body roils with unstable Void Energy!\n";
			this.display_description = this.display_description + "Damage dealt increased " + Mathf.Round(this.dmgStack * 100) + "%.";
		}
		else
		{
			this.isBuff = false;
			this.isHidden = true;
		}
		this.Start();
	}

	public override void SM_EffectLateUpdate()
	{
		if (this.abilityLevel == 0)
		{
			return;
		}
		if (this.caster == null)
		{
			this.caster = this.gameObject.GetComponent<Character>();
		}
		if (this.caster != null && this.caster.GetIsAlive() == true)
		{
			if (this.dmgStack > 0)
			{
				this.caster.UpdateDamageMod(-this.dmgStack);
				this.dmgStack = 0f;
			}
			this.Refresh();
		}
	}

	public override void Start()
	{
		base.Start();
	}

	public override void RemoveEffect()
	{
		if (this.abilityLevel == 0)
		{
			return;
		}
		if (this.negated == false)
		{
			this.negated = true;
			if (this.dmgStack > 0)
			{
				if (this.caster)
				{
					this.caster.UpdateDamageMod(-this.dmgStack);
				}
				this.dmgStack = 0f;
			}
			this.Refresh();
		}
	}
}
