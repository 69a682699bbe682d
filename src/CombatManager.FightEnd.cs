/*
 * Ends a battle in one of four ways: flee, win, loss or abort. Each ending broadcasts combat-over
 * messages to objects under the battle box and the player, copies state from the in-battle
 * characters c1–c4 back onto the party's original characters, and resets ability cooldowns. The
 * win path also works out experience per character and fills the outro screen. Flee and win both
 * reach BattleOutroComplete, which handles loot and then goes through LootComplete into the
 * ExitCombat coroutine that restores explore mode. InCombat, wiped and exitingCombat stop an
 * ending from running twice, and Hacking switches most steps to their hacking versions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Corale.Colore.Core;
using Color = Corale.Colore.Core.Color;
using System.Linq;

public partial class CombatManager : MonoBehaviour, CameraListener
{
    /// <summary>
    /// Hides the battle HUD. Each battle icon gets FightOverWin, each open resource meter is
    /// force-closed, and each canvas group fades out. Called by the flee, win and lose paths alike.
    /// The checks use Unity's destroyed-object test, so entries that were already destroyed are
    /// skipped instead of being dereferenced.
    /// </summary>
    private void ClearBattleUi()
    {
        BattleIcon[] battleIconScripts = BI_GetBattleIcons();
        {
            int i = 0;
            for (; (i < battleIconScripts.Length); i++)
            {
                BattleIcon ui = battleIconScripts[i];
                if (ui)
                    ui.FightOverWin();
            }
        }
        if (malMeter)
        {
            malMeter.ForceClose();
        }
        if (voidMeter)
        {
            voidMeter.ForceClose();
        }
        if (forceMeter)
        {
            forceMeter.ForceClose();
        }
        if (junkMeter)
        {
            junkMeter.ForceClose();
        }
        {
            int i = 0;
            for (; (i < canvasGroupElements.Length); i++)
            {
                FadeCanvasGroup uaa = canvasGroupElements[i];
                if (uaa)
                    uaa.FadeOut();
            }
        }
    }
    
    /// <summary>
    /// Runs the whole flee teardown in one synchronous call and ends in BattleOutroComplete.
    /// Because fightOverFlee is true there, any loot is emptied rather than shown.
    /// </summary>
    public virtual void EndFightFlee()
    {
        var self = this;
        // This reset happens before the InCombat check, so even a call that does nothing else
        // still drops any objectives queued for a win.
        onVictoryCompleteTheseObjectives = new List<String>();
        BattleCanvasDelay = 0;
        // InCombat is the re-entry guard. It is cleared right below, before any teardown, so a
        // nested or repeated call returns here.
        if ((!InCombat))
        {
            return;
        }
        InCombat = false;
        self.ClearBattleUi();
        // BattleOutroComplete and LootComplete read fightOverFlee. It makes them discard loot and
        // skip the loot cache and the usual mob defeat.
        fightOverFlee = true;
        fightOver = true;
        {
            int i = 0;
            for (; (i < cTabScripts.Length); i++)
            {
                PlayerTab ui = cTabScripts[i];
                if (ui != null)
                    ui.CombatOver();
            }
        }
        // Each flee stuns the mob for GetFleeStunDuration and lowers its fleeMod by 20. Repeated
        // flees add up with no floor applied here, for example 30, then 10, then -10.
        if (callingMob)
        {
            callingMob.PlayerFledCombat(GetFleeStunDuration());
            callingMob.fleeMod = (callingMob.fleeMod - 20);
            Game.OnPlayerFleeCombat(callingMob);
            // The current health of each enemy slot m1..m5 is recorded on the mob under index
            // 0..4. An empty slot records nothing for its index.
            if (m1)
                callingMob.AddHealthSetting(0, m1.GetHealth());
            if (m2)
                callingMob.AddHealthSetting(1, m2.GetHealth());
            if (m3)
                callingMob.AddHealthSetting(2, m3.GetHealth());
            if (m4)
                callingMob.AddHealthSetting(3, m4.GetHealth());
            if (m5)
                callingMob.AddHealthSetting(4, m5.GetHealth());
            // A mob flagged preventsFlee or isBoss is still handed to MobPlacer as defeated when
            // the player flees. LootComplete skips this call on a flee, so this is the only place
            // that happens for a flee.
            if ((callingMob.preventsFlee != false)
                        || (callingMob.isBoss != false))
            {
                MobPlacer.GetInstance().Defeated(callingMob);
            }
        }
        if (BattleBox != null)
        {
            // GetComponentsInChildren returns the BattleBox itself plus its active descendants.
            // Because of DontRequireReceiver, objects without RemoveEffect or SM_CombatOver are
            // ignored. RemoveEffect is always sent before SM_CombatOver on the same object.
            Transform[] trans = BattleBox.GetComponentsInChildren<Transform>();
            {
                int i = 0;
                for (; (i < trans.Length); i++)
                {
                    Transform uaa = trans[i];
                    if (uaa != null)
                    {
                        uaa.gameObject.SendMessage("RemoveEffect", SendMessageOptions.DontRequireReceiver);
                        uaa.gameObject.gameObject.SendMessage("SM_CombatOver", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        {
            // Only the living selected party characters get CombatOver on their Ability
            // components. Before the cast, elements that are not already Character are converted
            // through RuntimeServices.Coerce.
            IEnumerator livingEnumerator = UnityRuntimeServices.GetEnumerator(Game.GetPlayerInfo().Party.GetSelectedCharacters_Living());
            while (livingEnumerator.MoveNext())
            {
                object currentLiving = livingEnumerator.Current;
                if ((!(currentLiving is Character)))
                    currentLiving = RuntimeServices.Coerce(currentLiving, typeof(Character));
                Character c = ((Character)(currentLiving));
                if (c)
                {
                    Ability[] abilities = c.gameObject.GetComponentsInChildren<Ability>();
                    UnityRuntimeServices.Update(livingEnumerator, c);
                    {
                        int i = 0;
                        for (; (i < abilities.Length); i++)
                        {
                            Ability uab = abilities[i];
                            if (uab)
                                uab.CombatOver();
                        }
                    }
                }
            }
        }
        // The player hierarchy gets only SM_CombatOver, not RemoveEffect.
        if (playerInfo.gameObject != null)
        {
            Transform[] trans = playerInfo.gameObject.GetComponentsInChildren<Transform>();
            {
                int i = 0;
                for (; (i < trans.Length); i++)
                {
                    Transform uac = trans[i];
                    if (uac)
                        uac.gameObject.SendMessage("SM_CombatOver", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        self.MP().BattleFlee();
        // c1–c4 are the battle-side characters, and CopyTo writes each one back onto the original
        // at the same slot. The Count checks skip a slot when there are fewer originals than
        // battle characters.
        if ((c1 != null) 
                    && (_originalCharacters.Count > 0))
        {
            c1.CopyTo(_originalCharacters[0]);
        }
        if ((c2 != null) 
                    && (_originalCharacters.Count > 1))
        {
            c2.CopyTo(_originalCharacters[1]);
        }
        if ((c3 != null) 
                    && (_originalCharacters.Count > 2))
        {
            c3.CopyTo(_originalCharacters[2]);
        }
        if ((c4 != null) 
                    && (_originalCharacters.Count > 3))
        {
            c4.CopyTo(_originalCharacters[3]);
        }
        {
            // Mercenaries among characterScripts leave the party's combat state through
            // MercExitCombat. Non-mercenary characters are left alone.
            IEnumerator scriptEnumerator = UnityRuntimeServices.GetEnumerator(characterScripts);
            while (scriptEnumerator.MoveNext())
            {
                object currentScript = scriptEnumerator.Current;
                if ((!(currentScript is PlayerCharacter)))
                    currentScript = RuntimeServices.Coerce(currentScript, typeof(PlayerCharacter));
                PlayerCharacter pChar = ((PlayerCharacter)(currentScript));
                if ((pChar && pChar.isMerc))
                {
                    Game.GetPlayerInfo().Party.MercExitCombat(pChar);
                    UnityRuntimeServices.Update(scriptEnumerator, pChar);
                }
            }
        }
        {
            // For every original character, inventory ownership points back at that character and
            // all ability cooldowns are cleared before exploration resumes. This runs after the
            // CopyTo block.
            IEnumerator originalEnumerator = UnityRuntimeServices.GetEnumerator(_originalCharacters);
            while (originalEnumerator.MoveNext())
            {
                object currentOriginal = originalEnumerator.Current;
                if ((!(currentOriginal is PlayerCharacter)))
                    currentOriginal = RuntimeServices.Coerce(currentOriginal, typeof(PlayerCharacter));
                PlayerCharacter oc = ((PlayerCharacter)(currentOriginal));
                if (oc)
                {
                    oc.Inventory.SetOwner(oc);
                    UnityRuntimeServices.Update(originalEnumerator, oc);
                    oc.Abilities.ResetCooldowns();
                    UnityRuntimeServices.Update(originalEnumerator, oc);
                }
            }
        }
        // When a battle character died, its original dies too: the tab is disabled instantly and
        // hidden, then Die runs. Unlike the copy step, these index _originalCharacters without a
        // Count check, so a non-null cN needs at least N originals.
        if (((c1 != null) 
                    && (c1.GetIsAlive() == false)) 
                    && _originalCharacters[0])
        {
            _originalCharacters[0].GetTab().DisableInstantly();
            _originalCharacters[0].GetTab().gameObject.SetActive(false);
            _originalCharacters[0].Die();
        }
        if (((c2 != null) 
                    && (c2.GetIsAlive() == false)) 
                    && _originalCharacters[1])
        {
            _originalCharacters[1].GetTab().DisableInstantly();
            _originalCharacters[1].GetTab().gameObject.SetActive(false);
            _originalCharacters[1].Die();
        }
        if (((c3 != null) 
                    && (c3.GetIsAlive() == false)) 
                    && _originalCharacters[2])
        {
            _originalCharacters[2].GetTab().DisableInstantly();
            _originalCharacters[2].GetTab().gameObject.SetActive(false);
            _originalCharacters[2].Die();
        }
        if (((c4 != null) 
                    && (c4.GetIsAlive() == false)) 
                    && _originalCharacters[3])
        {
            _originalCharacters[3].GetTab().DisableInstantly();
            _originalCharacters[3].GetTab().gameObject.SetActive(false);
            _originalCharacters[3].Die();
        }
        // The flee path calls this directly, so loot handling and LootComplete run in the same
        // frame.
        BattleOutroComplete();
    }
    
    /// <summary>
    /// Coroutine for a win: guard, clear the UI, optional waits, notifications and broadcasts, then
    /// one of two branches. A normal victory copies characters back, works out experience and shows
    /// the outro. A hacking victory only resets cooldowns and finishes the hack. In both cases the
    /// queued victory objectives are completed afterwards. EndFightWin itself calls
    /// BattleOutroComplete only for hacking, through HackComplete, or for auto-battle.
    /// </summary>
    public virtual IEnumerator EndFightWin()
    {
        BattleCanvasDelay = 0;
        if ((!InCombat))
        {
            yield break;
        }
        InCombat = false;
        this.ClearBattleUi();
        fightOverWin = true;
        fightOver = true;
        {
            int i = 0;
            for (; (i < cTabScripts.Length); i++)
            {
                PlayerTab ui = cTabScripts[i];
                if (ui != null)
                    ui.CombatOver();
            }
        }
        // Only non-hacking wins wait fightOverWinDelay seconds. Hacking wins play the node outro
        // below instead.
        if ((!Hacking))
        {
            yield return new WaitForSeconds(fightOverWinDelay);;
        }
        // A hacking win plays the outro camera animation and spawns the outro particle under the
        // battle box. Scale and position are set after AddToBattleBox so they apply relative to
        // the new parent. combatEndDelay is then replaced with hackingCombatEndDelay.
        if (Hacking == true)
        {
            Game.PlayBattleCamAnim("BattleCam_NodeOutro");
            GameObject ho = GameObject.Instantiate(hackingOutroParticle);
            AddToBattleBox(ho);
            ho.transform.localScale = Vector3.one;
            ho.transform.localPosition = Vector3.zero;
            combatEndDelay = hackingCombatEndDelay;
        }
        // isCombatDelay is true only for the length of this wait. combatEndDelay goes back to 0
        // afterwards, so the next fight has no end delay unless one is set again.
        if ((combatEndDelay > 0))
        {
            isCombatDelay = true;
            yield return new WaitForSeconds(combatEndDelay);;
            isCombatDelay = false;
            combatEndDelay = 0;
        }
        if (callingMob)
            Game.OnPlayerWinCombat(callingMob);
        // Declared outside both blocks because the battle-box and player broadcasts reuse it.
        Transform[] trans;
        if (BattleBox != null)
        {
            trans = BattleBox.GetComponentsInChildren<Transform>();
            {
                int i = 0;
                for (; (i < trans.Length); i++)
                {
                    Transform uaa = trans[i];
                    if (uaa)
                    {
                        uaa.gameObject.SendMessage("RemoveEffect", SendMessageOptions.DontRequireReceiver);
                        uaa.gameObject.gameObject.SendMessage("SM_CombatOver", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        {
            IEnumerator livingEnumerator = UnityRuntimeServices.GetEnumerator(Game.GetPlayerInfo().Party.GetSelectedCharacters_Living());
            while (livingEnumerator.MoveNext())
            {
                object currentLiving = livingEnumerator.Current;
                if ((!(currentLiving is Character)))
                    currentLiving = RuntimeServices.Coerce(currentLiving, typeof(Character));
                Character c = ((Character)(currentLiving));
                if (c)
                {
                    Ability[] abilities = c.gameObject.GetComponentsInChildren<Ability>();
                    UnityRuntimeServices.Update(livingEnumerator, c);
                    {
                        int i = 0;
                        for (; (i < abilities.Length); i++)
                        {
                            Ability uab = abilities[i];
                            if (uab)
                                uab.CombatOver();
                        }
                    }
                }
            }
        }
        if (playerInfo != null)
        {
            trans = playerInfo.gameObject.GetComponentsInChildren<Transform>();
            {
                int i = 0;
                for (; (i < trans.Length); i++)
                {
                    Transform uac = trans[i];
                    if (uac)
                        uac.gameObject.SendMessage("SM_CombatOver", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        if ((!Hacking))
        {
            MP().BattleVictory();
        }
        else
        {
            MP().HackingVictory();
        }
        // With Chroma lighting in use, all keys fade from the "colorA" base colour to black.
        if (ChromaControl.Using())
            ChromaControl.AllColorToBlack(ChromaControl.GetBaseColor("colorA"), 0.5f, 1f);
        if ((!Hacking))
        {
            // The outro object is activated before Summary, Add and Display are called on it.
            BattleOutroScript.gameObject.SetActive(true);
            if ((c1 != null) 
                        && (_originalCharacters.Count > 0))
            {
                c1.CopyTo(_originalCharacters[0]);
            }
            if ((c2 != null) 
                        && (_originalCharacters.Count > 1))
            {
                c2.CopyTo(_originalCharacters[1]);
            }
            if ((c3 != null) 
                        && (_originalCharacters.Count > 2))
            {
                c3.CopyTo(_originalCharacters[2]);
            }
            if ((c4 != null) 
                        && (_originalCharacters.Count > 3))
            {
                c4.CopyTo(_originalCharacters[3]);
            }
            {
                IEnumerator scriptEnumerator = UnityRuntimeServices.GetEnumerator(characterScripts);
                while (scriptEnumerator.MoveNext())
                {
                    object currentScript = scriptEnumerator.Current;
                    if ((!(currentScript is PlayerCharacter)))
                        currentScript = RuntimeServices.Coerce(currentScript, typeof(PlayerCharacter));
                    PlayerCharacter pChar = ((PlayerCharacter)(currentScript));
                    if ((pChar && pChar.isMerc))
                    {
                        Game.GetPlayerInfo().Party.MercExitCombat(pChar);
                        UnityRuntimeServices.Update(scriptEnumerator, pChar);
                    }
                }
            }

            BattleOutroScript.Summary();
            // One base reward from the combat controller is shared by all characters. Each one
            // then gets its own level and booster adjustments.
            float xpReward = _combatController.XPReward();
            // These are parallel lists: index k of derpCharacters goes with index k of derpXp.
            // Both get an entry together for each living original.
            List<PlayerCharacter> derpCharacters = new List<PlayerCharacter>();
            List<float> derpXp = new List<float>();
            {
                IEnumerator originalEnumerator = UnityRuntimeServices.GetEnumerator(_originalCharacters);
                while (originalEnumerator.MoveNext())
                {
                    object currentOriginal = originalEnumerator.Current;
                    if ((!(currentOriginal is PlayerCharacter)))
                        currentOriginal = RuntimeServices.Coerce(currentOriginal, typeof(PlayerCharacter));
                    PlayerCharacter oc = ((PlayerCharacter)(currentOriginal));
                    if (oc)
                    {
                        // Living originals earn experience. Dead ones only get their inventory
                        // owner and cooldowns reset here, and their Die call comes later.
                        if ((oc.GetIsAlive() == true))
                        {
                            float xp = xpReward;
                            int pLevel = oc.GetLevel();
                            UnityRuntimeServices.Update(originalEnumerator, oc);
                            // A mission mob level below 1 counts as 1, so the level gap is always
                            // measured against level 1 or higher.
                            int mLevel = Game.GetMission().MobLevel;
                            if ((mLevel < 1))
                                mLevel = 1;
                            int diff = 0;
                            float xpMod_penalty = 0.25f;
                            // Level gap scales XP: above the mob level each level costs 25% of the
                            // base reward, below it each level adds 10%, capped at 4 levels either
                            // way. Example: base 100, player 7, mob 4 gives diff 3, xpAdjustment = -75, so
                            // xp = 25; player 2, mob 6 gives diff 4, xpAdjustment = 40, xp = 140.
                            float xpMod_bonus = 0.1f;
                            int xpAdjustment = 0;
                            if ((pLevel > mLevel))
                            {
                                diff = pLevel - mLevel;
                                diff = Mathf.Clamp(diff, 0, 4);
                                xpAdjustment = (int)((diff * xpMod_penalty) * -xp);
                            }
                            if ((pLevel < mLevel))
                            {
                                diff = mLevel - pLevel;
                                diff = Mathf.Clamp(diff, 0, 4);
                                xpAdjustment = (int)((diff * xpMod_bonus) * xp);
                            }
                            // The int cast truncates toward zero. For example, base 10 with a
                            // 3-level penalty gives -7.5, which becomes -7, leaving xp at 3.
                            xp = xp + xpAdjustment;
                            // xpBooster adds up Mod_Exp from all equipped gear and every Syndrome
                            // component. It is applied once, as a fraction of the level-adjusted
                            // xp, and rounded. For example, xp 25 with gear 0.1 and a syndrome 0.2
                            // gives 25 + Round(7.5) = 33. A total of zero or less is ignored.
                            float xpBooster = 0;
                            {
                                IEnumerator gearEnumerator = UnityRuntimeServices.GetEnumerator(oc.Inventory.GetEquippedGear());
                                UnityRuntimeServices.Update(originalEnumerator, oc);
                                while (gearEnumerator.MoveNext())
                                {
                                    object currentGear = gearEnumerator.Current;
                                    if ((!(currentGear is InventoryItem)))
                                        currentGear = RuntimeServices.Coerce(currentGear, typeof(InventoryItem));
                                    InventoryItem i = ((InventoryItem)(currentGear));
                                    if (i)
                                    {
                                        xpBooster = (xpBooster + i.Mod_Exp);
                                        UnityRuntimeServices.Update(gearEnumerator, i);
                                    }
                                }
                            }
                            Syndrome[] ss = oc.gameObject.GetComponents<Syndrome>();
                            UnityRuntimeServices.Update(originalEnumerator, oc);
                            {
                                int i = 0;
                                for (; (i < ss.Length); i++)
                                {
                                    Syndrome syn = ss[i];
                                    if (syn)
                                        xpBooster = (xpBooster + syn.Mod_Exp);
                                }
                            }
                            if ((xpBooster > 0))
                            {
                                xp = (xp + Mathf.Round((xp * xpBooster)));
                            }
                            // Every living character earns at least 1. For example, base 100 with
                            // player level 10 and mob level 5 clamps the gap to 4, the adjustment
                            // is -100, xp reaches 0 and is raised to 1.
                            if ((xp < 1))
                            {
                                xp = 1;
                            }
                            derpCharacters.Add(oc);
                            UnityRuntimeServices.Update(originalEnumerator, oc);
                            // A character at the level cap is still listed in the outro, but with
                            // 0 experience.
                            if (oc.GetLevel() >= CharacterLeveling.GetLevelCap())
                                derpXp.Add(0);
                            else
                                derpXp.Add(xp);
                        }
                        else
                        {
                            oc.Inventory.SetOwner(oc);
                            UnityRuntimeServices.Update(originalEnumerator, oc);
                            oc.Abilities.ResetCooldowns();
                            UnityRuntimeServices.Update(originalEnumerator, oc);
                        }
                    }
                }
            }
            // All pairs go to the outro first. StartCoroutine runs Display up to its first yield,
            // and only then is experience applied and ownership and cooldowns reset for each
            // character.
            for (int k = 0; k < derpCharacters.Count; k++)
            {
                if (derpCharacters[k])
                    BattleOutroScript.Add(derpCharacters[k], derpXp[k]);
            }
            StartCoroutine(BattleOutroScript.Display());
            for (int k = 0; k < derpCharacters.Count; k++)
            {
                if (derpCharacters[k])
                {
                    derpCharacters[k].AdjustCurrentXp(derpXp[k]);
                    derpCharacters[k].Inventory.SetOwner(derpCharacters[k]);
                    derpCharacters[k].Abilities.ResetCooldowns();
                }
            }
            // Deaths carry over from battle characters to originals the same way as on a flee.
            // Here the index is reached only when the matching cN is non-null.
            if ((c1 != null) 
                        && (c1.GetIsAlive() == false))
            {
                if (_originalCharacters[0])
                {
                    _originalCharacters[0].GetTab().DisableInstantly();
                    _originalCharacters[0].GetTab().gameObject.SetActive(false);
                    _originalCharacters[0].Die();
                }
            }
            if ((c2 != null) 
                        && (c2.GetIsAlive() == false))
            {
                if (_originalCharacters[1])
                {
                    _originalCharacters[1].GetTab().DisableInstantly();
                    _originalCharacters[1].GetTab().gameObject.SetActive(false);
                    _originalCharacters[1].Die();
                }
            }
            if ((c3 != null) 
                        && (c3.GetIsAlive() == false))
            {
                if (_originalCharacters[2])
                {
                    _originalCharacters[2].GetTab().DisableInstantly();
                    _originalCharacters[2].GetTab().gameObject.SetActive(false);
                    _originalCharacters[2].Die();
                }
            }
            if ((c4 != null) 
                        && (c4.GetIsAlive() == false))
            {
                if (_originalCharacters[3])
                {
                    _originalCharacters[3].GetTab().DisableInstantly();
                    _originalCharacters[3].GetTab().gameObject.SetActive(false);
                    _originalCharacters[3].Die();
                }
            }
        }
        else if (Hacking)
        {
            {
                // A hacking win grants no experience and copies no characters back. It only resets
                // cooldowns and then calls HackComplete(true), which reaches BattleOutroComplete
                // right away.
                IEnumerator originalEnumerator = UnityRuntimeServices.GetEnumerator(_originalCharacters);
                while (originalEnumerator.MoveNext())
                {
                    object currentOriginal = originalEnumerator.Current;
                    if ((!(currentOriginal is PlayerCharacter)))
                        currentOriginal = RuntimeServices.Coerce(currentOriginal, typeof(PlayerCharacter));
                    PlayerCharacter oc = ((PlayerCharacter)(currentOriginal));
                    if (oc != null)
                    {
                        oc.Abilities.ResetCooldowns();
                        UnityRuntimeServices.Update(originalEnumerator, oc);
                    }
                }
            }
            HackComplete(true);
        }
        // Queued objectives are completed for normal and hacking wins, after the outro or hack has
        // finished. Null or empty names are skipped. The list is then replaced so the same
        // objectives cannot fire on a later win.
        if ((onVictoryCompleteTheseObjectives.Count > 0))
        {
            {
                IEnumerator objectiveEnumerator = UnityRuntimeServices.GetEnumerator(onVictoryCompleteTheseObjectives);
                while (objectiveEnumerator.MoveNext())
                {
                    object currentObjective = objectiveEnumerator.Current;
                    if ((!(currentObjective is string)))
                        currentObjective = RuntimeServices.Coerce(currentObjective, typeof(string));
                    string ss = ((string)(currentObjective));
                    if ((!String.IsNullOrEmpty(ss)))
                    {
                        Game.GetMission().CompleteObjective(ss, true);
                        UnityRuntimeServices.Update(objectiveEnumerator, ss);
                    }
                }
            }
            onVictoryCompleteTheseObjectives = new List<String>();
        }
        // Auto-battle does not wait on the outro screen. One frame later it calls
        // BattleOutroComplete itself.
        if (DEBUG_isAutoBattle)
        {
            yield return null;;
            BattleOutroComplete();
        }
    }
    
    /// <summary>
    /// Sends the hack result to HC if it exists, then always calls BattleOutroComplete. For a hack,
    /// that only resets the mode, the camera and the lighting.
    /// </summary>
    private void HackComplete(Boolean status)
    {
        Boolean isTrue = true;
        if (HC)
        {
            // When the deck is fleeing, neither a win nor a fail message is sent. Only wiped is
            // cleared, so a later EndFightLose is not stopped by its wiped guard.
            if (HackingControl.IsDeckFleeing == isTrue)
                wiped = false;
            else if (status == isTrue)
                HC.SM_HackWin();
            else
                HC.SM_HackFail();
        }
        BattleOutroComplete();
    }
    
    /// <summary>
    /// Always clears inCombatMode, starts the camera fade and resets the lighting; for hacking it
    /// stops there. Otherwise there are three cases. A flee or auto-battle empties both the loot
    /// and the container's package, then calls LootComplete. Loot with items opens the loot screen
    /// without calling LootComplete. No loot, or loot with an empty list, calls LootComplete at
    /// once. If loot exists but its Items is null, this method calls nothing further.
    /// </summary>
    public virtual void BattleOutroComplete()
    {
        Boolean isTrue = true;
        inCombatMode = false;
        CameraFader.GetInstance().FadeOut(this, 0.01f);
        ChromaControl.Reset();
        if (Hacking == isTrue)
            return;
        if ((fightOverFlee || DEBUG_isAutoBattle))
        {
            if (loot != null)
                loot.Empty();
            if ((lootContainer && (lootContainer.GetLootPackage() != null)))
                lootContainer.GetLootPackage().Empty();
            LootComplete();
        }
        else if (loot != null)
        {
            if ((loot.Items != null))
                if ((loot.Items.Count == 0))
                    LootComplete();
                else
                {
                    // The first time, a LootContainer named "Loot!" is added to this GameObject,
                    // and later battles reuse it. A missing loot menu falls back to
                    // PlayerMainScript.LootContainerMenu.
                    if ((!lootContainer))
                    {
                        lootContainer = this.gameObject.AddComponent<LootContainer>();
                        lootContainer.ContainerName = "Loot!";
                    }
                    if ((!lootScreenMenu))
                        lootScreenMenu = PlayerMainScript.LootContainerMenu;
                    lootContainer.SetLootPackage(loot);
                    lootScreenMenu.SetLootContainer(lootContainer);
                    // Combat mode is set before Show, and stat comparison is turned off after the
                    // menu is shown.
                    lootScreenMenu.isCombatMode = true;
                    lootScreenMenu.Show();
                    lootScreenMenu.NoStatCompare();
                }
        }
        else
            LootComplete();
    }

    /// <summary>
    /// Stores pos in lootCacheLocation, which stays set. Later calls to the one-argument overload
    /// also spawn the cache there.
    /// </summary>
    public virtual GameObject CreateLootCache(LootPackage lp, Vector3 pos)
    {
        lootCacheLocation = pos;
        return this.CreateLootCache(lp);
    }

    /// <summary>
    /// Creates lootCachePrefab at lootCacheLocation with no rotation and adds each non-null item of
    /// lp to its LootContainer; lp's list is only read. Returns null only when no prefab is set. An
    /// instance without a LootContainer is still returned, empty.
    /// </summary>
    public virtual GameObject CreateLootCache(LootPackage lp)
    {
        GameObject result;
        if ((lootCachePrefab))
        {
            GameObject g = GameObject.Instantiate(lootCachePrefab, lootCacheLocation, Quaternion.identity);
            LootContainer lc = g.GetComponent<LootContainer>();
            if ((lc))
            {
                InventoryItem i;
                IEnumerator itemEnumerator = UnityRuntimeServices.GetEnumerator(lp.Items);
                while (itemEnumerator.MoveNext())
                {
                    object currentItem = itemEnumerator.Current;
                    if ((!(currentItem is InventoryItem)))
                        currentItem = RuntimeServices.Coerce(currentItem, typeof(InventoryItem));
                    i = ((InventoryItem)(currentItem));
                    if ((i))
                    {
                        Debug.Log(("added " + i) + " to cache");
                        UnityRuntimeServices.Update(itemEnumerator, i);
                        lc.AddItem(i);
                        UnityRuntimeServices.Update(itemEnumerator, i);
                    }
                }
            }
            result = g;
        }
        else
            result = null;
        return result;
    }

    /// <summary>
    /// Unless the fight was fled, loot items still left become a world cache and the calling mob is
    /// marked defeated. Outside hacking, traps in the current room get updated. Finally the battle
    /// state is cleared and ExitCombat is started.
    /// </summary>
    public virtual void LootComplete()
    {
        CombatManager self = this;
        if ((!fightOverFlee))
        {
            if (loot != null)
            {
                if ((loot.Items != null))
                    if ((loot.Items.Count > 0))
                        this.CreateLootCache(loot);
            }
            if ((callingMob != null))
                MobPlacer.GetInstance().Defeated(callingMob);
        }
        if ((!Hacking))
            Game.Traps_DoUpdate(PlayerControl.GetCurrentRoom(), true);
        self.MP().Set_InBattle(false);
        self.MP().BattleOutroComplete();
        StartCoroutine(ExitCombat());
    }

    public virtual void AddLoot(InventoryItem i)
    {
        // The loot package is created lazily on the first drop, so loot stays null during a fight
        // with no drops.
        if ((loot == null))
            loot = new LootPackage();
        loot.Add(i);
        Debug.Log((("Added " + i) + " to ") + loot);
    }

    /// <summary>
    /// A reduced teardown. It broadcasts combat-over, copies battle characters back and resets
    /// cooldowns. It does not touch InCombat, the fight-over flags or the UI, does not release
    /// mercenaries or carry over deaths, and never starts ExitCombat.
    /// </summary>
    public virtual void EndFightAbort()
    {
        if ((BattleBox != null))
        {
            Transform[] trans = BattleBox.GetComponentsInChildren<Transform>();
            {
                int i = 0;
                for (; (i < trans.Length); i++)
                {
                    Transform ui = trans[i];
                    if (ui)
                    {
                        ui.gameObject.SendMessage("RemoveEffect", SendMessageOptions.DontRequireReceiver);
                        ui.gameObject.gameObject.SendMessage("SM_CombatOver", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        if ((playerInfo != null))
        {
            Transform[] trans = playerInfo.gameObject.GetComponentsInChildren<Transform>();
            {
                int i = 0;
                for (; (i < trans.Length); i++)
                {
                    Transform uaa = trans[i];
                    if (uaa)
                        uaa.gameObject.SendMessage("SM_CombatOver", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        if ((c1 != null) 
                    && (_originalCharacters.Count > 0))
        {
            c1.CopyTo(_originalCharacters[0]);
        }
        if ((c2 != null) 
                    && (_originalCharacters.Count > 1))
        {
            c2.CopyTo(_originalCharacters[1]);
        }
        if ((c3 != null) 
                    && (_originalCharacters.Count > 2))
        {
            c3.CopyTo(_originalCharacters[2]);
        }
        if ((c4 != null) 
                    && (_originalCharacters.Count > 3))
        {
            c4.CopyTo(_originalCharacters[3]);
        }
        {
            IEnumerator originalEnumerator = UnityRuntimeServices.GetEnumerator(_originalCharacters);
            while (originalEnumerator.MoveNext())
            {
                object currentOriginal = originalEnumerator.Current;
                if ((!(currentOriginal is PlayerCharacter)))
                    currentOriginal = RuntimeServices.Coerce(currentOriginal, typeof(PlayerCharacter));
                PlayerCharacter oc = ((PlayerCharacter)(currentOriginal));
                if (oc != null)
                {
                    oc.Abilities.ResetCooldowns();
                    UnityRuntimeServices.Update(originalEnumerator, oc);
                }
            }
        }
    }

    /// <summary>
    /// Coroutine for a defeat. wiped guards it, and queued victory objectives are always dropped.
    /// It sets the lose state, makes the mobs dance, waits one second, then hides the HUD and the
    /// four character tabs. After that it either starts the party-wipe flow or, when hacking, fails
    /// the hack. InCombat stays true through the wait and is cleared only at the end.
    /// </summary>
    public virtual IEnumerator EndFightLose()
    {
        onVictoryCompleteTheseObjectives = new List<String>();
        BattleCanvasDelay = 0;
        if (wiped)
        {
            yield break;
        }
        if (ChromaControl.Using())
            ChromaControl.CreateEffect(Color.Red);
        wiped = true;
        fightOver = true;
        if ((!Hacking))
            MP().BattleFail();
        else
            MP().HackingBattleFail();
        {
            Character[] mobs = mobArray;
            int i = 0;
            for (; (i < mobs.Length); i++)
            {
                Character a = mobs[i];
                if (a)
                    a.GetMobBattleAi().DoVictoryDance();
            }
        }
        yield return new WaitForSeconds(((float)(1f)));;
        this.ClearBattleUi();
        // Each character tab is hidden through its parent object, so c1Tab to c4Tab must all be
        // assigned.
        c1Tab.transform.parent.gameObject.SetActive(false);
        c2Tab.transform.parent.gameObject.SetActive(false);
        c3Tab.transform.parent.gameObject.SetActive(false);
        c4Tab.transform.parent.gameObject.SetActive(false);
        if (malMeter)
            malMeter.ForceClose();
        if (voidMeter)
            voidMeter.ForceClose();
        if (forceMeter)
            forceMeter.ForceClose();
        if (junkMeter)
            junkMeter.ForceClose();
        if (callingMob)
            Game.OnPlayerLoseCombat(callingMob);
        // A hacking loss goes through HackComplete(false). That sends SM_HackFail unless the deck
        // is fleeing, then calls BattleOutroComplete.
        if ((!Hacking))
            StartCoroutine(Game.OnPartyWipe());
        else
            HackComplete(false);
        InCombat = false;
    }

    /// <summary>
    /// exitingCombat keeps overlapping runs from doing the work twice. One frame passes before the
    /// combat-complete message goes out. Explore UI comes back only outside hacking and with no
    /// event pending. A hack with an HC only clears the hacking state. Any other exit, including
    /// hacking without HC, switches to "explore" unless an event is pending, and
    /// enteringEventAfterCombat is consumed each time.
    /// </summary>
    public virtual IEnumerator ExitCombat()
    {
        Boolean isTrue = true;
        if ((!exitingCombat))
        {
            exitingCombat = true;
            yield return null;;
            SendCombatCompleteMessage();
            if ((!Hacking && (enteringEventAfterCombat == false)))
                if (UIView_ExploreMode.GetInstance())
                    UIView_ExploreMode.GetInstance().ViewEnableCanvas();
            Cleanup();
            if ((_combatController))
            {
                _combatController.OnCombatEnd();
                // The controller is released after OnCombatEnd, so a later XPReward call needs a
                // new controller.
                _combatController = null;
            }
            if ((Hacking == isTrue && (HC != null)))
            {
                Hacking = false;
                HACK_aiGroup = null;
            }
            else
            {
                if ((enteringEventAfterCombat == false))
                {
                    MainScript.SetGameState("explore");
                    PlayerScript.ExitCombat();
                }
                enteringEventAfterCombat = false;
            }
            exitingCombat = false;
        }
    }

    /// <summary>
    /// Closes the escape menu layers and sets isCombatStart again for the next fight. It also
    /// clears targeting and destroys every BattleIcon under BattleUIPanel, inactive ones included,
    /// because of the true argument. Destroy takes effect at the end of the frame.
    /// </summary>
    private void Cleanup()
    {
        ESCMenu.SetActive(false);
        ESCMenu_BG.SetActive(false);
        ESCMenu_Main.SetActive(false);
        BTN_SetInEscapeMenu(false);
        isCombatStart = true;
        CombatTargetingScript.CleanUp();
        BattleIcon[] a = BattleUIPanel.GetComponentsInChildren<BattleIcon>(true);
        {
            int i = 0;
            for (; (i < a.Length); i++)
            {
                BattleIcon ui = a[i];
                if ((bool)(ui))
                {
                    UnityEngine.Object.Destroy(ui.gameObject);
                }
            }
        }
    }
    
    /// <summary>
    /// An EventTrigger_CombatEnds replaces the single Trigger_CombatEnds slot instead of joining
    /// _listeners. Any other component is added to _listeners. RemoveListener searches only
    /// _listeners, so it cannot clear that trigger.
    /// </summary>
    public virtual void AddListener(Component listener)
    {
        if ((bool)(listener as EventTrigger_CombatEnds))
            Trigger_CombatEnds = (listener as EventTrigger_CombatEnds);
        else
            _listeners.Add(listener);
    }

    public virtual void RemoveListener(Component listener)
    {
        if (_listeners.Contains(listener))
            _listeners.Remove(listener);
    }

    public virtual bool GetMobsPlaced()
    {
        return mobsPlaced;
    }

    /// <summary>
    /// Maps an exact effect name to an effect component added to m's GameObject. Any other string
    /// adds nothing and returns null.
    /// </summary>
    private Effect ApplyCombatEffect(String s, Character m)
    {
        Effect effect = null;
        String effectName = s;
        if (effectName == "EFFECT_ModHitChance")
            effect = m.gameObject.AddComponent<EFFECT_ModHitChance>();
        else if (effectName == "EFFECT_ModDamageCaused")
            effect = m.gameObject.AddComponent<EFFECT_ModDamageCaused>();
        return effect;
    }
}
