/*
 * Spawns the battle's enemies into the manager's mob slots, then builds the turn-order icons and
 * plays their intros along with the party tabs' intros. Both jobs are resumable state machines
 * that switch on _state, and they keep their working values in fields so the values survive
 * between resumptions. Each generator holds only the CombatManager and returns a fresh enumerator
 * per GetEnumerator call. Mob spawning fills m1–m5, mobArray and allMobs and yields twice. It then
 * fixes health, destroys dead mobs and sets mobsPlaced. Icon setup lays out one icon per combatant
 * and triggers each intro after a short wait.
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
	[Serializable]
	internal sealed class SpawnMobsGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal CombatManager manager;

		public SpawnMobsGenerator(CombatManager self_)
		{
			manager = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new SpawnMobsEnumerator(manager);
		}

		[Serializable]
		internal sealed class SpawnMobsEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal GameObject spawnedMob;

			internal GameObject[] battleMobPrefabs;

			internal bool hasPirateMaterial;

			internal PirateMaterialSelector callerMaterialSelector;

			internal int spawnCount;

			/// <summary>
			/// Serves both as the loop counter and as the index into the prefab array and into
			/// manager._mobSlots, so prefab entry N always lands in slot N.
			/// </summary>
			internal int slotIndex;

			internal PirateMaterialSelector spawnedMaterialSelector;

			internal Character mobCharacter;

			internal EnemyMod rareEnemyMod;

			internal EFFECT_Rare rareEffect;

			internal EnemyMod enemyMod;

			internal float nemesisScaleBoost;

			internal EFFECT_Rare existingRareEffect;

			internal EFFECT_Elite eliteEffect;

			internal EFFECT_ModHealth healthEffect;

			internal Enemy_AI_Battle battleAi;

			internal Light[] lights;

			internal Transform[] transforms;

			internal Destroy_OnCombatStart[] combatStartDestroyers;

			internal Projector[] projectors;

			internal int mobNumber;

			internal List<CombatEffect> combatEffects;

			internal CombatEffect combatEffect;

			internal Effect appliedEffect;

			internal IEnumerator combatEffectEnumerator;

			internal CombatManager manager;

			public SpawnMobsEnumerator(CombatManager self_)
			{
				manager = self_;
			}

			/// <summary>
			/// The initial state spawns everything and yields with next state 2. State 2 yields
			/// again with next state 3. State 3 breaks out to the pass after the switch, and state
			/// 1 means finished. The health and cleanup pass therefore runs only after two more
			/// resumptions.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;

					case 2:
						return YieldDefault(3);

					case 3:
						break;

					default:
						spawnedMob = null;
						battleMobPrefabs = null;
						// The calling explore mob takes priority. The hack group's mobs are used
						// only when no calling mob exists.
						if (manager.callingMob != null)
						{
							battleMobPrefabs = manager.callingMob.GetBattleMobs();
						}
						else if (manager.Hacking && manager.HACK_aiGroup != null)
						{
							battleMobPrefabs = manager.HACK_aiGroup.BattleMobs();
						}
						hasPirateMaterial = false;
						if (manager.callingMob != null)
						{
							callerMaterialSelector = manager.callingMob.gameObject.GetComponent<PirateMaterialSelector>();
							if (callerMaterialSelector != null)
							{
								hasPirateMaterial = true;
							}
						}
						// The prefab count is the default. A normal non-boss fight forces 3 when
						// fewer than 3 characters are selected or the trimmed average level is
						// under 5. A hacking fight on a non-static, non-Core node also forces 3.
						// For example, a 5-prefab group against a level-3 party spawns only slots
						// 0–2.
						spawnCount = battleMobPrefabs.Length;
						if (manager.callingMob != null && !manager.isBossFight)
						{
							if (Game.GetPlayerInfo().Party.GetSelectedCharacterCount() < 3)
							{
								spawnCount = 3;
							}
							if (Game.GetPlayerInfo().Party.AverageLevel_DiscardOutliers() < 5)
							{
								spawnCount = 3;
							}
						}
						if (manager.Hacking && manager.HACK_aiGroup != null && manager.GetCurrentHackNode() != null && !manager.HACK_aiGroup.IsStaticEncounter && manager.GetCurrentHackNode().NodeType != HackNode.HackNodeType.Core)
						{
							spawnCount = 3;
						}
						for (slotIndex = 0; slotIndex < spawnCount; slotIndex++)
						{
							// A null prefab leaves its slot empty and does not advance mobCount.
							// With prefabs [A, null, B], A fills slot 0 as m1 and B fills slot 2
							// as m2.
							if (battleMobPrefabs[slotIndex] != null)
							{
								spawnedMob = Object.Instantiate(battleMobPrefabs[slotIndex], manager._mobSlots[slotIndex].transform.position, Quaternion.identity);
								manager.SetLayerRecursively(spawnedMob, 12);
								// Only the lead mob copies the caller's material choice, so the
								// explore model and the battle model of that mob match.
								if (slotIndex == 0 && hasPirateMaterial && manager.callingMob != null)
								{
									spawnedMaterialSelector = spawnedMob.gameObject.GetComponent<PirateMaterialSelector>();
									if (callerMaterialSelector != null && spawnedMaterialSelector != null)
									{
										spawnedMaterialSelector.Apply(callerMaterialSelector.rando);
									}
								}
								mobCharacter = spawnedMob.GetComponent<Character>();
								if (manager.callingMob != null)
								{
									// A rare spawn marks every spawned mob. EFFECT_Rare is added
									// only when missing, to avoid a duplicate.
									if (manager.callingMob.IsRareSpawn)
									{
										rareEnemyMod = spawnedMob.GetComponent<EnemyMod>();
										rareEffect = spawnedMob.GetComponent<EFFECT_Rare>();
										if (rareEffect == null)
										{
											spawnedMob.AddComponent<EFFECT_Rare>();
										}
										if (rareEnemyMod != null)
										{
											rareEnemyMod.useRare = true;
										}
									}
									mobCharacter.SetMobLevel(manager.callingMob.MobLevel);
								}
								// Start is called directly here, after useRare may have been set.
								// The mod therefore sees the rare flag during this frame.
								enemyMod = spawnedMob.GetComponent<EnemyMod>();
								if (enemyMod != null)
								{
									enemyMod.Start();
								}
								// Reset for each mob, so only slot 0 can pick up the nemesis scale
								// boost.
								nemesisScaleBoost = 0;
								if (slotIndex == 0 && manager.callingMob != null)
								{
									if (manager.callingMob.NameOverride != string.Empty)
									{
										mobCharacter.SetNameOverride(manager.callingMob.NameOverride);
									}
									// Nemesis modifiers apply only to slot 0. Each modifier counts
									// only when it is above zero.
									if (manager.callingMob.isNemesis && manager.callingMob.nemesis != null)
									{
										if (!(manager.callingMob.nemesis.boostScale <= 0))
										{
											nemesisScaleBoost = manager.callingMob.nemesis.boostScale;
										}
										// Fetched before the rare branch may add a component. An
										// elite nemesis therefore removes only a rare effect that
										// already existed, such as one added by the rare-spawn
										// step above.
										existingRareEffect = mobCharacter.gameObject.GetComponent<EFFECT_Rare>();
										if (manager.callingMob.nemesis.isRare)
										{
											// This writes into the calling mob's nemesis data, so
											// the rare flag wins over the elite flag from now on.
											manager.callingMob.nemesis.isElite = false;
											if (existingRareEffect == null)
											{
												mobCharacter.gameObject.AddComponent<EFFECT_Rare>();
											}
										}
										if (manager.callingMob.nemesis.isElite)
										{
											if (existingRareEffect != null)
											{
												existingRareEffect.RemoveEffect();
											}
											eliteEffect = mobCharacter.gameObject.GetComponent<EFFECT_Elite>();
											if (eliteEffect == null)
											{
												mobCharacter.gameObject.AddComponent<EFFECT_Elite>();
											}
										}
										if (manager.callingMob.nemesis.isBoss)
										{
											mobCharacter.SetIsBoss(true);
										}
										if (!(manager.callingMob.nemesis.dmgMod <= 0))
										{
											mobCharacter.UpdateDamageMod(manager.callingMob.nemesis.dmgMod);
										}
										if (!(manager.callingMob.nemesis.healthMod <= 0))
										{
											healthEffect = mobCharacter.gameObject.GetComponent<EFFECT_ModHealth>();
											if (healthEffect == null)
											{
												healthEffect = mobCharacter.gameObject.AddComponent<EFFECT_ModHealth>();
											}
											// Adds to any health boost already on the component
											// rather than replacing it.
											healthEffect.healthBoost += manager.callingMob.nemesis.healthMod;
										}
										// Overrides the level set earlier, so a nemesis fights one
										// level above its explore mob.
										mobCharacter.SetMobLevel(manager.callingMob.MobLevel + 1);
									}
								}
								mobCharacter.inCombat = true;
								spawnedMob.name = mobCharacter.DisplayName + "_" + slotIndex;
								spawnedMob.AddComponent<MobCombatTargeter>().Init(manager, mobCharacter);
								battleAi = spawnedMob.AddComponent<Enemy_AI_Battle>();
								// Leveling runs before the AI Init when hacking, but after
								// Character.Init in a normal fight.
								if (manager.Hacking)
								{
									mobCharacter.InitMobLeveling();
								}
								battleAi.Init(mobCharacter, manager);
								lights = spawnedMob.GetComponentsInChildren<Light>(true);
								// Child lights tagged MobCombatLight are switched on. All other
								// child lights are destroyed.
								foreach (Light light in lights)
								{
									if (light.gameObject.tag == "MobCombatLight")
									{
										light.gameObject.SetActive(true);
									}
									else
									{
										Object.Destroy(light.gameObject);
									}
								}
								if (spawnedMob != null)
								{
									transforms = spawnedMob.GetComponentsInChildren<Transform>(true);
									foreach (Transform child in transforms)
									{
										if (child != null)
										{
											// SM_Init reaches the root and every child, including
											// inactive ones. Objects without a receiver are
											// ignored.
											child.gameObject.SendMessage("SM_Init", SendMessageOptions.DontRequireReceiver);
										}
									}
								}
								combatStartDestroyers = spawnedMob.GetComponentsInChildren<Destroy_OnCombatStart>(true);
								foreach (Destroy_OnCombatStart destroyer in combatStartDestroyers)
								{
									destroyer.SM_CombatStart();
								}
								// Untagged projectors are only deactivated, unlike untagged
								// lights, which are destroyed.
								projectors = spawnedMob.GetComponentsInChildren<Projector>(true);
								foreach (Projector projector in projectors)
								{
									if (projector.gameObject.tag == "MobCombatLight")
									{
										projector.gameObject.SetActive(true);
									}
									else
									{
										projector.gameObject.SetActive(false);
									}
								}
								spawnedMob.GetComponentInChildren<Animator>().runtimeAnimatorController = mobCharacter.GetBattleAnimController();
								spawnedMob.AddComponent<MobCombatAnimController>().Init(mobCharacter);
								manager._mobSlots[slotIndex].Occupy(mobCharacter);
								// The mob was instantiated with no parent, so its local position
								// equals its world position. The offset shifts it away from the
								// slot's position.
								spawnedMob.transform.localPosition += mobCharacter.GetMobBattleOffset();
								spawnedMob.transform.localScale = mobCharacter.GetMobBattleScalar();
								// The boost scales proportionally. A battle scalar of (1,1,1) with
								// a boost of 0.25 becomes (1.25,1.25,1.25), and the character's
								// stored scalar is adjusted to match.
								if (!(nemesisScaleBoost <= 0))
								{
									spawnedMob.transform.localScale += spawnedMob.transform.localScale * nemesisScaleBoost;
									mobCharacter.AdjustMobBattleScalar(nemesisScaleBoost);
								}
								Vector3 eulerAngles = spawnedMob.transform.localEulerAngles;
								eulerAngles.y = 0;
								spawnedMob.transform.localEulerAngles = eulerAngles;
								// Only slots 2 and 4 can mirror on X, and only when their slot
								// asks for it.
								if ((slotIndex == 2 || slotIndex == 4) && manager._mobSlots[slotIndex].FlipIfNeeded)
								{
									Vector3 flippedScale = spawnedMob.transform.localScale;
									flippedScale.x = -flippedScale.x;
									spawnedMob.transform.localScale = flippedScale;
								}
								mobCharacter.Init();
								if (!manager.Hacking)
								{
									mobCharacter.InitMobLeveling();
								}
								manager.mobCount++;
								// m1–m5 follow spawn order, not slot index, because skipped slots
								// do not count. If mobCount starts above zero, the new mobs land
								// in later m fields.
								mobNumber = manager.mobCount;
								if (mobNumber == 1)
								{
									manager.m1 = spawnedMob.GetComponent<Character>();
								}
								else if (mobNumber == 2)
								{
									manager.m2 = spawnedMob.GetComponent<Character>();
								}
								else if (mobNumber == 3)
								{
									manager.m3 = spawnedMob.GetComponent<Character>();
								}
								else if (mobNumber == 4)
								{
									manager.m4 = spawnedMob.GetComponent<Character>();
								}
								else if (mobNumber == 5)
								{
									manager.m5 = spawnedMob.GetComponent<Character>();
								}
							}
						}
						// The array always has 5 entries. Index k holds m(k+1), and it stays null
						// when that field is null.
						manager.mobArray = new Character[5];
						if (manager.m1 != null)
						{
							manager.mobArray[0] = manager.m1;
						}
						if (manager.m2 != null)
						{
							manager.mobArray[1] = manager.m2;
						}
						if (manager.m3 != null)
						{
							manager.mobArray[2] = manager.m3;
						}
						if (manager.m4 != null)
						{
							manager.mobArray[3] = manager.m4;
						}
						if (manager.m5 != null)
						{
							manager.mobArray[4] = manager.m5;
						}
						// Every combat effect of the calling mob is applied once to each non-null
						// mob in mobArray. Items that are not CombatEffect are coerced first.
						if (manager.callingMob != null && manager.callingMob.HasCombatEffects())
						{
							combatEffects = manager.callingMob.GetCombatEffects();
							if (combatEffects.Count > 0)
							{
								combatEffectEnumerator = UnityRuntimeServices.GetEnumerator(combatEffects);
								while (combatEffectEnumerator.MoveNext())
								{
									object current = combatEffectEnumerator.Current;
									if (!(current is CombatEffect))
									{
										current = RuntimeServices.Coerce(current, typeof(CombatEffect));
									}

									combatEffect = (CombatEffect)current;
									if (combatEffect != null)
									{
										foreach (Character mob in manager.mobArray)
										{
											if (mob != null)
											{
												appliedEffect = manager.ApplyCombatEffect(combatEffect.effectComponent, mob);
												UnityRuntimeServices.Update(combatEffectEnumerator, combatEffect);
												// An application that returns no Effect is skipped.
												// When one is returned, it takes the combat effect's
												// names and is initialised with that effect's amount
												// and duration.
												if (appliedEffect != null)
												{
													appliedEffect.display_name = combatEffect.display_name;
													UnityRuntimeServices.Update(combatEffectEnumerator, combatEffect);
													appliedEffect.internal_name = combatEffect.internal_name;
													UnityRuntimeServices.Update(combatEffectEnumerator, combatEffect);
													appliedEffect.Init(mob, null, combatEffect.amount, combatEffect.duration);
													UnityRuntimeServices.Update(combatEffectEnumerator, combatEffect);
												}
											}
										}
									}
								}
							}
						}
						// allMobs and mobArray refer to the same array instance.
						manager.allMobs = manager.mobArray;
						return YieldDefault(2);
				}

				manager.ApplyExploreModeEffects();
				if (manager.callingMob != null)
				{
					manager.callingMob.CheckForHealthSetting(manager.m1, 0);
					if (manager.m1 != null && !(manager.m1.GetHealth() > 0))
					{
						// The lead mob is never left dead after its health setting. Zero or
						// negative health becomes 10% of its maximum, so a max of 200 gives 20.
						manager.m1.SetHealth(manager.m1.GetMaxHealth() * 0.1f);
					}
					manager.callingMob.CheckForHealthSetting(manager.m2, 1);
					manager.callingMob.CheckForHealthSetting(manager.m3, 2);
					manager.callingMob.CheckForHealthSetting(manager.m4, 3);
					manager.callingMob.CheckForHealthSetting(manager.m5, 4);
				}
				// Any other mob at zero or less health is destroyed. Its entry stays in mobArray
				// and becomes a destroyed reference.
				foreach (Character mob in manager.mobArray)
				{
					if (mob != null && !(mob.GetHealth() > 0))
					{
						Object.Destroy(mob.gameObject);
					}
				}
				// Set only after cleanup, so anything polling this flag sees the final roster.
				manager.mobsPlaced = true;
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Enumerable wrapper over the icon setup state machine. Each enumeration gets fresh fields and
	/// shares only the manager.
	/// </summary>
	[Serializable]
	internal sealed class SetupIconsGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal CombatManager manager;

		public SetupIconsGenerator(CombatManager self_)
		{
			manager = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new SetupIconsEnumerator(manager);
		}

		[Serializable]
		internal sealed class SetupIconsEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int nextIconX;

			internal int combatantIndex;

			internal GameObject iconObject;

			internal BattleIcon battleIcon;

			internal BattleIcon[] battleIcons;

			internal float introDelay;

			internal int iconIntroIndex;

			internal int tabIndex;

			internal PlayerTab[] tabs;

			internal CombatManager manager;

			public SetupIconsEnumerator(CombatManager self_)
			{
				manager = self_;
			}

			/// <summary>
			/// State 2 resumes after an icon intro and moves to the next icon. State 3 resumes
			/// after a tab intro and moves to the next tab. The initial state builds every icon
			/// first.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;

					case 2:
						iconIntroIndex++;
						break;

					case 3:
						tabIndex++;
						break;

					default:
						nextIconX = 0;
						combatantIndex = 0;
						// Walks combatantsIcons by index and reads combatants at the same index,
						// so both arrays must line up.
						while (combatantIndex < manager.combatantsIcons.Length)
						{
							if (manager.battleIconPrefab == null)
							{
								manager.battleIconPrefab = (GameObject)Resources.Load("Prefabs/GUI/BattleIcon");
							}
							iconObject = null;
							// Hack programs on the player side get the hack-core icon. Each prefab
							// is loaded from Resources only once and cached on the manager.
							if (manager.Hacking && !manager.combatants[combatantIndex].isMob && manager.combatants[combatantIndex].isHackProgram)
							{
								if (manager.HackbattleIconPrefab == null)
								{
									manager.HackbattleIconPrefab = (GameObject)Resources.Load("Prefabs/GUI/BattleIcon_PlayerHackCore");
								}
								iconObject = Object.Instantiate(manager.HackbattleIconPrefab, manager.transform.position, Quaternion.identity);
							}
							else
							{
								iconObject = Object.Instantiate(manager.battleIconPrefab, manager.transform.position, Quaternion.identity);
							}
							battleIcon = iconObject.GetComponent<BattleIcon>();
							battleIcon.LinkCombatManagerScript(manager);
							battleIcon.Init();
							manager.combatants[combatantIndex].SetBattleIcon(iconObject);
							iconObject.name = "BI_" + manager.combatants[combatantIndex].DisplayName;
							manager.combatantsIcons[combatantIndex] = iconObject;
							battleIcon.SetBattleSprite(manager.combatants[combatantIndex].GetBattleSprite());
							manager.SetIconContainer(manager.combatants[combatantIndex], battleIcon);
							// Every icon starts at z 0 and y -35 at waiting scale. Only the first
							// combatant, the active one, is enlarged and has its TU bar hidden.
							Vector3 iconPosition = iconObject.transform.localPosition;
							iconPosition.z = 0;
							iconObject.transform.localPosition = iconPosition;
							iconPosition = iconObject.transform.localPosition;
							iconPosition.y = -35;
							iconObject.transform.localPosition = iconPosition;
							iconObject.transform.localScale = battleIcon.waitingPosition_scale;
							if (combatantIndex == 0)
							{
								iconObject.transform.localScale = battleIcon.activePosition_scale;
								battleIcon.ShowTuBar(false);
							}
							Vector2 anchoredPosition = battleIcon.trans.anchoredPosition;
							anchoredPosition.x = nextIconX;
							battleIcon.trans.anchoredPosition = anchoredPosition;
							// Layout example: the first icon sits at x 0 and the next x is width
							// plus activePosition_xBuffer. With width 100 and buffer 20, icon 1
							// sits at 120. With waiting scale 0.8 and xBuffer 10, icon 2 sits at
							// 120+80+10 = 210.
							if (combatantIndex >= 1)
							{
								nextIconX = (int)(battleIcon.trans.anchoredPosition.x + battleIcon.trans.rect.width * battleIcon.waitingPosition_scale.x + battleIcon.xBuffer);
							}
							else
							{
								nextIconX = (int)(battleIcon.trans.rect.width + battleIcon.activePosition_xBuffer);
								anchoredPosition = battleIcon.trans.anchoredPosition;
								anchoredPosition.x = 0;
								battleIcon.trans.anchoredPosition = anchoredPosition;
							}
							battleIcon.SetTu(manager.combatants[combatantIndex].GetTu());
							battleIcon.UpdateTuDisplay();
							combatantIndex++;
						}
						battleIcons = manager.BI_GetBattleIcons();
						// The position is stored, used as the target X, and stored again. The
						// second store records the state after the target is set.
						foreach (BattleIcon icon in battleIcons)
						{
							icon.StoreCurrentPosition();
							icon.SetTargetPosition(icon.GetStoredX());
							icon.StoreCurrentPosition();
						}
						introDelay = 0.05f;
						iconIntroIndex = 0;
						break;
				}

				// Resuming in state 3 skips the icon block, so tab intros continue where they left
				// off.
				if (_state != 3)
				{
					if (iconIntroIndex < battleIcons.Length)
					{
						battleIcons[iconIntroIndex].TriggerIntro();
						return Yield(2, new WaitForSeconds(introDelay));
					}
					tabIndex = 0;
					tabs = manager.cTabScripts;
				}
				// Null tab entries are skipped without a wait. Only real tabs cost one intro delay
				// each.
				while (tabIndex < tabs.Length)
				{
					if (tabs[tabIndex] != null)
					{
						tabs[tabIndex].TriggerIntro();
						return Yield(3, new WaitForSeconds(introDelay));
					}
					tabIndex++;
				}
				YieldDefault(1);
				return false;
			}
		}
	}
}
