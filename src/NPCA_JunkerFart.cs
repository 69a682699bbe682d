/*
 * Runs a summoned mob's corrosion attack. Execute fills in the master's passive component if it is
 * missing and initialises once, then starts CropDust and calls Complete after a fixed 1.8 seconds.
 * CropDust takes its damage range from the master's weapon and plays one of two sweep animations.
 * It then walks the target list, dealing a direct hit to each live target it lands on and swapping
 * any corrosion effect already on that target for a new one rolled from the same range.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System;

[System.Serializable]
public class NPCA_JunkerFart : MobAbility_Combat
{
	/// <summary>
	/// Owner whose weapon sets the damage range; it is also the attacker passed to HitCheck and to
	/// damage tracking.
	/// </summary>
	public Character _master;
	public PASSIVE_EngineerJunk _passiveEffect;
	public Ability reference;
	public int dmgDuration;
	/// <summary>
	/// Multiplier on a separate roll that gives the damage handed to the corrosion effect,
	/// independent of the _dmgMod used for the direct hit.
	/// </summary>
	public float corrosion;
	public float corrosionBoost;
	public Item_Weapon _masterWeapon;
	/// <summary>
	/// From level 2 upward the corrosion effect also receives corrosionBoost.
	/// </summary>
	public int level;

	/// <summary>
	/// Makes SM_Init run on the first Execute only.
	/// </summary>
	private bool init;
	private GameObject particle;
	public GameObject fartParticle;
	public GameObject attackParticle_a;
	public GameObject attackParticle_b;
	public string attackSound;
	public string effectNameOverride;

	public NPCA_JunkerFart()
	{
		dmgDuration = 3;
		attackSound = "event:/abilities/engineer/junker_cropdust";
		effectNameOverride = string.Empty;
	}

	public override void Start()
	{
		// An empty override falls back to the name Corrosion; a non-empty one also sets the
		// display name of each corrosion effect applied.
		if (effectNameOverride != string.Empty)
		{
			_abilityName = effectNameOverride;
		}
		else
		{
			_abilityName = "Corrosion";
		}
		_cooldown = 0;
		TargetsOpponents = true;
	}

	public override IEnumerator Execute()
	{
		if (!_passiveEffect)
		{
			_passiveEffect = _master.gameObject.GetComponent<PASSIVE_EngineerJunk>();
		}
		if (!init)
		{
			this.SM_Init();
			init = true;
		}
		StartCoroutine(CropDust());
		// Execute does not wait for CropDust to finish. CropDust needs 0.3 seconds plus 0.3 per
		// target entry, so with more than five entries it is still running when Complete starts.
		yield return new WaitForSeconds(1.8f);
		StartCoroutine(this.Complete(0.1f));
	}

	public virtual IEnumerator CropDust()
	{
		bool trueVal = true;
		if (!CombatManagerScript)
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		dmgMin = _masterWeapon.DamageMin;
		dmgMax = _masterWeapon.DamageMax;
		// Only one sweep particle is kept at a time, so the previous one is destroyed before a new
		// one is spawned.
		if ((bool)particle)
		{
			UnityEngine.Object.Destroy(particle);
		}
		// Integer Range excludes 100, so 51 of the 100 values (0 to 50) pick variant a, which
		// plays on side 1 and moves mobs right to left.
		if (UnityEngine.Random.Range(0, 100) <= 50f)
		{
			particle = UnityEngine.Object.Instantiate(attackParticle_a, new Vector3(2, 0, 1.8f), Quaternion.identity);
			this.PlayPositionalFMODEvent(attackSound, null, "side", 1f);
			this.MobsRightToLeft(true);
		}
		else
		{
			particle = UnityEngine.Object.Instantiate(attackParticle_b, new Vector3(2, 0, 1.8f), Quaternion.identity);
			this.PlayPositionalFMODEvent(attackSound, null, "side", 0f);
			this.MobsLeftToRight(true);
		}
		yield return new WaitForSeconds(0.3f);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_targets);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			// Entries that are not a Character are coerced, and anything still not a Character is
			// skipped, yet the 0.3 second wait at the end of the loop applies to every entry.
			if (!(current is Character))
			{
				current = RuntimeServices.Coerce(current, typeof(Character));
			}
			Character character = current as Character;
			if ((bool)character)
			{
				_target = character;
				UnityRuntimeServices.Update(enumerator, character);
				target = character;
				UnityRuntimeServices.Update(enumerator, character);
				if (_target.GetIsAlive() == trueVal)
				{
					if (CombatManagerScript.HitCheck(_master, _target, 0f))
					{
						// Direct hit: the roll is scaled by _dmgMod, then raised by _casterDmgMod
						// as a fraction; for example, roll 10, _dmgMod 1 and _casterDmgMod 0.2
						// give 12.
						float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
						damage *= _dmgMod;
						damage += damage * _casterDmgMod;
						bool isCrit = this.InflictDamage(_target, _caster, damage, _critChance, false, false);
						if ((bool)reference)
						{
							reference.TrackDamageSpecial(_master, damage, isCrit, _target);
						}
						// Corrosion is applied only if the direct hit left the target alive; any
						// existing effect is removed first, so effects never stack.
						if ((bool)_target && _target.GetIsAlive() == trueVal)
						{
							EFFECT_JunkerCorrosion corrosionEffect = _target.gameObject.GetComponent<EFFECT_JunkerCorrosion>();
							if ((bool)corrosionEffect)
							{
								corrosionEffect.RemoveEffect();
							}
							// A fresh roll is used here: 10 × corrosion 0.3 = 3, plus a 0.2 caster
							// bonus = 3.6, which rounds to 4; any result that rounds below 1
							// becomes 1.
							damage = UnityEngine.Random.Range(dmgMin, dmgMax);
							damage *= corrosion;
							damage += damage * _casterDmgMod;
							damage = Mathf.Round(damage);
							if (!(damage >= 1f))
							{
								damage = 1f;
							}
							corrosionEffect = _target.gameObject.AddComponent<EFFECT_JunkerCorrosion>();
							if (effectNameOverride != string.Empty)
							{
								corrosionEffect.display_name = effectNameOverride;
							}
							corrosionEffect.reference = reference;
							corrosionEffect.target = _target;
							corrosionEffect.caster = _caster;
							corrosionEffect.damage = damage;
							corrosionEffect.duration = dmgDuration;
							if (level >= 2)
							{
								corrosionEffect.corrosionBoost = corrosionBoost;
							}
							if ((bool)fartParticle)
							{
								corrosionEffect.SpawnParticle(fartParticle);
							}
						}
					}
					else
					{
						// A miss skips both the damage and the corrosion.
						CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
					}
				}
			}
			yield return new WaitForSeconds(0.3f);
		}
	}
}
