/*
 * Psi Weapons passive: registers itself on the caster's PASSIVE_VoidEnergy, which calls Gained
 * with each amount of energy gained. That empowers the next strike with a damage boost that
 * GetDmgBoost reports. The boost lasts one turn: the first late update after empowering only sets
 * skip, and the second clears it through Negate and hides the buff. Impact forwards a hit to the
 * linked Ability_PsiWeapons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PASSIVE_PsiWeapons : Effect
{
	public int abilityLevel;

	public PASSIVE_VoidEnergy voidEnergyEffect;

	public Ability_PsiWeapons reference;

	public float dmgMod;

	private float dmgStack;

	public bool isEmpowered;

	private bool skip;

	public int drainMin;

	public int drainMax;

	public PASSIVE_PsiWeapons()
	{
	}

	public virtual void Impact(Character t)
	{
		if (this.abilityLevel <= 0)
		{
			return;
		}
		if (this.reference)
		{
			this.reference.Impact(t, this.caster);
		}
	}

	public override void SM_Init()
	{
		PASSIVE_PsiWeapons self = this;
		this.caster = this.gameObject.GetComponent<Character>();
		self.Negate();
		if (this.abilityLevel > 0)
		{
			// Requires a PASSIVE_VoidEnergy component on the caster's object; this link is how its
			// energy gains reach Gained.
			this.caster.gameObject.GetComponent<PASSIVE_VoidEnergy>().PW = this;
		}
	}

	public override void Start()
	{
		base.Start();
	}

	private void Refresh()
	{
		if (this.isEmpowered)
		{
			this.isHidden = false;
			this.isBuff = true;
			this.display_name = "Psi Blade";
			this.display_description = "Damage of next Strike boosted " + Mathf.Round(this.dmgStack * 100) + "%";
			if (this.abilityLevel >= 2)
			{
				this.display_description = this.display_description + " and drains shields";
				if (this.abilityLevel >= 3)
				{
					this.display_description = this.display_description + ", Blinds, and heals";
				}
			}
			this.display_description = this.display_description + ". 1 turn duration.";
		}
		else
		{
			this.isHidden = true;
			this.display_name = string.Empty;
			this.display_description = string.Empty;
			this.display_nameShort = string.Empty;
		}
		this.Start();
	}

	public override void SM_EffectLateUpdate()
	{
		PASSIVE_PsiWeapons self = this;
		if (!this.isEmpowered)
		{
			return;
		}
		if (!this.skip)
		{
			this.skip = true;
			return;
		}
		self.Negate();
		self.Refresh();
		this.skip = false;
	}

	private void Negate()
	{
		this.isEmpowered = false;
		this.dmgStack = 0f;
	}

	public virtual float GetDmgBoost()
	{
		if (this.abilityLevel == 0)
		{
			return 0f;
		}
		return this.dmgStack;
	}

	public virtual void Gained(int a)
	{
		PASSIVE_PsiWeapons self = this;
		if (this.abilityLevel == 0)
		{
			return;
		}
		if (a <= 0)
		{
			return;
		}
		// Negate runs first, so a new gain replaces the boost rather than adding to it: a = 10
		// with dmgMod 0.02 gives 0.2, shown as 20%.
		self.Negate();
		this.isEmpowered = true;
		this.dmgStack = this.dmgStack + a * this.dmgMod;
		self.Refresh();
	}

	public override void RemoveEffect()
	{
		PASSIVE_PsiWeapons self = this;
		self.Negate();
		self.Refresh();
	}
}
