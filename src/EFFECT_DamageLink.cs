/*
 * Links two characters so that part of the damage aimed at the caster is passed to the victim.
 * Init on the target adds a second copy of this effect to the caster, with target and caster both
 * set to the caster and victim set to the original target. The caster copy does the work in
 * IncomingAttack. The target copy only counts down duration and shows the debuff. Removing the
 * target copy also removes the caster copy.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class EFFECT_DamageLink : Effect
{

	public Character victim;

	public string dotName;

	private EFFECT_DamageLink casterVersion;

	public GameObject battleIconParticle;
	public GameObject mobParticle;


	public EFFECT_DamageLink(): base()
    {
		this.dotName = "Drowning Soul";
    }

	public override void Init(Character t, Character c, float amo, int dur)
	{
		this.target = t;
		this.caster = c;
		this.amount = amo;
		this.duration = dur;
		// Only the target-side copy creates a caster copy. That copy is initialised with target
		// equal to caster, so it does not create another one.
		if(this.target != this.caster)
        {
			this.casterVersion = this.caster.gameObject.AddComponent<EFFECT_DamageLink>();
			this.casterVersion.victim = this.target;
			this.casterVersion.Init(this.caster, this.caster, amo, 0);
        }
	}

	public override void Start ()
	{
		if (this.caster == null || this.target == null)
		{
			this.RemoveEffect ();
			return;
		}
		if (this.display_name == string.Empty)
		{
			this.display_name = "Anchored Soul";
		}
		if (this.display_description == string.Empty)
		{
			if(this.caster != this.target)
            {
				this.isDebuff = true;
				this.display_description = "Forced to suffer " + Mathf.Round(this.amount * 100) + "% of damage taken by " + this.caster.GetName() + ".";

				//Particle
				if (this.battleIconParticle)
				{
					this.SpawnParticle(this.battleIconParticle, this.target);
				}
			}
			// Caster copy: shown as a buff that names the victim.
			if(this.caster == this.target)
            {
				this.showAsBuff = true;
				this.isDebuff = false;
				this.display_description = "Forcing " + this.victim.GetName() + " to suffer " + Mathf.Round(this.amount * 100) + "% of damage taken.";

                //Particle
                if (this.mobParticle)
                {
					this.SpawnParticle(this.mobParticle, this.caster);
				}
			}
		}
		this.origDescription = this.display_description;
		this.RefreshDescription();
		base.Start ();
	}

	public override float EffectUpdate ()
	{
		if (this.caster == null || this.target == null)
		{
			this.RemoveEffect ();
			return 0f;
		}
		if (!this.caster.GetIsAlive() || !this.target.GetIsAlive())
		{
			this.RemoveEffect ();
			return 0f;
		}

		// The caster copy has no countdown and ends only when a linked character is missing or
		// dead.
		if(this.caster == this.target)
        {
			return 0f;
        }

		if (this.duration > 0)
		{
			this.duration--;
			this.RefreshDescription();
			return 0f;
		}
		this.RemoveEffect ();
		return 0f;
	}

	public override float IncomingAttack (Character attacker, float dmg, ElementType type)
	{
		if (this.target != null && this.caster != null && this.victim != null)
		{
			// Only the caster-side copy soaks damage.
			if (this.target != this.caster)
			{
				return 0;
			}
			if (!this.victim.GetIsAlive())
			{
				this.RemoveEffect ();
				return 0f;
			}
			if (!this.target.GetIsAlive())
			{
				this.RemoveEffect ();
				return 0f;
			}
			if (!this.caster.GetIsAlive())
			{
				this.RemoveEffect ();
				return 0f;
			}

			// The soaked share is the absolute damage times amount, truncated to an int. For
			// example, 57 damage at 0.5 gives 28.
			int finalAmount = (int)(Mathf.Abs(dmg) * this.amount);

			
			// The share reaches the victim as a one-turn Meta DoT, not as direct damage.
			MA_EFFECT_DoT _dot = this.victim.gameObject.AddComponent<MA_EFFECT_DoT>();
			_dot.display_name = this.dotName;
			_dot.elementType = ElementType.Meta;
			_dot.Init(this.victim, this.caster, finalAmount, 1);

			

			Debug.Log("Damage was soaked from " + this.caster.GetName() + " : " + finalAmount + " to " + this.victim.GetName());
			return -finalAmount;
		}
		return 0f;
	}

	public override void RemoveEffect()
	{
		// The caster copy never has a casterVersion of its own, so this chain stops after one
		// step.
		if(this.casterVersion != null)
        {
			this.casterVersion.RemoveEffect();
        }
		base.RemoveEffect();
	}

}
