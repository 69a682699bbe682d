/*
 * Applies confusion to a target, or in its improved form a charm, and keeps it set until duration
 * runs out. Init picks the form from the amount, leaves through Immune on crowd-control-immune
 * targets, and otherwise sets the matching confused flag on a living target. EffectUpdate sets the
 * flag again on each tick. For a charm it may end early, either when the mob list holds one entry
 * or none, or when a growing break chance succeeds. SM_EffectLateUpdate counts the duration down,
 * and both RemoveEffect and Immune clear the flag, detach the particle and destroy the component.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class EFFECT_Confusion : Effect
{

	public bool isImproved;

	/// <summary>
	/// Break chance in percent, raised by _break on each EffectUpdate of a charm.
	/// </summary>
	public int breakStack;

	/// <summary>
	/// Increase of breakStack per update; at 0 or less a charm never breaks by chance.
	/// </summary>
	public int _break;

	/// <summary>
	/// Multiplier for attacks on mobs. ExecutingAttack returns amount times this value, or 0 when
	/// it is 0 or less or the victim is not a mob.
	/// </summary>
	public float bonusDmg;

	public Ability_RootHack rootHack;

	/// <summary>
	/// An amount of 1 or more selects the improved charm form: 1.5 charms, while 0.9 confuses.
	/// </summary>
	public override void Init(Character tar, Character cas, float a, int dur)
    {
		if (a >= 1)
			this.Init(tar, cas, dur, true);
		else
			this.Init(tar, cas, dur, false);
	}

	public override void Init(Character tar, Character cas, int a, int dur)
	{
		if(a >= 1)
			this.Init(tar, cas, dur, true);
		else
			this.Init(tar, cas, dur, false);
	}

	public virtual void Init (Character tar, Character cas, int dur, bool isImp)
	{
		this.target = tar;
		this.caster = cas;
		this.isImproved = isImp;
		if (this.target)
		{
			if (this.target.GetCCImmune())
			{
				this.Immune();
				return;
			}
		}

		this.duration = dur;
		// A dead target keeps its duration but receives no confused flag.
		if(!this.target.GetIsAlive())
        {
			return;
        }
		if (this.isImproved == true)
		{
			this.target.SetIsVeryConfused(true);
		}
        else
        {
			this.target.SetIsConfused(true);
		}
	}

	public override void Start ()
	{
		if (!this.isHidden)
		{
			this.isDebuff = true;
			if (this.isImproved == true)
			{
				if (this.display_name == string.Empty)
				{
					this.display_name = "Charmed";
				}
				if (this.display_description == string.Empty)
				{
					this.display_description = "Attacking allies and ignoring you. " + this.duration + " turn duration. ";
				}
			}
			else
			{
				if (this.display_name == string.Empty)
				{
					this.display_name = "Confusion";
				}
				if (this.display_description == string.Empty)
				{
					this.display_description = "Chance to randomly attack enemies and allies. " + this.duration + " turn duration. ";
				}
				if (!this.spawnedParticle)
				{
					this.SpawnParticle(UnityEngine.Resources.Load("Prefabs/EFX/Effects/Other/Generic_Confuse_Particle") as GameObject, "Head");
				}
			}
		}
		base.Start ();
	}

	private void Refresh ()
	{
		if(this.isImproved == true)
			this.display_description = "Attacking allies and ignoring your team. " + this.duration + " turn duration. ";
		else
			this.display_description = "Chance to randomly attack enemies and allies. " + this.duration + " turn duration. ";
	}
	
	/// <summary>
	/// Removes every improved EFFECT_Confusion found on the target's object, so all charms stacked
	/// there end together.
	/// </summary>
	private void ClearCharms ()
	{
		EFFECT_Confusion[] charmlist = this.target.gameObject.GetComponents<EFFECT_Confusion>();
		foreach (EFFECT_Confusion x in charmlist)
		{
			if (x)
			{
				if (x.isImproved == true)
				{
					x.RemoveEffect();
				}
			}
		}
	}

	public override float ExecutingAttack (Character victim, float amount)
	{
		if (this.bonusDmg > 0 && victim && victim.GetIsMob())
		{
			return amount * bonusDmg;
		}
		else
        {
			return 0f;
        }
	}

	public override float EffectUpdate ()
	{
		if(this.isImproved == true)
		{
			Character[] myList = CombatManager.GetInstance().GetMobArray();
			// When the mob list holds one entry or none, the charm is lifted and every charm on
			// the target is cleared.
			if (myList.Length <= 1)
			{
				if (this.isImproved == true && this.target)
				{
					this.target.SetIsVeryConfused(false);
				}
				this.ClearCharms();
				return 0.1f;
			}
			this.breakStack += this._break;
			if (this.breakStack > 0)
			{
				// Range(0, 101) yields 0 to 100 inclusive. A breakStack of 10 breaks on 11 of 101
				// rolls, and 100 or more always breaks.
				int tmp = UnityEngine.Random.Range(0, 101);
				if (tmp <= this.breakStack)
				{
					if (this.isImproved == true && this.target)
					{
						this.target.SetIsVeryConfused(false);
					}
					this.ClearCharms();
					return 0.1f;
				}
			}
			if (this.target)
			{
				this.target.SetIsVeryConfused(true);
			}
		}
		else
        {
			if (this.target)
			{
				this.target.SetIsConfused(true);
			}
		}
		return 0.1f;
	}
	
	public override void SM_EffectLateUpdate ()
	{
		// Duration drops once per late update. An effect with duration 1 is removed on its first
		// late update, after notifying rootHack if one is set.
		this.duration--;
		if (this.duration <= 0)
		{
			if(this.rootHack)
            {
				this.rootHack.RootHackEnded(this.target);
			}
			this.RemoveEffect ();
			return;
		}
		this.Refresh ();
	}

	public override void OnDestroy ()
	{
		// Cleanup is skipped while leaving a mission or quitting the game.
		if(Game.IsLeavingMission==true || Game.IsQuitting == true)
		{
			return;
		}
		base.OnDestroy ();

		//Remove particle
		if (this.spawnedParticle)
		{
			UnityEngine.Object.Destroy(this.spawnedParticle);
		}
	}
	
	private void Immune ()
	{
		// Same cleanup as RemoveEffect but without the BREAK popup or the combat log line.
		this.OnDestroy_destroyParticle = true;
		if (this.spawnedParticle)
		{
			this.spawnedParticle.SendMessage("SM_DestroyParticle", SendMessageOptions.DontRequireReceiver);
			this.spawnedParticle.transform.parent = null;
		}
		if (this.target && this.target.GetIsAlive() == true)
		{
			if (this.isImproved == true)
			{
				this.target.SetIsVeryConfused(false);
			}
			else
			{
				this.target.SetIsConfused(false);
			}
		}
		UnityEngine.Object.Destroy(this);
	}

	public override void RemoveEffect()
	{
		this.OnDestroy_destroyParticle = true;
		if (this.spawnedParticle)
		{
			this.spawnedParticle.SendMessage("SM_DestroyParticle", SendMessageOptions.DontRequireReceiver);
			this.spawnedParticle.transform.parent = null;
		}
		if (this.target && this.target.GetIsAlive() == true)
		{
			CombatManager.GetInstance().CreatePopUpMessageFloating(this.target, "BREAK");
			this.ShowCombatLog(this.target, "breaks free from <color=#D03536>" + this.display_name + "</color>!");
			if (this.isImproved == true)
			{
				this.target.SetIsVeryConfused(false);
			}
			else
			{
				this.target.SetIsConfused(false);
			}
		}
		UnityEngine.Object.Destroy(this);
	}

	
}
