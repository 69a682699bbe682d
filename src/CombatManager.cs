/*
 * Runs the turn-based battle layer as one MonoBehaviour that holds the battle's UI references,
 * combatants, flee flow, win/loss checks and debug hotkeys. Flee runs in order: DisplayFleeOverlay
 * stores the flee ability and its chance, then ConfirmFleeAttempt rolls against that chance and
 * starts FleeSuccess or FleeFail, while CancelFleeAttempt undoes the setup. Every frame, Update
 * runs the dead-mob check on a key press, opens the escape menu, steps the battle canvas fades,
 * and runs watchdog timers that restart turn flow or end the fight when combat stalls.
 * CheckWinLoss asks the current combat controller whether the fight is won or lost and starts the
 * matching end coroutine. The CombatEvent and isCombatDelay flags pause player input and the
 * watchdogs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

[System.Serializable]
public partial class CombatManager : MonoBehaviour, CameraListener
{
	public bool		DEBUG_isAutoBattle;
	public  bool 	DEBUG_AutoWinCombat = true; // Hit the "Fight Over" instantly before initializing.
	public float	DEBUG_TestCombatSpeed;

    public bool 	InCombat;                //En Combat
	/// <summary>
	/// Update compares this against DEBUG_TestCombatSpeed, so Game.SetCombatTimeSpeed is called
	/// again only when the inspector value differs from the last one applied.
	/// </summary>
	private float 	combatTimeSpeed = 1f;	// Used to track changes to Game's combat Timespeed.

	//UI ASSETS
    public GameObject 	battleIconPrefab; //Each char's combat tile (pic, hp bar, buff space)
    public GameObject 	HackbattleIconPrefab; //Each char's combat tile (pic, hp bar, buff space)
	public GameObject 	battleCanvas; //The battle UI canvas
	public Canvas 		battleCanvasActual;
	public CanvasGroup 	battleCanvasAlpha;
	/// <summary>
	/// Update reads both fade flags each frame. Each flag clears itself once its fade reaches full
	/// or zero alpha.
	/// </summary>
	public bool 		canvasAlphaUp;
	public bool 		canvasAlphaDown;
	/// <summary>
	/// Both fades share this value, and it is reset to 0 whenever either fade finishes. A fade down
	/// that begins with it at 0 drops below 0 on its first frame and ends at once.
	/// </summary>
	float 				canvasLerp = 0;
	public float 		canvasLerpSpeed = 1;
	public float 		BattleCanvasDelay;
	public	FadeCanvasGroup[]	canvasGroupElements;

	public 		float			battleQueueXFudge = 75f; // Arbitrary X position "fudge" for displaying player battle Icons.

	public 		BattleIntro		battleIntro;

	public GameObject			mobIconContainer; // The object all the mob Icons are parented to.
	public GameObject 			npcIconContainer; // If there are NPCs in your battle queue, they'll go to this instead.
	public GameObject 			playerIconContainer; // The object all the player Icons are parented to.

	public BattleInventoryControl 	BattleInventory; // The battle inventory script.

	// Boss fight meters
	public MalfunctionMeterScript malMeter;
	public VoidMeterScript voidMeter;
	public ForceMeterScript forceMeter;
	public JunkMeterScript junkMeter;
	private bool protoMal = false;
	public Animator protoCine;
	public Image protoCineImage;
	public Text protoText;
	
	//OBJECTS
	Main MainScript;
	PlayerControl PlayerScript;
    MobManager MobManagerScript;
	public	CombatTargeting CombatTargetingScript;
    public  GameObject BattleUIPanel;

    FloatingCombatTextManager fctmScript;

	UI_BattleOutro	BattleOutroScript;

	GameObject		enviroMap;
	GameObject		containers;
    GameObject 		PlayerMain;
    PlayerMain 		PlayerMainScript;
    PlayerInfo 		playerInfo;
	
	List<Ability>	mobAddListeners = new List<Ability>();
	private List<Component> _listeners = new List<Component>();
	
	EventTrigger_CombatEnds		Trigger_CombatEnds;
	
	//CHARACTERS
	//Playable Characters - Slots/Tabs
	public PlayerCharacter	c1;
	public PlayerCharacter	c2;
	public PlayerCharacter	c3;
	public PlayerCharacter	c4;
	public GameObject		c1Tab;
	public GameObject		c2Tab;
	public GameObject		c3Tab;
	public GameObject		c4Tab;
	GameObject				activeTab;
	GameObject				oldTab;
	PlayerTab[]				cTabScripts;
	//Mobs - Slots/Tabs
	GameObject				m1Tab;
    GameObject				m2Tab;
    GameObject				m3Tab;
    GameObject				m4Tab;
    GameObject				m5Tab;
	//Character Ref Arrays - Mobs, Player, NPCs 
	public Character		m1;
    public Character		m2 ;
    public Character		m3;
    public Character		m4;
    public Character		m5;
	public Character[]		mobArray;
	public PlayerCharacter[]playerArray;
	public Character[]		npcArray;
	public Character[]		playerAndNpcsArray;
	public Character[]		allMobs;

    List<PlayerCharacter>	characterScripts;
	List<PlayerCharacter>	_originalCharacters = new List<PlayerCharacter>();
	
	//BATTLEROOM ELEMENTS
	public GameObject		minimap;
	public GameObject		BattleBox;
	Camera					ExploreCam;
    Camera 					ExploreUi;
    public Camera 			BattleUi;
    public GameObject   	BattleUiGo;

    public Camera			BattleBgCam;
    public GameObject   	BattleBgCamMover;

    public Camera 			UiEffectCam;
    public UIView			BattleUIView;
    public UIView 			ExploreUIView;
	public Canvas 			PlayerMenuCanvas;
	
	public List<CombatMobSlot> _mobSlots = new List<CombatMobSlot>();
	public Vector3 	enemySlotOffset = new Vector3(0,3.04f,0);
	
	// -- Combat Management --
	private bool 	inCombatMode = false;
    private bool 	isCombatStart = true;

    private int 	mobCount = 0;
    private int 	playerCount = 0;


    private bool 	fightOverFlee = false;
    private bool 	fightOverWin = false;
    public float 	fightOverWinDelay = 1f;
    private bool 	fightOver = false;
    private bool 	wiped = false;
	
	private CombatController	_combatController;
	public CombatController		_defaultCombatController;
	
	public Character[] combatants;  // enumerable combatants array
	public Character activeCharacter; // who's turn is it?
    private Character previousActiveCharacter;
	public Character lastActiveCharacter; // used to determine that we need to do an auto UP
	
	private string state = "null";
	
	private int tu=-1;  // The BAR
	public TuArrowControl tuArrow;
	private float tuArrowX = -1f;
	public GameObject	tuArrowOffScreen;
	
	// if the combat is over, this is what you will win
	public LootPackage loot;  // Out
	
	// Loot Here
	public GameObject	lootCachePrefab;
	private Vector3		lootCacheLocation = new Vector3(0,0,0);
	private LootContainer	lootContainer;

	// Loot screen
	private Menu_LootContainer		lootScreenMenu;
	
	private GameObject 	activeCharacterPanel;
    private float 		currentPanelX;
    public bool 		IsInspecting = false;
    private bool 		isPanelUpdating = false;
    private float 		panelLerp = 0;
    private bool 		panelFadeIn;
    private bool 		panelFadeOut;

	public GameObject[]	combatantsIcons; // Battlebox Icons For Movement Queue
	public ScrollRectController		scroller;
	
	// Taunt Management
	private	 Character	tauntingPlayer = null;
	
	// Combat Start Variables
	public bool	isAmbush = false;
	public bool isFlanking = false;
	public bool isBossFight = false;
	public string specialIntro = "";

	[HideInInspector]
	public float	preCombatDelay = 0;
	[HideInInspector]
	public float	combatStartDelay = 0;
	[HideInInspector]
	public float 	combatEndDelay = 0;

	bool	counterAttackEnabled=false;   // Used to delay the contents of Ability.ApplyAbility until Counter Attack is resolved.
	bool	counterAttackResolve = false; // Actually resolve that delayed function. 
	Character counterAttack_caster;
	Character counterAttack_target;
	
	// Battle Entry Variables
	private Enemy_AI_Explore callingMob = null;
	public BattleRoomScript myBattleRoom = null;
	public GameObject DefaultBattleroomPrefab;
	
	private object enemyOne;
	public virtual GameObject GetBattleBox()
	{
		return BattleBox;
	}

	public virtual GameObject GetBattlebox()
	{
		return BattleBox;
	}

	public virtual void AddToBattleBox (GameObject a)
	{
		a.transform.SetParent(BattleBox.transform);
	}

	public virtual void AddToBattlebox (GameObject a)
	{
		a.transform.SetParent(BattleBox.transform);
	}

	public virtual Camera GetBattleBgCam()
	{
		return BattleBgCam;
	}

	public virtual Enemy_AI_Explore GetCallingMob()
	{
		return callingMob;
	}

	public virtual GameObject GetBattleRoom()
	{
		// Dereferences myBattleRoom, which starts null, so a battle room must be assigned before
		// this is called.
		return myBattleRoom.gameObject;
	}

	public virtual bool GetIsHacking()
	{
		return Hacking;
	}

	public virtual void AddVictoryObjective(string s)
	{
		// Appends without checking, so adding the same objective twice keeps both entries.
		onVictoryCompleteTheseObjectives.Add(s);
	}

	int[] 		equippedAbilities;

	// Mob Tooltip
	public GameObject	mobTooltip;
	public Text			mobTooltipText;

	// list of mobs to listen in on the ability Complete 
	private UnityScript.Lang.Array abilityCompleteListeners = new UnityScript.Lang.Array();
	
	public float 		combatSpeed = 0.05f; 	// Default AV Speed
	public float 		endOfTurnExitDelay = 0.5f; 
	private float 		endOfTurnDelay = 0.1f;

	// Hotkey Object
	public GameObject	hotkeyObject;
	
	// ESC Menu Object
	public GameObject	ESCMenu;
	public GameObject	ESCMenu_BG;
	public GameObject	ESCMenu_Main;
	public GameObject	tutorialScreen;
		
	bool				doTutorial = false;

	// Hacking Particle
	public GameObject	hackingOutroParticle;
	public float		hackingCombatEndDelay = 3f;

	HackingControl		HC;

	bool				Hacking = false;
	EncounterGroup		HACK_aiGroup;
	GameObject			HACK_listener;

	public List<Image>			AlarmIndicators = new List<Image>();
	
	List<string>	onVictoryCompleteTheseObjectives = new List<string>();
	
	bool firstCombat = true;
	
	[NonSerialized]
	private static CombatManager _instance;
	
	float DEBUG_slowMotionCombat = 0;
	bool DEBUG_OP = false;
	bool DEBUG_isOPing = false;
	public MusicPlayer.SongName CombatMusicTrack_Override;
	




	#region DEBUG STUFF
	
	public Character mobSelected;
	public bool DebugMobAbilityInUse = false;
	public bool DEBUG_doMobAbilityTriggering = false;
	int mobSelect = 0;
	public GameObject DEBUG_Canvas;
	public Text DEBUG_Console;
	#endregion
	
	/// <summary>
	/// Set in Start from the millisecond part of the system clock, so it ranges from 0 to 999.
	/// </summary>
	int seed = 0;

    public bool DEBUG_GodMode = false;

	#region Flee Related Functions
	MusicPlayer musicplayer;
	public GameObject fleeConfirmOverlay;
	public Text fleeChanceText;
	int fleeChance;
	Ability_Flee fleeAbility;
	public GameObject fadeToBlack;
	
	public virtual void ToggleFleeOverlay (bool show)
	{
		fleeConfirmOverlay.SetActive(show);
	}

	public virtual int GetFleeStunDuration ()
	{
		// Fixed at 5 whatever the flee ability or the mobs are.
		return 5;
	}

	public virtual void DisplayFleeOverlay (Ability_Flee a)
	{
		// The stored chance is what ConfirmFleeAttempt rolls against later. The label shows it as
		// a percent, for example 40 becomes "40%".
		fleeAbility = a;
		ToggleFleeOverlay(true);
		fleeChance = a.GetFleeChance();
		fleeChanceText.text = fleeChance+"%";
	}

	public virtual bool CanFleeCombat ()
	{
		// Null slots are skipped. A single boss or flee-blocking mob forbids fleeing, and the mob
		// that started the battle is checked as well. An empty mob array with no blocking caller
		// allows flight.
		foreach(Character m in GetMobArray())
		{
			if(m)
			{
			if(m.isBoss || m.preventsFlee)
				return false;
			}
		}		
		if(callingMob && callingMob.preventsFlee)
			return false;
		
		return true;
	}

	public virtual void ConfirmFleeAttempt ()
	{
		// The integer Random.Range excludes its maximum, so this rolls 1 to 100. With fleeChance
		// 40, rolls 1–40 succeed, which is 40%. A chance of 0, as left by CancelFleeAttempt, never
		// succeeds, and 100 always does.
		int _r = UnityEngine.Random.Range(1,101);
		ToggleFleeOverlay(false);

		if(_r <= fleeChance)
		{
			// Targeting is told of the success before the coroutine ends the fight.
			CombatTargetingScript.FleeSuccess();
			StartCoroutine(FleeSuccess());
		}
		else
		{
			StartCoroutine(FleeFail());
		}
	}

	public virtual IEnumerator FleeSuccess ()
	{
        Debug.Log("Combat Manager: FleeSuccess");
		EndFightFlee();
		yield break;
	}

	
	IEnumerator FleeFail ()
	{
		// A failed attempt still spends the turn: targeting uses the flee ability, which pushes the
		// allies back.
		CombatTargetingScript.FleeFail();
		
		yield return new WaitForSeconds(0f);
	}

	public virtual void CancelFleeAttempt ()
	{
		// Puts the battle icons back and zeroes the stored chance, so a stale value cannot be
		// rolled against later.
		ResetBattleIconsPositions();

		CombatTargetingScript.CancelFlee();
		this.fleeChance = 0;
		ToggleFleeOverlay(false);
	}
	#endregion
	
	MusicPlayer MP()
	{
		// Unity's implicit bool test also treats a destroyed player as missing, so the instance is
		// fetched again in that case.
		if(!musicplayer)
		{
			musicplayer = MusicPlayer.GetInstance();
		}
		
		return musicplayer;
	}

	#region Classic methods
	public virtual void SetInCombat (bool b)
	{
		InCombat = b;
	}

	public virtual bool GetInCombat ()
	{
		return InCombat;
	}
	
	
	public virtual void DebugText(string text)
	{
		DEBUG_Console.text+= "\n";
		DEBUG_Console.text+= text;
	}
	
	public virtual void DebugTextClear()
	{
		DEBUG_Console.text="";
		DEBUG_Console.text+="COMMANDS\n";
		DEBUG_Console.text+="a - Idle\n";
		DEBUG_Console.text+="s - Deploy\n";
		DEBUG_Console.text+="d - Flinch01\n";
		DEBUG_Console.text+="f - Flinch02\n";
		DEBUG_Console.text+="g - Death\n";
		DEBUG_Console.text+="h - Stun\n";
		DEBUG_Console.text+="j - Afflicted\n";
	}
	// Use this for initialization
	public virtual void Start () 
	{
	    //Check for Game's combat speed, and set it if DEBUG value is set.
		if(DEBUG_TestCombatSpeed > 0)
			Game.SetCombatTimeSpeed(DEBUG_TestCombatSpeed);
	
		var systime = System.DateTime.Now;
		seed = systime.Millisecond;
	
		// Gives the battle inventory a back-reference to this manager.
		BattleInventory.cms = this;

		// Falls back to finding objects by name when the inspector fields are empty. Start then
		// hides the battle canvas, so it stays hidden until combat shows it.
		if(!battleCanvas)
			battleCanvas = GameObject.Find("UI_BattleCanvas");
		if(!ShakerScript)
			ShakerScript = GameObject.Find("BattleBgCamera").GetComponent<BattleCamShaker>();
		battleCanvas.SetActive(false);
	}
	public BattleCamShaker	ShakerScript;
	
	
	public virtual BattleCamShaker GetBattleCamShaker()
	{
		if(!ShakerScript)
			ShakerScript = GameObject.Find("BattleBgCamera").GetComponent<BattleCamShaker>();
    
		return ShakerScript;
	}
	/// <summary>
	/// Intensity and duration are written to the shaker before DoShake, so each call uses its own
	/// values. If no shaker component is found, the call does nothing.
	/// </summary>
	public virtual void DoScreenShake(float intensity,float duration)
	{
		if(!ShakerScript)
			ShakerScript = GameObject.Find("BattleBgCamera").GetComponent<BattleCamShaker>();
	
		if(ShakerScript)
		{
			ShakerScript.ShakeIntensity = intensity;
			ShakerScript.ShakeDuration = duration;
			ShakerScript.DoShake();	
		}
	}
	
	public virtual List<Image> GetAlarmIndicators()
	{
		return AlarmIndicators;
	}
	
	
	public virtual void SetIsInspecting (bool b)
	{
		IsInspecting = b;
	}

	public virtual bool GetIsInspecting ()
	{
		return IsInspecting;
	}
	
	public virtual void DoTutorial()
	{
		doTutorial = true;
	}
	
	
	bool inCombatInventory = false;
	
	public virtual void SetInCombatInventory(bool b)
	{
		inCombatInventory = b;
	}
	
	/// <summary>
	/// Passing true blocks player input through CombatEvent and fades the battle canvas out.
	/// Passing false lifts the block and fades the canvas back in.
	/// </summary>
	public virtual void SetCombatCinematic (bool f)
	{
		SetCombatEvent(f);
		
		if(f)
			CanvasAlphaDown();
		else
			CanvasAlphaUp();
	}

	bool CombatEvent = false;

	public Character DEBUG_HideThisMob;
	public Character DEBUG_RevealThisMob;
	int DEBUG_HideSlot;
	int DEBUG_HideTu;
	
	public virtual void SetCombatEvent(bool b)
	{
		CombatEvent = b;
	}
	
	/// <summary>
	/// The player may act only when none of these hold: combat inventory open, tutorial running,
	/// hotkey object inactive in the hierarchy, a combat event in progress, or the escape menu
	/// open. The tutorial case also writes a log line.
	/// </summary>
	public virtual bool PlayerCanAct()
	{
		if(inCombatInventory)
		{
			return false;
		}
		else if(Tutorial.PlayerInTutorial())
		{
			Debug.Log("Player is still in tutorial");
			return false;
		}
		
		if(!hotkeyObject.activeInHierarchy)
		{
			return false;
		}
		
		if(CombatEvent)
		{
			return false;
		}
		
		if(GetIsInEscapeMenu())
		{
			return false;
		}
		
		return true;
	}

	bool inEscapeMenu = false;

	public virtual bool GetIsInEscapeMenu ()
	{
		return inEscapeMenu;
	}
	
	public virtual void BTN_SetInEscapeMenu(bool b)
	{
		inEscapeMenu = b;
	}
	
	private void ClearDebugElipse()
	{
		// Null slots are skipped, since mobArray can hold empty entries.
		foreach (Character c in mobArray) 
		{
			if(c)
			c.mobBattleAi.DestroyMyElipse();
		}
	}
	
	/// <summary>
	/// These watchdog fields are used in Update. safetyTimer counts stall time, and safetyTriggered
	/// stops it from starting a second ShiftOver.
	/// </summary>
	bool safetyTriggered = false;
	float safetyTimer = 0;
	
	float deadMobsTimer = 0;
	bool deadMobsTriggered = false;

	ChromaEffectControl CEC;

	public GameObject hackingBattleRoomPrefab;
	public HackNode currentHackNode;
	bool enteringEventAfterCombat;
	bool isCombatDelay;
	public bool DEBUG_useNewDeploy;
	bool exitingCombat;
	bool mobsPlaced;
	public List<GameObject> playerDeathListeners = new List<GameObject>();
	public bool useDodgeMissMechanic = true;
	public string lastMissReason = "";
	CrewStatus crewStatus;
	
	/// <summary>
	/// Returns false during hacking or while any mob is alive, and null slots count as dead. If
	/// every mob is dead, or the array is empty, it clears mobsPlaced and sets deadMobsTriggered so
	/// neither Update path runs it again, then starts EndFightWin and returns true.
	/// </summary>
	bool DeadMobsSafetyCheck()
	{
		if(Hacking)
			return false;
		
		foreach(Character mob in this.GetMobArray())
		{
			if (mob && mob.GetIsAlive())
			{
				//Nothing to see here..
				return false;
			}
		}
		
		//Only if all mobs are dead, we call up the victory screen one final time.
		mobsPlaced = false;
		deadMobsTriggered = true;
		StartCoroutine(EndFightWin());
		return true;
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
		// Runs before the InCombat early return, but it checks InCombat itself. If this ends the
		// fight, the rest of the frame is skipped.
		if(Input.anyKeyDown && mobsPlaced == true && InCombat == true && CombatEvent == false)
		{
			if(DeadMobsSafetyCheck())
				return;
		}
	
		if(!InCombat)
			return;

		if(Input.GetKeyDown(KeyCode.Escape) && InCombat == true && CombatEvent == false)
		{
			// Escape cancels eye-tracker targeting first. The menu opens only when the player is
			// not inspecting, not in the inventory and not on the sticky ability wheel. A menu
			// that is already open is left as it is, because inEscapeMenu is cleared through
			// BTN_SetInEscapeMenu.
			if(CombatTargetingScript.GetIsEyeXTargeting())
			{
				CombatTargetingScript.CancelEyeXTargeting();
			}
			else if(!GetIsInspecting() && !inCombatInventory && !(CombatTargetingScript.targetingActive && CombatTargetingScript.useStickyAbilityWheel))
			{
				if(!inEscapeMenu)
				{
					ESCMenu.SetActive(true);
					ESCMenu_BG.SetActive(true);
					ESCMenu_Main.SetActive(true);
					
					BTN_SetInEscapeMenu(true);
				}
			}
		}
		
		if(canvasAlphaUp)
		{
			// With canvasLerpSpeed 1 and canvasLerp starting at 0, alpha reaches 1 after about one
			// second of frames and is then clamped to exactly 1.
			canvasLerp += (Time.deltaTime)*canvasLerpSpeed;
			
			battleCanvasAlpha.alpha = canvasLerp;
			
			if(battleCanvasAlpha.alpha >= 1f)
			{
				battleCanvasAlpha.alpha = 1f;
				canvasAlphaUp = false;
				canvasLerp = 0;
			}
		}
		
		if(canvasAlphaDown)
		{
			canvasLerp -= (Time.deltaTime)*canvasLerpSpeed;
			
			battleCanvasAlpha.alpha = canvasLerp;
			
			// At zero alpha, the Canvas component is disabled and alpha is set back to 1. The
			// canvas stays hidden because it is disabled, not because alpha is 0.
			if(battleCanvasAlpha.alpha <= 0)
			{
				battleCanvasAlpha.alpha = 1f;
				canvasAlphaDown = false;
				canvasLerp = 0;
				
				if(!battleCanvasActual)
					battleCanvasActual = battleCanvas.GetComponent<Canvas>();
				
				battleCanvasActual.enabled = false;
			}
		}
		
		// These watchdogs pause during combat events and combat delays. With no active character
		// for 3 seconds, or a dead active character for 5 seconds, one ShiftOver(true) starts and
		// safetyTriggered latches. Both cases add to the same safetyTimer.
		if(!CombatEvent && !isCombatDelay)
		{
			if(!activeCharacter)
			{
				if(!safetyTriggered)
				{
					safetyTimer+= Time.deltaTime;
					
					if(safetyTimer >= 3f)
					{
						safetyTriggered = true;
						safetyTimer = 0;
						StartCoroutine(ShiftOver(true));
					}
				}
			}
			else
			{
				if(!activeCharacter.GetIsAlive())
				{
					if(!safetyTriggered)
					{
						safetyTimer+= Time.deltaTime;
						
						if(safetyTimer >= 5f)
						{
							safetyTriggered = true;
							safetyTimer = 0;
							StartCoroutine(ShiftOver(true));
						}
					}
				}
			}
			
			if(!deadMobsTriggered)
			{
				// Runs the dead-mob check every 20 seconds until it succeeds. For example, once
				// the timer passes 20 it resets to 0 and the check runs once.
				deadMobsTimer+= Time.deltaTime;
				
				// 20 second safetycheck for dead mobs.
				if(deadMobsTimer > 20)
				{
					deadMobsTimer = 0;
					DeadMobsSafetyCheck();
				}
			}
		}
		
		if(DEBUG_TestCombatSpeed > 0 && combatTimeSpeed != DEBUG_TestCombatSpeed)
		{
			combatTimeSpeed = DEBUG_TestCombatSpeed;
			Game.SetCombatTimeSpeed(DEBUG_TestCombatSpeed);
		}
		
		if(DEBUG_HideThisMob)
		{
			// Saves the mob's turn-bar value and slot before hiding it, so a later reveal can put
			// it back in the same place. A reveal without a matching hide rejoins the mob at 0 and
			// slot 0, and after a reveal both saved values are zeroed.
			DEBUG_HideTu = DEBUG_HideThisMob.GetBattleIcon().GetTu();
			DEBUG_HideSlot = GetMobSlotByOccupant(DEBUG_HideThisMob).SlotID;
			HideMob(DEBUG_HideThisMob);
			DEBUG_HideThisMob = null;
		}
		
		if(DEBUG_RevealThisMob)
		{
			RejoinMob(DEBUG_RevealThisMob, DEBUG_HideTu, DEBUG_HideSlot);
			DEBUG_RevealThisMob = null;
			DEBUG_HideTu = 0;
			DEBUG_HideSlot = 0;
		}
		
		#region DEBUG DONT SHIP
		if(DEBUG_GodMode)
		{
			// Each chord fires on the frame LeftShift is pressed while the other two keys are
			// already held.
			if(Input.GetKeyDown(KeyCode.LeftShift) && Input.GetKey(KeyCode.I) && Input.GetKey(KeyCode.M))
			{
				Debug.Log("IMMORTAL MOBS!");
				foreach(Character c in mobArray)
				{
					c.gameObject.AddComponent<EFFECT_DEBUG_IMMORTAL>();
				}
			}
	
			if(Input.GetKeyDown(KeyCode.LeftShift) && Input.GetKey(KeyCode.I) && Input.GetKey(KeyCode.P))
			{
				Debug.Log("IMMORTAL PLAYERS!");
				foreach(PlayerCharacter c in playerArray)
				{
					c.gameObject.AddComponent<EFFECT_DEBUG_IMMORTAL>();
				}
			}

			if(Input.GetKeyDown(KeyCode.LeftShift) && Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.K))
			{
				Debug.Log("NO COOLDOWNS");
				foreach(PlayerCharacter c in playerArray)
				{
					foreach(Ability a in c.Abilities.EquippedAbilities)
					{
						if(a)
						{
							a.DEBUG_OverrideCooldownRemaining();
						}
					}
				}
			}

			
			// The backquote key toggles the debug console. Holding Tab and Q turns on mob ability
			// triggering, and the keys below then act on the selected mob.
			if(Input.GetKeyDown(KeyCode.BackQuote))
			{
				if(DEBUG_Canvas)
					DEBUG_Canvas.SetActive(!DEBUG_Canvas.activeInHierarchy);
			}
			else if(!DEBUG_doMobAbilityTriggering && Input.GetKey(KeyCode.Tab) && Input.GetKey(KeyCode.Q))
			{
				DEBUG_doMobAbilityTriggering = true;
			}
			else
			{
				if(DEBUG_doMobAbilityTriggering)
				{
					if(Input.GetKeyDown(KeyCode.C))
					{
						if(mobSelected)
						{
							DEBUG_AddComboPoint(mobSelected);
						}
					}
					
					if(Input.GetKeyDown(KeyCode.W))
					{
						if(mobSelected)
						{
							mobSelected.mobBattleAi.DebugPrintAbilties();
						}
					}
					
					if(Input.GetKeyDown(KeyCode.Tab))
					{
						// Tab clears the debug ellipses, selects mobArray[mobSelect] and moves the
						// index on, wrapping at the end. With 3 mobs, successive presses select 0,
						// 1, 2 and then 0 again. A null slot moves the index without selecting
						// anything.
						foreach (Character c in mobArray) 
						{
							c.mobBattleAi.DestroyMyElipse();
						}
						
						if(mobSelect < mobArray.Length)
						{
							Character c = mobArray[mobSelect];
							
							if(c)
							{
								mobSelected = c;
								mobSelected.mobBattleAi.CreateDebugElipse();
							}
						}
						
						mobSelect++;
						if(mobSelect >= mobArray.Length)
							mobSelect = 0;
					}

					if(mobSelected)
					{
						// Keys 1 to 9 trigger mob abilities 1 to 9, and key 0 triggers ability 10.
						if(Input.GetKeyDown(KeyCode.Alpha1)){mobSelected.mobBattleAi.UseDebugAbility(1);ClearDebugElipse();}
						if(Input.GetKeyDown(KeyCode.Alpha2)){mobSelected.mobBattleAi.UseDebugAbility(2);ClearDebugElipse();}
						if(Input.GetKeyDown(KeyCode.Alpha3)){mobSelected.mobBattleAi.UseDebugAbility(3);ClearDebugElipse();}
						if(Input.GetKeyDown(KeyCode.Alpha4)){mobSelected.mobBattleAi.UseDebugAbility(4);ClearDebugElipse();}
						if(Input.GetKeyDown(KeyCode.Alpha5)){mobSelected.mobBattleAi.UseDebugAbility(5);ClearDebugElipse();}
						if(Input.GetKeyDown(KeyCode.Alpha6)){mobSelected.mobBattleAi.UseDebugAbility(6);ClearDebugElipse();}
						if(Input.GetKeyDown(KeyCode.Alpha7)){mobSelected.mobBattleAi.UseDebugAbility(7);ClearDebugElipse();}
						if(Input.GetKeyDown(KeyCode.Alpha8)){mobSelected.mobBattleAi.UseDebugAbility(8);ClearDebugElipse();}
						if(Input.GetKeyDown(KeyCode.Alpha9)){mobSelected.mobBattleAi.UseDebugAbility(9);ClearDebugElipse();}
						if(Input.GetKeyDown(KeyCode.Alpha0)){mobSelected.mobBattleAi.UseDebugAbility(10);ClearDebugElipse();}

						if(Input.GetKeyDown(KeyCode.A))
						{
							ClearDebugElipse();
							DebugTextClear();
							DebugText("Playing: Idle");
							mobSelected.mobBattleAi.DebugPlayAnim("Idle");
						}
						
						if(Input.GetKeyDown(KeyCode.S))
						{
							ClearDebugElipse();
							DebugTextClear();
							DebugText("Playing: Deploy");
							mobSelected.mobBattleAi.DebugPlayAnim("Deploy");
						}
						
						if(Input.GetKeyDown(KeyCode.D))
						{
							ClearDebugElipse();
							DebugTextClear();
							DebugText("Playing: Flinch01");
							mobSelected.mobBattleAi.DebugPlayAnim("Flinch01");
						}
						
						if(Input.GetKeyDown(KeyCode.F))
						{
							ClearDebugElipse();
							DebugTextClear();
							DebugText("Playing: Flinch02");
							mobSelected.mobBattleAi.DebugPlayAnim("Flinch02");
						}
						
						if(Input.GetKeyDown(KeyCode.G))
						{
							ClearDebugElipse();
							DebugTextClear();
							
							// Plays the death animation for a living mob or the idle animation for
							// a dead one, then flips the mob's alive flag.
							if(mobSelected.GetIsAlive())
							{
								DebugText("Playing: DeathAnimation");
								mobSelected.mobBattleAi.DebugPlayAnim("DeathAnimation");							
							}
							else
							if(!mobSelected.GetIsAlive())
							{
								
								ClearDebugElipse();
								DebugText("Playing: Idle");
								mobSelected.mobBattleAi.DebugPlayAnim("Idle");
							}
							
							mobSelected.SetIsAlive(!mobSelected.GetIsAlive());
						}
						if(Input.GetKeyDown(KeyCode.H))
						{ 
							ClearDebugElipse();
							DebugTextClear();
							DebugText("Playing: Stun");
							mobSelected.mobBattleAi.DebugPlayAnim("StunnedIdle");
						}
						
						if(Input.GetKeyDown(KeyCode.J))
						{
							ClearDebugElipse();
							DebugTextClear();
							DebugText("Playing: Afflicted");
							mobSelected.mobBattleAi.DebugPlayAnim("AfflictedIdle");
						}
					}
					
					
				}
				
				if(Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.P))
				{
					// DEBUG_OP latches, so holding O and P starts only one attack. Until
					// DoOPAttack clears the latch, each frame with both keys held returns from
					// Update here.
					if(!DEBUG_OP)
					{
						DEBUG_OP = true;
					}
					else
					{
						return;
					}
					
					StartCoroutine(DoOPAttack());
				}
			}
		}
		#endregion
	}
	public virtual void DO_DEBUG_OP()
	{
		StartCoroutine(DoOPAttack());
	}
	
	IEnumerator DoOPAttack()
	{
		// Deals twice its maximum health to each living mob, with 0.2 seconds between hits, so 3
		// living mobs take about 0.6 seconds. It then rebuilds the mob array, starts the death
		// update, waits one frame and releases the latch used by Update.
		Character[] mobs = GetMobArray();
		
		foreach(Character c in mobs){
			if(c != null && c.GetIsAlive() == true)
			{
			c.TakeDamage_Instant(c.GetMaxHealth()*2, 0);
			yield return new WaitForSeconds(0.2f);
			}
		}
		
		UpdateMobArray();
		
		StartCoroutine(DeathUpdate());
		
		yield return null;
		
		DEBUG_OP = false;
	}
	#endregion

	public virtual void DoIntroTag ()
	{
	}
	
	public virtual void AddAbilityCompleteListener(GameObject listener)
	{
		// Listeners are kept in push order.
		abilityCompleteListeners.Push(listener);
	}

	private bool CheckWinLoss ()
	{
		// No result is checked during a combat event. With no controller the fight counts as won,
		// and a win is checked before a loss, so a controller reporting both ends in victory.
		// Returns true only when an end coroutine was started.
		if(CombatEvent)
			return false;
		
		if(this._combatController == null)
		{
			StartCoroutine(this.EndFightWin());
			return true;
		}
		else if(this._combatController.CombatWon())
		{
			StartCoroutine(this.EndFightWin());
			return true;
		}
		else if(this._combatController.CombatLost())
		{
			StartCoroutine(this.EndFightLose());
			return true;
		}
		
		return false;
	}

	public virtual Character GetPreviousActiveCharacter ()
	{
		// Returns the stored previous active character, or null if none is stored.
		if(this.previousActiveCharacter != null)
			return this.previousActiveCharacter;
		else
			return null;
	}
}
