/*
 * Picks one bonus set from the caster's armor category. Heavy raises max health and adds reduced
 * damage taken; light adds dodge and a chance to evade a hit. Medium raises damage dealt above an
 * HP threshold and cuts damage taken below it. SM_Init reads the armor on every call but adds the
 * one-off boosts only while triggered is false; RemoveEffect clears triggered and takes back the
 * health boost. From ability level 2, SM_WasCrit with positive damage builds a one-turn
 * Reconstruction heal.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class PASSIVE_AdaptiveArmor : Effect
{
	public int abilityLevel;

	public Character _caster;

	public float _critHeal;

	private Item_Armor armor;

	private CombatManager cms;

	public bool doLight;

	public float LIGHT_dodgeBoost;

	public int LIGHT_evadeChance;

	public bool doMedium;

	public float MEDIUM_dmgBoost;

	public float MEDIUM_dmgReduction;

	private EFFECT_ModDamageCaused medDmgEffect;

	public float MEDIUM_hpThreshold;

	public bool doHeavy;

	public float HEAVY_dmgReduction;

	public float HEAVY_hpBoost;

	private int boostApplied;

	private float critResist;

	public bool hasElementalArmor;

	private bool triggered;

	public Ability_AdaptiveArmor reference;

	public PASSIVE_AdaptiveArmor()
	{
		critResist = 0.3f;
	}

	public override void Start()
	{
		isHidden = true;
	}

	public override void SM_Init()
	{
		// At level 0, SM_Init, EffectUpdate and IncomingAttack do nothing or return 0.
		if (abilityLevel == 0)
		{
			return;
		}
		if (!cms)
		{
			cms = CombatManager.GetInstance();
		}
		// Flags are recomputed from the equipped armor even after triggered is set, so the damage
		// hooks follow an armor change while the one-off effects below do not.
		doLight = false;
		doMedium = false;
		doHeavy = false;
		_caster = base.gameObject.GetComponent<Character>();
		if (hasElementalArmor)
		{
			_caster.hasElementalArmor = true;
		}
		armor = _caster.Inventory.GetArmor();
		if ((bool)armor)
		{
			Item_Armor.ArmorCategory category = armor.Category;
			if (category == Item_Armor.ArmorCategory.Lite)
			{
				doLight = true;
			}
			else if (category == Item_Armor.ArmorCategory.Medium)
			{
				doMedium = true;
			}
			else if (category == Item_Armor.ArmorCategory.Heavy)
			{
				doHeavy = true;
			}
		}
		// Keeps the health boost and the added effects from being applied twice across repeated
		// SM_Init calls.
		if (triggered)
		{
			return;
		}
		triggered = true;
		Effect effect = null;
		if (doHeavy)
		{
			if (HEAVY_hpBoost > 0f)
			{
				// For example, hP_max 200 with HEAVY_hpBoost 0.15 gives 30. The value is kept in
				// boostApplied so RemoveEffect takes back exactly that much.
				boostApplied = (int)Mathf.Round(_caster.hP_max * HEAVY_hpBoost);
				_caster.hP_max += boostApplied;
				_caster.RestoreHealth(boostApplied);
			}
			if (HEAVY_dmgReduction > 0f)
			{
				effect = base.gameObject.AddComponent<EFFECT_ModDamageTaken>();
				effect.showAsBuff = true;
				effect.isPersistent = true;
				effect.Init(_caster, _caster, 0f - HEAVY_dmgReduction, 9999);
				effect.display_name = "Adaptive Armor : Juggernaut";
				effect.display_nameShort = "Adaptive Armor";
				effect.display_description = "Health boosted by " + Mathf.Round(HEAVY_hpBoost * 100f) + "% and damage taken reduced by " + Mathf.Round(HEAVY_dmgReduction * 100f) + "%. ";
				if (hasElementalArmor)
				{
					effect.display_description += "\nArmor block is also being applied to elemental damage.";
				}
			}
		}
		if (doLight && LIGHT_dodgeBoost > 0f)
		{
			effect = base.gameObject.AddComponent<EFFECT_ModDodge>();
			effect.showAsBuff = true;
			effect.isPersistent = true;
			effect.Init(_caster, _caster, LIGHT_dodgeBoost, 9999);
			effect.display_name = "Adaptive Armor : Cobra";
			effect.display_nameShort = "Adaptive Armor";
			effect.display_description = "Dodge boosted by " + Mathf.Round(LIGHT_dodgeBoost) + "% and " + LIGHT_evadeChance + "% chance to evade damage completely. ";
			if (hasElementalArmor)
			{
				effect.display_description += "\nArmor block is also being applied to elemental damage.";
			}
		}
		if (doMedium && MEDIUM_dmgBoost > 0f)
		{
			// This plain Effect only carries the tooltip; the medium bonuses themselves come from
			// medDmgEffect and IncomingAttack.
			effect = base.gameObject.AddComponent<Effect>();
			effect.showAsBuff = true;
			effect.isPersistent = true;
			effect.display_name = "Adaptive Armor : Mongoose";
			effect.display_nameShort = "Adaptive Armor";
			effect.display_description = "Damage boosted by " + Mathf.Round(MEDIUM_dmgBoost * 100f) + "% when above 50% health.\nReduce damage taken by " + Mathf.Round(MEDIUM_dmgReduction * 100f) + "% when below 50% health. ";
			if (hasElementalArmor)
			{
				effect.display_description += "\nArmor block is also being applied to elemental damage.";
			}
			// Uses strict greater-than here, while EffectUpdate keeps the bonus when health
			// exactly equals the threshold.
			if (_caster.GetHealthPercent() > MEDIUM_hpThreshold)
			{
				medDmgEffect = base.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				medDmgEffect.showAsBuff = true;
				medDmgEffect.isPersistent = true;
				medDmgEffect.Init(_caster, _caster, MEDIUM_dmgBoost, 9999);
				medDmgEffect.isHidden = true;
			}
		}
	}

	public override void RemoveEffect()
	{
		if (!triggered)
		{
			return;
		}
		triggered = false;
		if (boostApplied != 0)
		{
			_caster.hP_max -= boostApplied;
			boostApplied = 0;
			if (_caster.hP_current > _caster.hP_max)
			{
				_caster.hP_current = _caster.hP_max;
			}
		}
	}

	public override float EffectUpdate()
	{
		float result;
		if (abilityLevel == 0)
		{
			result = 0f;
		}
		else
		{
			if (doMedium && MEDIUM_dmgBoost > 0f)
			{
				// Below the threshold the bonus is removed; at or above it, a missing bonus is
				// recreated, using Unity's null check on medDmgEffect.
				if (!(_caster.GetHealthPercent() >= MEDIUM_hpThreshold) && (bool)medDmgEffect)
				{
					medDmgEffect.RemoveEffect();
				}
				if (!(_caster.GetHealthPercent() < MEDIUM_hpThreshold) && !medDmgEffect)
				{
					medDmgEffect = base.gameObject.AddComponent<EFFECT_ModDamageCaused>();
					medDmgEffect.showAsBuff = true;
					medDmgEffect.isPersistent = true;
					medDmgEffect.Init(_caster, _caster, MEDIUM_dmgBoost, 9999);
					medDmgEffect.isHidden = true;
				}
			}
			result = 0f;
		}
		return result;
	}

	public override float IncomingAttack(Character attacker, float damage, ElementType type)
	{
		float damageMod = 0f;
		float result;
		if (abilityLevel == 0)
		{
			result = damageMod;
		}
		else
		{
			// Later branches overwrite damageMod instead of adding to it, but SM_Init sets at most
			// one armor flag, so one branch applies. For example, heavy 0.2 on 47 damage gives
			// Round(9.4), which is -9.
			if (doHeavy)
			{
				damageMod = 0f - Mathf.Round(HEAVY_dmgReduction * damage);
			}
			if (doLight && LIGHT_evadeChance > 0)
			{
				// Range(1, 101) yields 1 to 100, so LIGHT_evadeChance works as a plain percent.
				int roll = UnityEngine.Random.Range(1, 101);
				if (roll <= LIGHT_evadeChance)
				{
					damageMod = 0f - damage;
					cms.CreatePopUpMessageFloating(_caster, "EVADE!");
				}
			}
			if (doMedium && MEDIUM_dmgReduction > 0f && !(_caster.GetHealthPercent() >= MEDIUM_hpThreshold))
			{
				damageMod = 0f - Mathf.Round(MEDIUM_dmgReduction * damage);
			}
			result = damageMod;
		}
		return result;
	}

	public virtual void SM_WasCrit(int damage)
	{
		if (abilityLevel < 2)
		{
			return;
		}
		if (damage <= 0)
		{
			return;
		}
		if (_caster.GetIsAlive())
		{
			EFFECT_Heal healEffect = null;
			// Reuses an existing Reconstruction heal, so several crits before it fires add to one
			// heal; threat is added only when a new heal is created.
			foreach (EFFECT_Heal existingHeal in base.gameObject.GetComponents<EFFECT_Heal>())
			{
				if (existingHeal.internal_name == "Reconstruction")
				{
					healEffect = existingHeal;
				}
			}
			if ((bool)healEffect)
			{
				if (healEffect.internal_name == "Reconstruction")
				{
					healEffect.heal += Mathf.Round(damage * _critHeal);
				}
			}
			else
			{
				healEffect = base.gameObject.AddComponent<EFFECT_Heal>();
				healEffect.display_name = "Reconstruction";
				healEffect.internal_name = "Reconstruction";
				healEffect.showAsBuff = true;
				healEffect.target = _caster;
				// For example, 40 damage with _critHeal 0.5 heals 20 over a one-turn duration.
				healEffect.heal = Mathf.Round(damage * _critHeal);
				healEffect.duration = 1;
				healEffect.display_description = "Heal " + healEffect.heal + " damage at the start of your turn. ";
				StartCoroutine(healEffect.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/Bolty/BoltyHeal_BattleIcon_Particle"), _caster.GetBattleIcon()));
				if ((bool)reference)
				{
					reference.AddGenericThreat(_caster, (int)Mathf.Round(damage * _critHeal));
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
