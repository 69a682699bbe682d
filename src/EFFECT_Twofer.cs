/*
 * Shows a buff saying the next construct is duplicated unless summonMode is set. In summon mode,
 * removing the effect reports the deconstruction to the Ability_Twofer reference, and
 * ConstructCloned passes clone notices on to it.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class EFFECT_Twofer : Effect
{
	public Ability_Twofer reference;

	public bool summonMode;

	public float speedBoost;

	public float booster;

	public float dmgMod;

	public EFFECT_Twofer()
	{
	}

	public override void Start()
	{
		Refresh();
		base.Start();
	}

	private void Refresh()
	{
		if (!summonMode)
		{
			showAsBuff = true;
			display_name = "Twofer";
			display_description = "The next construct deployed is duplicated.";
		}
	}

	public override void RemoveEffect()
	{
		if (summonMode && (bool)reference)
		{
			reference.ConstructDeconstructed();
		}
		Destroy(this);
	}

	public virtual void ConstructCloned()
	{
		if ((bool)reference)
		{
			reference.ConstructCloned();
		}
	}
}
