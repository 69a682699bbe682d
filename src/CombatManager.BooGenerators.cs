/*
 * Drives several combat coroutines as generator objects, each holding a reference to the combat
 * manager and working on its fields. The confused or charmed player turn is an explicit state
 * machine. MoveNext switches on _state, each Yield call names the state to resume in after a wait,
 * and the helper methods pass control from effect updates to the alive check to ability choice.
 * The smaller generators run straight-line sequences: a stunned turn that spends TU, delayed
 * canvas fades, resetting battle state before a fight, placing mobs before ordering turns, tearing
 * down the battle on the way back to exploration or hacking, and the hacking approach that either
 * begins combat or ends it as a win. The begin-combat generator builds a fresh enumerator for each
 * enumeration.
 */
using System;
using System.Collections;

public partial class CombatManager
{
    internal sealed partial class ResolveConfusedPlayerGenerator
    {
        internal sealed partial class ResolveConfusedPlayerEnumerator
        {
            /// <summary>
            /// Execution starts in the default branch, which puts targeting into "resolving" and
            /// waits combatSpeed before state 2. State 1 returns false and ends the enumeration;
            /// several branches set it through YieldDefault(1) before returning false themselves.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // isCharm picks charmed over confused; the same flag later decides whether the
                        // target comes only from players or from any character.
                        if (isCharm) manager.CreateMessage(manager.activeCharacter.GetName() + " is charmed...", 1f); else manager.CreateMessage(manager.activeCharacter.GetName() + " is confused...", 1f);
                        // Effects are updated only when an active character exists; otherwise
                        // control goes straight to the alive check.
                        effects = null;
                        effectDelay = 0;
                        if (manager.activeCharacter)
                        {
                            effects = manager.activeCharacter.gameObject.GetComponents<Effect>();
                            // The index and count live in fields because the effect loop pauses
                            // and resumes across states.
                            effectIndex = 0;
                            loopEffects = effects;
                            effectCount = loopEffects.Length;
                            return UpdateEffects();
                        }
                        return CheckAlive();
                    // State 3 resumes after an effect's pause and moves past that effect before
                    // continuing the loop.
                    case 3:
                        effectIndex++;
                        return UpdateEffects();
                    // State 4 follows the half-second wait taken after the character was found
                    // dead, and the turn ends there.
                    case 4:
                        UnityEngine.MonoBehaviour.print("ACTIVE CHARACTER DIED WHILE STUNNED!");
                        manager.ActiveCharacterDied();
                        return false;
                    case 5:
                        return ChooseAbility();
                    case 6:
                        manager.ResetTuArrow();
                        manager.StartCoroutine(manager.DoStunnedCharacterTurn(manager.activeCharacter, tuCost));
                        return false;
                    // A missing target, or a target equal to the caster, means no attack. After
                    // one second, state 8 then falls back to the stunned-turn path with the TU
                    // cost already chosen.
                    case 7:
                        if (target && target != manager.activeCharacter)
                        {
                            ability.SetCasterAndTarget(manager.activeCharacter, target);
                            manager.DoAbilityUse(ability, manager.activeCharacter, target, tuCost);
                            YieldDefault(1);
                            return false;
                        }
                        return Yield(8, new UnityEngine.WaitForSeconds(1f));
                    case 8:
                        manager.ResetTuArrow();
                        manager.StartCoroutine(manager.DoStunnedCharacterTurn(manager.activeCharacter, tuCost));
                        YieldDefault(1);
                        return false;
                    default:
                        manager.CombatTargetingScript.SetState("resolving");
                        return Yield(2, new UnityEngine.WaitForSeconds(manager.combatSpeed));
                }
            }

            private bool UpdateEffects()
            {
                // Each non-null effect is updated in order, and the first positive delay pauses
                // the loop; once all effects are done, the alive check follows. Delays of 0, 1.5
                // and 0 pause once, for 1.5 seconds, after the second effect.
                for (; effectIndex < effectCount; effectIndex++)
                {
                    if (loopEffects[effectIndex])
                    {
                        effectDelay = loopEffects[effectIndex].EffectUpdate();
                        if (effectDelay > 0)
                        {
                            return Yield(3, new UnityEngine.WaitForSeconds(effectDelay));
                        }
                    }
                }
                return CheckAlive();
            }

