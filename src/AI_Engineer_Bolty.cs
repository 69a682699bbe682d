/*
 * Runs the Bolty construct's turn on its own when auto mode is on, and otherwise hands the turn to
 * the inherited construct turn. In auto mode each turn first ticks the four ability cooldowns. It
 * then runs a fixed cascade: interrupt a channeling mob, react to low health, lock down a lone
 * enemy, pull aggro off allies, drain a shield, then deal damage. Each stage either leaves the
 * shared ability and myTarget fields set and calls ExecuteAbility, or falls through to the next
 * stage. The last resort is the inherited TakeAction_Routine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class AI_Engineer_Bolty : AI_Engineer_Construct
	{
		/// <summary>
		/// While false, SM_TakeTurn runs the inherited construct turn instead of the cascade below.
		/// </summary>
		public  bool Autoroboto = false;
		 /// <summary>
		 /// Ability slots are tested through Available, so a null slot is simply never chosen.
		 /// </summary>
		 public  Ability_RocketElbow_Bolty RE;
		 public  Ability_GunArm_Bolty GA;
		 public  Ability_Grapple_Bolty GR;
		 public  Ability_PowerDrain_Bolty PD;
		 /// <summary>
		 /// Cached by SetAutoroboto. PriorityCheck and DealDamage call it without a null check, so
		 /// SetAutoroboto must run before the first auto turn.
		 /// </summary>
		 private NPCA_Shoot_Bolty SH;
		
		 private CombatManager cm;
		 private List<Character> threatList = new List<Character>();
		 /// <summary>
		 /// Fraction taken off Bolty's threat to form the threshold in GetAggro: 0.2 means an ally
		 /// with threat within 20% of Bolty's counts.
		 /// </summary>
		 private float threatLead = 0.2f;
		 /// <summary>
		 /// Shield capacity a mob must exceed to be drained in the low-health stage. Survive uses 0
		 /// instead.
		 /// </summary>
		 private int shieldMin = 3;
		 /// <summary>
		 /// Fractions of max health: at or below healthPanic (30%) the panic branch runs, and at or
		 /// below healthMin (60%) the low-health branch runs.
		 /// </summary>
		 private float healthMin = 0.6f;
		 private float healthPanic = 0.3f;
		 private Ability ability;
		 private Enemy_AI_Battle targetAi;
		 /// <summary>
		 /// Each stage of the cascade overwrites or appends to this text to describe the branch it
		 /// took.
		 /// </summary>
		 private String reason = String.Empty;
		 Character bolty;
		 CombatTargeting ct;
		
		/// <summary>
		/// Looks up the shoot component only while it is missing, so repeated calls keep the first
		/// one found.
		/// </summary>
		public virtual  void SetAutoroboto (bool on)
		{
			Autoroboto = on;
			 if (!(SH) && this != null)
			{
				SH = this.gameObject.GetComponent<NPCA_Shoot_Bolty>();
			}
		}

		public override  IEnumerator SM_TakeTurn ()
		{
			 // Declarations
			 bool yes = true;
			
			 if (!(bolty))
			{
				bolty = this.gameObject.GetComponent<Character>();
			}
			 if (isDead)
			{
				 yield break;
			}
			 // Stun is tested before the mode, so a stunned Bolty only resolves its stun penalty
			 // and waits 0.3 s, in either mode.
			 if (bolty.GetIsStunned() == yes)
			{
				StartCoroutine(combatManagerScript.ResolveStunnedCharacter(bolty.GetStunPenalty()));
				 yield return new WaitForSeconds(0.3f);
				 yield break;
			}
			 else
			{
				 if (!Autoroboto)
				{
					StartCoroutine(base.SM_TakeTurn());
				}
				else
				{
					 // The singletons are fetched on the first auto turn, and the methods below
					 // use cm and ct without further checks.
					 if (!(cm))
					{
						cm = CombatManager.GetInstance();
					}
					 if (!(ct))
					{
						ct = CombatTargeting.GetInstance();
					}
					// Cooldowns tick before the check, so a cooldown of 1 reaches 0 and is usable
					// this same turn, while a cooldown of 2 needs one more turn.
					UpdateCooldowns();
					PriorityCheck();
				}
				 yield break;
			}
		}

		 /// <summary>
		 /// Ready means the slot is filled and its cooldown is at or below zero.
		 /// </summary>
		 bool Available (Ability a)
		{
			return a != null && a.CooldownRemaining() <= 0;
		}

		 bool PriorityCheck ()
		{
			 // Declarations
			 bool yes = true;
			
			// Clearing the shoot priority here means only DealDamage can leave one set for this
			// turn.
			SH.SetPriorityTarget(null);
			mobs = cm.GetMobArray();
			myTarget = null;
			ability = null;
			 // ability was just set to null, so this block always runs.
			 if (!(ability))
			{
				threatList = new List<Character>();
				 Character[] mobList = mobs;
				 int i = 0;
				 while (true)
				{
					 if (i >= mobList.Length)
					{
						break;
					}
					 Character mob = mobList[i];
					 if ((mob))
					{
						targetAi = mob.GetMobBattleAi();
						 // The first channeling mob is kept as a fallback. A later channeling mob
						 // whose ability targets opponents replaces it and ends the scan.
						 if (targetAi.IsChanneling())
						{
							 if (!(myTarget))
							{
								myTarget = mob;
								reason = "Target is channeling an ability ";
							}
							 else if ((targetAi.channelAbility) && targetAi.channelAbility.TargetsOpponents == yes)
							{
								myTarget = mob;
								reason = "Target is channeling an ATTACK ability ";
								 break;
							}
						}
					}
					i++;
				}
				 if (myTarget)
				{
					 // Rocket Elbow is preferred. Shotblocker is used only when the chosen
					 // target's channel is aimed at opponents.
					 if (Available(RE))
					{
						ability = RE;
						reason = RuntimeServices.op_Addition(reason, " and I can use Rocket Elbow!");
					}
					 if (!(ability) && Available(GR))
					{
						 // targetAi is read from myTarget so the check uses the chosen mob's channel.
						 targetAi = myTarget.GetMobBattleAi();
						 if ((targetAi.channelAbility) && targetAi.channelAbility.TargetsOpponents == yes)
						{
							ability = GR;
							reason = RuntimeServices.op_Addition(reason, " and I can use Shotblocker!");
						}
					}
				}
			}
			 // Both tests use "not greater than", so exactly 30% counts as panic. Panic with
			 // Shotblocker on cooldown falls through to the low-health test, which also holds and
			 // overwrites reason.
			 if (!(ability))
			{
				 if (!(bolty.GetHealth()>bolty.GetMaxHealth() * healthPanic))
				{
					reason = "My health is DANGEROUSLY low ";
					 if (Available(GR))
					{
						ability = GR;
						reason = RuntimeServices.op_Addition(reason, "and I can use Shotblocker on a random mob!");
						myTarget = cm.GetRandomMob();
					}
				}
				 if (!(ability) && !(bolty.GetHealth()>bolty.GetMaxHealth() * healthMin))
				{
					reason = "My health is low ";
					 if (Available(PD))
					{
						 // Starting from shieldMin keeps the largest shield strictly above 3.
						 // Shields 2, 5 and 4 give the mob with 5; if all are 3 or less, nothing
						 // is chosen.
						 int bestShield = shieldMin;
						 Character[] shieldMobs = mobs;
						 int j = 0;
						 while (true)
						{
							 if (j >= shieldMobs.Length)
							{
								break;
							}
							 Character mob = shieldMobs[j];
							 if ((mob) != null && (mob.Inventory.GetShield()))
							{
								 if (mob.Inventory.GetShield().GetCurrentCapacity()>bestShield)
								{
									bestShield = mob.Inventory.GetShield().GetCurrentCapacity();
									myTarget = mob;
									ability = PD;
									reason = RuntimeServices.op_Addition(reason, RuntimeServices.op_Addition(RuntimeServices.op_Addition("and I can use Power Drain on ", myTarget), " "));
								}
							}
							j++;
						}
					}
				}
			}
			 // Runs only when earlier stages chose nothing. Rocket Elbow is used only if its stun
			 // penalty exceeds the mob's current one.
			 if (!(ability) && mobs.Length == 1)
			{
				reason = "There is only 1 enemy ";
				 if (Available(GR))
				{
					myTarget = mobs[0];
					ability = GR;
					reason = RuntimeServices.op_Addition(reason, "and I can use Shotblocker to lock them down!");
				}
				 if (!(ability) && Available(RE) && mobs[0].GetStunPenalty()<RE.GetStunPenalty())
				{
					myTarget = mobs[0];
					ability = RE;
					reason = RuntimeServices.op_Addition(reason, "and I can use Rocket Elbow to lock them down! (They are not stunned or my stun is stronger)");
				}
			}
			 // The return value is always false. The action starts from ExecuteAbility or from
			 // GetAggro's chain.
			 if (!(ability))
			{
				GetAggro();
			}
			 else if ((ability))
			{
				ExecuteAbility();
			}
			return false;
		}

		 /// <summary>
		 /// Targeting is refreshed for Bolty, then the target and ability are set before
		 /// UseActiveAbility fires them, and the ellipse array is cleared afterwards.
		 /// </summary>
		 void ExecuteAbility ()
		{
			 if (ability)
			{
				ct.UpdateTargeting(bolty);
				ct.SetMobTarget(myTarget);
				ct.SetActiveAbility(ability);
				ct.UseActiveAbility();
				ct.ClearElipseArray();
			}
			 else
			{
				Debug.LogError("ExecuteAbility() called by ability is not defined!");
			}
		}

		 /// <summary>
		 /// Each turn, every filled slot with a positive cooldown loses one.
		 /// </summary>
		 void UpdateCooldowns ()
		{
			 if ((RE) && RE.CooldownRemaining()>0)
			{
				RE.SetCooldownRemaining(RE.CooldownRemaining() - 1);
			}
			 if ((GA) && GA.CooldownRemaining()>0)
			{
				GA.SetCooldownRemaining(GA.CooldownRemaining() - 1);
			}
			 if ((GR) && GR.CooldownRemaining()>0)
			{
				GR.SetCooldownRemaining(GR.CooldownRemaining() - 1);
			}
			 if ((PD) && PD.CooldownRemaining()>0)
			{
				PD.SetCooldownRemaining(PD.CooldownRemaining() - 1);
			}
		}

		 void GetAggro ()
		{
			// First pass: each mob whose top threat is not Bolty becomes a candidate to pull aggro
			// from.
			threatList = new List<Character>();
			mobs = cm.GetMobArray();
			 Character[] allMobs = mobs;
			 int i = 0;
			 while (true)
			{
				 if (i >= allMobs.Length)
				{
					break;
				}
				 Character mob = allMobs[i];
				 if ((mob))
				{
					targetAi = mob.GetMobBattleAi();
					 if (targetAi.GetThreatTracker().GetHighestThreatTarget() != bolty)
					{
						threatList.Add(mob);
					}
				}
				i++;
			}
			 // Second pass, run only when every mob already targets Bolty. The threshold is
			 // Bolty's threat minus threatLead, truncated to int: a threat of 100 gives 80, so an
			 // ally at 85 adds the mob. A mob is added once per qualifying ally, so one mob can
			 // appear several times and push the count to 2 or more.
			 if (threatList.Count == 0)
			{
				 int threshold = 0;
				 Character[] players = cm.GetPlayerArray();
				 Character p = null;
				 Character[] candidates = mobs;
				 int k = 0;
				 while (true)
				{
					 if (k >= candidates.Length)
					{
						break;
					}
					 Character mob = candidates[k];
					 if ((mob))
					{
						targetAi = mob.GetMobBattleAi();
						threshold = targetAi.GetThreatForTarget(bolty);
						threshold = (int)(threshold - threshold * threatLead);
						foreach (Character player in players)
						{
							p = player;
							 if (p != bolty && targetAi.GetThreatForTarget(p)>=threshold)
							{
								threatList.Add(mob);
							}
						}
					}
					k++;
				}
			}
			 // With no aggro to win, the turn falls to Survive.
			 if (threatList.Count == 0)
			{
				Survive();
			}
			 else
			{
				 if (threatList.Count >= 2)
				{
					reason = "There are 2+ targets on my threatList and I want to gain aggro with ";
					 if (Available(GA))
					{
						ability = GA;
						reason = RuntimeServices.op_Addition(reason, "all of them and I can use Strafe!");
					}
					 if (!(ability))
					{
						 // Without Strafe, the listed mob with the least threat on Bolty is
						 // elbowed. threatList[0] stays as the target if no entry is live.
						 float lowestThreat = float.PositiveInfinity;
						myTarget = threatList[0];
						IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(threatList);
						while (enumerator.MoveNext())
						{
							 Character f = (Character)enumerator.Current;
							 if ((f))
							{
								targetAi = f.GetMobBattleAi();
								UnityRuntimeServices.Update(enumerator, f);
								 if (targetAi.GetThreatForTarget(bolty)<lowestThreat)
								{
									myTarget = f;
									UnityRuntimeServices.Update(enumerator, f);
									lowestThreat = targetAi.GetThreatForTarget(bolty);
								}
							}
						}
						reason = RuntimeServices.op_Addition(reason, RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", myTarget), " "));
						 if (Available(RE))
						{
							ability = RE;
							reason = RuntimeServices.op_Addition(reason, "and I can use Rocket Elbow to gain aggro!");
						}
					}
				}
				 // Independent of the block above; with a single entry the Strafe branch never
				 // ran.
				 if (threatList.Count == 1)
				{
					myTarget = threatList[0];
					reason = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Want to gain (solo target) aggro with ", myTarget), " ");
					 if (Available(RE))
					{
						ability = RE;
						reason = RuntimeServices.op_Addition(reason, "and I can use Rocket Elbow to gain aggro!");
					}
				}
				 if ((ability))
				{
					ExecuteAbility();
				}
				 else
				{
					UseDefaultAttack();
				}
			}
		}

		 /// <summary>
		 /// Power Drain starts from a base of 0 here, so any mob with shield capacity above 0
		 /// qualifies and the largest wins. Otherwise control passes to DealDamage.
		 /// </summary>
		 void Survive ()
		{
			ability = null;
			 if (Available(PD))
			{
				reason = "I am proactively surviving ";
				 int bestShield = 0;
				 Character[] mobList = mobs;
				 int i = 0;
				 while (true)
				{
					 if (i >= mobList.Length)
					{
						break;
					}
					 Character mob = mobList[i];
					 if ((mob) != null && (mob.Inventory.GetShield()))
					{
						 if (mob.Inventory.GetShield().GetCurrentCapacity()>bestShield)
						{
							bestShield = mob.Inventory.GetShield().GetCurrentCapacity();
							myTarget = mob;
							ability = PD;
							reason = RuntimeServices.op_Addition(reason, RuntimeServices.op_Addition(RuntimeServices.op_Addition("and I can use Power Drain on ", myTarget), "!"));
						}
					}
					i++;
				}
			}
			 if ((ability))
			{
				ExecuteAbility();
			}
			 else
			{
				DealDamage();
			}
		}

		 /// <summary>
		 /// Strafe is used with 2 or more mobs. Otherwise the live mob with the lowest health
		 /// becomes SH's priority target and the default attack runs.
		 /// </summary>
		 void DealDamage ()
		{
			ability = null;
			myTarget = null;
			 if (mobs.Length>=2)
			{
				reason = "There are 2+ targets and I want to damage ";
				 if (Available(GA))
				{
					ability = GA;
					reason = RuntimeServices.op_Addition(reason, "all of them and I can use Strafe! ");
				}
			}
			 else
			{
				reason = "There is only 1 target and I want to damage ";
			}
			 if (!(ability))
			{
				reason = RuntimeServices.op_Addition(reason, "the weakest mob which is ");
				 float lowest = float.PositiveInfinity;
				 Character[] mobList = mobs;
				 int i = 0;
				 while (true)
				{
					 if (i >= mobList.Length)
					{
						break;
					}
					 Character mob = mobList[i];
					 if ((mob))
					{
						 if (mob.GetHealth()<lowest)
						{
							lowest = mob.GetHealth();
							myTarget = mob;
							// Called on each new minimum, so the last call holds the lowest-health
							// mob.
							SH.SetPriorityTarget(myTarget);
						}
					}
					i++;
				}
				reason = RuntimeServices.op_Addition(reason, RuntimeServices.op_Addition(myTarget, "! "));
			}
			 if ((ability))
			{
				ExecuteAbility();
			}
			 else
			{
				UseDefaultAttack();
			}
		}

		 /// <summary>
		 /// Re-gathers the equipped abilities and ticks each one's own cooldown, then starts the
		 /// inherited TakeAction_Routine, which picks the ability and target itself.
		 /// </summary>
		 void UseDefaultAttack ()
		{
			GatherEquippedAbilities();
			 MobAbility_Combat[] abilities = myCombatAbilities;
			 int i = 0;
			 while (true)
			{
				 if (i >= abilities.Length)
				{
					break;
				}
				 MobAbility_Combat a = abilities[i];
				a.UpdateCooldown();
				i++;
			}
			StartCoroutine(TakeAction_Routine());
		}
	}
