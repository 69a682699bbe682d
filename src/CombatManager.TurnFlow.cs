using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CombatManager : MonoBehaviour, CameraListener
{
    /// <summary>
    /// Coroutine that advances combat by one turn. Order: win/loss check, end-of-turn hooks,
    /// start-of-turn or continue-turn effects, death checks, then hand control to mob AI, NPC AI, a
    /// status resolver, or the player's targeting UI. Every path that finds the active character
    /// gone ends in ActiveCharacterDied and stops.
    /// </summary>
    public IEnumerator UpdateActiveCharacter() 
    {
        bool YES = true;

        // Stop before touching any character if the battle is already decided, so no new turn
        // starts on a finished fight.
        if (CheckWinLoss())
        {
            yield break;
        }

        scroller.Reset();

        // Only one character at a time can talk
        if (CombatLog.GetLastLog() != String.Empty)
            CombatLog.Log("");

        CombatTargetingScript.UpdateMobArray(GetMobArray());

        // Check which character is in battle
        if (BI_GetLowestTu(null))
            activeCharacter = BI_GetLowestTu(null).GetCharacter();

        // Clear the safety timer for this turn, so time left over from the last turn does not
        // count against this one.
        safetyTriggered = false;
        safetyTimer = 0f;

        // Check if this is a new active character
        bool newActiveCharacter = false;

        Effect[] effects = null;
        float effectDelay = 0;


        // EFFECTS - Check status effects

        UpdatePlayerAndNpcArray();

        // The controller's end-of-turn hook runs only after a real previous turn, not on the first
        // call of a battle. Its result can decide the battle, so win/loss is checked again, and
        // the turn stops here if the battle is decided.
        if (previousActiveCharacter != null && _combatController != null)
        {
            _combatController.OnCombatTurnEnd(playerArray, mobArray, npcArray);

            if (CheckWinLoss())
            {
                isPanelUpdating = false;
                yield break;
            }
        }

        // A change of character counts as a new turn. The same character acting again, for example
        // after a partial action, takes the continue path and runs ContinueTurn instead of
        // EffectUpdate.
        if (previousActiveCharacter != activeCharacter)
        {
            newActiveCharacter = true;

            if (!CombatEvent && MP())
            {
                MP().PlayUiSound("event:/ui/battle_nextturn");
            }
            
            if (previousActiveCharacter != null)
            {
                previousActiveCharacter.gameObject.SendMessage("SM_EndTurn", SendMessageOptions.DontRequireReceiver);
                
                // Keep the character whose turn just ended, because previousActiveCharacter is
                // overwritten on the next line.
                lastActiveCharacter = previousActiveCharacter;
            }
        }

        previousActiveCharacter = activeCharacter;


        isPanelUpdating = true;

        // New turn: equipment per-turn hooks first, then each status effect's EffectUpdate, each
        // of which may return a delay to show its result.
        if (newActiveCharacter == YES)
        {
            if (!activeCharacter)
            {
                yield return new WaitForSeconds(0.5f);

                ActiveCharacterDied();
                yield break;
            }


            // EQUIPMENT 
            // Check equipment usesPerBattle is reset 
            foreach (InventoryItem item in activeCharacter.Inventory.GetEquippedGear())
                if (item)
                    item.ItemEvent_NewTurn(activeCharacter);

            // Effects are read as components, so the array reflects the effects present at this
            // moment. An effect removed during the loop shows up as a destroyed reference, which
            // the null check skips.
            effects = activeCharacter.gameObject.GetComponents<Effect>();
            effectDelay = 0;

            foreach (Effect effect in effects)
            {
                if (effect)
                {
                    effectDelay = effect.EffectUpdate();

                    // An effect such as damage over time can kill or destroy the character. Stop
                    // at once so no further effects run on a corpse.
                    if (!activeCharacter)
                    {
                        break;
                    }

                    if (!activeCharacter.GetIsAlive())
                    {
                        break;
                    }

                    if (effectDelay > 0)
                        yield return new WaitForSeconds(effectDelay);
                }
            }


            // A Unity-destroyed object compares equal to null. Both the destroyed and the dead
            // cases wait half a second so the death can be seen before the turn moves on.
            if (!activeCharacter)
            {
                yield return new WaitForSeconds(0.5f);

                ActiveCharacterDied();
                yield break;
            }

            if (!activeCharacter.GetIsAlive())
            {
                yield return new WaitForSeconds(0.5f);

                ActiveCharacterDied();
                yield break;
            }



            if (activeCharacter)
            {
                activeCharacter.gameObject.SendMessage("SM_StartTurn", SendMessageOptions.DontRequireReceiver);

                if (activeCharacter.GetBattleIcon())
                    activeCharacter.GetBattleIcon().UpdateEffects();
            }
        }
        else
        {
            if (!activeCharacter)
            {
                yield return new WaitForSeconds(0.5f);

                ActiveCharacterDied();
                yield break;
            }

            // Check status effect for same char
            effectDelay = 0;
            // Same character continuing: effects get ContinueTurn rather than EffectUpdate, so
            // per-turn ticks do not fire twice in one turn.
            effects = activeCharacter.gameObject.GetComponents<Effect>();

            foreach (Effect effect in effects)
            {
                if (effect)
                {
                    effectDelay = effect.ContinueTurn();

                    if (!activeCharacter)
                    {
                        break;
                    }

                    if (!activeCharacter.GetIsAlive())
                    {
                        break;
                    }

                    if (effectDelay > 0)
                        yield return new WaitForSeconds(effectDelay);
                }
            }

            if (activeCharacter &&
                activeCharacter.GetBattleIcon())
                activeCharacter.GetBattleIcon().UpdateEffects();
        }


        // The character may have been destroyed by something other than an effect, so check once
        // more before reading any of its state below.
        if (!activeCharacter)
        {
            // activeCharacter was destroyed, but not specified within this component
            yield return new WaitForSeconds(0.5f);

            ActiveCharacterDied();
            yield break;
        }


        // Check if this character can be controlled by the player
        if (activeCharacter.GetIsMob() == true)
        {
            // Mob - clumsy naming :) however, player controlled characters are NOT mobs... although they fight in parties
        
            if (activeCharacter.GetIsVanish() == true)
            {
                // A hidden mob skips its AI turn. The weapon's TU cost is used as the time this
                // skipped turn costs.
                StartCoroutine(ResolveHiddenMob(activeCharacter.Inventory.GetWeapon().TUCost));
                yield break;
            }

            // Reset combat chroma
            if (typeof(ChromaControl) != null)
                ChromaControl.Reset();

            // Only the first actor of the battle gets firstToAct. isCombatStart is cleared further
            // down after any turn that reaches that point.
            if (isCombatStart == true)
            {
                activeCharacter.gameObject.GetComponent<Enemy_AI_Battle>().firstToAct = true;
            }

            activeCharacter.gameObject.SendMessage("SM_TakeTurn", SendMessageOptions.DontRequireReceiver);

            // The panel is not updated for AI turns, and oldTab is cleared, so the next player
            // turn takes the fade-in branch instead of the cross-fade.
            isPanelUpdating = false;
            
            oldTab = null;
        }
        else if (!activeCharacter.GetIsMob() && activeCharacter.isNpc == YES)
        {
            // Reset combat chroma
            ChromaControl.Reset();

            // NPC
            activeCharacter.gameObject.SendMessage("SM_TakeTurn", SendMessageOptions.DontRequireReceiver);

            isPanelUpdating = false;
            
            oldTab = null;
        }
        else
        {
            // Checks run in this order for party members, and each one hands the turn to its own
            // resolver: fear, then stun, then heavy confusion, then light confusion. A feared
            // character that passes the fear test can still be stunned.
            EFFECT_Fear effectFear = activeCharacter.gameObject.GetComponent<EFFECT_Fear>();

            if (effectFear)
            {
                Debug.Log("CM : Fear test on " + activeCharacter.GetName());

                if (!effectFear.FearTest())
                {
                    Debug.Log("CM : fear test failed!");

                    // Character fails fear test
                    StartCoroutine(ResolveFearedCharacter(effectFear));
                    yield break;
                }
            }


            if (activeCharacter.GetIsStunned())
            {
                // status effects skip turn when they are stunned
                StartCoroutine(ResolveStunnedCharacter(activeCharacter.GetStunPenalty()));
                yield break;
            }

            if (activeCharacter.GetIsVeryConfused())
            {
                // BIG confusion 
                // character will WEAPON ATTACK their own side (or themselves as a last resort)
                StartCoroutine(ResolveConfusedPlayer(true));
                yield break;
            }
                
            if (activeCharacter.GetIsConfused())
            {
                // confusion - 50% of targeting their own party on attacks
                // (selected manually)
                StartCoroutine(ResolveConfusedPlayer(false));
                yield break;
            }
            

            // Check if new active char or same char
            if (oldTab == null)
            {
                oldTab = activeTab;
                
                activeTab = activeCharacter.GetTab().gameObject;
                panelLerp = 0;
                panelFadeOut = false;
                panelFadeIn = true;                
            }
            else
            {
                oldTab = activeTab;

                activeTab = activeCharacter.GetTab().gameObject;

                panelFadeOut = true;
            }


            // Player controlled
            CombatTargetingScript.SetState("targeting");

            BattleInventory.UnlockInventory();

            // Combat chroma in the player's class colour
            if (typeof(ChromaControl) != null && ChromaControl.Using())
            {
                PlayerCharacter pc = activeCharacter as PlayerCharacter;

                // Both isNPC and isNpc are checked, so only a character with neither flag set gets
                // the class-colour lighting.
                if (pc && !pc.isNPC && !pc.isNpc)
                {
                    if (!CEC)
                        CEC = ChromaEffectControl.GetInstance();

                    if (CEC)
                        ChromaEffectControl.TriggerChromaEffect("AllKeys_Fast", pc.Class.ClassColor, 0.5f);
                }
            }
        }

        // case 5) Update active player
        CombatTargetingScript.UpdateTargeting(activeCharacter);

        // Disable combat start boolean
        isCombatStart = false;

        // From here on activeCharacter is known to be non-null, because every null path above has
        // already returned.
        activeCharacter.GetBattleIconScript().ActiveCharacter();

        StartCoroutine(DeathUpdate());


        // AUTO BATTLE

        if (DEBUG_isAutoBattle && 
            activeCharacter && activeCharacter.GetIsAlive() && activeCharacter.GetIsPlayer() && activeCharacter.CanAct())
        {
            // Wait one frame so the targeting and panel state set above are in place before the
            // automatic action runs.
            yield return null;

            DoAutoPlayerTurn();
        }
    }



    /// <summary>
    /// Returns the living mob slot with the lowest health, or null if there are none. If two mobs
    /// are tied, the first one found wins because the comparison is strict.
    /// </summary>
    private Character GetWeakestMob()
    {
        float minHealth = float.PositiveInfinity;
        Character MostWounded = null;

        foreach (Character mob in GetMobArray())
            if (mob && mob.GetHealth() < minHealth)
            {
                MostWounded = mob;
                minHealth = mob.GetHealth();
            }
        

        return MostWounded;
    }

    /// <summary>
    /// Debug auto-battle: uses a random ready equipped ability on the weakest mob. Ability_Null
    /// entries are skipped.
    /// </summary>
    private void DoAutoPlayerTurn()
    {
        Character mob = GetWeakestMob();

        if (mob)
        {
            List<Ability> validAbilities = new List<Ability>();

            foreach (Ability ability in activeCharacter.Abilities.EquippedAbilities)
            {
                if (ability)
                {
                    if (ability as Ability_Null)
                        continue;

                    if (ability.RequirementsAreMet(activeCharacter, mob) && ability.IsCooled())
                        validAbilities.Add(ability);
                }
            }

            // Don't fucking do auto battle without this - infinite loop
            if (validAbilities.Count > 0)
            {
                Ability validAbility = validAbilities[UnityEngine.Random.Range(0, validAbilities.Count)];

                var tooltip = validAbility.GetTooltip(activeCharacter, mob, CombatTargetingScript.GetTooltipObject());

                // Places the TU marker from the tooltip's cost before the ability is used, since
                // the turn order depends on it.
                CalculateTuPosition_Immediate(tooltip);

                DoAbilityUse(validAbility, activeCharacter, mob, tooltip);
            }
            else
                Debug.LogError("No valid abilities found for " + activeCharacter.GetName() + " to use - WTF?!", activeCharacter.gameObject);
        }
        else
            Debug.Log("Could not find mob for " + activeCharacter.GetName() + " to attack - combat should be over!", activeCharacter.gameObject);

    }


    /// <summary>
    /// Sets up scene references and cameras. The battle canvas and message are hidden first, then
    /// one frame passes before the rest is looked up by name.
    /// </summary>
    public IEnumerator Init(PlayerControl player) 
    {
        if (!battleCanvas)
            battleCanvas = GameObject.Find("UI_BattleCanvas");

        battleCanvas.SetActive( false );



        if (!BattleInventory)
            BattleInventory = BattleInventoryControl.GetInstance();


        if (!mobTooltip)
            mobTooltip = GameObject.Find("BattleMessage");

        mobTooltip.SetActive( false );

        // Wait a frame
        yield return null;

        MainScript           = GameObject.Find("Main").GetComponent<Main>();
        MobManagerScript     = GameObject.Find("Main").GetComponent<MobManager>();

      
        PlayerScript         = player;

        // Dude
        PlayerMain           = GameObject.Find("PlayerMain");
        PlayerMainScript     = PlayerMain.GetComponent<PlayerMain>();

        fctmScript           = GameObject.Find("BattleBits").GetComponent<FloatingCombatTextManager>();

        BattleBox            = GameObject.Find("BattleBox");
        CombatTargetingScript = gameObject.GetComponent<CombatTargeting>();

        CombatTargetingScript.Init();
        CombatTargetingScript.ToggleMobColliders(true);


        cTabScripts = new PlayerTab[4];

        ExploreCam = PlayerControl.GetInstance().ExploreCam;

        Game.GetBattleCamAnim();

        if (!BattleBgCam)
            BattleBgCam = GameObject.Find("BattleBgCamera").GetComponent(typeof(Camera)) as Camera;

        if (!BattleUi)
            BattleUi = GameObject.Find("BattleUiCamera").GetComponent(typeof(Camera)) as Camera;

        if (!BattleUiGo)
            BattleUiGo = GameObject.Find("UI_Battle");

        if (!BattleBgCamMover)
            BattleBgCamMover = GameObject.Find("BattleBgCamMover");
        


        BattleBgCam.gameObject.transform.SetParent( BattleBgCamMover.transform);

        BattleBgCam.gameObject.transform.localPosition = Vector3.zero;

        BattleBgCam.GetComponent<BattleCamShaker>().Init();

        BattleBgCam.gameObject.SetActive( false );




        // Moves the battle UI camera up two levels in the hierarchy. It is placed at the same
        // local position as the background camera mover, so both cameras view the same spot.
        BattleUi.gameObject.transform.parent = BattleUi.gameObject.transform.parent.transform.parent.transform;


        BattleBgCamMover.transform.localPosition = new Vector3( 0.0f, -499.5f, -0.55f );
        BattleBgCamMover.transform.localEulerAngles = Vector3.zero;


        BattleUi.gameObject.transform.localPosition = new Vector3( 0.0f, -499.5f, -0.55f );

        BattleUi.gameObject.SetActive(false);

        if (lootContainer)
            lootContainer.ignoreLogging = true;


        BattleUiGo.SetActive( false );

     
        if (!ExploreUi)
            ExploreUi = GameObject.Find("ExploreUICamera").GetComponent(typeof(Camera)) as Camera;

        
        
        // Mob slots are sorted by ID so their order in the list does not depend on scene order.
        _mobSlots.Sort(CombatMobSlot.CompareByID);

        abilityCompleteListeners = new UnityScript.Lang.Array();

        
        enviroMap = Game.GetMap().gameObject;

        if (!containers)
            containers = GameObject.Find("Containers");


        
        CombatMusicTrack_Override = MusicPlayer.SongName.Null;
    }

    public virtual string GetState()
    {
        return state;
    }
    public virtual void SetState(string @string)
    {
        state = @string;
    }



    /// <summary>
    /// Resolvers for hidden, stunned, feared and confused characters all follow the same pattern:
    /// lock input, show a message, run effects, check for death, place the TU marker, then end the
    /// turn with the given TU cost.
    /// </summary>
    public virtual IEnumerator ResolveHiddenMob(int hideAmount)
    {
        // disable use of abilities/items/skipturn 
        CombatTargetingScript.SetState("resolving");
        
        // First - resolve hidden mob and deal with DoTs

        yield return new WaitForSeconds(combatSpeed);

        CreateMessage(activeCharacter.GetName() + " is hidden!", 1f);


        Effect[] effects = null;
        float effectDelay = 0;

        if (activeCharacter)
        {
            effects = activeCharacter.gameObject.GetComponents<Effect>();

            foreach (Effect effect in effects)
            {
                if (effect)
                {
                    effectDelay = effect.EffectUpdate();

                    if (effectDelay > 0)
                        yield return new WaitForSeconds(effectDelay);
                }
            }
        }

        // immediately go into their turn if not dead from DoTs
        if (!activeCharacter.GetIsAlive())
        {
            yield return new WaitForSeconds(0.5f);

            print("ACTIVE CHARACTER DIED WHILE HIDDEN!");

            ActiveCharacterDied();
            yield break;
        }
        

        // force death update first
        StartCoroutine(DeathUpdate());


        // display TU
        CalculateTuPosition(hideAmount);


        // then do actual turn
        yield return new WaitForSeconds(combatSpeed);

        ResetTuArrow();

        // stunned characters etc are treating like any other based on tu cost
        StartCoroutine(DoStunnedCharacterTurn(activeCharacter, hideAmount));
    }

    public virtual IEnumerator ResolveStunnedCharacter(int stunPenalty)
    {
        // disable use of abilities/items/skipturn 
        CombatTargetingScript.SetState("resolving");
        
        // First - resolve stunned mob and deal with DoTs

        yield return new WaitForSeconds(combatSpeed);

        MP().PlaySound("event:/combat/general/stun_skipturn");

        // Mob is stunned and will not act
        // BattleMessage - {character} is stunned!
        CreateMessage(activeCharacter.GetName() + " is stunned!", 1f);


        // immediately go into their turn if not dead from DoTs
        if (!activeCharacter.GetIsAlive())
        {
            yield return new WaitForSeconds(0.5f);

            ActiveCharacterDied();
            yield break;
        }
        

        // force death update first
        StartCoroutine(DeathUpdate());



        // display TU
        CalculateTuPosition(stunPenalty);

        
        // then do actual turn
        yield return new WaitForSeconds(combatSpeed);

        ResetTuArrow();

        // stunned characters etc are treating like any other based on tu cost
        StartCoroutine(DoStunnedCharacterTurn(activeCharacter, stunPenalty));
    }

    public virtual IEnumerator ResolveFearedCharacter(EFFECT_Fear fear)
    {
        // disable use of abilities/items/skipturn 
        CombatTargetingScript.SetState("resolving");
        
        // First - resolve feared mob and deal with DoTs

        yield return new WaitForSeconds(combatSpeed);

        CreateMessage(activeCharacter.GetName() + " is cowering in " + fear.GetCombatMessageName() + "!", 1f);


        Effect[] effects = null;
        float effectDelay = 0;
        // The fear penalty is 5 TU unless the fear effect supplies its own value.
        int fearPenalty = 5;

        if (activeCharacter)
        {
            if (fear)
            {
                fearPenalty = fear.GetFearPenalty();

                // Updates the fear effect's resistance each time the character fails the test.
                fear.UpdateResistance();
            }


            effects = activeCharacter.gameObject.GetComponents<Effect>();

            foreach (Effect effect in effects)
            {
                if (effect)
                {
                    effectDelay = effect.EffectUpdate();

                    if (effectDelay > 0)
                        yield return new WaitForSeconds(effectDelay);
                }
            }
        }


        // immediately go into their turn if not dead from DoTs
        if (!activeCharacter.GetIsAlive())
        {
            yield return new WaitForSeconds(0.5f);

            ActiveCharacterDied();
            yield break;
        }
        

        // force death update first
        StartCoroutine(DeathUpdate());



        // display TU
        CalculateTuPosition(fearPenalty);


        // then do actual turn
        yield return new WaitForSeconds(combatSpeed);

        ResetTuArrow();

        // stunned characters etc are treating like any other based on tu cost
        StartCoroutine(DoStunnedCharacterTurn(activeCharacter, fearPenalty));
    }

    private IEnumerator ResolveConfusedPlayer(bool isCharm)
    {
        CombatTargetingScript.SetState("resolving");
        

        yield return new WaitForSeconds(combatSpeed);


        // Confused player
        if (isCharm)
            CreateMessage(activeCharacter.GetName() + " is charmed...", 1f);
        else
            CreateMessage(activeCharacter.GetName() + " is confused...", 1f);


        Effect[] effects = null;
        float effectDelay = 0;

        if (activeCharacter)
        {
            effects = activeCharacter.gameObject.GetComponents<Effect>();

            foreach (Effect effect in effects)
            {
                if (effect)
                {
                    effectDelay = effect.EffectUpdate();

                    if (effectDelay > 0)
                        yield return new WaitForSeconds(effectDelay);
                }
            }
        }

        // immediately go into their turn if not dead from DoTs
        if (!activeCharacter.GetIsAlive())
        {
            yield return new WaitForSeconds(0.5f);

            print("ACTIVE CHARACTER DIED WHILE STUNNED!");

            ActiveCharacterDied();
            yield break;
        }
        

        // force death update first
        StartCoroutine(DeathUpdate());


        yield return null;


        // pick random target in party
        Ability ability = null;

        Ability_Shoot s = activeCharacter.gameObject.GetComponent<Ability_Shoot>();
        Ability_Strike st = activeCharacter.gameObject.GetComponent<Ability_Strike>();
        
        // Weapon TU cost is the fallback. If the Shoot or Strike ability exists, its own TU cost
        // replaces it.
        int Tu = activeCharacter.Inventory.GetWeapon().TUCost;


        // ATTACK RANDOM TARGET IN PARTY (or could be yourself)
        Character target = null;

        if (s)
        {
            ability = s;

            s.SetCasterAndTarget(activeCharacter, null);

            Tu = s.GetTuCost();
        }
        else if (st)
        {
            ability = st;

            st.SetCasterAndTarget(activeCharacter, null);

            Tu = st.GetTuCost();
        }
        else
        {
            Debug.LogError("Confused player " + activeCharacter + " has neither Strike or Shoot available on their gameobject - using Stun turn");

            // no attacks.... fuck
            // stun turn instead

            CalculateTuPosition(Tu);

            // then do actual turn
            yield return new WaitForSeconds(combatSpeed);

            ResetTuArrow();

            // stunned characters etc are treating like any other based on tu cost
            StartCoroutine(DoStunnedCharacterTurn(activeCharacter, Tu));



            yield break;
        }



        // calc TU first...
        CalculateTuPosition(Tu);



        // Charm chooses from the actor's own party, while confusion can choose anyone. In both
        // cases the actor can pick itself, which shows "takes no action".
        if (isCharm)
        {
            // CHARMED!! - same side (can be self)
            target = GetRandomPlayer(activeCharacter);
        }
        else
        {
            // CONFUSED - All sides including self
            target = GetRandomCharacter(activeCharacter);
        }


        // confirm actual action being made
        if (!target || target == activeCharacter)
            CreateMessage(activeCharacter.GetName() + " takes no action...", 2f);
        else
            CreateMessage(activeCharacter.GetName() + " attacks " + target.GetName() + "!", 2f);





        // WAIT 1 SEC
        // do attack
        yield return new WaitForSeconds(1f);


        // do the turn action
        if (target && target != activeCharacter)
        {
            ability.SetCasterAndTarget(activeCharacter, target);

            // The TU cost worked out above is passed in directly, so the attack costs the same
            // amount shown on the marker.
            DoAbilityUse(ability, activeCharacter, target, Tu);
        }
        else
        {
                
            // fail-over: no target, or the actor itself, which takes no action
            yield return new WaitForSeconds(1f);

            ResetTuArrow();

            // stunned characters etc are treating like any other based on tu cost
            StartCoroutine(DoStunnedCharacterTurn(activeCharacter, Tu));
        }
    }

    /// <summary>
    /// Ends a turn without any action: the penalty becomes the turn's TU cost and the character's
    /// usedTu, then the turn completes with no extra delay.
    /// </summary>
    private IEnumerator DoStunnedCharacterTurn(Character character, int tuPenalty)
    {
        tu = tuPenalty;
        
        character.usedTu = tuPenalty;

        yield return new WaitForSeconds(combatSpeed);

        AbilityComplete(0f);
    }



    // ABSTRACT START FIGHT METHODS

    public virtual void StartHacking(EncounterGroup ai)
    {
        // The Hacking flag must be set before StartFight so the fight starts as a hacking fight.
        // No mob is passed in.
        this.Hacking = true;

        HACK_aiGroup = ai;

        StartFight(null);
    }



    public virtual void StartFight(Enemy_AI_Explore mob, CombatController controller) 
    {  
        // The controller has to be stored before the fight starts, because UpdateActiveCharacter
        // calls it at the end of every turn.
        _combatController = controller;

        StartFight(mob);
    }
}
