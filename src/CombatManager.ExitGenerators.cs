/*
 * Ends combat and resolves turns using hand-written coroutine state machines. Each MoveNext
 * switches on _state: the default case runs the first stretch up to a yield, state 2 resumes after
 * that wait, and state 1 means finished, so any later call returns false. A lost fight marks the
 * party wiped, plays each mob's victory dance, waits one second, then closes the battle UI and
 * hands off to either the party-wipe routine or a failed hack. Exiting combat waits one frame
 * before cleanup. Resolving a step starts an ability and waits combatSpeed seconds before sending
 * the action and attack messages.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;

public partial class CombatManager : MonoBehaviour, CameraListener
{
	internal sealed partial class EndFightLoseGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal sealed partial class EndFightLoseEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;

					case 2:
						break;

					default:
						// The objectives list and canvas delay are reset before the wiped check,
						// so a repeated call still clears them even though it stops right after.
						manager.onVictoryCompleteTheseObjectives = new List<string>();
						manager.BattleCanvasDelay = 0;
						// wiped is set only here, so a second run ends immediately and skips the
						// failure calls, the dances and the teardown.
						if (manager.wiped)
						{
							return false;
						}
						if (ChromaControl.Using())
						{
							ChromaControl.CreateEffect(Corale.Colore.Core.Color.Red);
						}
						manager.wiped = true;
						if (!manager.Hacking)
						{
							manager.MP().BattleFail();
						}
						else
						{
							manager.MP().HackingBattleFail();
						}
						mobIndex = 0;
						mobs = manager.mobArray;
						mobSlotCount = mobs.Length;
						// mobs holds the array as it is at this moment, so the loop is unaffected
						// if mobArray is replaced during the one-second wait; null slots are
						// skipped.
						for (; mobIndex < mobSlotCount; mobIndex++)
						{
							if (mobs[mobIndex] != null)
							{
								mobs[mobIndex].GetMobBattleAi().DoVictoryDance();
							}
						}
						// Storing state 2 sends the next MoveNext, called after the one-second
						// wait, straight to the teardown below.
						return Yield(2, new WaitForSeconds(1f));
				}

				manager.ClearBattleUi();
				manager.c1Tab.transform.parent.gameObject.SetActive(false);
				manager.c2Tab.transform.parent.gameObject.SetActive(false);
				manager.c3Tab.transform.parent.gameObject.SetActive(false);
				manager.c4Tab.transform.parent.gameObject.SetActive(false);
				if (manager.malMeter != null)
				{
					manager.malMeter.ForceClose();
				}
				if (manager.voidMeter != null)
				{
					manager.voidMeter.ForceClose();
				}
				if (manager.forceMeter != null)
				{
					manager.forceMeter.ForceClose();
				}
				if (manager.junkMeter != null)
				{
					manager.junkMeter.ForceClose();
				}
				// The loss is reported to the game only when a calling mob started the fight.
				if (manager.callingMob != null)
				{
					Game.OnPlayerLoseCombat(manager.callingMob);
				}
				// The same Hacking flag that chose the failure call above also chooses how the
				// fight ends here.
				if (!manager.Hacking)
				{
					manager.StartCoroutine(Game.OnPartyWipe());
				}
				else
				{
					manager.HackComplete(false);
				}
				manager.InCombat = false;
				// State 1 marks the coroutine done, so it is not resumed again.
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Each GetEnumerator call builds a fresh enumerator, so every run starts again from the
	/// default case.
	/// </summary>
	[Serializable]
	internal sealed class ExitCombatGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal CombatManager manager;

		public ExitCombatGenerator(CombatManager self_)
		{
			manager = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new ExitCombatEnumerator(manager);
		}

		[Serializable]
		internal sealed class ExitCombatEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal CombatManager manager;

			public ExitCombatEnumerator(CombatManager self_)
			{
				manager = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;

					case 2:
						break;

					default:
						// exitingCombat stays set through the one-frame pause and is cleared only
						// at the end, so an overlapping exit request finishes at once without
						// doing anything.
						if (manager.exitingCombat)
						{
							YieldDefault(1);
							return false;
						}
						manager.exitingCombat = true;
						// Yields null for one frame before the completion message and cleanup run.
						return YieldDefault(2);
				}

				manager.SendCombatCompleteMessage();
				// The explore canvas comes back only outside hacking and when no event follows the
				// fight.
				if (!manager.Hacking && !manager.enteringEventAfterCombat && UIView_ExploreMode.GetInstance() != null)
				{
					UIView_ExploreMode.GetInstance().ViewEnableCanvas();
				}
				manager.Cleanup();
				if (manager._combatController != null)
				{
					manager._combatController.OnCombatEnd();
					manager._combatController = null;
				}
				// If Hacking is set but HC is null, the code takes the else branch and can switch
				// back to explore mode.
				if (manager.Hacking && manager.HC != null)
				{
					manager.Hacking = false;
					manager.HACK_aiGroup = null;
				}
				else
				{
					if (!manager.enteringEventAfterCombat)
					{
						manager.MainScript.SetGameState("explore");
						manager.PlayerScript.ExitCombat();
					}

					// Cleared on this path so that the next fight starts without the event flag.
					manager.enteringEventAfterCombat = false;
				}
				manager.exitingCombat = false;
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class ResolveStepGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal MobAbility_Combat ability;

		internal Character caster;

		internal Character target;

		internal int usedTu;

		internal CombatManager manager;

		public ResolveStepGenerator(MobAbility_Combat ability, Character caster, Character target, int usedTu, CombatManager self_)
		{
			this.ability = ability;
			this.caster = caster;
			this.target = target;
			this.usedTu = usedTu;
			manager = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new ResolveStepEnumerator(ability, caster, target, usedTu, manager);
		}

		[Serializable]
		internal sealed class ResolveStepEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal Effect effect;

			internal IEnumerator effectEnumerator;

			internal MobAbility_Combat ability;

			internal Character caster;

			internal Character target;

			internal int usedTu;

			internal CombatManager manager;

			public ResolveStepEnumerator(MobAbility_Combat ability, Character caster, Character target, int usedTu, CombatManager self_)
			{
				this.ability = ability;
				this.caster = caster;
				this.target = target;
				this.usedTu = usedTu;
				manager = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;

					case 2:
						break;

					default:
						// The time units are stored on both the manager and the caster before the
						// ability starts.
						manager.tu = usedTu;
						caster.usedTu = usedTu;
						manager.CombatTargetingScript.SetState("resolving");
						// Execute runs as its own coroutine and this step does not wait for it to
						// finish, only for the combatSpeed delay below.
						manager.StartCoroutine(ability.Execute(caster, target));
						effectEnumerator = UnityRuntimeServices.GetEnumerator(caster.GetEffects());
						// Each item in the caster's effect list is cast to Effect and told which
						// damage type the ability used.
						while (effectEnumerator.MoveNext())
						{
							object current = effectEnumerator.Current;
							if (!(current is Effect))
							{
								current = RuntimeServices.Coerce(current, typeof(Effect));
							}

							effect = (Effect)current;
							if (effect != null)
							{
								effect.UsedAbility(ability.DamageType);
								UnityRuntimeServices.Update(effectEnumerator, effect);
							}
						}
						return Yield(2, new WaitForSeconds(manager.combatSpeed));
				}

				caster.gameObject.SendMessage("SM_Action", SendMessageOptions.DontRequireReceiver);
				// Caster and target are checked separately, so the caster still gets
				// SM_AttackedEnemy, with a null argument, when the target is null.
				if (ability.TargetsOpponents)
				{
					if (target != null)
					{
						target.gameObject.SendMessage("SM_Attacked", caster, SendMessageOptions.DontRequireReceiver);
					}
					if (caster != null)
					{
						caster.gameObject.SendMessage("SM_AttackedEnemy", target, SendMessageOptions.DontRequireReceiver);
					}
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed partial class ExecuteMobAbilityGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// These fields only hold the ability, caster and target so they can be passed to each new
		/// enumerator.
		/// </summary>
		internal MobAbility_Combat ability;

		internal Character caster;

		internal Character target;

		internal CombatManager manager;

		public ExecuteMobAbilityGenerator(MobAbility_Combat ability, Character caster, Character target, CombatManager self_)
		{
			this.ability = ability;
			this.caster = caster;
			this.target = target;
			manager = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new ExecuteMobAbilityEnumerator(ability, caster, target, manager);
		}

		[Serializable]
		internal sealed partial class ExecuteMobAbilityEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal MobAbility_Combat ability;

			internal Character caster;

			internal Character target;

			internal CombatManager manager;

			public ExecuteMobAbilityEnumerator(MobAbility_Combat ability, Character caster, Character target, CombatManager self_)
			{
				this.ability = ability;
				this.caster = caster;
				this.target = target;
				manager = self_;
			}
		}
	}
}
