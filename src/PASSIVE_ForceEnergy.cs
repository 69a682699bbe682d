using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Force Psyker's energy pool, the counterpart of PASSIVE_VoidEnergy. Abilities spend it and
/// it regenerates by forceRegen at the start of each of the owner's turns, capped at
/// forceEnergyMax. A mission starts with a full pool; out of combat it recovers
/// exploreMode_regenRate every exploreSteps steps. Gains are reported to the listeners with
/// SM_GainedForceEnergy, spending to Spirit Onslaught, and critical hits charge Manifest Rage.
/// </summary>
[Serializable]
public class PASSIVE_ForceEnergy : Effect
{
	public int forceEnergy;

	public int forceEnergyMax;

	public int forceRegen;

	public int exploreMode_regenRate;

	public bool doExploreRegen;

	private int exploreSteps;

	private int stepCount;

	public ForceMeterScript myMeterScript;

	public Ability_ManifestRage MR;

	public PASSIVE_SpiritOnslaught SO;

	public Character character;

	private List<GameObject> listeners;

	public PASSIVE_ForceEnergy()
	{
		this.isHidden = true;
		this.forceEnergyMax = 100;
		this.forceEnergy = 100;
		this.forceRegen = 5;
		this.exploreMode_regenRate = 2;
		this.doExploreRegen = true;
		this.exploreSteps = 5;
		this.listeners = new List<GameObject>();
	}

	public override void Start()
	{
		this.character = this.gameObject.GetComponent<Character>();
		if (this.character)
		{
			this.character.ForceEnergyEffect = this;
		}
	}

	public override void SM_Init()
	{
		this.character = this.gameObject.GetComponent<Character>();
		this.UpdateMeter();
	}

	/// <summary>
	/// A listener is a GameObject that is sent SM_GainedForceEnergy with the amount gained. Adding
	/// the same object twice keeps one entry.
	/// </summary>
	public virtual void AddListener(GameObject listener)
	{
		if (this.listeners == null)
		{
			this.listeners = new List<GameObject>();
		}
		if (listener && !this.listeners.Contains(listener))
		{
			this.listeners.Add(listener);
		}
	}

	public override void SM_EffectLateUpdate()
	{
		this.SM_EndTurn();
	}

	public override void SM_EndTurn()
	{
		if (this.myMeterScript)
		{
			this.myMeterScript.Close();
		}
	}

	public override float ContinueTurn()
	{
		return this.EffectUpdate();
	}

	/// <summary>
	/// Regenerates at the start of each of the owner's turns and opens the meter.
	/// </summary>
	public override float EffectUpdate()
	{
		this.SM_AddForceEnergy(this.forceRegen);
		this.UpdateMeter();
		if (this.myMeterScript)
		{
			this.myMeterScript.Open();
		}
		return 0f;
	}

	public override void RemoveEffect()
	{
		if (this.myMeterScript)
		{
			this.myMeterScript.Close();
		}
	}

	/// <summary>
	/// Adds and caps at forceEnergyMax. Listeners hear the amount asked for, even when the cap
	/// keeps part of it from being stored.
	/// </summary>
	public virtual void SM_AddForceEnergy(int amount)
	{
		if (amount <= 0)
		{
			return;
		}
		this.forceEnergy = this.forceEnergy + amount;
		if (this.forceEnergy > this.forceEnergyMax)
		{
			this.forceEnergy = this.forceEnergyMax;
		}
		this.UpdateMeter();
		if (this.listeners != null)
		{
			foreach (GameObject listener in this.listeners)
			{
				if (listener)
				{
					listener.SendMessage("SM_GainedForceEnergy", amount, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Spends energy, floored at 0; the full amount spent counts towards Spirit Onslaught.
	/// </summary>
	public virtual void SM_LoseForceEnergy(int amount)
	{
		if (amount <= 0)
		{
			return;
		}
		this.forceEnergy = this.forceEnergy - amount;
		if (this.forceEnergy < 0)
		{
			this.forceEnergy = 0;
		}
		if (this.SO)
		{
			this.SO.LoseForceEnergy(amount);
		}
		this.UpdateMeter();
	}

	public override void SM_CriticalDamage(Character target)
	{
		if (this.MR)
		{
			this.MR.CritScored();
		}
	}

	public override void UpdateMeter()
	{
		if (!this.myMeterScript && CombatManager.GetInstance())
		{
			this.myMeterScript = CombatManager.GetInstance().forceMeter;
			if (this.myMeterScript)
			{
				this.myMeterScript.Init(this);
			}
		}
		if (this.myMeterScript)
		{
			this.myMeterScript.UpdateEnergy(this.forceEnergy);
		}
	}

	public virtual void SM_MissionStart()
	{
		this.forceEnergy = this.forceEnergyMax;
		this.stepCount = 0;
	}

	/// <summary>
	/// Out of combat the pool recovers exploreMode_regenRate every exploreSteps steps.
	/// </summary>
	public virtual void ExploreTurnOver()
	{
		if (!this.doExploreRegen || this.forceEnergy >= this.forceEnergyMax)
		{
			return;
		}
		this.stepCount++;
		if (this.stepCount < this.exploreSteps)
		{
			return;
		}
		this.stepCount = 0;
		this.forceEnergy = this.forceEnergy + this.exploreMode_regenRate;
		if (this.forceEnergy > this.forceEnergyMax)
		{
			this.forceEnergy = this.forceEnergyMax;
		}
	}
}
