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

	/// <summary>
	/// t is the debuffed target. Vector copies its Corruption debuffs to other mobs, and Ignite
	/// deals damage for each one it has.
	/// </summary>
	protected override void DoDebuff(Character t)
	{
		bool flag = true;
		if (DEBUFF_Vector == flag)
		{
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
				if ((bool)effect && effect.isDebuff == flag && effect.elementType == ElementType.Corruption)
				{
					UnityEngine.Debug.Log(RuntimeServices.op_Addition(effect, " is a Corruption debuff!"));
					list.Add(effect);
				}
			}
			// Vector with no Corruption debuffs on t returns at once, which also skips Ignite.
			if (list.Count <= 0)
			{
				UnityEngine.Debug.Log("No Corruption debuff to vector!");
				return;
			}
			// Makes _dmgModAlt attempts, truncated. Picks repeat at random, and an attempt is used
			// up when the chosen mob already has that effect.
			int num = (int)_dmgModAlt;
			while (num > 0)
			{
				num--;
				Effect effect2 = list[UnityEngine.Random.Range(0, list.Count)];
				UnityEngine.Debug.Log(RuntimeServices.op_Addition("Chose ", effect2.internal_name));
				// Picks a random mob other than t.
				Character randomMob = CombatManagerScript.GetRandomMob(t);
				if ((bool)randomMob)
				{
					if (randomMob.HasEffect(effect2.internal_name))
					{
						UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(randomMob.GetName(), " already has "), effect2.internal_name), "!"));
						continue;
					}
					// The copy is matched by internal_name. Names not listed here are chosen but
					// spread nothing.
					string internal_name = effect2.internal_name;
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
											EFFECT_ModDamageCaused eFFECT_ModDamageCaused = effect2 as EFFECT_ModDamageCaused;
											if ((bool)eFFECT_ModDamageCaused)
											{
												EFFECT_ModDamageCaused eFFECT_ModDamageCaused2 = randomMob.gameObject.AddComponent<EFFECT_ModDamageCaused>();
												// The copy keeps the source's amount and remaining
												// duration, so it ends no later than the original.
												eFFECT_ModDamageCaused2.Init(randomMob, _caster, eFFECT_ModDamageCaused.amount, eFFECT_ModDamageCaused.GetDuration());
												eFFECT_ModDamageCaused2.isDebuff = flag;
												eFFECT_ModDamageCaused2.internal_name = "PLAGUE";
												eFFECT_ModDamageCaused2.display_name = "Plague";
												eFFECT_ModDamageCaused2.elementType = ElementType.Corruption;
												eFFECT_ModDamageCaused2.SpawnParticle(DEBUFF_Damage_Particle);
												randomMob.UpdateTab();
												randomMob.DoFlinch();
											}
											else
											{
												UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", effect2), " to EFFECT_ModDamageCaused"));
											}
										}
									}
									else
									{
										EFFECT_ModResistance eFFECT_ModResistance = effect2 as EFFECT_ModResistance;
										if ((bool)eFFECT_ModResistance)
										{
											EFFECT_ModResistance eFFECT_ModResistance2 = randomMob.gameObject.AddComponent<EFFECT_ModResistance>();
											eFFECT_ModResistance2.ModResistanceTo(ElementType.Corruption, eFFECT_ModResistance.Resist_Corruption);
											eFFECT_ModResistance2.display_name = "Fever";
											eFFECT_ModResistance2.internal_name = "FEVER";
											eFFECT_ModResistance2.isDebuff = flag;
											eFFECT_ModResistance2.Init(randomMob, _caster, 0, eFFECT_ModResistance.GetDuration());
											eFFECT_ModResistance2.elementType = ElementType.Corruption;
											eFFECT_ModResistance2.SpawnParticle(DEBUFF_Resist_Particle);
											randomMob.UpdateTab();
											randomMob.DoFlinch();
										}
										else
										{
											UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", effect2), " to EFFECT_ModResistance"));
										}
									}
								}
								else
								{
									EFFECT_Corrupt eFFECT_Corrupt = effect2 as EFFECT_Corrupt;
									if ((bool)eFFECT_Corrupt)
									{
										// ApplyCorrupt creates the component first; the copied
										// hackDmg is then set on it.
										ApplyCorrupt(randomMob, _caster, DEBUFF_CorruptParticle);
										EFFECT_Corrupt component = randomMob.gameObject.GetComponent<EFFECT_Corrupt>();
										if (component != null)
										{
											component.isHacking = flag;
											component.hackDmg = eFFECT_Corrupt.hackDmg;
											component.elementType = ElementType.Corruption;
											randomMob.UpdateTab();
											randomMob.DoFlinch();
										}
									}
									else
									{
										UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", effect2), " to EFFECT_Corrupt"));
									}
								}
							}
							else
							{
								EFFECT_ModDodge eFFECT_ModDodge = effect2 as EFFECT_ModDodge;
								if ((bool)eFFECT_ModDodge)
								{
									EFFECT_ModDodge eFFECT_ModDodge2 = randomMob.gameObject.AddComponent<EFFECT_ModDodge>();
									eFFECT_ModDodge2.Init(randomMob, _caster, eFFECT_ModDodge.amount, eFFECT_ModDodge.GetDuration());
									eFFECT_ModDodge2.isDebuff = flag;
									eFFECT_ModDodge2.internal_name = "TORPOR";
									eFFECT_ModDodge2.display_name = eFFECT_ModDodge.display_name;
									eFFECT_ModDodge2.elementType = ElementType.Corruption;
									eFFECT_ModDodge2.SpawnParticle(DEBUFF_Dodge_Particle);
									randomMob.UpdateTab();
									randomMob.DoFlinch();
								}
								else
								{
									UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", effect2), " to EFFECT_ModDodge"));
								}
							}
						}
						else
						{
							EFFECT_Generic_DoT eFFECT_Generic_DoT = effect2 as EFFECT_Generic_DoT;
							if ((bool)eFFECT_Generic_DoT)
							{
								EFFECT_Generic_DoT eFFECT_Generic_DoT2 = randomMob.gameObject.AddComponent<EFFECT_Generic_DoT>();
								eFFECT_Generic_DoT2.Init(randomMob, _caster, eFFECT_Generic_DoT.amount, eFFECT_Generic_DoT.GetDuration());
								eFFECT_Generic_DoT2.isDebuff = flag;
								eFFECT_Generic_DoT2.internal_name = "DECOMPILE";
								eFFECT_Generic_DoT2.display_name = eFFECT_Generic_DoT.display_name;
								eFFECT_Generic_DoT2.dmgGrow = eFFECT_Generic_DoT.dmgGrow;
								eFFECT_Generic_DoT2.elementType = eFFECT_Generic_DoT.elementType;
								eFFECT_Generic_DoT2.myParticle = DEBUFF_Decompile_Particle;
								randomMob.UpdateTab();
								randomMob.DoFlinch();
							}
							else
							{
								UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", effect2), " to EFFECT_Generic_DoT"));
							}
						}
					}
					else
					{
						EFFECT_Generic_DoT eFFECT_Generic_DoT3 = effect2 as EFFECT_Generic_DoT;
						if ((bool)eFFECT_Generic_DoT3)
						{
							EFFECT_Generic_DoT eFFECT_Generic_DoT4 = randomMob.gameObject.AddComponent<EFFECT_Generic_DoT>();
							eFFECT_Generic_DoT4.Init(randomMob, _caster, eFFECT_Generic_DoT3.amount, eFFECT_Generic_DoT3.GetDuration());
							eFFECT_Generic_DoT4.isDebuff = flag;
							// This also renames the source effect to "Worm", both the copy and the
							// original.
							eFFECT_Generic_DoT4.internal_name = (eFFECT_Generic_DoT3.internal_name = "Worm");
							eFFECT_Generic_DoT4.display_name = eFFECT_Generic_DoT3.display_name;
							eFFECT_Generic_DoT4.elementType = eFFECT_Generic_DoT3.elementType;
							eFFECT_Generic_DoT4.myParticle = DEBUFF_Worm_Particle;
							randomMob.UpdateTab();
							randomMob.DoFlinch();
						}
						else
						{
							UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Could not cast ", effect2), " to EFFECT_Generic_DoT"));
						}
					}
				}
			}
		}
		if (DEBUFF_Ignite == flag)
		{
			// Damage is the per-debuff damage times the number of Corruption debuffs. Example: 3
			// debuffs at 4 damage each deal 12. With none, Ignite deals nothing.
			int num2 = 0;
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(t.GetEffects());
			while (enumerator2.MoveNext())
			{
				object current2 = enumerator2.Current;
				if (!(current2 is Effect))
				{
					current2 = RuntimeServices.Coerce(current2, typeof(Effect));
				}
				Effect effect3 = (Effect)current2;
				if ((bool)effect3 && effect3.isDebuff == flag && effect3.elementType == ElementType.Corruption)
				{
					UnityEngine.Debug.Log(RuntimeServices.op_Addition(effect3, " is a Corruption debuff!"));
					num2++;
				}
			}
			if (num2 > 0)
			{
				UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " deals "), num2 * GetProgramDamage(_dmgMod)), " dmg to "), t.GetName()));
				InflictDamage(t, _caster, num2 * GetProgramDamage(_dmgMod), true, true, true);
			}
			return;
		}
		if (DEBUFF_Overwatch == flag)
		{
			EFFECT_Overwatch_Hacking eFFECT_Overwatch_Hacking = t.gameObject.AddComponent<EFFECT_Overwatch_Hacking>();
			eFFECT_Overwatch_Hacking.reference = this;
			// Init gets _target while the component sits on t, so these must refer to the same
			// character.
			eFFECT_Overwatch_Hacking.Init(_target, _caster, GetProgramDamage(_dmgMod) * 1f, _duration);
			eFFECT_Overwatch_Hacking.elementType = ElementType.Security;
			t.DoFlinch();
			t.UpdateTab();
		}
		else if (DEBUFF_Decompile == flag)
		{
			// An existing effect with the same name is removed and replaced rather than stacked,
			// and its duration resets. The same applies to TORPOR, FEVER and PLAGUE below.
			EFFECT_Generic_DoT eFFECT_Generic_DoT5 = (EFFECT_Generic_DoT)t.GetEffect("DECOMPILE");
			if (eFFECT_Generic_DoT5 != null)
			{
				eFFECT_Generic_DoT5.RemoveEffect();
			}
			eFFECT_Generic_DoT5 = t.gameObject.AddComponent<EFFECT_Generic_DoT>();
			eFFECT_Generic_DoT5.Init(t, _caster, GetProgramDamage(_dmgMod), _duration);
			eFFECT_Generic_DoT5.isDebuff = flag;
			eFFECT_Generic_DoT5.internal_name = "DECOMPILE";
			eFFECT_Generic_DoT5.display_name = GetName();
			eFFECT_Generic_DoT5.dmgGrow = _dmgModAlt;
			eFFECT_Generic_DoT5.elementType = ElementType.Corruption;
			eFFECT_Generic_DoT5.myParticle = DEBUFF_Decompile_Particle;
			t.DoFlinch();
			t.UpdateTab();
		}
		else if (DEBUFF_Dodge == flag)
		{
			EFFECT_ModDodge eFFECT_ModDodge2 = (EFFECT_ModDodge)t.GetEffect("TORPOR");
			if (eFFECT_ModDodge2 != null)
			{
				eFFECT_ModDodge2.RemoveEffect();
			}
			eFFECT_ModDodge2 = t.gameObject.AddComponent<EFFECT_ModDodge>();
			// GetProgramDamage clamps to at least 1, so Torpor always lowers evasion by at least
			// 1.
			eFFECT_ModDodge2.Init(t, _caster, 0f - GetProgramDamage(_dmgModAlt), _duration);
			eFFECT_ModDodge2.isDebuff = flag;
			eFFECT_ModDodge2.internal_name = "TORPOR";
			eFFECT_ModDodge2.display_name = GetName();
			eFFECT_ModDodge2.elementType = ElementType.Corruption;
			eFFECT_ModDodge2.SpawnParticle(DEBUFF_Dodge_Particle);
			t.DoFlinch();
			t.UpdateTab();
		}
		else if (DEBUFF_Corrupt == flag)
		{
			ApplyCorrupt(t, _caster, DEBUFF_CorruptParticle);
			EFFECT_Corrupt component = t.gameObject.GetComponent<EFFECT_Corrupt>();
			if (component != null)
			{
				component.isHacking = flag;
				component.internal_name = "CORRUPT";
				component.hackDmg = GetProgramDamage(_dmgMod);
				component.elementType = ElementType.Corruption;
				t.DoFlinch();
				t.UpdateTab();
			}
		}
		else if (DEBUFF_CorruptResist == flag)
		{
			EFFECT_ModResistance eFFECT_ModResistance3 = (EFFECT_ModResistance)t.GetEffect("FEVER");
			if (eFFECT_ModResistance3 != null)
			{
				eFFECT_ModResistance3.RemoveEffect();
			}
			eFFECT_ModResistance3 = t.gameObject.AddComponent<EFFECT_ModResistance>();
			// The resistance penalty is random in [_dmgMod, _dmgModAlt] and then negated.
			// ModResistanceTo runs before Init.
			eFFECT_ModResistance3.ModResistanceTo(ElementType.Corruption, 0f - UnityEngine.Random.Range(_dmgMod, _dmgModAlt));
			eFFECT_ModResistance3.internal_name = "FEVER";
			eFFECT_ModResistance3.isDebuff = flag;
			eFFECT_ModResistance3.display_name = "Fever";
			eFFECT_ModResistance3.Init(t, _caster, 0, _duration);
			eFFECT_ModResistance3.elementType = ElementType.Corruption;
			eFFECT_ModResistance3.SpawnParticle(DEBUFF_Resist_Particle);
			t.DoFlinch();
			t.UpdateTab();
		}
		else
		{
			if (DEBUFF_Damage != flag)
			{
				return;
			}
			EFFECT_ModDamageCaused eFFECT_ModDamageCaused3 = (EFFECT_ModDamageCaused)t.GetEffect("PLAGUE");
			if (eFFECT_ModDamageCaused3 != null)
			{
				eFFECT_ModDamageCaused3.RemoveEffect();
			}
			eFFECT_ModDamageCaused3 = t.gameObject.AddComponent<EFFECT_ModDamageCaused>();
			eFFECT_ModDamageCaused3.Init(t, _caster, 0f - _dmgMod, _duration);
			eFFECT_ModDamageCaused3.isDebuff = flag;
			eFFECT_ModDamageCaused3.internal_name = "PLAGUE";
			eFFECT_ModDamageCaused3.display_name = GetName();
			eFFECT_ModDamageCaused3.elementType = ElementType.Corruption;
			eFFECT_ModDamageCaused3.SpawnParticle(DEBUFF_Damage_Particle);
			t.DoFlinch();
			t.UpdateTab();
		}
	}
}
