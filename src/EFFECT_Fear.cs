/*
 * Applies fear, which the target may resist, or terror, which cannot be resisted. Init keeps only
 * the first EFFECT_Fear on an object and stores the values. When canResist is set it runs
 * FearTest, and it spawns a particle that follows the head on mobs or sits on the battle icon for
 * others. FearTest adds the stored resistance, the target's fear modifier, gear and other effects
 * into a percent chance, and removes the effect if the roll succeeds. SM_EffectLateUpdate counts
 * the duration down, and the removed flag ensures RemoveEffect's cleanup runs only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class EFFECT_Fear : Effect
{

	public string combatMessageName;

	public bool doParticle;

	public GameObject myParticle;

	public bool canResist;

	/// <summary>
	/// When set, FearTest ignores the stored fearResist and UpdateResistance does nothing.
	/// </summary>
	public bool noStackingResist;

	/// <summary>
	/// Base resistance in percent, 10 by default. UpdateResistance adds bonuses into it and clamps
	/// the result to 0 to 100.
	/// </summary>
	private int fearResist;

    public EFFECT_Fear() : base()
    {
		this.combatMessageName = "fear";
		this.doParticle = true;
		this.canResist = true;
		this.fearResist = 10;
	}

	public virtual string GetCombatMessageName()
    {
		return this.combatMessageName;
    }

	/// <summary>
	/// The amount is truncated toward zero, so 12.7 gives 12.
	/// </summary>
	public virtual int GetFearPenalty()
    {
		return (int)this.amount;
    }

	public virtual void UpdateResistance ()
	{
		if (this.noStackingResist)
		{
			return;
		}
		if (!this.target)
		{
			return;
		}
		if (!this.target.GetIsAlive())
		{
			return;
		}
		// Bonuses are added onto the stored value, so each call adds them again until the 100 cap.
		foreach (InventoryItem item in this.target.Inventory.GetEquippedGear())
		{
			if (item)
			{
				this.fearResist += item.Mod_FearResist;
			}
		}
		List<Effect> effectlist = this.target.GetEffects();
		foreach (Effect eff in effectlist)
		{
			if (eff)
			{
				this.fearResist += eff.IncomingFear(this);
			}
		}
		
		if (this.fearResist > 100)
			this.fearResist = 100;
		if (this.fearResist < 0)
			this.fearResist = 0;
	}

	public virtual bool FearTest ()
	{
		if (!this.target)
		{
			this.RemoveEffect ();
			// Returns true whenever the effect has ended here, whether by resisting, by immunity,
			// or because the target is missing or dead.
			return true;
		}
		if (!this.target.GetIsAlive())
		{
			this.RemoveEffect ();
			return true;
		}
		if (this.target.HasEffect("PIRATE_LORD_POSSESSION")){
			this.RemoveEffect();
			return true;
		}
		PlayerCharacter pc = this.target as PlayerCharacter;
		if (pc)
		{
			if (pc.Class)
			{
				if (pc.Class.IsFearImmune())
				{
					CombatManager.GetInstance().CreatePopUpMessageFloating(this.target, "IMMUNE");
					this.ShowCombatLog(this.target, "is immune to " + this.GetCombatMessageName() + "!");
					this.RemoveEffect ();
					return true;
				}
			}
		}
		
		int tmpi = this.fearResist;
		if (this.noStackingResist)
		{
			tmpi = 0;
		}
		// Gear and effect bonuses are added again here, on top of anything UpdateResistance
		// already added to fearResist.
		tmpi += target.ModResist_Fear;
		foreach (InventoryItem item in this.target.Inventory.GetEquippedGear())
		{
			if (item)
			{
				tmpi += item.Mod_FearResist;
			}
		}
		List<Effect> effectlist = this.target.GetEffects();
		foreach (Effect eff in effectlist)
		{
			if (eff)
			{
				tmpi += eff.IncomingFear(this);
			}
		}

		tmpi = Mathf.Clamp(tmpi, 0, 100);
			
		// Range(1, 101) yields 1 to 100. A clamped chance of 30 resists on 30 of 100 rolls, 0
		// never resists and 100 always does.
		int tmpi2 = UnityEngine.Random.Range(1, 101);
		if (tmpi2 <= tmpi)
		{
			Debug.Log(this.target.GetName() + " rolled " + tmpi2 + " vs. " + tmpi + " to resist " + this.GetCombatMessageName() + "...");
			
			// A chance of 100 is reported as immunity rather than as a resist.
			if (tmpi >= 100)
			{
				CombatManager.GetInstance().CreatePopUpMessageFloating(this.target, "IMMUNE");
				this.ShowCombatLog(this.target, "is immune to " + this.GetCombatMessageName() + "!");
			}
			else
			{
				CombatManager.GetInstance().CreatePopUpMessageFloating(this.target, "RESIST");
				this.ShowCombatLog(this.target, "resisted " + this.GetCombatMessageName() + "!");
			}
			this.RemoveEffect ();
			return true;
		}
		Debug.Log("FAIL FEAR : " + this.target.GetName() + " rolled " + tmpi2 + " vs. " + tmpi + " to resist " + this.GetCombatMessageName() + "...");
		return false;
	}

	public override void Start ()
	{
		this.isDebuff = true;
		this.internal_name = "Fear";
		// Terror cannot be resisted; it is shown as a debuff while isDebuff stays false.
		if (!this.canResist)
		{
			this.internal_name = "Terror";
			this.isDebuff = false;
			this.showAsDebuff = true;
		}
		if (this.display_name == string.Empty)
		{
			this.display_name = "<color=#feaf35>Fear</color>";
			if (!this.canResist)
			{
				this.display_name = "<color=#feaf35>Terror</color>";
			}
		}
		this.Refresh ();
		base.Start ();
	}

	private void Refresh ()
	{
		if (this.internal_name == "Terror")
		{
			this.display_description = "Petrified with terror for " + Mathf.Abs(this.amount) + " Time Units each turn. ";
		}
		else
		{
			this.display_description = "Cowering in " + this.GetCombatMessageName() + " for " + Mathf.Abs(this.amount) + " Time Units each turn. ";
		}
		// A duration of 0 or less adds no turn count to the text.
		if (this.duration > 0)
		{
			this.display_description = this.display_description + this.duration + " turn duration.";
		}
	}

	public override void Init (Character tar, Character cas, int amo)
	{
		this.Init(tar, cas, amo, 0);
	}

	public override void Init (Character tar, Character cas, float amo, int dur)
	{
		// If any other EFFECT_Fear is already on this object, the new one destroys itself, so fear
		// neither stacks nor refreshes.
		EFFECT_Fear[] list = this.gameObject.GetComponents<EFFECT_Fear>();
		foreach (EFFECT_Fear x in list)
		{
			if (x)
			{
				if (!(x == this))
				{
					UnityEngine.Object.Destroy(this);
					return;
				}
			}
		}
		Debug.Log(this + " was applied to " + tar + " for " + amo + " for " + dur + " turns");
		this.amount = amo;
		this.target = tar;
		this.caster = cas;
		this.duration = dur;
		// FearTest has already called RemoveEffect on success; the removed guard keeps this second
		// call from doing anything.
		if (this.canResist && this.target && this.FearTest())
		{
			this.RemoveEffect ();
			return;
		}
		if (this.doParticle)
		{
			if (this.target.GetIsMob() == true)
			{
				this.myParticle = ParticleManager.GetInstance().CreateParticleByPath("Prefabs/EFX/Effects/Other/Generic_FearEffectParticle", this.target, false);
				// Searches all child transforms for one named Head for the particle to follow; if
				// none is found, the bone stays null.
				Component[] joints = null;
				joints = this.target.gameObject.GetComponentsInChildren(typeof(Transform));
				GameObject head =null;
				foreach (Transform x in joints)
				{
					if (x.name == "Head")
					{
						head = x.gameObject;
						break;
					}
				}
				this.myParticle.GetComponent<RootHackEffectController>().myFollowBone = head;
			}
			if (this.target.GetIsMob() == false)
				this.StartCoroutine(this.SpawnParticle(UnityEngine.Resources.Load("Prefabs/EFX/Effects/Other/Generic_FearEffectParticle_BattleIcon") as GameObject, this.target._battleIconScript));
		}
	}
	
	public override void SM_EffectLateUpdate ()
	{
		this.Refresh ();
		// Duration 1 expires at the first late update. Duration 0 or less, which Init(tar, cas,
		// amo) passes, also ends the fear at the first late update.
		if (this.duration > 0)
		{
			this.duration--;
			if (this.duration <= 0)
			{
				Debug.Log("Fear DURATION expired");
				this.RemoveEffect ();
			}
		}
		else
		{
			Debug.Log("Fear DURATION expired");
			this.RemoveEffect ();
			return;
		}
		
	}
	
	public override float EffectUpdate ()
	{
		return 0f;
	}
	
	public override void TargetDied (Character t)
	{
		this.RemoveEffect ();
	}
	
	public override void RemoveEffect ()
	{
		if (!this.removed)
		{
            if (this.target != null)
            {
				Debug.Log("Fear was removed from " + this.target);
            }
			this.removed = true;
			if (this.myParticle)
			{
				this.myParticle.SendMessage("SM_DestroyParticle", SendMessageOptions.DontRequireReceiver);
				this.myParticle.transform.parent = null;
			}
			base.RemoveEffect ();
		}
	}

}
