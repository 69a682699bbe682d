/*
 * Runs a void-energy ability that hits every enemy at once and then leaves a damage-over-time
 * effect behind. GetTooltip and RequirementsAreMet refuse the cast when stored energy is below
 * voidCost or while miasmaEffect or miasmaObject still exists, so those two fields act as an
 * "already active" lock. Execute spends the energy, spawns the fog, damages each target, then
 * attaches an EFFECT_Miasma to the caster carrying the amount, duration, blind value and a
 * reference back to this ability. DoMiasmaDamage and MiasmaEnded are the public entry points for
 * later per-turn damage and for fading the fog out. CombatStart releases the lock at the start of
 * each combat.
 */
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Ability_Miasma : Ability
{
	private float _voidConsume;
	/// <summary>
	/// Extra weapon-damage fraction per point of excess stored energy; it is added only at rank
	/// three.
	/// </summary>
	private float _dmgPerPoint;
	private float _critBoost;
	private PASSIVE_VoidEnergy voidEnergyEffect;
	/// <summary>
	/// Snapshot of the caster's stored void energy, refreshed in GetTooltip and Execute before
	/// excess is derived from it.
	/// </summary>
	private int voidEnergy;
	private Character[] mobs;
	public GameObject p_fog;
	public GameObject p_miasma;
	/// <summary>
	/// Percentage per stored point, used only in the descriptive and menu text.
	/// </summary>
	private int blindChance;
	private EFFECT_Miasma miasmaEffect;
	private GameObject miasmaObject;
	/// <summary>
	/// Stored energy above voidCost, clamped to zero. For example, 45 stored with a cost of 25
	/// gives 20.
	/// </summary>
	private int excess;
	/// <summary>
	/// Keeps ChromaMiasmaLoop running. Execute sets it true before starting the loop and false once
	/// the effect is attached.
	/// </summary>
	private bool doChromaMiasma;

	public Ability_Miasma()
	{
		_voidConsume = 0.5f;
		_critBoost = 0.03f;
		blindChance = 2;
	}

	public override void Init()
	{
		_name = "Miasma";
		_tuMod = 1f;
		_cooldown = 6;
		_duration = 2;
		_critChanceMod = 0;
		Crit_Pierce_Shields = true;
		Pierce_Armor = true;
		SetLeveledStats(PointsInvested());
	}

	/// <summary>
	/// Points 0 and 1 share the rank-one values. Any other count besides 2 and 3 leaves the current
	/// fields unchanged, but the requirement text is still rebuilt.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		if (points == 0 || points == 1)
		{
			_dmgPerPoint = 0.02f;
			_dmgMod = 0.5f;
			_duration = 2;
			voidCost = 30;
		}
		else if (points == 2)
		{
			_dmgPerPoint = 0.02f;
			_duration = 3;
			_dmgMod = 0.55f;
			voidCost = 25;
		}
		else if (points == 3)
		{
			_dmgPerPoint = 0.02f;
			_duration = 4;
			_dmgMod = 0.6f;
			voidCost = 20;
		}
		// Rebuilt after every level change so the message always quotes the current voidCost.
		_useReqMetText = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", voidCost), " Void Energy");
	}

	/// <summary>
	/// Destroys any effect or fog left from an earlier fight; otherwise the "already active" checks
	/// would block the ability for the whole new combat.
	/// </summary>
	public override void CombatStart()
	{
		if ((bool)miasmaEffect)
		{
			Object.Destroy(miasmaEffect);
		}
		if ((bool)miasmaObject)
		{
			Object.Destroy(miasmaObject);
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Consume ", vC), voidCost), lCe), " "), voidWord), " to summon a foul Miasma on all enemies that "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("deals ", lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " weapon damage"));
		// The per-point bonus sentence appears only at rank three; lower ranks simply close the
		// sentence.
		if (PointsInvested() >= 3)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" plus ", lC), Mathf.Round(_dmgPerPoint * 100)), "%"), lCe), " for every point of stored energy.\n\n"));
		}
		else
		{
			text = RuntimeServices.op_Addition(text, ". ");
		}
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Damage is dealt immediately and at the start of your next ", lC), _duration), lCe), " turns."));
		// The blind paragraph appears from rank two upward, matching the rank check in
		// DoMiasmaDamage.
		if (PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nEvery point of stored energy gives ", _name), " a "), lC), blindChance), "%"), lCe), " chance each turn to "), blindWord), " targets, "));
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("reducing hit chance ", lC), blindAmount), "%"), lCe), " for "), blindDuration), " turns."));
		}
		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		// Appends greyed previews of the perks not yet unlocked: the rank-two blind text below one
		// point, and the rank-three damage text below two points.
		if (PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "Every point of stored energy gives a "), blindChance), "% chance to Blind targets, "));
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("reducing hit chance ", blindAmount), "% for "), blindDuration), " turns."), lCe));
		}
		if (PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "Every point of stored energy boosts damage "), Mathf.Round(_dmgPerPoint * 100)), "%."), lCe));
		}
		return text;
	}

	/// <summary>
	/// Shows the base effect plus only the perk gained at the next rank: blind at one point, the
	/// damage bonus at two.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Consume ", vC), voidCost), lCe), " "), voidWord), " to deal"));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " weapon damage each turn for "), lC), _duration), lCe), " turns."));
		if (PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "Every point of stored energy gives a "), blindChance), "% chance to Blind targets, "));
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("reducing hit chance ", blindAmount), "% for "), blindDuration), " turns."), lCe));
		}
		if (PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "Every point of stored energy boosts damage "), Mathf.Round(_dmgPerPoint * 100)), "%."), lCe));
		}
		return text;
	}

	/// <summary>
	/// Derives excess, sets dmgMin and dmgMax for the current rank, fills the tooltip, selects all
	/// mobs as targets, then flags failure. For example, at rank three with _dmgMod 0.6,
	/// _dmgPerPoint 0.02 and excess 20, the multiplier is 0.6 + 0.4 = 1.0.
	/// </summary>
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		voidEnergyEffect = GetVoidEnergy(_caster);
		voidEnergy = voidEnergyEffect.voidEnergy;
		excess = voidEnergy - voidCost;
		if (excess < 0)
		{
			excess = 0;
		}
		int tuCost = 5;
		// The default of 5 is always replaced by GetTuCost.
		tuCost = GetTuCost();
		if (PointsInvested() < 3)
		{
			CalculateDamageRange(_dmgMod);
		}
		else
		{
			CalculateDamageRange(_dmgMod + _dmgPerPoint * excess);
		}
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = string.Empty;
		tooltip.SetDamageHeader(string.Empty);
		// Damage figures and their header are shown only when the cast is affordable; the void
		// cost is shown either way.
		if (voidEnergy >= voidCost)
		{
			tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin).ToString(), " - "), Mathf.Round(dmgMax).ToString());
			tooltip.SetDamageHeader("DAMAGE PER TURN");
			tooltip.ShowVoidCost(voidCost);
		}
		else
		{
			tooltip.ShowVoidCost(voidCost);
		}
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Deal damage each turn for ", _duration), " turns. ");
		if (PointsInvested() >= 2 && excess > 0)
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, "Chance to Blind each turn. ");
		}
		if (PointsInvested() >= 3)
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, "Damage is boosted by stored Void Energy.");
		}
		tooltipCreated = tooltip;
		// Targets are set before the failure checks, so an unusable cast still highlights every
		// mob.
		TargetAllMobs();
		if (voidEnergy < voidCost)
		{
			AbilityFail(_useReqMetText);
		}
		if ((bool)miasmaEffect || (bool)miasmaObject)
		{
			AbilityFail("Miasma is already active");
		}
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		voidEnergyEffect = GetVoidEnergy(caster);
		// Either too little energy or a surviving effect or fog object makes the requirement fail.
		int met = (((voidEnergyEffect.voidEnergy < voidCost) || (bool)miasmaEffect || (bool)miasmaObject) ? 0 : 1);
		return met != 0;
	}

	/// <summary>
	/// Stops at once unless ChromaControl.Using reports true. Otherwise it repeats DoChromaEffect
	/// about every 0.01 seconds until doChromaMiasma is cleared.
	/// </summary>
	private IEnumerator ChromaMiasmaLoop()
	{
		if (!ChromaControl.Using())
		{
			yield break;
		}
		while (doChromaMiasma)
		{
			DoChromaEffect();
			yield return new WaitForSeconds(0.01f);
		}
	}

	public override IEnumerator Execute()
	{
		doChromaMiasma = true;
		StartCoroutine(ChromaMiasmaLoop());
		voidEnergyEffect = GetVoidEnergy(_caster);
		voidEnergy = voidEnergyEffect.voidEnergy;
		// Excess is measured before the cost is paid below, so the rank-three bonus counts the
		// energy held at cast time.
		excess = voidEnergy - voidCost;
		if (excess < 0)
		{
			excess = 0;
		}
		voidEnergyEffect.SM_LoseVoidEnergy(voidCost);
		DoAttackParticle();
		PlayPositionalFMODEvent("event:/abilities/void_psyker/miasma", _target);
		// Waits one second after the fog and sound start before any damage lands.
		yield return new WaitForSeconds(1);
		// A single damage roll, taken from whatever range is current at this point, is shared by
		// every target in the loop below.
		float damage = Random.Range(dmgMin, dmgMax);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_targets);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			// Entries that are not already Character are converted before the cast; entries that
			// end up null or destroyed are skipped.
			if (!(current is Character))
			{
				current = RuntimeServices.Coerce(current, typeof(Character));
			}
			Character character = (Character)current;
			if ((bool)character)
			{
				_target = character;
				UnityRuntimeServices.Update(enumerator, character);
				if (PointsInvested() < 3)
				{
					CalculateDamageRange(_dmgMod);
				}
				else
				{
					CalculateDamageRange(_dmgMod + _dmgPerPoint * excess);
				}
				bool hit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
				if (hit)
				{
					InflictDamage(_target, _caster, damage, false, false, true, ElementType.Chemical);
				}
				else
				{
					DoAbility_Miss(_target, (int)damage);
				}
			}
		}
		// Assigning miasmaEffect here locks further casts until the effect is destroyed, for
		// example by CombatStart.
		miasmaEffect = _caster.gameObject.AddComponent<EFFECT_Miasma>();
		miasmaEffect.caster = _caster;
		if (PointsInvested() < 3)
		{
			miasmaEffect.amount = _dmgMod;
		}
		else
		{
			miasmaEffect.amount = _dmgMod + _dmgPerPoint * excess;
		}
		miasmaEffect.duration = _duration;
		miasmaEffect.reference = this;
		// The effect receives the excess point count as its blind value, not the blindChance
		// field.
		miasmaEffect.blindChance = excess;
		doChromaMiasma = false;
		Complete(0.1f);
	}

	/// <summary>
	/// The fog instance is kept in miasmaObject. That lets MiasmaEnded fade it later and lets the
	/// requirement checks treat it as an active miasma.
	/// </summary>
	public override void DoAttackParticle()
	{
		miasmaObject = Instantiate(p_fog);
		CombatManagerScript.AddToBattleBox(miasmaObject);
	}

	/// <summary>
	/// Does nothing if the fog is already gone. Otherwise it enables every particle and light fader
	/// in its children, including inactive ones.
	/// </summary>
	public virtual void MiasmaEnded()
	{
		FX_ParticleFader_C[] particleFaders;
		FX_ParticleFader_C particleFader;
		FX_LightFader_C[] lightFaders;
		FX_LightFader_C lightFader;
		if (!miasmaObject)
		{
			return;
		}
		particleFaders = miasmaObject.GetComponentsInChildren<FX_ParticleFader_C>(true);
		int i = 0;
		int particleCount = particleFaders.Length;
		while (i < particleCount)
		{
			particleFader = particleFaders[i];
			if ((bool)particleFader)
			{
				particleFader.enabled = true;
			}
			i++;
		}
		lightFaders = miasmaObject.GetComponentsInChildren<FX_LightFader_C>(true);
		int j = 0;
		int lightCount = lightFaders.Length;
		while (j < lightCount)
		{
			lightFader = lightFaders[j];
			if ((bool)lightFader)
			{
				lightFader.enabled = true;
			}
			j++;
		}
		// If the fog has no particle faders it is destroyed at once, even when light faders were
		// found.
		if (particleFaders.Length == 0)
		{
			Debug.Log(RuntimeServices.op_Addition("no faders found on ", miasmaObject));
			Destroy(miasmaObject);
		}
	}

	/// <summary>
	/// Rebuilds the damage range from amount and attacks every live mob in the current mob array,
	/// not the stored _targets. Each mob gets its own damage roll and hit check.
	/// </summary>
	public virtual void DoMiasmaDamage(float amount, int blind)
	{
		CalculateDamageRange(amount);
		Character[] mobArray = CombatManagerScript.GetMobArray();
		int i = 0;
		int length = mobArray.Length;
		while (i < length)
		{
			Character mob = mobArray[i];
			if (!mob)
			{
				i++;
				continue;
			}
			SetCasterAndTarget(_caster, mob);
			float damage = Random.Range(dmgMin, dmgMax);
			if (CombatManagerScript.HitCheck(_caster, _target, _hitMod))
			{
				PlaySound("event:/combat/general/dot_chemical", _target);
				InflictDamage(_target, _caster, damage, false, false, true, ElementType.Chemical);
				// Random.Range with ints excludes the upper bound, so the roll runs from 1 to 100
				// and blind works as a percentage. For example, blind 20 blinds about one hit in
				// five, 0 never blinds, and 100 or more always blinds.
				if (PointsInvested() >= 2 && blind > 0 && Random.Range(1, 101) <= blind)
				{
					ApplyBlind(_target, _caster);
				}
			}
			else
			{
				DoAbility_Miss(_target, (int)damage);
			}
			i++;
		}
	}
}
