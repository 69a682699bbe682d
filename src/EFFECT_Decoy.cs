/*
 * Hidden effect put on each decoy by MA_Decoy. The decoy flagged isCaster reports its death or
 * removal back to its MA_Decoy, and only the other decoys kill themselves when DestroyClone is
 * called.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Decoy : Effect
{
	public bool isCaster;
	public MA_Decoy reference;

	public override void Start()
	{
		isHidden = true;

		base.Start ();
	}

	public override float EffectUpdate ()
	{
		return 0;
	}

	public virtual void DestroyClone()
	{
		if (isCaster)
			return;

		if (target)
		{
			target.TakeDamage_Instant( target.GetMaxHealth() * 2, 0);
		}
	}

	public override int IncomingDeath(Character c)
	{
		if (isCaster && reference)
		{
			reference.CasterCloneKilled();
		}

		return 0;
	}

	public override void RemoveEffect ()
	{
		if (!removed)
		{
			removed = true;

			if (isCaster && reference)
			{
				reference.CasterCloneKilled();
			}

			Destroy(this);
		}
	}
}
