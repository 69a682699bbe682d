/*
 * Runs one enemy's turns in battle. SM_TakeTurn resets the per-turn state and handles death and
 * stun. It then ticks cooldowns and either continues a channel, runs a requested ability, or calls
 * TakeAction_Routine. That path picks an ability in PickAbility, swaps the candidate list under
 * confusion in DoConfusionCheck, and picks a target through SelectTarget and ChooseTarget before
 * handing the ability to the combat manager. The methods share chosenAbility, myTarget, players,
 * skipTurn and pendingRequest, while Update runs a turn watchdog and gaze targeting.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Tobii.Gaming;

[System.Serializable]
public class Enemy_AI_Battle : AI_Battle {

    /// <summary>
    /// SM_TakeTurn acts on None by picking normally, on Channel by reusing channelAbility, and on
    /// AbilityByName by looking up askForAbilityByName.
    /// </summary>
    public enum RequestType
    {
        None, AbilityByName,Channel, Heal, Shield
    }

	public string myClass;
    public Material myMaterial;
    public string aiType = "default";
    
	/// <summary>
	/// While set, the next SM_TakeTurn waits two seconds, ends the deploy animation and clears this
	/// flag, so the delay happens once.
	/// </summary>
	public bool firstToAct = false;
	
	public Character[] players;
	/// <summary>
	/// SelectTarget rebuilds this from the living, non-vanished entries of players, and
	/// ChooseTarget draws from it at random when the mob is confused.
	/// </summary>
	public Array validPlayers = new Array();
	public Character tauntingPlayer;
	public GameObject myElipse;
    
    public EnemyThreatTracker ThreatTracker;

    public int[] myCooldowns_O;
	public int[] myCooldowns_D;
	
	/// <summary>
	/// isStunned mirrors whether the running total in stunPenalty is above zero, as kept by
	/// SetIsStunned.
	/// </summary>
	public bool isStunned = false;
    public int stunPenalty = 0;
	public bool isConfused = false;
    public bool isVeryConfused = false;
    public bool isTempConfused = false;
		
	/// <summary>
	/// True from the start of SM_TakeTurn until EndTurn runs, and the watchdog in Update only
	/// forces a turn end while it is still true.
	/// </summary>
	private bool myTurn = true;
	/// <summary>
	/// SelectTarget sets this when no target can be found, and it is cleared at the start of each
	/// turn and in Init.
	/// </summary>
	private bool skipTurn = false;
    private bool isVictorious = false;
    
    private MobCombatAnimController mcac;

    public RequestType pendingRequest = RequestType.None;
    /// <summary>
    /// Holds the string "null" by default, and DoRequestedAbility compares it against ability names
    /// as an ordinary string.
    /// </summary>
    public string askForAbilityByName = "null";
    public bool isInstant = false;

    public MobAbility_Combat channelAbility;

    public bool DEBUG_UseAbilityRightTheFuckNow = false;
    
    /// <summary>
    /// Turn watchdog: SM_TakeTurn arms DoTurnTimer, Update adds frame time to turnTimer, and after
    /// maxTime seconds the turn is ended by force.
    /// </summary>
    bool DoTurnTimer;
    float turnTimer;
    float maxTime = 15f;
    
    /// <summary>
    /// True while the player is targeting and this mob is not the current gaze target, and cleared
    /// once it becomes that target.
    /// </summary>
    public bool elligibleForTargeting;
    
    /// <summary>
    /// Chosen in Init and used by PickAbility under confusion and by ChaosAttack, which have no
    /// other source for it.
    /// </summary>
    public MobAbility_Combat charmedAbility;

    public MobAbility_Combat tauntedAbility;
    
    
    /// <summary>
    /// Counts aborted attempts within one turn for AbortedTakeAction_Routine, and SM_TakeTurn
    /// resets it to zero.
    /// </summary>
    int abortCount;
    
    
    /// <summary>
    /// Adds the GazeAware component only when it is missing, so enabling the object again does not
    /// stack components.
    /// </summary>
    public virtual void OnEnable()
    {
        UpdatePlayerPrefs();

        if (!gazeAware) gazeAware = gameObject.AddComponent<GazeAware>();
    }

    /// <summary>
    /// The mob counts as looked at only if CombatTargeting accepts it in SetGazeTarget, and only
    /// then is its ellipse shown.
    /// </summary>
    void BecomeGazeTarget()
    {
        if (!CT) CT = CombatTargeting.GetInstance();
        if (CT && myCharacter && CT.SetGazeTarget(myCharacter))
        {
            isBeingLookedAt = true;
            myCharacter.GetBattleIcon().ToggleElipse(true);
        }
    }

    public override void Update()
    {
        // If a turn is still open after 15 seconds, the watchdog closes it and calls
        // AbilityComplete so the battle does not wait forever. A turn that already ended only has
        // its timer stopped.
        if (DoTurnTimer)
        {
            turnTimer += Time.deltaTime;
            if (turnTimer > maxTime)
            {
                turnTimer = 0f;
                DoTurnTimer = false;
                if (myTurn)
                {
                    myTurn = false;
                    combatManagerScript.ResetTuArrow();
                    combatManagerScript.AbilityComplete();
                }
            }
        }

        // eyex
        if (gazeAware)
        {
            // Each guard returns early, so gaze handling runs only while the player can act, gaze
            // is enabled and targeting is in progress.
            if (!combatManagerScript) return;
            if (!combatManagerScript.PlayerCanAct()) return;
            if (!useGaze) return;
            if (!CT) CT = CombatTargeting.GetInstance();
            if (!CT) return;
            if (CT.GetState() != "targeting") return;
            elligibleForTargeting = true;
            if (gazeAware.HasGazeFocus && !isBeingLookedAt) BecomeGazeTarget();
            if (isBeingLookedAt == false) return;
            elligibleForTargeting = false;
            // Releasing the EyeX key confirms this mob as the target. The GetIsEyeXTargeting check
            // keeps a second release from touching it again while the first is still being
            // handled.
            if (cInput.GetKeyUp("EyeX"))
            {
                if (CT)
                {
                    if (CT.GetIsEyeXTargeting()) return;
                    if (myCharacter && CT.GetState() == "targeting")
                    {
                        CT.SetIsEyeXTargeting(true);
                        CT.CombatTouch(myCharacter);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The printed list is numbered from 1, matching the pID that UseDebugAbility expects.
    /// </summary>
    public virtual void DebugPrintAbilties()
    {
        combatManagerScript.DebugTextClear();
        combatManagerScript.DebugText("");
        combatManagerScript.DebugText(myCharacter.GetName());
        for (int i = 0; i < myCombatAbilities.Length; i++) combatManagerScript.DebugText(i + 1 + ". " + myCombatAbilities[i]._abilityName);
    }
    public virtual void DebugPlayAnim(string pString)
    {
        if (!mcac) mcac = myCharacter.gameObject.GetComponent<MobCombatAnimController>();
        if (mcac) mcac.Play(pString);
    }
    public virtual void UseDebugAbility(int pID)
    {
        // Turns the 1-based debug number into an array index, so pID 1 uses myCombatAbilities[0].
        pID -= 1;
        if (pID >= myCombatAbilities.Length) return;
        MobAbility_Combat mobAbility = myCombatAbilities[pID];
        if (mobAbility)
        {
            combatManagerScript.DebugMobAbilityInUse = true;
            // The debug ability targets a random player and marks DebugMobAbilityInUse before the
            // combat manager runs it.
            myTarget = combatManagerScript.GetRandomPlayer(null);
            StartCoroutine(combatManagerScript.DoMobAbilityUse(mobAbility, myCharacter, myTarget, 0));
        }
    }

    /// <summary>
    /// Once set, isVictorious makes every later SM_TakeTurn return at once, until Init clears it.
    /// </summary>
    public virtual void DoVictoryDance()
    {
        isVictorious = true;
        if (!mcac) mcac = myCharacter.gameObject.GetComponent<MobCombatAnimController>();
        if (mcac) mcac.PlayAnim("Deploy");
    }

	/// <summary>
	/// Binds the mob to its character and combat manager, then picks its charmed and taunted
	/// abilities. InitThreatTracker must come last because it reads players and NPCs from
	/// combatManagerScript, which is set above.
	/// </summary>
	public virtual void Init(Character chara, CombatManager cms){
        isVictorious = false;
        skipTurn = false;
		myCharacter = chara;
        combatManagerScript = cms;
        
        myCharacter.SetMobBattleAi(this);
		
		//UPDATE WITH THE OBJECTS IN BATTLE STATE
        SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        if (skinnedMeshRenderers.Length > 0)
        {
            myMaterial = skinnedMeshRenderers[0].material;
        }
        GatherEquippedAbilities();

        // The preferred charm ability is accepted only if it is selectable, available and off
        // cooldown. Otherwise the reason is logged and the search falls through to shoot and melee
        // abilities.
        if (myCharacter != null && myCharacter.charmPreferAbility != null) if (!myCharacter.charmPreferAbility.NotSelectable && myCharacter.charmPreferAbility.CheckAvailability() && myCharacter.charmPreferAbility.GetCooldown() <= 0) charmedAbility = myCharacter.charmPreferAbility; else Debug.Log(gameObject + " wants to use " + myCharacter.charmPreferAbility._abilityName + " as charmed ability, but : NotSelectable " + myCharacter.charmPreferAbility.NotSelectable + " / CheckAvailability() : " + myCharacter.charmPreferAbility.CheckAvailability() + " / Cooldown : " + myCharacter.charmPreferAbility.GetCooldown(), gameObject);

        if (!charmedAbility)
        {
            MA_Shoot_Generic[] ss = gameObject.GetComponents<MA_Shoot_Generic>();
            foreach (MA_Shoot_Generic shoot_ability in ss)
            {
                // No break, so of several usable shoot abilities the last one found wins.
                if (shoot_ability && !shoot_ability.NotSelectable && shoot_ability.CheckAvailability() && shoot_ability.GetCooldown() <= 0) charmedAbility = shoot_ability;
            }
        }
        if (!charmedAbility)
        {
            // Seeds the choice with the first melee component. The loop replaces it with the last
            // usable melee ability, so the first one stays only when none pass the checks.
            charmedAbility = gameObject.GetComponent<MA_Melee_Generic>();
            MA_Melee_Generic[] ee = gameObject.GetComponents<MA_Melee_Generic>();
            foreach (MA_Melee_Generic melee_ability in ee)
            {
                if (melee_ability && !melee_ability.NotSelectable && melee_ability.CheckAvailability() && melee_ability.GetCooldown() <= 0) charmedAbility = melee_ability;
            }
        }
        // Taunted and charmed abilities are the same ability after Init.
        if (charmedAbility) tauntedAbility = charmedAbility;

        if (!CT) CT = CombatTargeting.GetInstance();

        InitThreatTracker();
    }

    /// <summary>
    /// Spawns the debug targeter as a child at zero scale and raises it by mobTargeterYOffset.
    /// Targeter.Init then receives targeterScalar.
    /// </summary>
    public virtual void CreateDebugElipse()
    {
        myElipse = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/targeterDebug"), transform.localPosition, Quaternion.identity);
        myElipse.transform.parent = gameObject.transform;
        myElipse.transform.localScale = new Vector3(0, 0, 0);
        myElipse.transform.localPosition = new Vector3(0, 0, 0);
        var yOffset = myCharacter.mobTargeterYOffset;
        Vector3 pos = myElipse.transform.localPosition;
        pos.y = yOffset;
        myElipse.transform.localPosition = pos;
        myElipse.GetComponent<Targeter>().Init(myCharacter.targeterScalar);
    }

    public virtual void DestroyMyElipse()
    {
        if (myElipse) myElipse.GetComponent<Targeter>().Remove();
    }

    public virtual void UpdateArrays(Character[] pla, Character[] mos)
    {
        players = pla;
        mobs = mos;
    }

    /// <summary>
    /// A second call does nothing, because isDead is already true.
    /// </summary>
    public override void Die()
    {
        if (isDead == true) return;
        isDead = true;
    }
    /// <summary>
    /// Creates the tracker on first use, so threat reads and writes work even before Init has built
    /// it.
    /// </summary>
    public virtual EnemyThreatTracker GetThreatTracker()
    {
        if (!ThreatTracker) InitThreatTracker();
        return ThreatTracker;
    }
    public virtual int GetThreatForTarget(Character c)
    {
        return GetThreatTracker().GetThreatForTarget(c);
    }
    public virtual void SetThreatFor(Character c, int threat)
    {
        GetThreatTracker().SetThreatFor(c, threat);
    }
    /// <summary>
    /// Adds the tracker component once and registers each non-null player and NPC present at that
    /// moment as a target.
    /// </summary>
    public virtual void InitThreatTracker()
    {
        if (!ThreatTracker)
        {
            ThreatTracker = gameObject.AddComponent<EnemyThreatTracker>();
            foreach (Character c in combatManagerScript.GetPlayerAndNpcArray())
            {
                if (c) ThreatTracker.AddTarget(c);
            }
            ThreatTracker.DEBUG_PrintThreats();
        }
    }
    /// <summary>
    /// DoTurnTimer is cleared before the victory check, so a victorious mob returns without arming
    /// the watchdog.
    /// </summary>
    public override IEnumerator SM_TakeTurn()
    {
        if (!mcac) mcac = myCharacter.gameObject.GetComponent<MobCombatAnimController>();
     	myTurn = true;
        DoTurnTimer = false;
        if (isVictorious) yield break;
		skipTurn = false;
        turnTimer = 0f;
        DoTurnTimer = true;
		
		//THIS MOB IS DEAD< SKIP BECAUSETHE DISCOTECH INFERNO !!
		if (myCharacter.GetIsAlive() == false){
			print ("i am dead! skip my turn");
			StartCoroutine(combatManagerScript.ShiftOver(true));
            StartCoroutine(EndTurn());
			yield break;
        }
		// The stun is resolved by the combat manager using the accumulated penalty, and the mob
		// takes no action this turn.
		if (isStunned == true){
			StartCoroutine(combatManagerScript.ResolveStunnedCharacter(stunPenalty));
			StartCoroutine(EndTurn());
			yield return new WaitForSeconds(0.3f);
			yield break;
		}
        if (!ThreatTracker) InitThreatTracker();
        GatherEquippedAbilities();
        abortCount = 0;
        // Cooldowns tick once per turn here, and IsAvailable is restored because an aborted
        // attempt in TakeAction_Routine sets it to false for the rest of that turn.
        foreach (MobAbility_Combat m in myCombatAbilities)
        {

            if (m)
            {
                m.UpdateCooldown();
                m.IsAvailable = true;
            }
        }
        if (!anim) anim = myCharacter.gameObject.GetComponentInChildren<Animator>();
        if (firstToAct == true)
        {
            firstToAct = false;
            yield return new WaitForSeconds(2.0f);
            anim.SetBool("isDeploying", false);
            anim.Play("Idle");
        }
        // A mob caught in a flinch animation is returned to Idle before it acts.
        if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Flinch01") || anim.GetCurrentAnimatorStateInfo(0).IsTag("Flinch02")) anim.Play("Idle");

        // A Channel request stays pending, so the channel repeats each turn until
        // TakeAction_Routine or CancelChannel clears it. An AbilityByName request is cleared
        // before use and may fall back to a random ability.
        if (pendingRequest == RequestType.None) TakeAction_Routine();
        else if (pendingRequest == RequestType.Channel) TakeAction_Routine(channelAbility);
        else if (pendingRequest == RequestType.AbilityByName)
        {
            pendingRequest = RequestType.None;
            DoRequestedAbility(false, true);
        }
    }

    /// <summary>
    /// The isInstant parameter shadows the field of the same name, and the field is not read here.
    /// </summary>
    public virtual void DoRequestedAbility(bool isInstant, bool canBeRandom)
    {
        foreach (MobAbility_Combat m in myCombatAbilities)
        {
            // Only the first ability with a matching name is considered. If it is on cooldown the
            // search stops, and the random fallback applies as if nothing had been found.
            if (m._abilityName == askForAbilityByName)
            {
                if (m.cooldown_current <= 0)
                {
                    if (isInstant == true) TakeAction_Instant(m); else TakeAction_Routine(m);
                    return;
                }
                else break;
            }
        }
        
        if (canBeRandom == true)
        {
            if (isInstant == true)
            {
                print("did not find ability requested of me, doing a random instant ability instead");
                TakeAction_Instant();
            }
            else
            {
                print("did not find ability requested of me, doing a random ability instead");
                TakeAction_Routine();
            }
        }
    }

    /// <summary>
    /// Order of choice: a taunt forces tauntedAbility, then confusion forces charmedAbility, then
    /// the first eligible ability marked alwaysPick, and otherwise a weighted roll among the
    /// eligible abilities.
    /// </summary>
    public virtual MobAbility_Combat PickAbility()
    {
        GatherEquippedAbilities();
        if (GetThreatTracker().GetTauntTarget() && tauntedAbility)
        {
            // The cooldown is set to 0 so the forced ability can be used whatever its cooldown
            // was.
            tauntedAbility.SetCooldown(0);
            return tauntedAbility;
        }
        if (isVeryConfused == true || isConfused == true)
        {
            if (charmedAbility)
            {
                charmedAbility.SetCooldown(0);
                return charmedAbility;
            }
        }

        chosenAbility = null;
        Array validAbilities = new Array();
        int myWeight = 0;
        
        foreach (MobAbility_Combat a in myCombatAbilities)
        {
            // An ability is eligible only if it exists, is enabled, is off cooldown, is
            // selectable, was not aborted this turn and passes its own CheckAvailability.
            if (a != null && a.enabled == true && a.cooldown_current <= 0 && !a.NotSelectable && a.IsAvailable == true && a.CheckAvailability() == true)
            {
                if (a.alwaysPick == true)
                {
                    chosenAbility = a;
                    break;
                }
                validAbilities.Push(a);
            }
        }
        
        if ((chosenAbility == null) && (validAbilities.length > 0))
        {
            MobAbility_Combat[] m = validAbilities.ToBuiltin(typeof(MobAbility_Combat)) as MobAbility_Combat[];
            int upper = 0;
            foreach (MobAbility_Combat a in m) if (a) upper += a.GetWeight();

            // Unity's integer Random.Range excludes the upper bound, so with upper + 1 the roll
            // lies in [1, upper]. With weights 3 and 2, upper is 5 and the roll is 1..5. If upper
            // is 0 the roll is always 1 and the band loop finds nothing, leaving chosenAbility null.
            myWeight = UnityEngine.Random.Range(1, upper + 1);
            int checkWeight = 0;

            foreach (MobAbility_Combat a in m)
            {
                if (a)
                {
                    int w = a.GetWeight();
                    // Each band is inclusive at both ends, so neighbouring bands share their edge
                    // and the earlier ability wins it. With weights 3 and 2 the first band is 0..3
                    // and the second 3..5, so rolls 1-3 pick the first ability and 4-5 pick the
                    // second.
                    if (myWeight >= checkWeight && myWeight <= checkWeight + w)
                    {
                        chosenAbility = a;
                        break;
                    }
                    else checkWeight += w;
                }
            }
        }
        // When no ability can be chosen, the turn is ended here. Callers that get null must not
        // also end the turn, so the shown callers skip their own AbilityComplete for a null ability.
        if (chosenAbility == null)
        {
            Debug.Log(gameObject);
            Debug.Log("ERROR! Went to select random ability (" + myWeight + ") but found null!");
            combatManagerScript.ResetTuArrow();
            combatManagerScript.AbilityComplete(1);
        }
        return chosenAbility;
    }
    /// <summary>
    /// Queues the named ability for this mob's next SM_TakeTurn. A running channel takes precedence
    /// and the command is only logged.
    /// </summary>
    public virtual void CommandUseAbility_Routine(string abilityName)
    {
        if (pendingRequest == RequestType.Channel) print(this + " was commanded to use '" + abilityName+"' (routine) but is channeling: "+ channelAbility);
        else
        {
            pendingRequest = RequestType.AbilityByName;
            askForAbilityByName = abilityName;
        }
    }

    /// <summary>
    /// With a name, the ability runs at once only if found and off cooldown, with no random
    /// fallback. Without a name, a random instant ability is used unless one is literally named
    /// "null".
    /// </summary>
    public virtual void CommandUseAbility_Instant(string abilityName)
    {
        if (pendingRequest == RequestType.Channel) print(this + " was commanded to use '" + abilityName + "' (instant) but is channeling: " + channelAbility);
        else if (abilityName != null)
        {
            pendingRequest = RequestType.AbilityByName;
            askForAbilityByName = abilityName;
            DoRequestedAbility(true, false);
        }
        else
        {
            pendingRequest = RequestType.AbilityByName;
            askForAbilityByName = "null";
            DoRequestedAbility(true, true);
        }
    }

    /// <summary>
    /// Used outside the turn order: the ability is marked free for this use and run through
    /// DoMobFreeAbilityUse. No EndTurn is started, so the turn watchdog is left alone.
    /// </summary>
    public virtual void TakeAction_Instant(MobAbility_Combat doThis = null)
    {
        if (doThis == null) chosenAbility = PickAbility();
        else chosenAbility = doThis;
        
        players = combatManagerScript.UpdatePlayerArray();
        DoConfusionCheck();
        SelectTarget();
        if (skipTurn == true || chosenAbility == null)
        {
            print("Skipping my turn... ");
            // PickAbility has already completed the turn when it returns null, so the turn is not
            // completed a second time.
            if (chosenAbility == null) return;
            combatManagerScript.ResetTuArrow();
            combatManagerScript.AbilityComplete(2);
        }
        else
        {
            chosenAbility.isTempFree = true;
            StartCoroutine(combatManagerScript.DoMobFreeAbilityUse(chosenAbility, myCharacter, myTarget, 0));
            // The pending request is cleared only when an ability was actually used.
            pendingRequest = RequestType.None;
        }
    }
    /// <summary>
    /// Uses charmedAbility as a free ability against a random mob. It stops silently if there is no
    /// charmed ability or the only mob drawn is this one.
    /// </summary>
    public override void ChaosAttack()
    {
        chosenAbility = charmedAbility;
        if (!myCharacter) myCharacter = gameObject.GetComponent<Character>();
        if (!chosenAbility) return;
        myTarget = combatManagerScript.GetRandomMob(myCharacter);
        if (!myTarget || myTarget == myCharacter) return;
        chosenAbility.isTempFree = true;
        StartCoroutine(combatManagerScript.DoMobFreeAbilityUse(chosenAbility, myCharacter, myTarget, 0));
    }

    void AbortedTakeAction_Routine(MobAbility_Combat doThis = null)
    {
        // Allows three retries, so with every attempt rejected the ability use is tried four times
        // and then the turn is completed. When doThis is null each retry picks again, and the
        // rejected ability is now filtered out by its IsAvailable flag.
        if (abortCount < 3)
        {
            abortCount++;
            this.TakeAction_Routine(doThis);
        }
        else
        {
            Debug.Log("Abort ability use count exceeded - safety skip turn");
            combatManagerScript.AbilityComplete();
        }
    }
    
    public virtual void TakeAction_Routine(MobAbility_Combat doThis = null)
    {
        isActive = true;
        // A mob with no abilities completes the turn at once instead of picking.
        if (myCombatAbilities.Length <= 0)
        {
            Debug.Log("UH OH! " + this + " has 0 attached mobAbility components and cannot act - skipping turn ");
            combatManagerScript.AbilityComplete();
            return;
        }
        if (doThis != null) chosenAbility = doThis;
        else chosenAbility = PickAbility();

        players = combatManagerScript.GetPlayerArray();
        DoConfusionCheck();
        SelectTarget();
        // An ability that cannot be used on the chosen target is marked unavailable for this turn,
        // and the action is retried through AbortedTakeAction_Routine.
        if (chosenAbility != null && myTarget != null && !chosenAbility.CanBeUsedOn(myTarget))
        {
            chosenAbility.IsAvailable = false;
            this.AbortedTakeAction_Routine(doThis);
        }
        else if (skipTurn == true || chosenAbility == null)
        {
            if (chosenAbility == null) return;
            combatManagerScript.ResetTuArrow();
            combatManagerScript.AbilityComplete(1);
        }
        else
        {
            // The bonus TU returned here positions the mob on the time track and is also passed on
            // to DoMobAbilityUse.
            int bonusTu = chosenAbility.GenerateAbilityTooltip(myCharacter, myTarget, null);
            combatManagerScript.CalculateTuPosition(bonusTu);
            combatManagerScript.ResetTuArrow();
            if (chosenAbility.isChanneled == true)
            {
                // While turnCount is below channelTurnCount the channel stays pending for the next
                // turn, and once it is reached the request is cleared.
                if (chosenAbility.turnCount >= chosenAbility.channelTurnCount)
                {
                    pendingRequest = RequestType.None;
                }
                else
                {
                    pendingRequest = RequestType.Channel;
                    channelAbility = chosenAbility;
                }
            }
            StartCoroutine(combatManagerScript.DoMobAbilityUse(chosenAbility, myCharacter, myTarget, bonusTu));
            // EndTurn runs alongside the ability coroutine and does not wait for it to finish.
            StartCoroutine(EndTurn());
        }
    }
    /// <summary>
    /// Stops the watchdog at once, and clears isActive one second later.
    /// </summary>
    public virtual IEnumerator EndTurn()
    {
        myTurn = false;
        DoTurnTimer = false;
        turnTimer = 0f;
        yield return new WaitForSeconds(1.00f);
        isActive = false;
    }
    /// <summary>
    /// Abilities that do not target opponents choose among mobs: the caster alone, every mob, or
    /// one random mob. All other abilities, and a null chosenAbility, fall through to the opposing
    /// side in players.
    /// </summary>
    public override void SelectTarget()
    {
        if (chosenAbility && !chosenAbility.TargetsOpponents)
        {
            if (chosenAbility.TargetsSelfOnly == true)
            {
                myTarget = myCharacter;
                return;
            }

            Character[] validAlternatives = combatManagerScript.GetMobArray();
            // The target list is replaced on each call, so targets left over from an earlier use
            // are not kept.
            chosenAbility._targets = new System.Collections.Generic.List<Character>();

            if (chosenAbility.TargetsAllAllies == true)
            {
                if (chosenAbility.IncludeCaster)
                {
                    myTarget = myCharacter;
                    foreach (Character c in validAlternatives) chosenAbility._targets.Add(c);
                }
                else
                {
                    // Without IncludeCaster, myTarget ends up as the last mob other than the
                    // caster, while _targets receives every such mob.
                    foreach (Character c in validAlternatives)
                    {
                        if (c != myCharacter)
                        {
                            myTarget = c;
                            chosenAbility._targets.Add(c);
                        }
                    }
                }
                return;
            }
            else if (chosenAbility.TargetsAlly == true)
            {
                myTarget = myCharacter;
                // With IncludeCaster the random ally may be the caster. Without it, the loop
                // rerolls until it picks someone else. If the mob array holds only this mob, the
                // turn is skipped instead.
                if (chosenAbility.IncludeCaster) myTarget = validAlternatives[UnityEngine.Random.Range(0, validAlternatives.Length)];
                else if (System.Array.Exists(validAlternatives, c => c != myCharacter)) while (myTarget == myCharacter) myTarget = validAlternatives[UnityEngine.Random.Range(0, validAlternatives.Length)];
                else
                {
                    myTarget = null;
                    skipTurn = true;
                }
                return;
            }
        }

        // default for Ally targeting abilities that did not run 
        validPlayers = new Array();
        // players may have been replaced by DoConfusionCheck, so a confused mob can end up
        // targeting other mobs here.
        foreach (Character pp in players)
        {
            if (pp != null && pp.GetIsAlive() == true && !pp.GetIsVanish()) validPlayers.Push(pp);
        }
        // With no living, visible candidate the turn is skipped.
        if (validPlayers.length > 0) ChooseTarget();
        else skipTurn = true;
    }

    /// <summary>
    /// Confused but not very confused: players becomes the non-vanished players and NPCs plus all
    /// mobs, with this mob removed. Very or temporarily confused: players becomes only the mobs
    /// minus this one, and this runs second, so it overrides the first case.
    /// </summary>
    public virtual void DoConfusionCheck()
    {
        if (isConfused == true && !isVeryConfused)
        {
            Array m = new Array();
            Array mo = new Array();
            Array allies = new Array();
            m = combatManagerScript.GetMobArray();
            mo = combatManagerScript.GetPlayerAndNpcArray();
            System.Collections.Generic.List<Character> list = new System.Collections.Generic.List<Character>();
            foreach (System.Object a in mo)
            {
                // Vanished characters are dropped only from the player and NPC side here, and
                // SelectTarget filters vanished mobs later.
                if ((a as Character) && !(a as Character).GetIsVanish())
                {
                    list.Add(a as Character);
                }
            }
            mo = new Array(list.Count);
            int i = 0;
            for (i = 0; i < (mo.length); i++) mo[i] = list[i];

            allies = mo.Concat(m);
            for (i = 0; i < allies.length; i++)
            {
                // Only the first entry equal to this mob is removed.
                if ((allies[i] as Character) == myCharacter)
                {
                    allies.RemoveAt(i);
                    break;
                }
            }
            players = (Character[])allies.ToBuiltin(typeof(Character));
        }
        if (isVeryConfused == true || isTempConfused == true)
        {
            Array s = new Array();
            s = combatManagerScript.GetMobArray();
            for (int i = 0; i < s.length; i++)
            {
                if ((s[i] as Character) == myCharacter)
                {
                    s.RemoveAt(i);
                    break;
                }
            }
            players = (Character[])s.ToBuiltin(typeof(Character));
            if (isTempConfused == true)
            {
                // Temporary confusion is used up after affecting one target choice.
                isTempConfused = false;
                myCharacter.SetIsTempConfused(false);
            }
        }
    }
    /// <summary>
    /// The penalty adds up, so negative amounts reduce it. For example, 2 followed by -2 gives 0
    /// and clears the stun. A stun breaks any running channel.
    /// </summary>
    public virtual void SetIsStunned(int amount)
    {
        stunPenalty += amount;
        if (stunPenalty > 0) isStunned = true;
        else isStunned = false;

        if (isStunned == true && pendingRequest == RequestType.Channel)
        {
            pendingRequest = RequestType.None;
            CancelChannel();
        }
    }
    /// <summary>
    /// Becoming confused breaks a running channel, and so does each setter below.
    /// </summary>
    public virtual void SetIsConfused(bool confused)
    {
        isConfused = confused;
        if (isConfused == true && pendingRequest == RequestType.Channel)
        {
            pendingRequest = RequestType.None;
            CancelChannel();
        }
    }
    public virtual void SetIsVeryConfused(bool veryConfused)
    {
        isVeryConfused = veryConfused;
        if (isVeryConfused == true && pendingRequest == RequestType.Channel)
        {
            pendingRequest = RequestType.None;
            CancelChannel();
        }
    }
    public virtual void SetIsTempConfused(bool tempConfused)
    {
        isTempConfused = tempConfused;
        if (isTempConfused == true && pendingRequest == RequestType.Channel)
        {
            pendingRequest = RequestType.None;
            CancelChannel();
        }
    }
    /// <summary>
    /// Interrupts the channeled ability and clears both the request and the chosen ability, so the
    /// next turn picks anew.
    /// </summary>
    public virtual void CancelChannel()
    {
        pendingRequest = RequestType.None;
        if (channelAbility) channelAbility.Interrupt();
        chosenAbility = null;
        channelAbility = null;
    }
    /// <summary>
    /// The answer depends on channelAbility, not on pendingRequest.
    /// </summary>
    public virtual bool IsChanneling()
    {
        return (channelAbility ? true : false);
    }

    /// <summary>
    /// The threat tracker proposes a target, the first effect on that target that redirects the
    /// attack wins, then the first redirect among the caster's own effects. Confusion overrides all
    /// of this with a random pick from validPlayers.
    /// </summary>
    public override Character ChooseTarget()
    {

        myTarget = null;
		Effect[] passedFlags;
		Character checker;
		
        // ThreatTracker is read directly here, and SM_TakeTurn creates it before any action. If
        // PickTarget returns null, no redirect or confusion override is applied.
        myTarget = ThreatTracker.PickTarget();
		
		//REDIRECT BASED ON MOB TARGET EFFECTS
		if (myTarget){
			passedFlags = myTarget.gameObject.GetComponents<Effect>();
			checker = null;
			foreach (Effect effect in passedFlags){
				checker = effect.TargetedForAttack(myCharacter);
				if (checker != null){
					myTarget = checker;
					break;
				}
			}

			//REDIRECT BASED ON PLAYER'S OWN EFFECTS
			passedFlags = myCharacter.gameObject.GetComponents<Effect>();
			foreach (Effect f in passedFlags){
				checker = f.TargetForAttack(myTarget);
				if (checker){
					myTarget = checker;
					break;
				}
			}
			if (isConfused == true || isVeryConfused == true) myTarget = (Character)validPlayers[UnityEngine.Random.Range(0,validPlayers.length)];
		}
		
		return myTarget;
	}
}
