public partial class CombatManager : UnityEngine.MonoBehaviour, CameraListener {
	internal sealed partial class BI_PushRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal sealed partial class Enumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			/// <summary>
			/// Each resume continues from the saved `_state`. The first call (the default state)
			/// applies the daze and sets up the move. State 2 starts the icon animation, state 3
			/// settles every icon, and state 1 means the routine has finished.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					// Stops any running lerp and records the icon's current position as the start
					// point, so the new move to `targetX` begins from where the icon is now.
					characterIcon.SetIsMoving(false);
					characterIcon.ResetLerp();
					characterIcon.StoreCurrentPosition();
					characterIcon.SetTargetPosition(targetX);
					characterIcon.SetIsMoving(true);
					return Yield(3, new UnityEngine.WaitForSeconds(0.5f));
				case 3:
					battleIcons = manager.BI_GetBattleIcons();
					settleIndex = 0;
					settleIcons = battleIcons;
					settleCount = settleIcons.Length;
					// Freezes every icon at its current position, so the shift and the array
					// refresh below start from settled positions.
					for (; settleIndex < settleCount; settleIndex++) {
						settleIcons[settleIndex].SetIsMoving(false);
						settleIcons[settleIndex].ResetLerp();
						settleIcons[settleIndex].StoreCurrentPosition();
					}
					manager.StartCoroutine(manager.ShiftOver(false));
					manager.UpdateMobArray();
					manager.UpdatePlayerArray();
					YieldDefault(1);
					return false;
				}
				// Unity's bool conversion treats a destroyed character as false, so a character
				// removed before this runs ends the routine with no effect.
				if (!character) {
					return false;
				}
				// Every `Effect` on the character can adjust the incoming daze, and the
				// adjustments are summed. For example, with `tuAmount` 4 and two effects returning
				// -1 and -3, `tuAmount` becomes 0 and the daze is negated.
				effects = character.gameObject.GetComponents<Effect>();
				dazeModifier = 0;
				effectIndex = 0;
				loopEffects = effects;
				effectCount = loopEffects.Length;
				for (; effectIndex < effectCount; effectIndex++) {
					dazeModifier += loopEffects[effectIndex].IncomingDaze(tuAmount);
				}
				tuAmount += dazeModifier;
				if (tuAmount <= 0) {
					UnityEngine.MonoBehaviour.print("Daze negated on " + character + "!!!");
					return false;
				}
				characterIcon = character.GetBattleIconScript();
				battleIcons = manager.BI_GetBattleIcons();
				filteredIcons = new UnityScript.Lang.Array();
				passedIcons = new UnityScript.Lang.Array();
				highestOtherIcon = null;
				unusedIndex = -1;
				icon = null;
				targetX = 0;
				if (character.isMob) {
					// Only mobs get the particle, spawned at their hit-effect position.
					dazeParticle = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/EFX/Effects/Other/Generic_DazeEffectParticle"), character.myHitFx.transform.position, UnityEngine.Quaternion.identity);
				}
				if (!isFast) {
					passCheckIndex = 0;
					passCheckIcons = battleIcons;
					passCheckCount = passCheckIcons.Length;
					for (; passCheckIndex < passCheckCount; passCheckIndex++) {
						// Keeps only icons the character will pass. With a current tu of 10 and
						// `tuAmount` 5, only icons whose tu is above 15 stay. The character's own
						// icon and null entries are always dropped.
						if (passCheckIcons[passCheckIndex] == null || passCheckIcons[passCheckIndex] == characterIcon || passCheckIcons[passCheckIndex].tu <= characterIcon.tu + tuAmount) {
							continue;
						}
						filteredIcons.Push(passCheckIcons[passCheckIndex]);
					}
					passedIcons = filteredIcons;
					battleIcons = (BattleIcon[])filteredIcons.ToBuiltin(typeof(BattleIcon));
				}
				icon = manager.BI_GetHighestTu(battleIcons);
				// Outside the fast path, the list passed in excludes the character's own icon. So
				// this early exit, which changes tu without any movement, is reached from the
				// unfiltered fast list.
				if (icon == characterIcon) {
					characterIcon.SetTu(characterIcon.tu + tuAmount);
					characterIcon.UpdateTuDisplay();
					return false;
				}
				if (characterIcon) {
					characterIcon.SetTu(characterIcon.tu + tuAmount);
					characterIcon.UpdateTuDisplay();
				}
				// A true isFast updates tu only and skips the bar animation entirely.
				if (isFast) {
					YieldDefault(1);
					return false;
				}
				// With no passed icon found, the target is placed just right of the highest-tu
				// icon other than the character. It is one scaled width plus `xBuffer` beyond that
				// icon's x.
				if (icon == null || icon == characterIcon) {
					battleIcons = manager.BI_GetBattleIcons();
					filteredIcons = new UnityScript.Lang.Array();
					otherCheckIndex = 0;
					otherCheckIcons = battleIcons;
					otherCheckCount = otherCheckIcons.Length;
					for (; otherCheckIndex < otherCheckCount; otherCheckIndex++) {
						if (otherCheckIcons[otherCheckIndex] == null || otherCheckIcons[otherCheckIndex] == characterIcon) {
							continue;
						}
						filteredIcons.Push(otherCheckIcons[otherCheckIndex]);
					}
					battleIcons = (BattleIcon[])filteredIcons.ToBuiltin(typeof(BattleIcon));
					highestOtherIcon = manager.BI_GetHighestTu(battleIcons);
					targetX = highestOtherIcon.trans.anchoredPosition.x + highestOtherIcon.trans.rect.width * highestOtherIcon.waitingPosition_scale.x + highestOtherIcon.xBuffer;
				}
				else {
					// `filteredIcons` is the same array stored in `passedIcons`. Each passed icon
					// is shifted right by its own scaled width plus `xBuffer`, which opens a gap
					// for the character.
					passedIconEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(filteredIcons);
					while (passedIconEnumerator.MoveNext()) {
						current = passedIconEnumerator.Current;
						icon = current as BattleIcon;
						UnityScript.Lang.UnityRuntimeServices.Update(passedIconEnumerator, current);
						shiftedX = icon.trans.anchoredPosition.x + icon.trans.rect.width * icon.waitingPosition_scale.x + icon.xBuffer;
						anchoredPosition = icon.trans.anchoredPosition;
						anchoredPosition.x = shiftedX;
						icon.trans.anchoredPosition = anchoredPosition;
					}
				}
				passedBattleIcons = passedIcons.ToBuiltin(typeof(BattleIcon)) as BattleIcon[];
				// When icons were passed, the character's target is instead just left of the
				// lowest-tu passed icon. It is offset by that icon's scaled width plus buffer, and
				// this overrides the value set above.
				if (passedBattleIcons.Length > 0) {
					lowestPassedIcon = manager.BI_GetLowestTu(passedBattleIcons);
					if (lowestPassedIcon != characterIcon) {
						targetX = lowestPassedIcon.trans.anchoredPosition.x - (lowestPassedIcon.trans.rect.width * lowestPassedIcon.waitingPosition_scale.x + lowestPassedIcon.xBuffer);
					}
				}
				// Waits half a second after the other icons shift before the character's icon
				// starts moving.
				return Yield(2, new UnityEngine.WaitForSeconds(0.5f));
			}
		}
	}
	[System.Serializable]
	internal sealed class UpdateCrewStatusBarsRoutine : Boo.Lang.GenericGenerator<object> {
		internal CombatManager manager;
		public UpdateCrewStatusBarsRoutine(CombatManager self_) {
			manager = self_;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new Enumerator(manager);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
			internal CombatManager manager;
			public Enumerator(CombatManager self_) {
				manager = self_;
			}
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					// The cached `crewStatus` is checked again here because it may have been
					// destroyed during the yield.
					if (manager.crewStatus) {
						CrewStatus.GetInstance().UpdateCrewStatus();
					}
					YieldDefault(1);
					return false;
				}
				// The instance is cached on the manager before yielding, so the update runs one
				// step later against an already-resolved reference.
				if (!manager.crewStatus) {
					manager.crewStatus = CrewStatus.GetInstance();
				}
				return YieldDefault(2);
			}
		}
	}
	[System.Serializable]
	internal sealed class SetHealthInstantlyOnResumeRoutine : Boo.Lang.GenericGenerator<object> {
		internal BattleIcon icon;
		internal Character character;
		public SetHealthInstantlyOnResumeRoutine(BattleIcon i, Character c) {
			icon = i;
			character = c;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new Enumerator(icon, character);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
			internal BattleIcon icon;
			internal Character character;
			public Enumerator(BattleIcon i, Character c) {
				icon = i;
				character = c;
			}
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					// Yields twice before applying health, giving other code two steps to run
					// first.
					return YieldDefault(3);
				case 3:
					// Both references are checked after the waits because either object may have
					// been destroyed in the meantime. The health is truncated to an int before
					// being set.
					if (icon && character) {
						icon.SetHealthInstantly((int)character.GetHealth());
					}
					YieldDefault(1);
					return false;
				}
				return YieldDefault(2);
			}
		}
	}
}
