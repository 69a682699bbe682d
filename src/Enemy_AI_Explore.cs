/*
 * Runs one enemy's behaviour while the player explores the map. Init registers the mob with the
 * map, copies its movement, sight and sound settings from its Character, builds a hidden minimap
 * marker and switches the object off. Prime turns it on in the Scan state and registers it as an
 * explore-turn listener. When a turn ends, a scan within sight radius calls OnSpotEnemy, which
 * moves the mob to Pursuit. After each player move it checks for an adjacent player to start
 * combat, and DoPursuit steps it toward the player with a WalkingPathfinder. The class also builds
 * loot lazily, stores per-slot battle health, saves and restores its node and flags, and plays
 * positioned FMOD sounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Enemy_AI_Explore : MonoBehaviour {
	//Represents the global magnitude of difficulty modification
	public int threatRating;
	private Main MainScript;
	private MobManager MobManagerScript;
	private PlayerLookMonitor _playerLookMonitor;
	
	/// <summary>
	/// Cached by Init; StartFight calls through it, so Init must run before any fight can start.
	/// </summary>
	private CombatManager CombatManagerScript;
	
	private Character _character;
	private Animator _animator;
	public List<Animator> anims = new List<Animator>();
	
	/// <summary>
	/// Set by OnSpotEnemy and cleared the first time OnPlayerLookedAt runs afterwards, so the skull
	/// icon and alert trigger fire once per spotting.
	/// </summary>
	private bool _alertQueued;
	/// <summary>
	/// Built by CreateDiscoveryShout and shown by OnSpotEnemy, which then sets it to null so it
	/// plays only once.
	/// </summary>
	private Shout discoveryShout;
	
	public string FMOD_moveEvent;
	public string FMOD_alertEventExplore;
	/// <summary>
	/// Holds every FMOD instance made by PlayMoveSound and PlayAlertSound so that OnDestroy can
	/// stop and release them.
	/// </summary>
	private List<FMOD.Studio.EventInstance> events = new List<FMOD.Studio.EventInstance>();

	protected FMOD.Studio.ParameterInstance FMODeventParam;
	
	public bool CanSee = true;
	
	/// <summary>
	/// Init overwrites this with the Character's value. ScanForPlayer compares it with the world
	/// distance between the mob's node and the player's node.
	/// </summary>
	public int mobSiteRadius = 600;
	
	public bool CanFight = true;
	public bool isAmbush;
	public bool isFlanking;
	
	public bool isBoss;
	
	//Does this enemy prevent escapes?
	public bool preventsFlee;
	
	//Added to the mission's chance to flee repel roll
	//Value is assumed in percentage form, so a value of 20 gives a +20% chance to flee
	public int fleeMod;
	
	public string introMessage = "";
	
	public int MobLevel;
	
	/**
	 *Inactive mobs cannot do anything
	 *Primed mobs are set to active when the player comes close, otherwise do nothing
	 *Active mobs are always ready to do something, usually pursuit of player
	*/
	public bool isPrimed;
	public bool isActive;
	
	/// <summary>
	/// Prime sets Scan and OnSpotEnemy sets Pursuit. SM_ExploreTurnOver acts only in Scan, while
	/// SM_PlayerMovedEnd and DoRoutine act only in Pursuit.
	/// </summary>
	public ENEMY_EXPLORE_AI_STATE aiState = ENEMY_EXPLORE_AI_STATE.Pursuit;
	public bool canOpenDoors;
	public bool canHackDoors;
	public bool canDestroyDoors;
	public bool canMove = true;
	
	public LayerMask roomLayerRay = -1;
	
	//DifficultyMods aren't serialized with the mob, so this is a workaround for that problem
	[HideInInspector]
	public int DifficultyMod;
	
	//Which mobs will be provided in combat, defaulted to our mob
	public GameObject[] battleMobs = null;
	public GameObject BattleroomOverride = null;
	public MusicPlayer.SongName BattleMusicOverride;
	public bool CombatActivated = false;
	
	/// <summary>
	/// Stays -1 until SetId assigns it; it is used only to build the object name.
	/// </summary>
	private int id = -1;
	private object enemy;
	
	/// <summary>
	/// Added to the position once, in Init, so calling Init twice would apply the offset twice.
	/// </summary>
	public Vector3 mobExploreYOffset = new Vector3(0,0,0);
	
	public Vector3 startLocation = new Vector3(0,0,0);
	public Vector3 targetLocation = new Vector3(0,0,0);
	
	private bool isMoving = false;
	
	private float moveSpeed = 0.05f;
	private float moveCounter = 0.0f;

	private int stepSpeed;
	private int stepCounter = 0;
	
	/// <summary>
	/// Created inactive in Init and shown only by RevealOnMiniMap.
	/// </summary>
	private GameObject myMarker;
	public bool useMiniMapMarker = true;
	/// <summary>
	/// Destroyed when the mob is spotted or revealed, and in OnDestroy unless the mission is being
	/// left.
	/// </summary>
	public GameObject potentialMobMarker;
	
	public bool IsFast = false;
	public bool IsSlow = false;
	/// <summary>
	/// DoPursuit uses this as a one-step skip. Slow mobs toggle it every step, and a discovery
	/// shout sets it so the mob does not move on its next step.
	/// </summary>
	public bool skipMovePhase = false;
	
	private CharacterExploreMover _mover;
	
	//Determines if mobs will always drop loot
	public bool AlwaysDropLoot = false;
	
	//Determines if this mob still drops items or not
	public bool DropsLoot = true;
	
	//The lootcontainer on this mob, never directly modified
	//When this mob loses all its loot, these items will also be removed from the container
	//To add loot to an enemy,always update the lootpackage, not this container
	public LootContainer lootContainer;
	
	/**
	Must be called to process loot the first time
	*/
	public LootPackage Loot = new LootPackage();
	
	public bool UseRarity = false;
	public InventoryItem.RarityCategory ItemRarity;
	public int ItemMin = 1;
	public int ItemMax = 1;
	
	//Checks for duplication against this list, which provides instantiated gameobjects
	public List<InventoryItem> IncludeThese = new List<InventoryItem>();
	
	//Does not check for duplication in the package, making this a nulifier for ItemMax
	//Gives all listed items to the mob
	public List<InventoryItem> IncludeThese_NoInstantiate = new List<InventoryItem>();
	
	public int CarryingKeyCount;
	
	//Stealth mobs CANNOT hurt the player, or do anything, really
	public bool IsStealth;
	public bool IsRareSpawn;
	public bool IsHiding;
	public bool IsStalker;
	
	//Indicates how long the effect stuns a mob for
	public int stunDuration;
	
	private Camera cam;
	private bool over;
	/// <summary>
	/// Counts seconds while the hover alert is locked. Once it reaches alertCooldown (5), Update
	/// clears over so the alert can play again.
	/// </summary>
	private float alertCool;
	private float alertCooldown = 5;

	/**
	Common vs named mobs
	*/
	public string NameOverride = string.Empty;

	//Where possible, use this for mobs that rely on lists of combat effects
	public List<CombatEffect> ApplyTheseEffects = new List<CombatEffect>();
	
	/// <summary>
	/// A new instance is made for each pursuit step.
	/// </summary>
	private WalkingPathfinder WP;
	
	/// <summary>
	/// Each entry stores a battle slot in x and a health value in y; entries are cleared when the
	/// player flees.
	/// </summary>
	private List<Vector2> healthSettings = new List<Vector2>();
	
	//Toggles on or off in order to prevent double-fleeing weirdness
	bool doFleeDelay;
	
	/// <summary>
	/// Serialize writes a position only while this is true, and LoadFrom treats a saved false as
	/// defeated.
	/// </summary>
	bool IsAlive = true;
	
	public NemesisMod nemesis;
	public bool isNemesis = false;

	public bool DEBUG_isAutoBattle;

	/// <summary>
	/// If a cutscene is present when StartFight runs, it is destroyed.
	/// </summary>
	Cutscene cutscene;
	/// <summary>
	/// If no NameOverride is set, the shout uses _character, so Init or GetCharacter must have run
	/// first. Random.Range with int arguments excludes the upper bound, so any customShout index
	/// can be picked. Loot is rebuilt with one random item from each non-null table. For scale, a
	/// boostScale of 0.5 turns 1 into 1.5. isNemesis is set even when nemesis is null.
	/// </summary>
	public virtual void ActivateNemesis () {
		if(nemesis != null){
			if(nemesis.customShout != null && nemesis.customShout.Length > 0){
				if(NameOverride == string.Empty)
					CreateDiscoveryShout(_character.GetName(), nemesis.customShout[Random.Range(0, nemesis.customShout.Length)]);
				else
					CreateDiscoveryShout(NameOverride, nemesis.customShout[Random.Range(0, nemesis.customShout.Length)]);
			}
			if(nemesis.isBoss)
				SetIsBoss ();
			if(nemesis.loot != null && nemesis.loot.Length > 0){
				DropsLoot = true;
				Loot = new LootPackage();
				for(int i = 0; i < nemesis.loot.Length; i++)
					if(nemesis.loot[i])
						Loot.Add (nemesis.loot[i].GetRandomItem());
			}
			if(nemesis.boostScale > 0)
				transform.localScale = transform.localScale + (transform.localScale * nemesis.boostScale);
		}
		isNemesis = true;
	}

	/// <summary>
	/// Saves the mob's current node position, not its transform position, rounded to whole units.
	/// Dead mobs keep x, y and z at their defaults.
	/// </summary>
	public virtual object Serialize ()
	{
		Enemy_AI_ExploreData data = new Enemy_AI_ExploreData();
		if(IsAlive){
			data.x = Mathf.Round (GetMover().GetCurrentNode().transform.position.x);
			data.y = Mathf.Round (GetMover().GetCurrentNode().transform.position.y);
			data.z = Mathf.Round (GetMover().GetCurrentNode().transform.position.z);
		}
		data.isPrimed = isPrimed;
		data.isActive = isActive;
		data.IsHiding = IsHiding;
		data.IsAlive = IsAlive;
		return data;
	}
	
	/// <summary>
	/// A saved position is rounded and snapped to the nearest map node. Flags are applied in order:
	/// isPrimed runs Prime, then isActive is assigned and may run OnSpotEnemy. A nemesis whose
	/// Prime spots the player has isActive overwritten by the saved value afterwards.
	/// </summary>
	public virtual void LoadFrom (Enemy_AI_ExploreData data)
	{
		if(data == null)
			Debug.Log (this + " was passed null data");
		else if(!data.IsAlive){
			MobPlacer.GetInstance().Defeated(this);
		}else{
			GetMover().Teleport( GetMover().GetCurrentNode(), Game.GetMap().FindNearestNodeTo( new Vector3 ( Mathf.Round ( data.x ),Mathf.Round ( data.y ), Mathf.Round ( data.z ) ) ) );
			this.IsHiding = data.IsHiding;
			
			this.isPrimed = data.isPrimed;
			if(isPrimed)
				Prime ();
			
			this.isActive = data.isActive;
			if(isActive)
				OnSpotEnemy();
		}
	}
	
	//Allow creation/insertion/append of a health value to be applied when this discovered mob creates a battlemap
	public virtual void CheckForHealthSetting(Character c, int slot){
		// Every entry whose slot matches is applied in order, so the last one added wins: adding
		// (2, 50) and then (2, 80) leaves slot 2 at 80 health.
		if(!c) return;
		foreach(Vector2 s in healthSettings){
			if(s.x == slot){
				c.SetHealth (s.y);
			}
		}
	}
	public virtual void AddHealthSetting(int slot, float hp){
		// The int slot is stored as a float in x, and CheckForHealthSetting compares it with the
		// slot by exact equality.
		healthSettings.Add(new Vector2(slot, (float)hp));
	}
	
	//Change how many moves are required before this mob will go back to "scan" mode from "pursuit"
	public virtual void SetStunDuration(int i){
		stunDuration = i;
	}
	
	/// <summary>
	/// Clears the mob's own loot and its container's loot along with the stored health, and stuns
	/// it for i pursuit steps. doFleeDelay makes the next SM_PlayerMovedEnd skip its combat check,
	/// so the fight does not restart at once.
	/// </summary>
	public virtual void PlayerFledCombat(int i){
		if(Loot != null)
			Loot.Empty();
		if(lootContainer && lootContainer.GetLootPackage() != null){
			lootContainer.GetLootPackage().Empty();
		}
		healthSettings = new List<Vector2>();
		SetStunDuration(i);
		doFleeDelay = true;
		CombatActivated = false;
	}

	//NameOverride is set early on so setting the name of the character here doesn't work
	public virtual void SetNameOverride(string s){
		NameOverride = s;
	}
	public virtual void SetIsBoss ()
	{
		isBoss = true;
	}
	public virtual bool GetIsBoss ()
	{
		return isBoss;
	}

	//Could change this to onmouseenter/leave with no update function seeing as nothing is checked recursively
	public virtual void OnMouseEnter () {
		if(over)
			return;
		over = true;
		if(PlayerControl.IsLocked() != true){
			GetAnimator().Play("Alert");
			foreach(Animator a in anims){
				if(a){
					a.Play("Alert");
				}
			}
			PlayAlertSound();
		}
	}
	
	public virtual bool HasCombatEffects () {
		return ApplyTheseEffects.Count > 0 ? true : false;
	}

	public virtual List<CombatEffect> GetCombatEffects () {
		return ApplyTheseEffects;
	}

	/// <summary>
	/// Replaces the list with a new one that holds the non-null entries of apply, so later changes
	/// to apply's list do not reach this mob.
	/// </summary>
	public virtual void ApplyCombatEffects (List<CombatEffect> apply) {
		ApplyTheseEffects = new List<CombatEffect>();
		foreach(CombatEffect e in apply){
			if(e != null){
				ApplyTheseEffects.Add( e );
			}
		}
	}

	/// <summary>
	/// Returns null when DropsLoot is off. On the first call it adds a LootContainer and removes
	/// any InteractiveProp. A package that already has items is reused as is. Otherwise a fresh
	/// package gathers loot from every battleMobs character, copies of IncludeThese, and
	/// IncludeThese_NoInstantiate added directly. battleMobs must have been assigned, because it
	/// starts as null.
	/// </summary>
	public virtual LootPackage GetLootPackage ()
	{
		if(DropsLoot){
			
			if(!lootContainer){
				lootContainer = gameObject.AddComponent<LootContainer>();
				lootContainer.ignoreLogging = true;
				
				//No longer need to destroy while dying, this makes sure no attempt is made to log a "destruction" style node delete
				InteractiveProp iProp = gameObject.GetComponent<InteractiveProp>();
				if(iProp){
					iProp.ignoreDestructionLog = true;
					Destroy (iProp);
				}
			}
			
			//Loot isn't null, and it has items
			if(Loot != null && Loot.Items.Count > 0){
				lootContainer.SetLootPackage(Loot);
				return Loot;
			}
			//Loot is null or has no items
			if(Loot == null)
				Loot = new LootPackage();
			
			if(Loot.Items.Count == 0){
				Loot = new LootPackage();
				Loot.PackageName = "Loot!";
				int numberOfItems = Random.Range(ItemMin, ItemMax + 1);
				int max = 0;
				
				int effDif = Game.GetMission().GetEffectiveDifficulty();
				
				foreach(GameObject s in battleMobs){
					if(s){
						Character chr = s.GetComponent<Character>();
						if(chr)
							Loot.AddRange( chr.GetMobLoot() );
					}
				}
				
				foreach(InventoryItem inv in IncludeThese){
					if(inv){
						// Each item is cloned, so every build gets new instances instead of the
						// listed originals.
						InventoryItem InvClone = GameObject.Instantiate(inv);
						Loot.Add( InvClone );
					}
				}
				foreach(InventoryItem inv in IncludeThese_NoInstantiate){
					if(inv){
						Loot.Add( inv );
					}
				}
				lootContainer.SetLootPackage(Loot);
				return Loot;
			}else{
				lootContainer.SetLootPackage(Loot);
				return Loot;
			}
			
			
			
			
		}else return null;
	}

	//Played when the mob moves nearer the player
	public virtual void PlayMoveSound(){
		// The sound is placed at the mob, uses the music player's effect volume and is kept in
		// events for cleanup. An empty or null event path plays nothing.
		if(FMOD_moveEvent != null && FMOD_moveEvent != string.Empty){
			FMOD.Studio.EventInstance EventForWheee = FMODUnity.RuntimeManager.CreateInstance(FMOD_moveEvent);
			if(EventForWheee != null){
				events.Add(EventForWheee);
				FMOD.ATTRIBUTES_3D eventPosition = FMODUnity.RuntimeUtils.To3DAttributes(gameObject);
				EventForWheee.set3DAttributes(eventPosition);
				EventForWheee.setVolume(MusicPlayer.GetInstance().EffectVolume);
				EventForWheee.start();
			}
		}
	}

	public virtual void MoveEvent(){
	}

	//Played when the mob has spotted the player
	public virtual void PlayAlertSound(){
		if(FMOD_alertEventExplore != null && FMOD_alertEventExplore != string.Empty){
			FMOD.Studio.EventInstance EventForWheee = FMODUnity.RuntimeManager.CreateInstance(FMOD_alertEventExplore);
			if(EventForWheee != null){
				events.Add(EventForWheee);
				FMOD.ATTRIBUTES_3D eventPosition = FMODUnity.RuntimeUtils.To3DAttributes(gameObject);
				EventForWheee.set3DAttributes(eventPosition);
				EventForWheee.setVolume(MusicPlayer.GetInstance().EffectVolume);
				EventForWheee.start();
			}
		}
	}

	/// <summary>
	/// All work is skipped while the game quits. Sounds are stopped and released before the
	/// mission-leaving check, so the marker survives only when leaving the mission.
	/// </summary>
	public virtual void OnDestroy () {
		if(Game.IsQuitting) return;
		
		foreach(FMOD.Studio.EventInstance ee in events){
			if(ee != null){
				ee.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
				ee.release();
			}
		}
		
		if(Game.IsLeavingMission == true) return;
	
		if(potentialMobMarker)
			Destroy(potentialMobMarker);
	}

	/// <summary>
	/// Uses _character's EventSprite, so the character must already be cached.
	/// </summary>
	public virtual void CreateDiscoveryShout(string who, string says){
		discoveryShout = new Shout();
		discoveryShout.speaker = who;
		discoveryShout.message = says;
		discoveryShout.image = this._character.EventSprite;
		discoveryShout.click = true;
	}
	
	/// <summary>
	/// isNemesis must be set before this call for the nemesis marker to be chosen. The object is
	/// switched off at the end and stays hidden until Prime turns it on.
	/// </summary>
	public virtual void Init () {
		Game.GetMap().AddMob(this);
		MainScript = GameObject.Find("Main").GetComponent<Main>();
		MobManagerScript = MobManager.GetInstance();
		
		CombatManagerScript = CombatManager.GetInstance();

		_playerLookMonitor = gameObject.GetComponent("PlayerLookMonitor") as PlayerLookMonitor;
		this.cam = PlayerControl.PlayerCam;
		
		_animator = this.GetAnimator();
		transform.position = transform.position + mobExploreYOffset;
		// The mob needs a Character component, because the lines below read it without a null
		// check.
		_character = (Character)gameObject.GetComponent("Character"); 

		IsFast = _character.MobIsFastMover;
		IsSlow = _character.MobIsSlowMover;
		CanFight = _character.canFightInExplore;
		IsStalker = _character.MobIsStalker;
		_character.mobExploreAi = this;
		canOpenDoors = _character.CanOpenDoors ();
		mobSiteRadius = _character.mobSiteRadius;
		
		
		FMOD_moveEvent = _character.FMOD_moveEvent;
		FMOD_alertEventExplore = _character.FMOD_alertEventExplore;
		canMove= _character.canMoveInExplore;
		
		if(useMiniMapMarker){
			if(isNemesis)
				myMarker = (GameObject)Instantiate(Resources.Load("MiniMap/MiniMap_Mob_Nemesis"), transform.position, Quaternion.identity);
			else
				myMarker = (GameObject)Instantiate(Resources.Load("MiniMap/MiniMap_Mob"), transform.position, Quaternion.identity);
			MiniMap.GetInstance().AddTile(myMarker);
			myMarker.GetComponent<FollowTransform>().targetTransform = transform;
			myMarker.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// GetRoom reads the mover's current node, so the mover must already be placed on a node.
	/// </summary>
	public virtual void SetMover (CharacterExploreMover mover) {
		_mover = mover;
		GetRoom().AddMobListener(this);
	}

	public virtual CharacterExploreMover GetMover () {
		return _mover;
	}

	public virtual void SetId (int sentId) {
		id = sentId;
		// For example, id 3 names the object "Mob_3".
		transform.name = "Mob_" + id;
	}
	
	/// <summary>
	/// A hiding mob is neither shown nor set to Scan here. A nemesis is spotted at once whether or
	/// not it is hiding.
	/// </summary>
	public virtual void Prime () {
		if(IsHiding != true){
			gameObject.SetActive(true);
			isPrimed = true;
			this.aiState = ENEMY_EXPLORE_AI_STATE.Scan;
			Game.Add_ExploreTurnListener(gameObject);
			
			//Launch a bark and do not show
			GetCharacter().DoAwakeBark();
		}
		
		if(isNemesis){
			OnSpotEnemy();
		}
	}

	public virtual bool GetPrimed () {
		return isPrimed;
	}

	/// <summary>
	/// Runs only while primed. It counts the hover cooldown, turns the mob toward the camera and
	/// clears isMoving on every animator once the mover stops.
	/// </summary>
	public virtual void Update () {
		if(isPrimed){
			if(over){
				alertCool += Time.deltaTime;
				if(alertCool >= alertCooldown){
					alertCool = 0;
					over = false;
				}
			}
			
			if(cam != null && cam.enabled == true){
				// LookAt followed by zeroing the rotation's x and z components keeps the facing to
				// a turn about the vertical axis.
				transform.LookAt(cam.transform);
				Quaternion rot = transform.rotation;
				rot.x = 0;
				transform.rotation = rot;
				rot = transform.rotation;
				rot.z = 0;
				transform.rotation = rot;
			}
			// A mob that can move must have a mover, or this check fails.
			if(canMove && !_mover.IsMoving()){
				if(_animator.GetBool("isMoving"))
					_animator.SetBool("isMoving", false);
				foreach(Animator a in anims){
					if(a && a.GetBool("isMoving")){
						a.SetBool("isMoving", false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only mobs in Scan look for the player here, and the scan needs a camera set by Init or
	/// CheckForPlayer.
	/// </summary>
	public virtual void SM_ExploreTurnOver () {
		if(this.isPrimed) {
			switch(aiState) {
				case ENEMY_EXPLORE_AI_STATE.Scan:
					if(cam != null)
						this.ScanForPlayer();
					break;
				default:
					break;
			}
		}
	}
	
	public virtual void Reveal () {
		Debug.Log (this + " was revealed");
		IsHiding = false;
		Prime();
	}
	
	/// <summary>
	/// A pending flee delay uses up this call and skips the combat check just once.
	/// </summary>
	public virtual void SM_PlayerMovedEnd () {
			if(this.IsHiding != true && isPrimed) {
				switch(aiState) {
					case ENEMY_EXPLORE_AI_STATE.Pursuit:
						//Takes effect this turn, so flee delay is removed here
						if(doFleeDelay){
							doFleeDelay = false;
							break;
						}
						StartCoroutine(CheckCombatRange());
						break;
					default:
						break;
				}
			}
	}
	
	//Allow modification of enemy this AI controls
	public virtual void DoRoutine(){
		switch(aiState){
			case ENEMY_EXPLORE_AI_STATE.Sleep:
				return;
			case ENEMY_EXPLORE_AI_STATE.Pursuit:
				DoPursuit ();
				break;
		}
	}

	/// <summary>
	/// The player is spotted when the nodes are within mobSiteRadius: nodes 400 apart with a radius
	/// of 600 trigger OnSpotEnemy. Both paths return false.
	/// </summary>
	private bool ScanForPlayer() {
		if(this.CanSee && Vector3.Distance(_mover.GetCurrentNode().transform.position, PlayerControl.GetCurrentNavNode().transform.position) <= mobSiteRadius) {
			this.OnSpotEnemy();
		}else{
			return false;
		}
		return false;
	}

	/// <summary>
	/// Sets the look monitor to the RoomLayer mask and adds this mob as a listener so
	/// OnPlayerLookedAt can fire. Stealth mobs skip the minimap reveal and the shout. A nemesis
	/// adds a KILL_NEMESIS objective titled with NameOverride or the character name.
	/// </summary>
	public virtual void OnSpotEnemy () {
		isActive = true;
		
		aiState = ENEMY_EXPLORE_AI_STATE.Pursuit;
		this._alertQueued = true;
		_playerLookMonitor.SetLayerMask(1 << LayerMask.NameToLayer("RoomLayer"));
		_playerLookMonitor.AddListener(this);
		
		if(potentialMobMarker) Destroy (potentialMobMarker);
		if(!IsStealth){
			RevealOnMiniMap();
			
			if(discoveryShout != null){
				skipMovePhase = true;
				ShoutOut.GetInstance().CreateShout(discoveryShout);
				discoveryShout = null;
			}
		}
		
		if(isNemesis && nemesis != null){
			if(NameOverride != string.Empty)
				Game.GetMission().CreateNewObjective("KILL_NEMESIS", "Defeat " + NameOverride, "Defeat " + NameOverride, true, false, 0, 0, "Defeated " + NameOverride + ".", NameOverride + " survived.");
			else
				Game.GetMission().CreateNewObjective("KILL_NEMESIS", "Defeat " + _character.GetName(), "Defeat " + _character.GetName(), true, false, 0, 0, "Defeated " + _character.GetName() + ".", _character.GetName() + " survived.");
			if(MusicPlayer.GetInstance())
				MusicPlayer.GetInstance().PlayUiSound("event:/abilities/soldier/hit_the_deck");
		}
	}

	public virtual void RevealOnMiniMap () {
		if(!IsStealth){
			if(potentialMobMarker) Destroy (potentialMobMarker);
		
			if(myMarker){
				myMarker.SetActive (true);
			}
		}
	}

	public virtual void SetMyMarker (GameObject m) {
		myMarker = m;
	}

	public virtual Character GetCharacter () {
		if(this._character == null) {
			this._character = (Character)gameObject.GetComponent("Character");
		}

		return _character;
	}
	
	public virtual void AddAnim(Animator a){
		anims.Add( a );
	}

	/// <summary>
	/// Looks up the Animator in children only on the first call and logs an error if none is found.
	/// </summary>
	public virtual Animator GetAnimator () {
		if(this._animator == null){
			_animator = gameObject.GetComponentInChildren<Animator>();
			if(this._animator == null)
				Debug.LogError ("Enemy_AI_Explore.GetAnimator(): No Animator component found!");
		}

		return _animator;
	}

	/// <summary>
	/// Only the first look after a spotting does anything, because the flag and the listener are
	/// both removed here.
	/// </summary>
	public virtual void OnPlayerLookedAt () {
		if(this._alertQueued == true) {
			this._alertQueued = false;
			this._playerLookMonitor.RemoveListener(this);
			Character c = this.GetCharacter();
			
			if(c != null && c.SpeechBubble != null){
				c.SpeechBubble.CueUpIcon("Skull_Target");
				this.GetAnimator().SetTrigger("AlertTrigger");
			}
		}
	}

	//this mob wants to pathfind to player now
	public virtual void DoPursuit () {
		if(!canMove) return;
		
		if(this.stunDuration > 0) {
			stunDuration--;
			if(stunDuration <= 0){
				stunDuration = 0;
			}
			return;
		}
		
		if(IsSlow || skipMovePhase){
			if(skipMovePhase){
				skipMovePhase = false;
				return;
			}
			skipMovePhase = true;
		}
		
		NavNode cur = _mover.GetCurrentNode();
		NavNode player = PlayerControl.GetCurrentNavNode();
		
		// A stalker moves to the linked node nearest the player. It returns even when that move
		// fails, and falls through to normal pathing only when no node was picked.
		if(IsStalker && player && cur){
			NavNode best = null;
			float distanceWatcher = Mathf.Infinity;
			
			foreach(NavNode n in cur.GetLinks ()){
				if(!n)
					continue;
				float dist = Vector3.Distance(n.transform.position, player.transform.position);
				if(dist >= distanceWatcher) continue;
				if(_mover.CanMoveTo(player)){
					distanceWatcher = dist;
					best = n;
				}
			}
			
			if(best != null){
				player = best;
				if(_mover.MoveTo(player)){
					_animator.SetBool("isMoving", true);
					foreach(Animator a in anims){
						if(a){
							a.SetBool("isMoving", true);
						}
					}
					if(PlayerControl.GetCurrentNavNode() != player)
						PlayMoveSound();
				}
				return;
			}
		}
		

		
		// Mobs that open doors may path over the whole map. Others are limited to their room and
		// its linked rooms, with duplicate nodes skipped.
		List<NavNode> allowed = null;
		if(canOpenDoors){
			allowed = cur.GetMap().GetNavNodes();
		}else{
			allowed = cur.GetRoom().GetNavNodes();
			foreach(Room r in cur.GetRoom().GetLinkedRooms()){
				foreach(NavNode n in r.GetNavNodes()){
					if(!allowed.Contains(n)){
						allowed.Add(n);
					}
				}
			}
		}
		
		// The mob does not move when the player's node is outside the allowed set.
		if(allowed.Contains(player)){
			// Despite its name, this list collects the nodes the pathfinder may step on: those not
			// flagged against mob entry and not occupied as "blocked" or "mob".
			List<NavNode> ExceptFor = new List<NavNode>();
			foreach(NavNode n in allowed){
				if(n != null){
					if(n.FLAG_blockMobEnter != true && n.OccupancyCheck() != "blocked" && n.OccupancyCheck() != "mob"){
						ExceptFor.Add(n);
					}
				}
			}
			
			// The mob's own node and the player's node are added even when occupied, so a path can
			// start and end there.
			if(!ExceptFor.Contains(cur))
				ExceptFor.Add (cur);
			if(!ExceptFor.Contains(player))
				ExceptFor.Add (player);
			
			WP = new WalkingPathfinder(this);
			NavNode step = WP.FindStep(cur, player, ExceptFor);
			// The mob takes one step per call. The move sound plays only when the step is not the
			// player's own node.
			if(step != null){
				_mover.MoveTo(step);
				_animator.SetBool("isMoving", true);
				foreach(Animator a in anims){
					if(a){
						a.SetBool("isMoving", true);
					}
				}
				if(PlayerControl.GetCurrentNavNode() != step)
					PlayMoveSound();
			}
		}
	}
	
	/// <summary>
	/// Filled through the DEBUG_ methods and drawn only by OnDrawGizmos.
	/// </summary>
	List<NavNode> pathNodes = new List<NavNode>();
	List<NavNode> invalidNodes = new List<NavNode>();
	NavNode lastNode;
	/// <summary>
	/// In the editor, invalid nodes are drawn as red spheres and path nodes as green spheres, with
	/// lines raised 30 units between path nodes.
	/// </summary>
	public virtual void OnDrawGizmos () {
		if(!Application.isEditor)
			return;
		foreach(NavNode n in invalidNodes){
			if(n){
				Gizmos.color = Color.red;
				Gizmos.DrawSphere (n.transform.position, 25);
			}
		}
		foreach(NavNode n in pathNodes){
			if(n){
				Gizmos.color = Color.green;
				if(lastNode && lastNode != pathNodes[pathNodes.Count - 1]){
					Gizmos.DrawLine(n.transform.position + new Vector3(0,30,0), lastNode.transform.position + new Vector3(0,30,0));
				}
				Gizmos.DrawSphere (n.transform.position, 25);
				lastNode = n;
			}
		}
	}
	
	public virtual void DEBUG_AddPathNode(NavNode n){
		pathNodes.Add (n);
	}
	
	public virtual void DEBUG_ClearPathNodes(){
		pathNodes = new List<NavNode>();
		lastNode = null;
	}
	
	public virtual void DEBUG_AddInvalidNodes(NavNode n){
		invalidNodes.Add(n);
	}
	
	public virtual void DEBUG_ClearInvalidNodes(){
		invalidNodes = new List<NavNode>();
	}
	
	public virtual void DEBUG_Log(string s, GameObject g){
	}

	/// <summary>
	/// Refreshes the camera reference, which ScanForPlayer needs before it can run.
	/// </summary>
	public virtual void CheckForPlayer () {
		if(!PlayerControl.GetInstance())
			Debug.Log (this + " could NOT find player control instance in CheckForPlayer()", gameObject);

		this.cam = PlayerControl.PlayerCam;
		GetMover().SetCharacter(GetMover().GetCharacter());
	}

	/// <summary>
	/// Starts a fight only when both sides can fight and the player is on an adjacent node. Entry
	/// onto the player's node must not be blocked from the mob's side, and the door between them
	/// must be clear. If that door is still opening, it waits 0.2 seconds first.
	/// </summary>
	public virtual IEnumerator CheckCombatRange () {
		if(PlayerControl.GetInstance().CanFight() != true)
			yield break;
		
		if(CanFight != true)
			yield break;
		
		NavNode playerNode = PlayerControl.GetCurrentNavNode();
		if(_mover.GetCurrentNode().GetAdjacentNodes().Contains(playerNode)) {
			Vector3 direction = Vector3.Normalize(_mover.GetCurrentNode().transform.position - playerNode.transform.position);
			if(playerNode.CheckBlockedMovement_Enter(direction)) yield break;
			if(!_mover.GetCurrentNode().DoorIsClearTo(playerNode)) yield break;
			Door door = _mover.GetCurrentNode().GetDoorTo(playerNode);
			if(door != null && door.state == "opening") yield return new WaitForSeconds(0.2f);
			this.StartFight();
		}
	}

	/// <summary>
	/// Removes the collider for good; UnlockMob does not put it back.
	/// </summary>
	public virtual void LockMob () {
		this.CanFight = false;
		this.canMove = false;
		if(_animator) {
			_animator.enabled = true;
			_animator.SetBool("isMoving", false);
			_animator.SetBool("isStunned", true);
		}
		Collider col = gameObject.GetComponent<Collider>();
		if(col){
			Destroy (col);
		}
		
	}
	public virtual void UnlockMob () {
		this.CanFight = true;
		this.canMove = true;
		if(_animator) {
			_animator.enabled = true;
			_animator.SetBool("isMoving", false);
			_animator.SetBool("isStunned", false);
			_animator.Play("MeleeAttack");
		}
	}

	/// <summary>
	/// CombatActivated is set before calling the combat manager so repeated start messages are
	/// ignored. It is then replaced by the manager's result, so a start that fails can be tried
	/// again.
	/// </summary>
	public virtual void StartFight () {
		//some mobs recieve multiple messages to start combat animations
		if(!CanFight) return;
		
		if(CombatActivated != true) {
			//Remove a cutscene if we were activated early
			if(cutscene){
				Destroy (cutscene);
			}
			
			CombatActivated = true;
			if(_animator != null) {
				_animator.enabled = true;
				_animator.SetBool("isEngaging", true);
			}
			
			foreach(Animator a in anims){
				if(a){
					a.enabled = true;
					a.SetBool("isEngaging", true);
				}
			}
			
			isFlanking = false;
			isAmbush = false;
			CombatActivated = CombatManagerScript.StartFight(this);
			
			if(isNemesis){
				CombatManagerScript.AddVictoryObjective("KILL_NEMESIS");
			}
		}
	}

	//We can't interact with explore mobs
	public virtual void InteractionCheck(PlayerMain player) {
		// The interaction runs only when no collider on roomLayerRay lies between the mob and the
		// camera.
		if(! Physics.Linecast (this.transform.position, cam.transform.position, this.roomLayerRay.value)) {
			this.DoInteraction();
		}
	}

	//Unneeded
	public virtual void DoInteraction () {}
	
	/// <summary>
	/// Each nemesis kill counts as a boss kill. The extra check runs only for elite boss nemeses at
	/// level 25 or above.
	/// </summary>
	public virtual void Defeated () {
		if(isNemesis){
			AchievementControl.AddBossKill();
			if(nemesis != null && GetCharacter().GetLevel() >= 25 && nemesis.isElite && nemesis.isBoss){
				AchievementControl.GetInstance().CheckBossKill(GetCharacter().GetLevel(), Game.GetPlayerInfo().Settings.GetDifficulty());
			}
		}
	}
	
	
	/// <summary>
	/// Frees the node before destroying the object so the node no longer counts the character as
	/// its occupant.
	/// </summary>
	public virtual void Destruct () {
		_mover.GetCurrentNode().ExitNode (_character);
		Destroy(this.gameObject);
	}
	
	public virtual bool GetActive () {
		return isActive;
	}

	public virtual Room GetRoom () {
		return _mover.GetCurrentNode().GetRoom();
	}

	public virtual NavNode GetNavNode () {
		return _mover.GetCurrentNode();
	}

	public virtual void SetRoomLayerMask (LayerMask mask) {
		this.roomLayerRay = mask;
	}

	public virtual GameObject[] GetBattleMobs () {
		return battleMobs;
	}

	public virtual void SetBattleMobs (GameObject[] mobs) {
		battleMobs = mobs;
	}

	public virtual void SetBattleroomOverride (GameObject room) {
		// A null room is ignored and leaves the current override in place.
		if(room != null)
			BattleroomOverride = room;
	}

	public virtual void Main () {

	}
}
