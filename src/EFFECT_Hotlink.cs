using System;
using UnityEngine;

/// <summary>
/// Hacker virus placed by Ability_Hotlink. Each turn it has the ability deal dmg to the target in
/// the infection's element and hand out the element resistances, until its duration runs out or
/// the target dies. Shaped like EFFECT_MemoryLeak; a copy made by Shareware starts with
/// isShareware set so it is not spread again.
/// </summary>
[Serializable]
public class EFFECT_Hotlink : Effect
{
	public Ability_Hotlink reference;

	PASSIVE_Shareware shareware;

	public int dmg;

	public int stack;

	public int oDuration;

	public int _speedMod;

	public ElementType element;

	public bool isShareware;

	public override void Start()
	{
		isDebuff = true;
		isVirus = true;
		effectType = EffectType.Virus;
		_effectDelay = 0.5f;
		// The first Start keeps the full duration, which a Shareware copy reuses.
		if (oDuration <= 0)
			oDuration = duration;
		display_name = "Virus: Hotlink";
		display_description = "Inflicts " + dmg + " damage every turn. " + duration + " turn duration. ";
		base.Start();

		// Registered after base.Start, as EFFECT_Overheat does, so both the ability's infection
		// and a spread copy are set up before Shareware sees them.
		if (!isShareware && caster)
		{
			shareware = caster.gameObject.GetComponent<PASSIVE_Shareware>();
			if (shareware)
				shareware.Infect(this);
		}
		isShareware = false;
	}

	public override float EffectUpdate()
	{
		if (!target)
			return 0f;
		if (!target.GetIsAlive())
		{
			RemoveEffect();
			return 0f;
		}

		if (caster)
			caster.gameObject.SendMessage("SM_HackerHotlink", this, SendMessageOptions.DontRequireReceiver);

		if (reference)
		{
			reference.HotlinkAttack(target, caster, dmg, this);
			reference.HotLinkTriggered(target);
		}

		duration--;
		if (duration <= 0)
		{
			if (!RefreshCheck())
				RemoveEffect();
		}
		else
			display_description = "Inflicts " + dmg + " damage every turn. " + duration + " turn duration. ";
		return _effectDelay;
	}

	public override void RemoveEffect()
	{
		Destroy(this);
	}
}