            private bool CheckAlive()
            {
                // A dead character waits half a second and goes to state 4. A living one starts
                // the manager's DeathUpdate without waiting on it and moves on to ability choice
                // at the next resume.
                if (!manager.activeCharacter.GetIsAlive())
                {
                    return Yield(4, new UnityEngine.WaitForSeconds(0.5f));
                }
                manager.StartCoroutine(manager.DeathUpdate());
                return YieldDefault(5);
            }

            private bool ChooseAbility()
            {
                ability = null;
                // Shoot wins over Strike when both components exist. tuCost starts as the equipped
                // weapon's TUCost and is replaced by the chosen ability's cost.
                shoot = manager.activeCharacter.gameObject.GetComponent<Ability_Shoot>();
                strike = manager.activeCharacter.gameObject.GetComponent<Ability_Strike>();
                tuCost = manager.activeCharacter.Inventory.GetWeapon().TUCost;
                target = null;
                if (shoot)
                {
                    ability = shoot;
                    ability.SetCasterAndTarget(manager.activeCharacter, null);
                    tuCost = shoot.GetTuCost();
                }
                else if (strike)
                {
                    ability = strike;
                    ability.SetCasterAndTarget(manager.activeCharacter, null);
                    tuCost = strike.GetTuCost();
                }
                else
                {
                    // With neither ability, the weapon TU cost stays, the TU position is still
                    // calculated, and after combatSpeed state 6 runs an ordinary stunned turn.
                    UnityEngine.Debug.LogError("Confused player " + manager.activeCharacter + " has neither Strike or Shoot available on their gameobject - using Stun turn");
                    manager.CalculateTuPosition(tuCost);
                    return Yield(6, new UnityEngine.WaitForSeconds(manager.combatSpeed));
                }
                manager.CalculateTuPosition(tuCost);
                // Charmed characters pick from players only, confused ones from any character. The
                // active character is passed in, and a result equal to it still counts as no
                // action below.
                if (isCharm) target = manager.GetRandomPlayer(manager.activeCharacter); else target = manager.GetRandomCharacter(manager.activeCharacter);
                if (!target || target == manager.activeCharacter) manager.CreateMessage(manager.activeCharacter.GetName() + " takes no action...", 2f); else manager.CreateMessage(manager.activeCharacter.GetName() + " attacks " + target.GetName() + "!", 2f);
                // The message stays up for 2 seconds, but the attack fires after a 1 second wait
                // in state 7.
                return Yield(7, new UnityEngine.WaitForSeconds(1f));
            }
        }
    }

    [Serializable]
    internal sealed class DoStunnedCharacterTurnGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal Character character;
        internal int tuPenalty;
        internal CombatManager self_;
        public DoStunnedCharacterTurnGenerator(Character character, int tuPenalty, CombatManager self_)
        {
            this.character = character;
            this.tuPenalty = tuPenalty;
            this.self_ = self_;
        }
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
        {
            // The penalty is written both to the manager's tu and to the character's usedTu before
            // the wait. AbilityComplete(0) then closes the turn the same way a finished ability
            // does.
            self_.tu = tuPenalty;
            character.usedTu = tuPenalty;
            yield return new UnityEngine.WaitForSeconds(self_.combatSpeed);
            self_.AbilityComplete(0f);
        }
    }

    [Serializable]
    internal sealed class ActivateBattleCanvasGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal float delay;
        internal CombatManager self_;
        public ActivateBattleCanvasGenerator(float delay, CombatManager self_)
        {
            this.delay = delay;
            this.self_ = self_;
        }
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
        {
            // With a zero or negative delay, the fade call runs on the first step with no wait at
            // all.
            if (delay > 0)
            {
                yield return new UnityEngine.WaitForSeconds(delay);
            }
            self_.CanvasAlphaUp();
        }
    }

    [Serializable]
    internal sealed class DeactivateBattleCanvasGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal float delay;
        internal CombatManager self_;
        public DeactivateBattleCanvasGenerator(float delay, CombatManager self_)
        {
            this.delay = delay;
            this.self_ = self_;
        }
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
        {
            // Same pattern as activation, ending in CanvasAlphaDown instead.
            if (delay > 0)
            {
                yield return new UnityEngine.WaitForSeconds(delay);
            }
            self_.CanvasAlphaDown();
        }
    }

    [Serializable]
    internal sealed class ResetCombatGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal CombatManager self_;
        public ResetCombatGenerator(CombatManager self_) => this.self_ = self_;
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            // Resets menus, meters, flags, slot references and camera transforms so that a new
            // fight starts from known values, all within a single frame.
            self_.ESCMenu.SetActive(false);
            self_.ESCMenu_BG.SetActive(false);
            self_.ESCMenu_Main.SetActive(false);
            self_.BTN_SetInEscapeMenu(false);
            self_.scroller.Reset();
            // The listener lists are replaced with new empty lists rather than cleared, so
            // anything still holding an old list keeps its contents.
            self_.mobAddListeners = new System.Collections.Generic.List<Ability>();
            self_.playerDeathListeners = new System.Collections.Generic.List<UnityEngine.GameObject>();
            ContextualCursor.ClearContextTextImmediate();
            if (TpNotifier.GetInstance()) TpNotifier.GetInstance().Hide();
            self_.loot = null;
            self_.wiped = false;
            // Alpha is set to 0 before the canvas is activated, so the canvas becomes active fully
            // transparent.
            self_.CanvasAlphaSet(0f);
            self_.battleCanvas.SetActive(true);
            self_.deadMobsTriggered = false;
            self_.deadMobsTimer = 0;
            FloatingCombatTextManager.GetInstance().CombatStart();
            if (UI_EffectLongList.GetInstance()) UI_EffectLongList.GetInstance().Close();
            if (self_.protoCine)
            {
                self_.protoCine.gameObject.SetActive(false);
                self_.protoMal = false;
            }
            // Looked up by the object name BattleOutro only when not already assigned; playerInfo
            // below follows the same rule.
            if (self_.BattleOutroScript == null) self_.BattleOutroScript = UnityEngine.GameObject.Find("BattleOutro").GetComponent<UI_BattleOutro>();
            self_.CombatMusicTrack_Override = MusicPlayer.SongName.Null;
            self_.DEBUG_OP = false;
            self_.DebugMobAbilityInUse = false;
            self_.mobSelect = 0;
            self_.ToggleFleeOverlay(false);
            self_.fadeToBlack.SetActive(false);
            self_.fightOverFlee = false;
            self_.fightOverWin = false;
            self_.fightOver = false;
            FadeCanvasGroup[] groups = self_.canvasGroupElements;
            for (int i = 0; i < groups.Length; i++) if (groups[i]) groups[i].SetAlpha(1f);
            if (self_.malMeter) self_.malMeter.ForceClose();
            if (self_.voidMeter) self_.voidMeter.ForceClose();
            if (self_.forceMeter) self_.forceMeter.ForceClose();
            if (self_.junkMeter) self_.junkMeter.ForceClose();
            self_.isAmbush = false;
            self_.isFlanking = false;
            self_.isBossFight = false;
            self_.specialIntro = string.Empty;
            if (!self_.playerInfo) self_.playerInfo = UnityEngine.GameObject.Find("PlayerInfo_Instance").GetComponent<PlayerInfo>();
            self_.activeCharacter = null;
            self_.previousActiveCharacter = null;
            // Only the x of the TU arrow is moved to -200; y and z keep their values.
            int arrowStartX = -200;
            UnityEngine.Vector3 arrowPosition = self_.tuArrow.gameObject.transform.localPosition;
            arrowPosition.x = arrowStartX;
            self_.tuArrow.gameObject.transform.localPosition = arrowPosition;
            self_.playerCount = 0;
            self_.mobCount = 0;
            self_.c1 = null;
            self_.c2 = null;
            self_.c3 = null;
            self_.c4 = null;
            self_.m1 = null;
            self_.m2 = null;
            self_.m3 = null;
            self_.m4 = null;
            // Every battle icon's GameObject is destroyed; Unity carries out the destruction at
            // the end of the frame.
            BattleIcon[] icons = self_.BI_GetBattleIcons();
            for (int i = 0; i < icons.Length; i++) UnityEngine.Object.Destroy(icons[i].gameObject);
            // The background camera mover and the battle UI are both returned to the same local
            // position with zero rotation.
            self_.BattleBgCamMover.transform.localPosition = new UnityEngine.Vector3(0f, -499.5f, -0.55f);
            self_.BattleBgCamMover.transform.localEulerAngles = UnityEngine.Vector3.zero;
            self_.BattleUi.gameObject.transform.localPosition = new UnityEngine.Vector3(0f, -499.5f, -0.55f);
            self_.BattleUi.gameObject.transform.localEulerAngles = UnityEngine.Vector3.zero;
            yield return null;
        }
    }

    [Serializable]
    internal sealed class SetUpBattleGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal CombatManager self_;
        public SetUpBattleGenerator(CombatManager self_) => this.self_ = self_;
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            // PlaceMobs is started without waiting, and the three single-frame yields put
            // DetermineBattleOrder three frames after placement begins.
            self_.StartCoroutine(self_.PlaceMobs());
            yield return null;
            yield return null;
            yield return null;
            self_.DetermineBattleOrder();
        }
    }

    [Serializable]
    internal sealed class LeaveCombatGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal CombatManager self_;
        public LeaveCombatGenerator(CombatManager self_) => this.self_ = self_;
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            // Time scale is released and auto battle turned off before teardown. Two frames then
            // pass after clearing the battle box before shouts stop and the battle room is
            // destroyed.
            Game.ReleaseTimeScale();
            self_.DEBUG_isAutoBattle = false;
            self_.ClearBattleBox();
            yield return null;
            yield return null;
            ShoutOut.GetInstance().StopAllShouts();
            if (UI_EffectLongList.GetInstance()) UI_EffectLongList.GetInstance().Close();
            if (self_.myBattleRoom != null) UnityEngine.Object.Destroy(self_.myBattleRoom.gameObject);
            // The mob slots are walked with a runtime enumerator. Items that are not CombatMobSlot
            // are coerced, and each non-null slot is cleared and written back through the
            // enumerator with Update.
            IEnumerator slots = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(self_._mobSlots);
            while (slots.MoveNext())
            {
                object current = slots.Current;
                if (!(current is CombatMobSlot)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(CombatMobSlot));
                CombatMobSlot slot = (CombatMobSlot)current;
                if (slot != null)
                {
                    slot.Clear();
                    UnityScript.Lang.UnityRuntimeServices.Update(slots, slot);
                }
            }
            // The counts and the c1..c4 and m1..m4 references are cleared, as ResetCombat also
            // does; one more frame then passes before the battle UI is hidden.
            self_.playerCount = 0;
            self_.mobCount = 0;
            self_.c1 = null;
            self_.c2 = null;
            self_.c3 = null;
            self_.c4 = null;
            self_.m1 = null;
            self_.m2 = null;
            self_.m3 = null;
            self_.m4 = null;
            yield return null;
            self_.battleCanvas.SetActive(false);
            // Outside hacking, the battle background camera is turned off and the environment,
            // containers and minimap are restored. Hacking fights leave those objects as they are.
            if (!self_.Hacking) self_.BattleBgCam.gameObject.SetActive(false);
            self_.BattleUi.gameObject.SetActive(false);
            self_.BattleUiGo.SetActive(false);
            if (UI_EffectLongList.GetInstance()) UI_EffectLongList.GetInstance().Close();
            // The battle canvas is faded down with no delay.
            self_.StartCoroutine(self_.DeactivateBattleCanvas(0));
            if (!self_.Hacking)
            {
                self_.enviroMap.SetActive(true);
                self_.containers.SetActive(true);
                if (self_.minimap) self_.minimap.SetActive(true);
            }
            self_.ExploreCam.enabled = true;
            self_.ExploreUi.enabled = true;
            self_.UiEffectCam.enabled = true;
            if (!self_.Hacking)
            {
                self_.ExploreUIView.ActivateUIView();
                self_.ExploreUIView.OnEndTransitionIn();
            }
            // The fade-in is given this manager as its listener.
            CameraFader.GetInstance().FadeIn(self_, 1f);
            // Returning to the "hacking" game state also requires HC, and the state is set before
            // HC is told combat is complete. Doors are checked only outside hacking.
            if (self_.Hacking && self_.HC != null)
            {
                self_.MainScript.SetGameState("hacking");
                self_.HC.CombatComplete();
            }
            if (!self_.Hacking && Game.GetMap()) Game.GetMap().CheckDoors();
        }
    }

    [Serializable]
    internal sealed class HackingApproachGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal bool combatWillTrigger;
        internal CombatManager self_;
        public HackingApproachGenerator(bool combatWillTrigger, CombatManager self_)
        {
            this.combatWillTrigger = combatWillTrigger;
            this.self_ = self_;
        }
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
        {
            // The approach animation gets a fixed 3 seconds. If combat will trigger, the battle UI
            // is enabled, the canvas fades up after BattleCanvasDelay and BeginCombat starts after
            // the same wait. Otherwise EndFightWin runs without any combat.
            self_.myBattleRoom.HackingAnim("Approach");
            yield return new UnityEngine.WaitForSeconds(3f);
            if (combatWillTrigger)
            {
                self_.BattleUi.gameObject.SetActive(true);
                self_.BattleUi.enabled = true;
                self_.StartCoroutine(self_.ActivateBattleCanvas(self_.BattleCanvasDelay));
                yield return new UnityEngine.WaitForSeconds(self_.BattleCanvasDelay);
                self_.StartCoroutine(self_.BeginCombat());
            }
            else
            {
                self_.StartCoroutine(self_.EndFightWin());
            }
        }
    }

    [Serializable]
    internal sealed partial class BeginCombatGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal CombatManager manager;
        public BeginCombatGenerator(CombatManager self_) => manager = self_;
        /// <summary>
        /// Each call builds a new enumerator that holds only the manager, so enumerating twice runs
        /// the sequence twice from the start.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() => new CombatManager.BeginCombatGenerator.BeginCombatEnumerator(manager);
        [Serializable]
        internal sealed partial class BeginCombatEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// These fields mirror the values BeginCombat uses. As fields of the enumerator, they
            /// survive between resumptions.
            /// </summary>
            internal UnityEngine.GameObject contextText;
            internal Character a_mob;
            internal UnityEngine.Transform[] comps;
            internal UnityEngine.Transform comp;
            internal Character a_character;
            internal Ability a_ability;
            internal System.Collections.IEnumerator partyEnumerator;
            internal Character a_passiveCharacter;
            internal Ability[] passiveAbilities;
            internal Ability a_passiveAbility;
            internal System.Collections.IEnumerator passivePartyEnumerator;
            internal UnityEngine.GameObject tutorialHoMax;
            internal Character a_player;
            internal InventoryItem a_item;
            internal InventoryItem itemA;
            internal float randomCost;
            internal EFFECT_ModTuCosts swiftnessEffect;
            internal System.Collections.IEnumerator gearEnumerator;
            internal int mobIndex;
            internal Character[] mobs;
            internal int mobSlotCount;
            internal int compIndex;
            internal UnityEngine.Transform[] loopComps;
            internal int compCount;
            internal int abilityIndex;
            internal Ability[] equippedAbilities;
            internal int abilityCount;
            internal int passiveAbilityIndex;
            internal Ability[] loopPassiveAbilities;
            internal int passiveAbilityCount;
            internal int playerIndex;
            internal Character[] players;
            internal int playerSlotCount;
            internal CombatManager manager;
            /// <summary>
            /// The constructor stores only the manager; every other field starts at its default
            /// value.
            /// </summary>
            public BeginCombatEnumerator(CombatManager self_) => manager = self_;
        }
    }
}
