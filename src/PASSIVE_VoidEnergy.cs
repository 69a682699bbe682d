/*
 * Central void energy store for a character: keeps the current energy between 0 and voidEnergyMax
 * and drives the on-screen meter found by name. Start and SM_Init link the sibling passives, and
 * PASSIVE_PsiWeapons links itself through PW. Each turn EffectUpdate adds queued and per-turn
 * gains. SM_AddVoidEnergy routes a gain through Chaotic Gathering's bonus, Psi Weapons and
 * Ascendance before updating the meter. HeadExplodeCheck rolls an overload outcome from the energy
 * level, and OverloadDrain then spends the checked amount and may give Void Essence.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PASSIVE_VoidEnergy : Effect
{
	/// <summary>
	/// Any value of 0 or more makes Update overwrite the energy with this value every frame; -1
	/// leaves it alone.
	/// </summary>
	public int DEBUG_energyConstant;

	public bool DEBUG_noHeadExplode;

	public bool DEBUG_alwaysExplode;

	public float overloadBase;

	private float voidChanceCritical;

	private int voidEnergyMaxBase;

	public int voidEnergyMax;

	public int softCap_damageBoost;

	public float voidEnergy_damageBoost;

	public int exploreMode_decayRate;

	public GameObject myMeter;

	public VoidMeterScript myMeterScript;

	public Ability_CosmicHorror COSMIC;

	public PASSIVE_PsiWeapons PW;

	public EFFECT_PowerOverwhelming PO;

	public PASSIVE_ChaoticGathering CG;

	public PASSIVE_Rifts RI;

	public Character character;

	public int gatherAmount;

	public bool casterHas_ChaoticGathering;

	public int cgLevel;

	public float chaoticGatheringMin;

	public float chaoticGatheringMax;

	public int voidEnergy;

	public bool _wasGainedThisTurn;

	public bool doExploreDecay;

	private int exploreSteps;

	private int stepCount;

	private PASSIVE_Ascendance ascendance;

	public int overloadAmount;

	private bool TRINKET_AttunedCrystal;

	public bool TRINKET_AttunedCrystal_Available;

	private int VoidEssenceChance;

	private PlayerInventory PI;

	public int criticalVoidEnergy;

	private int CGgain;

	public PASSIVE_VoidEnergy()
	{
		this.DEBUG_energyConstant = -1;
		this.overloadBase = 0.045f;
		this.voidChanceCritical = 0.032f;
		this.voidEnergyMaxBase = 100;
		this.voidEnergyMax = 100;
		this.exploreMode_decayRate = 1;
		this.doExploreDecay = true;
		this.exploreSteps = 5;
		this.VoidEssenceChance = 30;
	}

	public override void Start()
	{
		this.CGgain = 0;
		this.character = this.gameObject.GetComponent<Character>();
		if (this.character)
		{
			this.character.VoidEnergyEffect = this;
		}
		this.voidEnergyMax = this.voidEnergyMaxBase;
		// Ascendance is kept only at level 1 or higher, and in that case its void resistance is
		// added to the character once here.
		this.ascendance = this.character.gameObject.GetComponent<PASSIVE_Ascendance>();
		if (this.ascendance)
		{
			if (this.ascendance.abilityLevel <= 0)
			{
				this.ascendance = null;
			}
			else
			{
				this.character.ModResistance(ElementType.Void, this.ascendance.GetVoidResistance());
			}
		}
	}

	public virtual int GetBaseVoidEnergyMax()
	{
		return this.voidEnergyMaxBase;
	}

	public virtual void OverloadDrain()
	{
		int reduction = 0;
		// Drains the amount HeadExplodeCheck last stored; reduction is always 0 here, so the full
		// amount is lost.
		this.SM_LoseVoidEnergy(this.overloadAmount - reduction);
		this.overloadAmount = 0;
		// Random.Range(0, 101) yields 0 to 100, so the default VoidEssenceChance of 30 passes on
		// 31 of 101 values. The essence is given only while the inventory has room and holds no
		// item with the checked tag.
		if (this.character && UnityEngine.Random.Range(0, 101) <= this.VoidEssenceChance)
		{
			if (!this.PI)
			{
				this.PI = Game.GetPlayerInfo().Inventory;
			}
			if (this.PI && !this.PI.IsFull() && !this.PI.GetItemWithTag("VOIDPSYKER_CRAFT_03"))
			{
				ItemGenerator.GetInstance().GiveVoidEssence(this.PI, this.character);
			}
		}
	}

	public override void Update()
	{
		if (this.DEBUG_energyConstant > -1)
		{
			this.voidEnergy = this.DEBUG_energyConstant;
			this.UpdateMeter();
		}
	}

	public override void SM_Init()
	{
		this.CGgain = 0;
		this.myMeter = GameObject.Find("Void_Widget");
		if (!this.myMeterScript)
		{
			this.myMeterScript = this.myMeter.GetComponent<VoidMeterScript>();
			this.myMeterScript.Init(this);
		}
		this._wasGainedThisTurn = false;
		PASSIVE_Gathering component = this.gameObject.GetComponent<PASSIVE_Gathering>();
		if (component != null)
		{
			if (component.abilityLevel > 0)
			{
				this.gatherAmount = component._voidGain;
			}
			else
			{
				this.gatherAmount = 0;
			}
		}
		this.CG = this.gameObject.GetComponent<PASSIVE_ChaoticGathering>();
		if (this.CG)
		{
			this.cgLevel = this.CG.abilityLevel;
			if (this.cgLevel <= 0)
			{
				this.casterHas_ChaoticGathering = false;
			}
			else
			{
				this.chaoticGatheringMin = CG.cg_voidGain_min;
				this.chaoticGatheringMax = CG.cg_voidGain_max;
				this.casterHas_ChaoticGathering = true;
				this.CG.VE = this;
			}
		}
		this.RI = this.gameObject.GetComponent<PASSIVE_Rifts>();
		if (this.RI && this.RI.abilityLevel == 0)
		{
			this.RI = null;
		}
		if (this.character)
		{
			if (this.character.HasItemTag("VOIDPSYKER_TRINKET_1A"))
			{
				this.TRINKET_AttunedCrystal = true;
				this.TRINKET_AttunedCrystal_Available = true;
			}
			else
			{
				this.TRINKET_AttunedCrystal = false;
			}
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

	public virtual void SetCGgain(int c)
	{
		this.CGgain = c;
	}

	/// <summary>
	/// Turn-start order: the queued Chaotic Gathering bonus and Ascendance's gain are added
	/// silently, without triggering other passives, and then the Gathering amount goes through the
	/// full add path. The critical counter resets once energy is below 90.
	/// </summary>
	public override float EffectUpdate()
	{
		if (this.CGgain > 0)
		{
			this.SM_AddVoidEnergy_Silent(this.CGgain);
			this.CGgain = 0;
		}
		if (this.ascendance && this.ascendance.GetVoidGain() > 0)
		{
			this.SM_AddVoidEnergy_Silent(this.ascendance.GetVoidGain());
		}
		if (this.gatherAmount > 0)
		{
			this.SM_AddVoidEnergy(this.gatherAmount);
		}
		this._wasGainedThisTurn = false;
		if (this.voidEnergy < 90)
		{
			this.criticalVoidEnergy = 0;
		}
		if (this.myMeterScript)
		{
			this.myMeterScript.Open();
		}
		this.UpdateMeter();
		return 0;
	}

	public override void RemoveEffect()
	{
		if (this.myMeterScript)
		{
			this.myMeterScript.Close();
		}
	}

	public virtual int GetVoidEnergy()
	{
		return this.voidEnergy;
	}

	public virtual void SM_AddVoidEnergy(int amount)
	{
		if (amount <= 0)
		{
			return;
		}
		if (this.CG && this.cgLevel > 0)
		{
			// The float Range includes its upper bound, so after truncation the bonus runs from
			// chaoticGatheringMin to chaoticGatheringMax, reaching max + 1 only on an exact top
			// roll, and never drops below 1. Psi Weapons then sees the combined total.
			int bonus = (int)(UnityEngine.Random.Range(this.chaoticGatheringMin, this.chaoticGatheringMax + 1f));
			if (bonus < 1)
			{
				bonus = 1;
			}
			this.CG.ChaoticGain(bonus);
			amount = amount + bonus;
		}
		if (this.PW)
		{
			this.PW.Gained(amount);
		}
		this.voidEnergy = this.voidEnergy + amount;
		if (this.voidEnergy > this.voidEnergyMax)
		{
			this.voidEnergy = this.voidEnergyMax;
		}
		if (this.ascendance)
		{
			this.ascendance.Ascendance(this.voidEnergy);
		}
		this.UpdateMeter();
		// EffectUpdate clears this flag right after its own gains, so it marks only gains made
		// later in the turn.
		this._wasGainedThisTurn = true;
	}

	/// <summary>
	/// Only adds and clamps: there is no Chaotic Gathering, Psi Weapons or Ascendance reaction and
	/// no meter refresh, which EffectUpdate does itself afterwards.
	/// </summary>
	public virtual void SM_AddVoidEnergy_Silent(int amount)
	{
		if (amount <= 0)
		{
			return;
		}
		this.voidEnergy = this.voidEnergy + amount;
		if (this.voidEnergy > this.voidEnergyMax)
		{
			this.voidEnergy = this.voidEnergyMax;
		}
	}

	public virtual void SM_AddVoidEnergy_Safe(int amount)
	{
		if (amount <= 0)
		{
			return;
		}
		if (this.CG && this.cgLevel > 0)
		{
			int bonus = (int)(UnityEngine.Random.Range(this.chaoticGatheringMin, this.chaoticGatheringMax + 1f));
			if (bonus < 1)
			{
				bonus = 1;
			}
			this.CG.ChaoticGain(bonus);
			amount = amount + bonus;
		}
		if (this.PW)
		{
			this.PW.Gained(amount);
		}
		this.voidEnergy = this.voidEnergy + amount;
		if (this.voidEnergy > this.voidEnergyMax)
		{
			this.voidEnergy = this.voidEnergyMax;
		}
		if (this.ascendance)
		{
			this.ascendance.Ascendance(this.voidEnergy);
		}
		this.UpdateMeter();
	}

	public virtual void SM_LoseVoidEnergy(int amount)
	{
		this.voidEnergy = this.voidEnergy - amount;
		if (this.voidEnergy < 0)
		{
			this.voidEnergy = 0;
		}
		if (this.ascendance)
		{
			this.ascendance.Ascendance(this.voidEnergy);
		}
		this.UpdateMeter();
	}

	public override void UpdateMeter()
	{
		if (!this.myMeter)
		{
			this.myMeter = GameObject.Find("Void_Widget");
		}
		if (this.myMeter)
		{
			if (!this.myMeterScript)
			{
				this.myMeterScript = this.myMeter.GetComponent<VoidMeterScript>();
				this.myMeterScript.Init(this);
			}
			if (this.myMeterScript)
			{
				this.myMeterScript.UpdateEnergy(this.voidEnergy);
			}
		}
	}

	/// <summary>
	/// Returns 0 for no overload, 1 for an overload and 2 for a critical one; the debug flags force
	/// 0 or 1.
	/// </summary>
	public virtual int HeadExplodeCheck()
	{
		bool isSet = true;
		int result;
		if (this.DEBUG_noHeadExplode == isSet)
		{
			result = 0;
		}
		else if (this.DEBUG_alwaysExplode == isSet)
		{
			result = 1;
		}
		else
		{
			int outcome = 0;
			int energy = this.voidEnergy;
			this.overloadAmount = energy;
			float chance = 0f;
			// The chance squares energy times overloadBase. With the default 0.045, 100 energy
			// gives floor(4.5 squared) = 20, so rolls 1 to 20 of 100 overload; 50 energy gives
			// floor(5.06) = 5.
			chance = Mathf.Floor(energy * this.overloadBase * (energy * this.overloadBase));
			if (this.criticalVoidEnergy > 0)
			{
				// Each failed check at 90 or more energy raises criticalVoidEnergy, adding 20% of
				// the base chance per count: 20 with a count of 2 becomes 28.
				chance = chance + chance * (0.2f * criticalVoidEnergy);
			}
			int randomNumber = UnityEngine.Random.Range(1, 101);
			if (randomNumber <= chance)
			{
				outcome = 1;
				// Range(1, 100) yields 1 to 99. With the default 0.032, 100 energy gives floor(3.2
				// squared) = 10, so rolls 1 to 10 make the overload critical.
				randomNumber = UnityEngine.Random.Range(1, 100);
				int criticalChance = (int)Mathf.Floor(energy * this.voidChanceCritical * (energy * this.voidChanceCritical));
				if (randomNumber <= criticalChance)
				{
					outcome = 2;
				}
			}
			else if (energy >= 90)
			{
				this.criticalVoidEnergy = this.criticalVoidEnergy + 1;
			}
			result = outcome;
		}
		return result;
	}

	public virtual void SM_MissionStart()
	{
		this.voidEnergy = 0;
		this.CGgain = 0;
		this.TRINKET_AttunedCrystal = false;
		this.TRINKET_AttunedCrystal_Available = true;
	}

	/// <summary>
	/// The crystal counts once per availability, and the first true result spends it.
	/// SM_MissionStart makes it available again but clears TRINKET_AttunedCrystal, which SM_Init
	/// sets again from the character's items.
	/// </summary>
	public virtual bool HasAttunedCrystal()
	{
		int result;
		if (this.TRINKET_AttunedCrystal)
		{
			if (this.TRINKET_AttunedCrystal_Available)
			{
				this.TRINKET_AttunedCrystal_Available = false;
				result = 1;
			}
			else
			{
				result = 0;
			}
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	public virtual void ExploreTurnOver()
	{
		if (this.voidEnergy <= 0)
		{
			this.voidEnergy = 0;
			return;
		}
		if (!this.doExploreDecay)
		{
			return;
		}
		// Decay happens on every exploreSteps-th call; with the defaults, every fifth call takes 2
		// energy, since the decay rate is subtracted twice.
		this.stepCount++;
		if (this.stepCount < this.exploreSteps)
		{
			return;
		}
		this.stepCount = 0;
		this.voidEnergy = this.voidEnergy - this.exploreMode_decayRate;
		this.voidEnergy = this.voidEnergy - this.exploreMode_decayRate;
		if (this.voidEnergy < 0)
		{
			this.voidEnergy = 0;
		}
		if (this.voidEnergy < 0)
		{
			this.voidEnergy = 0;
		}
	}

	/// <summary>
	/// Each Blind, Vulnerable or Corrupt the character applies adds a charge to the linked
	/// Ability_CosmicHorror, if one is set.
	/// </summary>
	public override void SM_ApplyBlind(Character t)
	{
		if (this.COSMIC)
		{
			this.COSMIC.AddCharge();
		}
	}

	public override void SM_ApplyVulnerable(Character t)
	{
		if (this.COSMIC)
		{
			this.COSMIC.AddCharge();
		}
	}

	public override void SM_ApplyCorrupt(Character t)
	{
		if (this.COSMIC)
		{
			this.COSMIC.AddCharge();
		}
	}
}
