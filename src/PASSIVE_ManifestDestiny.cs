using System;
using UnityEngine;

/// <summary>
/// Combat-long marker that Manifest Destiny puts on the Force Psyker. Ability.CreateBarrierOn adds
/// permBarrier of the caster's max health to each barrier it makes (from rank 2) and reports the
/// barrier here, which charges the ability.
/// </summary>
[Serializable]
public class PASSIVE_ManifestDestiny : Effect
{
	public int abilityLevel;

	public float permBarrier;

	public Ability_ManifestDestiny reference;

	public PASSIVE_ManifestDestiny()
	{
		isHidden = true;
	}

	/// <summary>
	/// The barrier bonus is a rank 2 feature, so below rank 2 it is cleared.
	/// </summary>
	public override void Start()
	{
		if (abilityLevel < 2)
			permBarrier = 0;
	}

	public virtual void BarrierCreated()
	{
		if (abilityLevel > 0 && reference)
			reference.BarrierCreated();
	}

	public override void RemoveEffect()
	{
		Destroy(this);
	}
}
