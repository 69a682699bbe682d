/*
 * Chaotic Gathering passive: when PASSIVE_VoidEnergy gains energy, it rolls a bonus and passes it
 * to ChaoticGain. That call may queue extra energy on that component and builds short-lived crit
 * and damage bonuses on the caster. Each gain first subtracts the current stacks from the caster,
 * adds new rolls on top, and reapplies the totals, so several gains in one turn add up. The
 * late-update step clears both stacks on its second call after the bonus switches on, giving the
 * one-turn buff shown in the description.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_ChaoticGathering : Effect
{
	public float dmgMod;

	public int cg_voidGain_min;

	public int cg_voidGain_max;

	public float boostCritMin;

	public float boostCritMax;

	public int bonusChance;

	public int bonusEnergy;

	public int abilityLevel;

	private float dmgStack;

	private float critStack;

	private bool negated;

	private bool isOn;

	private bool skip;

	public PASSIVE_VoidEnergy VE;

	public PASSIVE_ChaoticGathering()
	{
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
		this.skip = false;
	}

	public virtual void ChaoticGain(int a)
	{
		if (this.abilityLevel == 0)
		{
			return;
		}
		if (a <= 0)
		{
			return;
		}
		int count = 0;
		int roll = 0;
		float gain = 0f;
		// bonusChance is a per-point percentage: a = 2 and bonusChance 10 give count 20, and only
		// rolls 1 to 19 of 1 to 100 succeed, about 19%. The queued bonusEnergy is added silently
		// on VoidEnergy's next EffectUpdate.
		if (this.bonusChance > 0)
		{
			count = a * this.bonusChance;
			roll = UnityEngine.Random.Range(1, 101);
			if (roll < count && this.VE)
			{
				this.VE.SetCGgain(this.bonusEnergy);
			}
		}
		if (this.boostCritMin > 0f)
		{
			if (this.critStack > 0f)
			{
				this.caster.UpdateCritMod(-this.critStack);
			}
			count = a;
			while (count > 0)
			{
				count--;
				roll = UnityEngine.Random.Range(1, 4);
				gain = 0f;
				if (roll == 1)
				{
					gain = 0.01f;
				}
				else if (roll == 2)
				{
					gain = 0.02f;
				}
				else if (roll == 3)
				{
					gain = 0.03f;
				}
				this.critStack = this.critStack + gain;
			}
			this.caster.UpdateCritMod(this.critStack);
		}
		if (this.dmgMod > 0f)
		{
			if (this.dmgStack > 0f)
			{
				this.caster.UpdateDamageMod(-this.dmgStack);
			}
			count = a;
			while (count > 0)
			{
				count--;
				// Rolls run from 1 to abilityLevel, so level 1 always gives 0.01 per point and
				// level 2 gives 0.01 or 0.02; rolls above 3 add nothing.
				roll = UnityEngine.Random.Range(1, this.abilityLevel + 1);
				gain = 0f;
				if (roll == 1)
				{
					gain = 0.01f;
				}
				else if (roll == 2)
				{
					gain = 0.02f;
				}
				else if (roll == 3)
				{
					gain = 0.03f;
				}
				this.dmgStack = this.dmgStack + gain;
			}
			this.caster.UpdateDamageMod(this.dmgStack);
			this.isOn = true;
			this.Refresh();
		}
	}

	private void Refresh()
	{
		if (this.dmgStack > 0f)
		{
			this.isHidden = false;
			this.isBuff = true;
			this.display_name = "Chaotic Power";
			this.display_description = "Damage dealt boosted " + Mathf.Round(this.dmgStack * 100) + "% for 1 turn";
			if (this.critStack <= 0f)
			{
				this.display_description = this.display_description + ".";
			}
			else
			{
				this.display_description = this.display_description + " Crit chance boosted " + Mathf.Round(this.critStack * 100) + "% for 1 turn.";
			}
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
		PASSIVE_ChaoticGathering self = this;
		if (!this.isOn)
		{
			return;
		}
		// The first late update only arms skip, so the bonus survives through the turn it was
		// gained in.
		if (!this.skip)
		{
			this.skip = true;
			return;
		}
		if (this.dmgStack > 0f)
		{
			this.caster.UpdateDamageMod(-this.dmgStack);
			this.dmgStack = 0f;
		}
		if (this.critStack > 0f)
		{
			this.caster.UpdateCritMod(-this.critStack);
			this.critStack = 0f;
		}
		self.Refresh();
		this.skip = false;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void RemoveEffect()
	{
		if (this.negated == false)
		{
			this.negated = true;
			if (this.dmgStack > 0f)
			{
				if (this.caster)
				{
					this.caster.UpdateDamageMod(-this.dmgStack);
				}
				this.dmgStack = 0f;
			}
			if (this.critStack > 0f)
			{
				if (this.caster)
				{
					this.caster.UpdateCritMod(-this.critStack);
				}
				this.critStack = 0f;
			}
			this.Refresh();
		}
	}
}
