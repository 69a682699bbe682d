/*
 * Applies damage over time to one character. Init fixes the per-tick amount and builds the tooltip
 * text. Start appends the remaining turns and spawns a particle. Each EffectUpdate call lowers the
 * turn counter, then either only updates the countdown text or plays an element sound and deals
 * damage through the target's TakeDamage coroutine. The damage can grow after each hit, and when
 * the target dies the effect can copy itself once onto a random mob, keeping its current amount
 * and remaining turns. Start's refresh builds on the text that Init stores.
 */
using UnityEngine;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class EFFECT_Generic_DoT : Effect
{
	public GameObject myParticle;
	public bool hitShields;
	private ParticleManager ParticleManagerScript;
	/// <summary>
	/// Description text without the turn count. Refresh appends the remaining turns to it, so it is
	/// reset whenever the base text changes, as after damage growth.
	/// </summary>
	private string originalDescription;
	public bool jumpWhenTargetDies;
	/// <summary>
	/// Set on the first Jump, so each instance passes itself on at most once.
	/// </summary>
	private bool jumped;
	/// <summary>
	/// Fraction of the current amount added after each hit, rounded up. Zero or a negative value
	/// disables growth.
	/// </summary>
	public float dmgGrow;
	public bool dealMaskingDamage;
	/// <summary>
	/// When true, the damage waits until the turns run out instead of landing every turn.
	/// </summary>
	public bool countdown;
	public EFFECT_Generic_DoT() {
		this.hitShields = true;
		this.originalDescription = string.Empty;
	}

	public override void Start()
	{
		this.Refresh();
		base.Start();
		this.CreateParticle();
	}

	private void Refresh()
	{
		if (!this.isPersistent)
		{
			// With duration 3 and base text "Deals 5 Fire damage each turn. ", the result is that
			// text, a space, then "3 turn duration. ". Persistent effects keep their text
			// unchanged.
			this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(this.originalDescription, " "), this.duration), " turn duration. ");
		}
	}

	public override void Init(Character tar, Character cas, int dam, int dur)
	{
		this.Init(tar, cas, (float)dam, dur);
	}

	public override void Init(Character tar, Character cas, float dam, int dur)
	{
		this.isDebuff = true;
		this.ParticleManagerScript = GameObject.Find("BattleBits").GetComponent<ParticleManager>();
		this.duration = dur;
		// The amount is rounded and then held at least 1, so 0.4 becomes 1 and 3.6 becomes 4.
		this.amount = Mathf.Round(dam);
		if (!(this.amount > 1))
		{
			this.amount = 1;
		}
		this.target = tar;
		this.caster = cas;
		if (this.display_name == string.Empty)
		{
			this.display_name = "Poison";
		}
		// A description set beforehand is kept as it is. Otherwise it is built from the countdown
		// and masking flags and the element.
		if (this.display_description == string.Empty)
		{
			if (this.countdown)
			{
				if (this.dealMaskingDamage)
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Deals ", Mathf.Round(this.amount)), " Masking damage after "), this.duration), " turns. ");
				}
				else
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Deals ", Mathf.Round(this.amount)), " "), this.elementType.ToString()), " damage after "), this.duration), " turns. ");
				}
			}
			else
			{
				if (this.dealMaskingDamage)
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Deals ", Mathf.Round(this.amount)), " Masking damage each turn. ");
				}
				else
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Deals ", Mathf.Round(this.amount)), " "), this.elementType.ToString()), " damage each turn. ");
				}
			}
		}
		// Stored here so that Refresh can append the turn count to this base text.
		this.originalDescription = this.display_description;
	}

	public override void CreateParticle()
	{
		if (this.myParticle && this.target && this.target.GetIsAlive())
		{
			this.SpawnParticle(this.myParticle);
		}
	}

	private void Jump()
	{
		if (this.jumped)
		{
			return;
		}
		this.jumped = true;
		// No copy is made when no turns remain, though the effect still counts as having jumped.
		if (this.duration <= 0)
		{
			return;
		}
		Character ch = CombatManager.GetInstance().GetRandomMob();
		if (ch)
		{
			EFFECT_Generic_DoT next = ch.gameObject.AddComponent<EFFECT_Generic_DoT>();
			next.elementType = this.elementType;
			next.display_name = this.display_name;
			if (this.spawnedParticle)
			{
				next.SpawnParticle(this.spawnedParticle);
			}
			// The copy can jump again when its own target dies. Fields not set here, such as
			// countdown, dmgGrow and dealMaskingDamage, keep their default values on the new
			// component.
			next.jumpWhenTargetDies = true;
			// Passes the current amount, including any growth, and the turns left, so the copy
			// continues rather than restarts.
			next.Init(ch, this.caster, this.amount, this.duration);
		}
	}

	public override void TargetDied(Character t)
	{
		if (this.jumpWhenTargetDies)
		{
			this.Jump();
		}
		base.TargetDied(t);
	}

	public override float EffectUpdate()
	{
		bool d = true;
		// The counter drops before anything else. In countdown mode with duration 3, the first two
		// calls only update the text, and the third, at duration 0, deals the damage and removes
		// the effect.
		this.duration--;
		float delay;
		if (this.target)
		{
			if (!this.target.GetIsAlive())
			{
				this.RemoveEffect();
				return 0f;
			}
		}
		else
		{
			this.RemoveEffect();
			return 0f;
		}
		// Countdown turns with time left deal no damage and return no delay.
		if (this.countdown == d && this.duration > 0)
		{
			if (this.dealMaskingDamage == d)
			{
				this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Deals ", Mathf.Round(this.amount)), " Masking damage after "), this.duration), " turns. ");
			}
			else
			{
				this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Deals ", Mathf.Round(this.amount)), " "), this.elementType.ToString()), " damage after "), this.duration), " turns. ");
			}
			// For non-persistent effects, Refresh replaces the text just built with the stored
			// base text plus the turns left.
			this.Refresh();
			delay = 0f;
		}
		else
		{
			this.target.SetDamageSource(this.display_name);
			ElementType elementType = this.elementType;
			// Cryo uses the same sound as Nanite. Elements not listed here play no sound.
			if (elementType == ElementType.Fire)
			{
				this.PlaySound("event:/combat/general/dot_fire", this.target);
			}
			else if (elementType == ElementType.Cryo)
			{
				this.PlaySound("event:/combat/general/dot_nanite", this.target);
			}
			else if (elementType == ElementType.Energy || elementType == ElementType.Security)
			{
				this.PlaySound("event:/combat/general/dot_energy", this.target);
			}
			else if (elementType == ElementType.Nanite)
			{
				this.PlaySound("event:/combat/general/dot_nanite", this.target);
			}
			else if (elementType == ElementType.Chemical || elementType == ElementType.Deception)
			{
				this.PlaySound("event:/combat/general/dot_chemical", this.target);
			}
			else if (elementType == ElementType.Void || elementType == ElementType.Corruption)
			{
				this.PlaySound("event:/combat/general/dot_void", this.target);
			}
			if (this.dealMaskingDamage)
			{
				// Masking damage ignores the effect's own element. The hit runs as a coroutine on
				// this component, so the method returns before the hit finishes.
				this.StartCoroutine(this.target.TakeDamage(this.caster, this.amount, false, this.hitShields, true, true, ElementType.Masking));
			}
			else
			{
				this.StartCoroutine(this.target.TakeDamage(this.caster, this.amount, false, this.hitShields, true, true, this.elementType));
			}
			if (!(this.dmgGrow <= 0))
			{
				// Growth compounds on the new amount: 10 with dmgGrow 0.25 becomes 10 + ceil(2.5)
				// = 13, then 13 + ceil(3.25) = 17.
				this.amount += Mathf.Ceil(this.amount * this.dmgGrow);
				if (this.dealMaskingDamage == d)
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Deals ", Mathf.Round(this.amount)), " Masking damage each turn. ");
				}
				else
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Deals ", Mathf.Round(this.amount)), " "), this.elementType.ToString()), " damage each turn. ");
				}
				// The new text becomes the base for Refresh, which would otherwise keep showing
				// the old amount.
				this.originalDescription = this.display_description;
			}
			if (!this.isPersistent)
			{
				if (this.duration <= 0)
				{
					this.RemoveEffect();
				}
				else
				{
					this.Refresh();
				}
			}
			// A half-second delay is returned after a hit, against zero on countdown turns and on
			// removal.
			delay = 0.5f;
		}
		return(float)delay;
	}

	public override void CleanParticle()
	{
		if (this.spawnedParticle)
		{
			// A fire particle is told to end through its controller before the base cleanup runs.
			FireEffectController fireEffectController = this.spawnedParticle.GetComponent<FireEffectController>();
			if (fireEffectController != null)
			{
				fireEffectController.RemoveEffect();
			}
		}
		base.CleanParticle();
	}
}
