using System;
using UnityEngine;

/// <summary>
/// Passive half of Spirit Armor. The owner's threat is raised by threatBoost through a hidden
/// EFFECT_ThreatBoost. From rank 2 elemental damage taken gives elementalShield resistance to
/// that element for 1 turn, and from rank 3 the owner heals energyHeal of max health each turn
/// while below health of max health. The start-of-combat resistAll buff for allies is handed out
/// by the ability itself. Does nothing while abilityLevel is 0 or below.
/// </summary>
[Serializable]
public class PASSIVE_SpiritArmor : Effect
{
	public int abilityLevel;

	public float threatBoost;

	public float dmgBoost;

	public float armorBlock;

	public float elementalShield;

	public float health;

	public float energyHeal;

	public float lowBoost;

	public float resistAll;

	public Ability_SpiritArmor reference;

	private EFFECT_ThreatBoost threatEffect;

	public override void SM_Init()
	{
		isHidden = true;
		caster = gameObject.GetComponent<Character>();
		target = caster;
		if (abilityLevel <= 0 || !caster || threatBoost == 0 || threatEffect)
			return;

		threatEffect = caster.gameObject.AddComponent<EFFECT_ThreatBoost>();
		threatEffect.isHidden = true;
		threatEffect.isPersistent = true;
		threatEffect.Init(caster, caster, threatBoost, 1);
	}

	public override void TookDamage(float d, ElementType e)
	{
		if (abilityLevel < 2 || elementalShield <= 0 || d <= 0 || !caster || !caster.GetIsAlive())
			return;
		if (e != ElementType.Energy && e != ElementType.Fire && e != ElementType.Cryo && e != ElementType.Chemical && e != ElementType.Nanite && e != ElementType.Void)
			return;

		// One shield per element: a second hit of the same element only renews the turn.
		string shieldName = "SPIRITARMOR_" + e;
		foreach (EFFECT_ModResistance existing in caster.gameObject.GetComponents<EFFECT_ModResistance>())
		{
			if (existing && existing.internal_name == shieldName)
			{
				existing.duration = 1;
				return;
			}
		}
		EFFECT_ModResistance shield = caster.gameObject.AddComponent<EFFECT_ModResistance>();
		shield.internal_name = shieldName;
		shield.display_name = "Spirit Armor";
		shield.isBuff = true;
		shield.ModResistanceTo(e, elementalShield);
		shield.Init(caster, caster, elementalShield, 1);
	}

	public override float EffectUpdate()
	{
		if (abilityLevel < 3 || energyHeal <= 0 || !caster || !caster.GetIsAlive())
			return 0;
		if (caster.GetHealth() < caster.GetMaxHealth() * health)
			caster.RestoreHealth((int)Mathf.Ceil(caster.GetMaxHealth() * energyHeal), "Spirit Armor");
		return 0;
	}

	public override void RemoveEffect()
	{
		if (threatEffect)
			threatEffect.RemoveEffect();
		Destroy(this);
	}
}
