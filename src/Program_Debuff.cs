using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Program_Debuff : Program_Generic
{
	public bool DEBUFF_Overwatch;

	public bool DEBUFF_Corrupt;

	public GameObject DEBUFF_CorruptParticle;

	public bool DEBUFF_CorruptResist;

	public GameObject DEBUFF_Worm_Particle;

	public bool DEBUFF_Damage;

	public GameObject DEBUFF_Damage_Particle;

	public bool DEBUFF_Dodge;

	public GameObject DEBUFF_Dodge_Particle;

	public bool DEBUFF_Decompile;

	public GameObject DEBUFF_Decompile_Particle;

	public bool DEBUFF_Ignite;

	public bool DEBUFF_Vector;

	public GameObject DEBUFF_Resist_Particle;

	protected override void DoDebuff(Character t)
	{
		if (DEBUFF_Vector == true)
		{
			// Collects t's Corruption debuffs as the pool of candidates to copy.
			List<Effect> list = new List<Effect>();
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(t.GetEffects());
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Effect))
				{
					current = RuntimeServices.Coerce(current, typeof(Effect));
				}
				Effect effect = (Effect)current;
				if ((bool)effect && effect.isDebuff == true && effect.elementType == ElementType.Corruption)
				{
					UnityEngine.Debug.Log(RuntimeServices.op_Addition(effect, " is a Corruption debuff!"));
					list.Add(effect);
				}
			}
			if (list.Count <= 0)
			{
				UnityEngine.Debug.Log("No Corruption debuff to vector!");
				return;
			}
			// The number of attempts is _dmgModAlt truncated, so 2.7 gives 2. Each attempt picks a
			// random debuff from the pool and a random mob, and the attempt is used up even when
			// nothing is copied.
			int attempts = (int)_dmgModAlt;
			while (attempts > 0)
			{
				attempts--;
				Effect chosenEffect = list[UnityEngine.Random.Range(0, list.Count)];
				UnityEngine.Debug.Log(RuntimeServices.op_Addition("Chose ", chosenEffect.internal_name));
				Character randomMob = CombatManagerScript.GetRandomMob(t);
				if ((bool)randomMob)
				{
					// A mob that already has an effect with this internal_name is skipped, and the
					// attempt still counts.
					if (randomMob.HasEffect(chosenEffect.internal_name))
					{
						UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(randomMob.GetName(), " already has "), chosenEffect.internal_name), "!"));
						continue;
					}
					string internal_name = chosenEffect.internal_name;
					// Dispatches on internal_name. A name that matches none of these cases uses up
					// the attempt without effect. Each case casts the source effect to the type it
					// expects and only logs a message if the cast fails.
					if (!(internal_name == "Worm"))
					{
						if (!(internal_name == "DECOMPILE"))
						{
							if (!(internal_name == "TORPOR"))
							{
								if (!(internal_name == "CORRUPT"))
								{
									if (!(internal_name == "FEVER"))
									{
										if (internal_name == "PLAGUE")
										{
											EFFECT_ModDamageCaused eFFECT_ModDamageCaused = chosenEffect as EFFECT_ModDamageCaused;
											if ((bool)eFFECT_ModDamageCaused)
											{
												EFFECT_ModDamageCaused plagueCopy = randomMob.gameObject.AddComponent<EFFECT_ModDamageCaused>();
												// The copy takes the source's amount and GetDuration
												// value, but this program becomes its caster.
												plagueCopy.Init(randomMob, _caster, eFFECT_ModDamageCaused.amount, eFFECT_ModDamageCaused.GetDuration());
												plagueCopy.isDebuff = true;
												plagueCopy.internal_name = "PLAGUE";
												plagueCopy.display_name = "Plague";
												plagueCopy.elementType = ElementType.Corruption;
												plagueCopy.SpawnParticle(DEBUFF_Damage_Particle);
												randomMob.UpdateTab();
												randomMob.DoFlinch();
											}
											else
											{
												UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", chosenEffect), " to EFFECT_ModDamageCaused"));
											}
										}
									}
									else
									{
										EFFECT_ModResistance eFFECT_ModResistance = chosenEffect as EFFECT_ModResistance;
										if ((bool)eFFECT_ModResistance)
										{
											EFFECT_ModResistance feverCopy = randomMob.gameObject.AddComponent<EFFECT_ModResistance>();
											// As in the direct CorruptResist branch, the
											// resistance change is set before Init, here copied
											// from the source's Resist_Corruption.
											feverCopy.ModResistanceTo(ElementType.Corruption, eFFECT_ModResistance.Resist_Corruption);
											feverCopy.display_name = "Fever";
											feverCopy.internal_name = "FEVER";
											feverCopy.isDebuff = true;
											feverCopy.Init(randomMob, _caster, 0, eFFECT_ModResistance.GetDuration());
											feverCopy.elementType = ElementType.Corruption;
											feverCopy.SpawnParticle(DEBUFF_Resist_Particle);
											randomMob.UpdateTab();
											randomMob.DoFlinch();
										}
										else
										{
											UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", chosenEffect), " to EFFECT_ModResistance"));
										}
									}
								}
								else
								{
									EFFECT_Corrupt eFFECT_Corrupt = chosenEffect as EFFECT_Corrupt;
									if ((bool)eFFECT_Corrupt)
									{
										// ApplyCorrupt creates the effect with this program's
										// settings, and the source's hackDmg then overwrites the
										// damage.
										ApplyCorrupt(randomMob, _caster, DEBUFF_CorruptParticle);
										EFFECT_Corrupt component = randomMob.gameObject.GetComponent<EFFECT_Corrupt>();
										if (component != null)
										{
											component.isHacking = true;
											component.hackDmg = eFFECT_Corrupt.hackDmg;
											component.elementType = ElementType.Corruption;
											randomMob.UpdateTab();
											randomMob.DoFlinch();
										}
									}
									else
									{
										UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", chosenEffect), " to EFFECT_Corrupt"));
									}
								}
							}
							else
							{
								EFFECT_ModDodge eFFECT_ModDodge = chosenEffect as EFFECT_ModDodge;
								if ((bool)eFFECT_ModDodge)
								{
									EFFECT_ModDodge torporCopy = randomMob.gameObject.AddComponent<EFFECT_ModDodge>();
									torporCopy.Init(randomMob, _caster, eFFECT_ModDodge.amount, eFFECT_ModDodge.GetDuration());
									torporCopy.isDebuff = true;
									torporCopy.internal_name = "TORPOR";
									torporCopy.display_name = eFFECT_ModDodge.display_name;
									torporCopy.elementType = ElementType.Corruption;
									torporCopy.SpawnParticle(DEBUFF_Dodge_Particle);
									randomMob.UpdateTab();
									randomMob.DoFlinch();
								}
								else
								{
									UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", chosenEffect), " to EFFECT_ModDodge"));
								}
							}
						}
						else
						{
							EFFECT_Generic_DoT eFFECT_Generic_DoT = chosenEffect as EFFECT_Generic_DoT;
							if ((bool)eFFECT_Generic_DoT)
							{
								EFFECT_Generic_DoT decompileCopy = randomMob.gameObject.AddComponent<EFFECT_Generic_DoT>();
								// The growth rate and element are copied from the source so the
								// copy ticks the same way.
								decompileCopy.Init(randomMob, _caster, eFFECT_Generic_DoT.amount, eFFECT_Generic_DoT.GetDuration());
								decompileCopy.isDebuff = true;
								decompileCopy.internal_name = "DECOMPILE";
								decompileCopy.display_name = eFFECT_Generic_DoT.display_name;
								decompileCopy.dmgGrow = eFFECT_Generic_DoT.dmgGrow;
								decompileCopy.elementType = eFFECT_Generic_DoT.elementType;
								decompileCopy.myParticle = DEBUFF_Decompile_Particle;
								randomMob.UpdateTab();
								randomMob.DoFlinch();
							}
							else
							{
								UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", chosenEffect), " to EFFECT_Generic_DoT"));
							}
						}
					}
					else
					{
						EFFECT_Generic_DoT wormSource = chosenEffect as EFFECT_Generic_DoT;
						if ((bool)wormSource)
						{
							EFFECT_Generic_DoT wormCopy = randomMob.gameObject.AddComponent<EFFECT_Generic_DoT>();
							wormCopy.Init(randomMob, _caster, wormSource.amount, wormSource.GetDuration());
							wormCopy.isDebuff = true;
							wormCopy.internal_name = (wormSource.internal_name = "Worm");
							wormCopy.display_name = wormSource.display_name;
							wormCopy.elementType = wormSource.elementType;
							wormCopy.myParticle = DEBUFF_Worm_Particle;
							randomMob.UpdateTab();
							randomMob.DoFlinch();
						}
						else
						{
							UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", chosenEffect), " to EFFECT_Generic_DoT"));
						}
					}
				}
			}
		}
		// Counts t's Corruption debuffs and deals that count times GetProgramDamage(_dmgMod).
		// Example: 3 debuffs at 4 damage each deal 12. The method returns even when the count is
		// 0, so the branches after it never run together with Ignite.
		if (DEBUFF_Ignite == true)
		{
			int debuffCount = 0;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(t.GetEffects());
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Effect))
				{
					current = RuntimeServices.Coerce(current, typeof(Effect));
				}
				Effect effect = (Effect)current;
				if ((bool)effect && effect.isDebuff == true && effect.elementType == ElementType.Corruption)
				{
					UnityEngine.Debug.Log(RuntimeServices.op_Addition(effect, " is a Corruption debuff!"));
					debuffCount++;
				}
			}
			if (debuffCount > 0)
			{
				UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " deals "), debuffCount * GetProgramDamage(_dmgMod)), " dmg to "), t.GetName()));
				InflictDamage(t, _caster, debuffCount * GetProgramDamage(_dmgMod), true, true, true);
			}
			return;
		}
		if (DEBUFF_Overwatch == true)
		{
			EFFECT_Overwatch_Hacking eFFECT_Overwatch_Hacking = t.gameObject.AddComponent<EFFECT_Overwatch_Hacking>();
			eFFECT_Overwatch_Hacking.reference = this;
			// The effect is attached to t, and its amount is the program damage converted to a
			// float.
			eFFECT_Overwatch_Hacking.Init(_target, _caster, GetProgramDamage(_dmgMod) * 1f, _duration);
			eFFECT_Overwatch_Hacking.elementType = ElementType.Security;
			t.DoFlinch();
			t.UpdateTab();
		}
		else if (DEBUFF_Decompile == true)
		{
			EFFECT_Generic_DoT decompileEffect = (EFFECT_Generic_DoT)t.GetEffect("DECOMPILE");
			if (decompileEffect != null)
			{
				decompileEffect.RemoveEffect();
			}
			decompileEffect = t.gameObject.AddComponent<EFFECT_Generic_DoT>();
			decompileEffect.Init(t, _caster, GetProgramDamage(_dmgMod), _duration);
			decompileEffect.isDebuff = true;
			decompileEffect.internal_name = "DECOMPILE";
			decompileEffect.display_name = GetName();
			decompileEffect.dmgGrow = _dmgModAlt;
			decompileEffect.elementType = ElementType.Corruption;
			decompileEffect.myParticle = DEBUFF_Decompile_Particle;
			t.DoFlinch();
			t.UpdateTab();
		}
		else if (DEBUFF_Dodge == true)
		{
			EFFECT_ModDodge torporEffect = (EFFECT_ModDodge)t.GetEffect("TORPOR");
			if (torporEffect != null)
			{
				torporEffect.RemoveEffect();
			}
			torporEffect = t.gameObject.AddComponent<EFFECT_ModDodge>();
			// Dodge is lowered by the program damage scaled with _dmgModAlt, and the floor in
			// GetProgramDamage makes the reduction at least 1. Example: HACK_AP 20 and _dmgModAlt
			// 0.5 give -10.
			torporEffect.Init(t, _caster, 0f - GetProgramDamage(_dmgModAlt), _duration);
			torporEffect.isDebuff = true;
			torporEffect.internal_name = "TORPOR";
			torporEffect.display_name = GetName();
			torporEffect.elementType = ElementType.Corruption;
			torporEffect.SpawnParticle(DEBUFF_Dodge_Particle);
			t.DoFlinch();
			t.UpdateTab();
		}
		else if (DEBUFF_Corrupt == true)
		{
			ApplyCorrupt(t, _caster, DEBUFF_CorruptParticle);
			// The flinch and tab refresh happen only if the Corrupt component is found after
			// ApplyCorrupt.
			EFFECT_Corrupt component = t.gameObject.GetComponent<EFFECT_Corrupt>();
			if (component != null)
			{
				component.isHacking = true;
				component.internal_name = "CORRUPT";
				component.hackDmg = GetProgramDamage(_dmgMod);
				component.elementType = ElementType.Corruption;
				t.DoFlinch();
				t.UpdateTab();
			}
		}
		else if (DEBUFF_CorruptResist == true)
		{
			EFFECT_ModResistance feverEffect = (EFFECT_ModResistance)t.GetEffect("FEVER");
			if (feverEffect != null)
			{
				feverEffect.RemoveEffect();
			}
			feverEffect = t.gameObject.AddComponent<EFFECT_ModResistance>();
			// The Corruption resistance loss is rolled between _dmgMod and _dmgModAlt and negated.
			// It is set before Init is called with an amount of 0.
			feverEffect.ModResistanceTo(ElementType.Corruption, 0f - UnityEngine.Random.Range(_dmgMod, _dmgModAlt));
			feverEffect.internal_name = "FEVER";
			feverEffect.isDebuff = true;
			feverEffect.display_name = "Fever";
			feverEffect.Init(t, _caster, 0, _duration);
			feverEffect.elementType = ElementType.Corruption;
			feverEffect.SpawnParticle(DEBUFF_Resist_Particle);
			t.DoFlinch();
			t.UpdateTab();
		}
		else
		{
			if (DEBUFF_Damage != true)
			{
				return;
			}
			EFFECT_ModDamageCaused plagueEffect = (EFFECT_ModDamageCaused)t.GetEffect("PLAGUE");
			if (plagueEffect != null)
			{
				plagueEffect.RemoveEffect();
			}
			plagueEffect = t.gameObject.AddComponent<EFFECT_ModDamageCaused>();
			// Plague lowers the damage t deals by _dmgMod, passed as a negative amount.
			plagueEffect.Init(t, _caster, 0f - _dmgMod, _duration);
			plagueEffect.isDebuff = true;
			plagueEffect.internal_name = "PLAGUE";
			plagueEffect.display_name = GetName();
			plagueEffect.elementType = ElementType.Corruption;
			plagueEffect.SpawnParticle(DEBUFF_Damage_Particle);
			t.DoFlinch();
			t.UpdateTab();
		}
	}
}
