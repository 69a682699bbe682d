/*
 * Gives summoned constructs a turn-limited lifetime, ties them to the master that summoned them,
 * and notifies the summoning abilities once when they end. Start fills in the summon effect and
 * announces the construct to its master. Each SM_TakeTurn counts Duration down and flags
 * deconstruction at zero, or flags expiry when the master is gone. TakeAction_Routine or an
 * ability-complete callback then runs SM_AbilityComplete, which notifies the summoners and
 * deconstructs the character. SetAutoMode toggles which combat abilities can be selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class AI_Engineer_Construct : AI_Friendly_NPC
	{
		/// <summary>
		/// Turns left for a non-persistent construct. It is decremented at the start of each turn,
		/// and the construct ends at 0 or less.
		/// </summary>
		public int Duration;
		public bool IsPersistent;
		/// <summary>
		/// Set when the construct should end; SM_AbilityComplete acts on it and clears it.
		/// </summary>
		public bool isDesconstructing;
		 /// <summary>
		 /// Summoning abilities told through ConstructEnded when the construct ends; null
		 /// references are skipped.
		 /// </summary>
		 public Ability_Summon_Junker junkerAbility_reference;
		 public Ability_Summon_Turret turretAbility_reference;
		 public Ability_Summon_Launcher launcherAbility_reference;
		 public Ability_Summon_Charger sapperAbility_reference;
		 public PASSIVE_SummonBolty boltyAbility_reference;
		 public Ability_Summon_BlackIce blackIce_reference;
		 public Ability_ManifestSpirit spirit_reference;
		 public Ability_ManifestRage rage_reference;
		 public Ability_Summon_Tentacle tentacleAbility_reference;
		 public Ability_Rifts tentacleAbility_referenceAlt;
		 public Effect DestroyEffectOnDeath;
		 public bool isBolty;
		 public Character grappleTarget;
		 public bool autoModeEngaged;
		 /// <summary>
		 /// Extra wait before acting. TakeAction_Routine uses it once and then resets it.
		 /// </summary>
		 private float delayBeforeAction;
		 private EFFECT_Summoned e;
		 /// <summary>
		 /// Ensures the summoning abilities are told only once, whether the construct dies or
		 /// deconstructs.
		 /// </summary>
		 private bool deathNote;
		 public Character master;
		 public bool expireOnMasterDeath;
		 /// <summary>
		 /// Makes the next TakeAction_Routine deconstruct instead of acting.
		 /// </summary>
		 public bool expireOnTurn;
		public AI_Engineer_Construct() : 
				base()
			{
				expireOnMasterDeath = true;
			}

		public virtual Character GetMaster ()
		{
			return master;
		}

		/// <summary>
		/// True only if a master is set and still alive.
		/// </summary>
		public virtual bool MasterCheck ()
		{
			return GetMaster() != null && GetMaster().GetIsAlive();
		}

		public virtual  void SM_Died ()
		{
			NotifySummonAbility();
		}

		public override  void Start ()
		{
			RefreshSummonEffect();
			 if ((master != null))
			{
				// DontRequireReceiver lets a master with no SM_DeployedConstruct handler ignore
				// the message.
				master.gameObject.SendMessage("SM_DeployedConstruct", this, SendMessageOptions.DontRequireReceiver);
				 EFFECT_SpecialDelivery sd = master.gameObject.GetComponent<EFFECT_SpecialDelivery>();
				 if ((sd != null))
				{
					sd.ArmThis(this);
				}
			}
		}

		public virtual  Character GetCharacter ()
		{
			return this.gameObject.GetComponent<Character>();
		}

		/// <summary>
		/// Adds the summon effect the first time and fills only blank name fields, so values set
		/// elsewhere are kept. The description is rebuilt from Duration on every call, and e.Start
		/// applies it: Duration 3 reads "This summon has a 3 turn duration before it expires."
		/// </summary>
		private  void RefreshSummonEffect ()
		{
			 if (!IsPersistent)
			{
				e = this.gameObject.GetComponent<EFFECT_Summoned>();
				 if ((e == null))
				{
					e = this.gameObject.AddComponent<EFFECT_Summoned>();
				}
				e.HideSummon=false;
				 if (e.display_name == String.Empty)
				{
					e.display_name = "Engineer Construct";
				}
				 if (e.display_nameShort == String.Empty)
				{
					e.display_nameShort = "Construct";
				}
				 if (e.internal_name == String.Empty)
				{
					e.internal_name = "ENGINEER_CONSTRUCT";
				}
				 if (Duration>0)
				{
					e.display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("This summon has a ", Duration), " turn duration before it expires.");
				}
				else
				{
					e.display_description = "This summon will expire at the end of its turn.";
				}
				e.Start();
			}
		}

		public override  IEnumerator SM_TakeTurn ()
		{
			 bool yes = true;
			
			 if (isDead)
			{
				yield break;
			}
			 // A dead or missing master only flags expireOnTurn; the turn itself continues.
			 if ((!(MasterCheck()) && expireOnMasterDeath == yes))
			{
				expireOnTurn = true;
			}
			 if (!IsPersistent)
			{
				// The decrement comes first: a construct starting its turn with Duration 1 reaches
				// 0 here and is marked for deconstruction, and the base turn still runs.
				Duration--;
				 if (Duration<=0)
				{
					combatManagerScript.AddAbilityCompleteListener(this.gameObject);
					isDesconstructing = true;
				}
				RefreshSummonEffect();
			}
			 if (myCharacter.GetIsStunned() == yes)
			{
				StartCoroutine(combatManagerScript.ResolveStunnedCharacter(myCharacter.GetStunPenalty()));
				 yield return new WaitForSeconds(0.3f);
				yield break;
			}
			StartCoroutine(base.SM_TakeTurn());
			 yield break;
		}

		/// <summary>
		/// There is no yield, so the body runs as soon as the method is called and StartCoroutine
		/// receives an empty enumerator. Clearing the flag first stops a second call from
		/// deconstructing again.
		/// </summary>
		public virtual  IEnumerator SM_AbilityComplete ()
		{
			 if (isDesconstructing)
			{
				isDesconstructing = false;
				NotifySummonAbility();
				StartCoroutine(myCharacter.DoNpcDeconstruct());
				isDead = true;
			}
			return UnityRuntimeServices.EmptyEnumerator;
		}

		public virtual  void NotifySummonAbility ()
		{
			 if (deathNote)
			{
				return;
			}
			deathNote = true;
			 if ((junkerAbility_reference != null))
			{
				junkerAbility_reference.ConstructEnded();
			}
			 if ((turretAbility_reference != null))
			{
				turretAbility_reference.ConstructEnded();
			}
			 if ((launcherAbility_reference != null))
			{
				launcherAbility_reference.ConstructEnded();
			}
			 if ((sapperAbility_reference != null))
			{
				sapperAbility_reference.ConstructEnded();
			}
			 if ((boltyAbility_reference != null))
			{
				boltyAbility_reference.ConstructEnded();
			}
			 if ((blackIce_reference != null))
			{
				blackIce_reference.ConstructEnded();
			}
			 if ((spirit_reference != null))
			{
				spirit_reference.ConstructEnded();
			}
			 if ((rage_reference != null))
			{
				rage_reference.ConstructEnded();
			}
			 if ((tentacleAbility_reference != null))
			{
				tentacleAbility_reference.ConstructEnded();
			}
			 // The rifts variant also destroys DestroyEffectOnDeath before notifying.
			 if ((tentacleAbility_referenceAlt != null))
			{
				 if ((DestroyEffectOnDeath != null))
				{
					UnityEngine.Object.Destroy(DestroyEffectOnDeath);
				}
				tentacleAbility_referenceAlt.ConstructEnded();
			}
		}

		public override IEnumerator TakeAction_Routine ()
		{
			 // Reports the turn complete with 0 and then deconstructs at once through
			 // SM_AbilityComplete.
			 if (expireOnTurn)
			{
				isDesconstructing = true;
				isActive = false;
				combatManagerScript.ResetTuArrow();
				combatManagerScript.AbilityComplete(0);
				StartCoroutine(SM_AbilityComplete());
				 yield break;
			}
			isActive = true;
			 yield return new WaitForSeconds(0.1f);
			 // With no combat abilities the turn is reported complete, unless noAbilities is set,
			 // in which case the routine just stops.
			 if (myCombatAbilities.Length<=0)
			{
				 if (!noAbilities)
				{
					Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("UH OH! ", this), " has 0 attached mobAbility components and cannot act - skipping turn "));
					combatManagerScript.AbilityComplete(0);
				}
				 yield break;
			}
			chosenAbility = PickRandomAbility();
			 if (chosenAbility == null)
			{
				combatManagerScript.AbilityComplete(0);
				 yield break;
			}
			mobs = combatManagerScript.GetMobArray();
			SelectTarget();
			 // SelectTarget runs before this check; with no mobs the routine stops without calling
			 // AbilityComplete.
			 if (mobs.Length<=0)
			{
				 yield break;
			}
			 yield return null;
			 if (delayBeforeAction>0)
			{
				 yield return new WaitForSeconds(delayBeforeAction);
				delayBeforeAction=0;
				 // A construct killed during the delay closes its turn instead of acting.
				 if (isDead)
				{
					print(RuntimeServices.op_Addition(this, " was killed before they could act! "));
					isActive = false;
					combatManagerScript.ResetTuArrow();
					combatManagerScript.AbilityComplete(0);
					 yield break;
				}
			}
			 // The tooltip call returns the AP value that positions the TU arrow before the
			 // ability is used.
			 int AP = chosenAbility.GenerateAbilityTooltip(myCharacter, myTarget, null);
			combatManagerScript.CalculateTuPosition(AP);
			combatManagerScript.ResetTuArrow();
			StartCoroutine(combatManagerScript.DoMobAbilityUse(chosenAbility, myCharacter, myTarget, AP));
			EndTurn();
			 yield break;
		}

		public virtual  void SetAutoMode (bool on)
		{
			 bool yes = true;
			
			autoModeEngaged = on;
			 // Turning auto mode on makes every ability with isActivated selectable and enabled.
			 if (autoModeEngaged==yes)
			{
				 MobAbility_Combat[] abilities = myCombatAbilities;
				 int i = 0;
				 while (true)
				{
					 if (i >= abilities.Length)
					{
						break;
					}
					 MobAbility_Combat ability = abilities[i];
					 if (ability.isActivated==yes)
					{
						print(RuntimeServices.op_Addition("activated: ", ability));
						ability.NotSelectable = false;
						ability.enabled = true;
					}
					i++;
				}
			}
			 if (!(autoModeEngaged))
			{
				// Turning it off marks every ability except the shoot component as not selectable.
				// The shoot component's selectability is left unchanged, and no ability is
				// disabled.
				NPCA_Shoot_Bolty shoot = this.gameObject.GetComponent<NPCA_Shoot_Bolty>();
				 MobAbility_Combat[] abilities = myCombatAbilities;
				 int i = 0;
				 while (true)
				{
					 if (i >= abilities.Length)
					{
						break;
					}
					 MobAbility_Combat ability = abilities[i];
					 if (ability==shoot)
					{
						 i++;
						 continue;
					}
					print(RuntimeServices.op_Addition("deactivated: ", ability));
					ability.NotSelectable = true;
					i++;
				}
			}
		}
	}
