/*
 * Holds one map's settings (spawn ranges, loot, theme, fog, music, tags) and tracks what the map
 * contains while it runs. The constructor fills in defaults and publishes the instance through
 * Game.MapFoo, which OnDestroy clears again. Alarm calls pass through to the map theme and
 * MobPlacer only when the theme has useAlarmLevel set. Components register through a string-keyed
 * dispatch into typed lists that skip duplicates. The upside-down methods move the player between
 * nodes 2000 units apart vertically, swapping the enabled rooms and the music. Destroyed objects
 * and event option changes are recorded with their names and positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class Map : MonoBehaviour
{
  public string DisplayName;
  public string InternalName;
  public string PreviewName;
  public Sprite PreviewSprite;
  public Faction UseThisFaction;
  public int ProgressionIndexNeeded;
  public List<Faction> AssociatedFactions;
  public GameObject craftingPrefab;
  public int craftingChance;
  private bool placedCrafting;
  /// <summary>
  /// Defaults to 2 in the constructor.
  /// </summary>
  private int keyCarryLimit;
  public int secretDoorMin;
  public int secretDoorMax;
  public bool clearPlayerSpawnRoom;
  private FactionItemLocator[] FI_Locs;
  public List<FactionLootItem> FactionItems;
  public List<GameObject> RagnarokItems;
  public int FI_Min;
  public int FI_Max;
  public bool FI_IgnoreFaction;
  public float FI_Fill;
  private Storyteller storyteller;
  public int ME_Robot_Min;
  public int ME_Robot_Max;
  public int ME_Item_Min;
  public int ME_Item_Max;
  public int ME_Wall_Min;
  public int ME_Wall_Max;
  public int VendingMachine_Min;
  public int VendingMachine_Max;
  public GameObject BonusItem;
  public int BonusItem_Min;
  public int BonusItem_Max;
  public int wallSafeChance;
  public GameObject wallSafePrefab;
  public DataJack dataJackPrefab;
  public int dataJackCount;
  public int wallFillChance;
  public int RareSpawnBoostChance;
  public MapTheme Theme;
  public List<MapThemeOverride> ThemeOverrides;
  public MapTheme ThemeOverride_Default;
  public List<MusicPlayer.SongName> MapTracks;
  public string ambientTrack;
  public List<PackedRoom> _packedRooms;
  public GameObject _defaultBattleroom;
  public Vector3 InitialPlayerRotation;
  private NavNode _playerSpawnNode;
  public Color mapColor;
  public float mapAmbientLightIntensity;
  public bool useFog;
  public Color fogColor;
  public float fogDensity;
  public float fogStart;
  [NonSerialized]
  private static UnityEngine.Random rando = new UnityEngine.Random();
  public Material skyboxOverride;
  public GameObject camParticle;
  private List<Room> _rooms;
  private Transform _doorContainer;
  private string debugLogged;
  public bool DEBUG_ShowThreatMap;
  public bool DEBUG_ShowNavNodes;
  public bool DEBUG_ShowRoomObjectives;
  public UnityEngine.UI.Text DEBUG_mapDisplay;
  public bool DEBUG_AllowSameRoomRobots;
  public bool FLAG_noLootLockers;
  public bool FLAG_noMobSpawn;
  public bool FLAG_noWorldEvents;
  public bool FLAG_noThreatMod;
  public bool FLAG_NoSeasonalItems;
  public List<string> Tags;
  private Transform mobContainer;
  [NonSerialized]
  private static float seed;
  [NonSerialized]
  public static int mapSeedCalls;
  public bool allowDestructionLogging;
  /// <summary>
  /// Each GameObject appears here at most once, because LogDestruction skips instance IDs that are
  /// already listed.
  /// </summary>
  private List<LoggedObject> loggedDestructions;
  /// <summary>
  /// Every LogEventOption call adds an entry, so an option toggled several times is recorded
  /// several times, in order.
  /// </summary>
  private List<LoggedObject> loggedEventOptions;
  private List<EventEffect> map_EventEffect;
  private List<EventOption> map_EventOption;
  private List<LootContainer> map_LootContainer;
  private List<Secret_Button> map_Secret_Button;
  private List<Secret_Door> map_Secret_Door;
  private List<Secret_Panel> map_Secret_Panel;
  private List<EventTrigger> map_EventTrigger;
  private List<NavNode_SpawnMob> map_NavNode_SpawnMob;
  private List<EventEffect_SpawnEncounter> map_EventEffect_SpawnEncounter;
  private List<InteractiveProp> map_InteractiveProp;
  private List<FactionLootItem> map_FactionLootItem;
  private List<NavNode_DoorLock> map_NavNode_DoorLock;
  private List<NavNode_Blocker> map_NavNode_Blocker;
  private List<NavNode_MobBlocker> map_NavNode_MobBlocker;
  private List<SecurityDoor> map_SecurityDoor;
  private List<JammedDoor> map_JammedDoor;
  private List<Trap> map_Trap;
  private List<OnMouseDownSendMessage> map_OnMouseDownSendMessage;
  private List<OnMouseUpAsButton_DestroyObjects> map_OnMouseUpAsButton_DestroyObjects;
  private List<OnMouseUpAsButton_SendMessage> map_OnMouseUpAsButton_SendMessage;
  private List<ShoutOut_Trigger> map_ShoutOut_Trigger;
  private List<Puzzle_SewerWater> map_Puzzle_SewerWater;
  private List<Cutscene> map_Cutscene;
  private List<ElevatorData> map_Elevator;
  private List<Elevator> map_Elevators;
  private List<DataJack> map_DataJack;
  private AlarmControl alarmControl;
  /// <summary>
  /// Set directly by OverrideAlarmLevelTo; AdjustAlarmLevel goes through alarmControl and does not
  /// touch this field.
  /// </summary>
  public float AlarmLevel;
  /// <summary>
  /// Kept false on maps where mapHasUpsideDown is off, whatever SetPlayerUpsideDown is passed.
  /// </summary>
  private bool playerIsUpsideDown;
  private PlayerControl pc;
  private MusicPlayer mp;
  public bool mapHasUpsideDown;
  /// <summary>
  /// Holds only non-NPC characters; GetCachedCharacters prunes entries that have since become null
  /// or NPCs.
  /// </summary>
  private List<PlayerCharacter> cachedCharacters;
  /// <summary>
  /// HasValuableItems reports true as soon as one entry here is non-null.
  /// </summary>
  private List<InteractiveProp> hackValuableItems;
  private List<Door> doors;
  [HideInInspector]
  public List<EventHelper_EventLocation> eventLocations;
  [HideInInspector]
  public string Map_SM_deckName;
  [HideInInspector]
  public string Map_shipName;
  [HideInInspector]
  public bool Map_useRandomShipName;
  private bool HallwayCombine;
  public bool packed;
  private Enemy_AI_Explore nemesis;
  [HideInInspector]
  public Room nemesisRoom;
  private HackMap hackmap;
  public HackMap hackMapOverride;
  private float breakAlarms;
  private List<ShipSystemTerminal> shipTerminals;
  private bool dataJackPresent;
  public MusicPlayer.SongName overrideMapTrack;
  private float OriginalSeed;
  private List<object> loggedTriggers;
  private List<object> loggedButtons;
  private List<object> loggedButtonsAlso;
  private List<object> loggedButtonDestroys;

  /// <summary>
  /// Collection fields get empty lists here so the registration and logging methods can add to them
  /// without null checks. The last Map constructed becomes Game.MapFoo.
  /// </summary>
  public Map()
  {
    this.DisplayName = "MAP NAME";
    this.InternalName = string.Empty;
    this.PreviewName = string.Empty;
    this.AssociatedFactions = new List<Faction>();
    this.keyCarryLimit = 2;
    this.secretDoorMin = 1;
    this.secretDoorMax = 2;
    this.clearPlayerSpawnRoom = true;
    this.FactionItems = new List<FactionLootItem>();
    this.RagnarokItems = new List<GameObject>();
    this.FI_Min = 3;
    this.FI_Max = 5;
    this.FI_Fill = 0.3f;
    this.ME_Item_Min = 3;
    this.ME_Item_Max = 5;
    this.ME_Wall_Min = 3;
    this.ME_Wall_Max = 5;
    this.wallFillChance = 75;
    this.ThemeOverrides = new List<MapThemeOverride>();
    this.MapTracks = new List<MusicPlayer.SongName>();
    this.ambientTrack = "ship";
    this._packedRooms = new List<PackedRoom>();
    this.InitialPlayerRotation = new Vector3(0.0f, 0.0f, 0.0f);
    this.mapColor = new Color(0.098f, 0.086f, 0.196f);
    this.useFog = true;
    this.fogColor = new Color(0.0f, 31f / 1000f, 1f / 8f);
    this.fogDensity = 1f / 1000f;
    this._rooms = new List<Room>();
    this.debugLogged = string.Empty;
    this.Tags = new List<string>();
    this.loggedDestructions = new List<LoggedObject>();
    this.loggedEventOptions = new List<LoggedObject>();
    this.map_EventEffect = new List<EventEffect>();
    this.map_EventOption = new List<EventOption>();
    this.map_LootContainer = new List<LootContainer>();
    this.map_Secret_Button = new List<Secret_Button>();
    this.map_Secret_Door = new List<Secret_Door>();
    this.map_Secret_Panel = new List<Secret_Panel>();
    this.map_EventTrigger = new List<EventTrigger>();
    this.map_NavNode_SpawnMob = new List<NavNode_SpawnMob>();
    this.map_EventEffect_SpawnEncounter = new List<EventEffect_SpawnEncounter>();
    this.map_InteractiveProp = new List<InteractiveProp>();
    this.map_FactionLootItem = new List<FactionLootItem>();
    this.map_NavNode_DoorLock = new List<NavNode_DoorLock>();
    this.map_NavNode_Blocker = new List<NavNode_Blocker>();
    this.map_NavNode_MobBlocker = new List<NavNode_MobBlocker>();
    this.map_SecurityDoor = new List<SecurityDoor>();
    this.map_JammedDoor = new List<JammedDoor>();
    this.map_Trap = new List<Trap>();
    this.map_OnMouseDownSendMessage = new List<OnMouseDownSendMessage>();
    this.map_OnMouseUpAsButton_DestroyObjects = new List<OnMouseUpAsButton_DestroyObjects>();
    this.map_OnMouseUpAsButton_SendMessage = new List<OnMouseUpAsButton_SendMessage>();
    this.map_ShoutOut_Trigger = new List<ShoutOut_Trigger>();
    this.map_Puzzle_SewerWater = new List<Puzzle_SewerWater>();
    this.map_Cutscene = new List<Cutscene>();
    this.map_Elevator = new List<ElevatorData>();
    this.map_Elevators = new List<Elevator>();
    this.map_DataJack = new List<DataJack>();
    this.cachedCharacters = new List<PlayerCharacter>();
    this.hackValuableItems = new List<InteractiveProp>();
    this.doors = new List<Door>();
    this.eventLocations = new List<EventHelper_EventLocation>();
    this.HallwayCombine = true;
    this.shipTerminals = new List<ShipSystemTerminal>();
    this.overrideMapTrack = MusicPlayer.SongName.Null;
    this.loggedTriggers = new List<object>();
    this.loggedButtons = new List<object>();
    this.loggedButtonsAlso = new List<object>();
    this.loggedButtonDestroys = new List<object>();
    // Makes this map the globally reachable one. OnDestroy sets it back to null unless the game is
    // quitting.
    Game.MapFoo = this;
  }

  /// <summary>
  /// Same as the two-argument overload with isSilent false.
  /// </summary>
  public virtual void AlarmSpawnReinforcements(int lvl)
  {
    this.AlarmSpawnReinforcements(lvl, false);
  }

  public virtual void AlarmSpawnReinforcements(int lvl, bool isSilent)
  {
    bool isTrue = true;
    // Reinforcements spawn only when a theme exists, MobPlacer has an instance, and the theme uses
    // alarm levels. The current mission and this map are handed to MobPlacer.
    if (this.GetMapTheme() != null && MobPlacer.GetInstance() != null && this.GetMapTheme().useAlarmLevel == isTrue)
      MobPlacer.GetInstance().AlarmSpawnReinforcements(lvl, Game.GetMission(), this, isSilent);
  }

  public virtual void OverrideAlarmLevelTo(int i)
  {
    // Writes the field directly, with the int widened to float, and bypasses alarmControl
    // entirely.
    this.AlarmLevel = i;
  }

  public virtual void AdjustAlarmLevel(float a)
  {
    // Without an alarm control the adjustment is dropped silently.
    if (this.alarmControl == null)
      return;
    this.alarmControl.AdjustAlarmLevel(a);
  }

  public virtual void AlarmLevelChanged(int a)
  {
    bool isTrue = true;
    // Themes that do not use alarm levels never hear about level changes.
    if (this.GetMapTheme() == null || this.GetMapTheme().useAlarmLevel != isTrue)
      return;
    this.GetMapTheme().AlarmLevelChanged(a);
  }

  public virtual void AddCachedCharacter(PlayerCharacter pc)
  {
    // Both NPC flags are checked. There is no duplicate check, so adding one character twice
    // caches it twice.
    if (pc == null || pc.isNpc || pc.isNPC)
      return;
    this.cachedCharacters.Add(pc);
  }

  public virtual List<PlayerCharacter> GetCachedCharacters()
  {
    // Rebuilds the cache so destroyed characters and characters that have turned into NPCs drop
    // out. The internal list itself is returned, so changes the caller makes to it change the
    // cache.
    if (this.cachedCharacters == null)
      this.cachedCharacters = new List<PlayerCharacter>();
    List<PlayerCharacter> playerCharacterList = new List<PlayerCharacter>();
    foreach (PlayerCharacter playerCharacter in this.cachedCharacters)
    {
      if (playerCharacter != null && !playerCharacter.isNpc && !playerCharacter.isNPC)
        playerCharacterList.Add(playerCharacter);
    }
    this.cachedCharacters = new List<PlayerCharacter>();
    foreach (PlayerCharacter playerCharacter in playerCharacterList)
    {
      if (playerCharacter != null)
        this.cachedCharacters.Add(playerCharacter);
    }
    return this.cachedCharacters;
  }

  public virtual PlayerCharacter GetCachedCharacter(int i)
  {
    // Indices at or past the pruned count return null. i must be non-negative, because the list
    // indexer is reached without a lower bound check.
    return i >= this.GetCachedCharacters().Count ? null : this.cachedCharacters[i];
  }

  public virtual void SetPlayerUpsideDown(bool upsideDown)
  {
    // Maps without an upside-down mode never change music here. Otherwise the Cthulhu song plays
    // while upside down and the map track plays on return.
    if (!this.mapHasUpsideDown)
    {
      this.playerIsUpsideDown = false;
    }
    else
    {
      this.playerIsUpsideDown = upsideDown;
      if (this.mp == null)
        this.mp = MusicPlayer.GetInstance();
      if (this.playerIsUpsideDown)
        this.mp.PlaySong(MusicPlayer.SongName.Cthulhu);
      else
        this.mp.PlaySong(this.GetMapTrack());
    }
  }

  public virtual bool GetPlayerIsUpsideDown()
  {
    return this.playerIsUpsideDown;
  }

  /// <summary>
  /// Instant form of GoUpsideDown, with no fade, input lock or waits. The syndrome is applied and
  /// the map ambient is stopped before a target node is searched for, so both still happen if no
  /// target node is found.
  /// </summary>
  public virtual void SM_TriggerUpsideDown()
  {
    if (this.pc == null)
      this.pc = PlayerControl.GetInstance();
    if (this.pc == null)
      return;
    NavNode currentNode = this.pc.Mover.GetCurrentNode();
    if (currentNode == null)
      return;
    NavNode navNode = null;
    SyndromeManager instance = SyndromeManager.GetInstance();
    foreach (PlayerCharacter playerCharacter in Game.GetPlayerInfo().Party.GetAllCharacters_Living())
    {
      if (playerCharacter != null)
        instance.ApplySyndrome("VOID_CORRUPTION", playerCharacter, false, 1);
    }
    if (this.mp == null)
      this.mp = MusicPlayer.GetInstance();
    if (this.mp != null)
      this.mp.StopMapAmbient();
    if (this.playerIsUpsideDown)
    {
      // While upside down, the return point is the node nearest a spot 2000 units above the
      // player. Otherwise the target is 2000 units below.
      navNode = this.FindNearestNodeTo(currentNode.transform.position + new Vector3(0.0f, 2000f, 0.0f));
      if (this.mp == null)
        this.mp = MusicPlayer.GetInstance();
      this.mp.PlaySound("event:/env/mission/10/jump_dimensions_reality", this.pc.gameObject);
    }
    else
    {
      navNode = this.FindNearestNodeTo(currentNode.transform.position + new Vector3(0.0f, -2000f, 0.0f));
      if (this.mp == null)
        this.mp = MusicPlayer.GetInstance();
      this.mp.PlaySound("event:/env/mission/10/jump_dimensions_void", this.pc.gameObject);
    }
    // With no target node the player stays put and the upside-down flag keeps its value.
    if (navNode == null)
      return;
    // The order matters: leave the old node, mark the player as being moved, flip the flag (which
    // also switches the song), swap which room is enabled, then enter and record the new node.
    currentNode.ExitNode(this.pc.Mover.GetCharacter());
    this.pc.SetIsBeingMoved(true);
    this.SetPlayerUpsideDown(!this.playerIsUpsideDown);
    currentNode.GetRoom().Disable();
    navNode.GetRoom().Enable();
    navNode.EnterNode(this.pc.Mover.GetCharacter());
    this.pc.Mover.SetCurrentNode(navNode);
    this.pc.SetIsBeingMoved(false);
  }

  /// <summary>
  /// Refreshes every room as if the player had just finished a move.
  /// </summary>
  public virtual void MissionStart()
  {
    this.UpdatePlayerMovedEnd();
  }

  public virtual void UpdatePlayerMovedEnd()
  {
    // Null entries in the room list are skipped.
    foreach (Room room in this.GetRooms())
    {
      if (room != null)
        room.UpdatePlayerMovedEnd();
    }
  }

  /// <summary>
  /// Coroutine form of the dimension switch, so it must be run through StartCoroutine. It locks
  /// input and fades the camera around the move, and hands the turn back at the end.
  /// </summary>
  public virtual IEnumerator GoUpsideDown()
  {
    if (this.pc == null)
      this.pc = PlayerControl.GetInstance();
    if (this.pc == null)
      yield break;
    NavNode currentNode = this.pc.Mover.GetCurrentNode();
    if (currentNode == null)
      yield break;
    NavNode targetNode = null;
    SyndromeManager syndromeManager = SyndromeManager.GetInstance();
    foreach (PlayerCharacter playerCharacter in Game.GetPlayerInfo().Party.GetAllCharacters_Living())
    {
      if (playerCharacter != null)
        syndromeManager.ApplySyndrome("VOID_CORRUPTION", playerCharacter, false, 1);
    }
    if (this.mp == null)
      this.mp = MusicPlayer.GetInstance();
    if (this.mp != null)
      this.mp.StopMapAmbient();
    if (this.playerIsUpsideDown)
    {
      targetNode = this.FindNearestNodeTo(currentNode.transform.position + new Vector3(0.0f, 2000f, 0.0f));
      // The flashlight is toggled only when going back to the normal side.
      this.pc.ToggleFlashlight();
      if (this.mp == null)
        this.mp = MusicPlayer.GetInstance();
      this.mp.PlaySound("event:/env/mission/10/jump_dimensions_reality", this.pc.gameObject);
    }
    else
    {
      targetNode = this.FindNearestNodeTo(currentNode.transform.position + new Vector3(0.0f, -2000f, 0.0f));
      if (this.mp == null)
        this.mp = MusicPlayer.GetInstance();
      this.mp.PlaySound("event:/env/mission/10/jump_dimensions_void", this.pc.gameObject);
    }
    // Returning here leaves the player unlocked and the camera unfaded, because both of those
    // steps come after this check.
    if (targetNode == null)
      yield break;
    currentNode.ExitNode(this.pc.Mover.GetCharacter());
    // Input stays locked across both one-second waits and is released only after the fade-in
    // finishes.
    PlayerControl.SetIsLocked(true);
    UI_CamEffectsController.GetInstance().SM_UpsideDown();
    this.pc.SetIsBeingMoved(true);
    CameraFader.GetInstance().FadeOut();
    // Waits out the fade-out so the move happens while the screen is dark.
    yield return new WaitForSeconds(1f);
    // The flag has not been flipped yet, so a player leaving the upside-down hears "ship" and a
    // player entering it hears "void".
    if (this.playerIsUpsideDown)
      this.StartCoroutine(this.mp.PlayAmbientSong("ship"));
    else
      this.StartCoroutine(this.mp.PlayAmbientSong("void"));
    this.SetPlayerUpsideDown(!this.playerIsUpsideDown);
    currentNode.GetRoom().Disable();
    targetNode.GetRoom().Enable();
    // Gives the newly enabled room a frame before the player enters its node.
    yield return new WaitForEndOfFrame();
    targetNode.EnterNode(this.pc.Mover.GetCharacter());
    this.pc.Mover.SetCurrentNode(targetNode);
    this.pc.SetIsBeingMoved(false);
    CameraFader.GetInstance().FadeIn();
    yield return new WaitForSeconds(1f);
    this.StartCoroutine(UI_CamEffectsController.GetInstance().SM_DisableAnim());
    PlayerControl.SetIsLocked(false);
    // After control is restored the player's turn ends and the arrival node runs its event check.
    this.pc.PlayerTurnOver();
    targetNode.EventCheck();
  }

  public virtual void OnDestroy()
  {
    // While the game is quitting, the global reference is left alone.
    if (Game.IsQuitting)
      return;
    Game.MapFoo = null;
  }

  public virtual void UpdateInteractiveProps(PlayerControl pc)
  {
    // Gives every registered prop the current PlayerControl; destroyed props are skipped.
    foreach (InteractiveProp interactiveProp in this.map_InteractiveProp)
    {
      if (interactiveProp != null)
        interactiveProp.SetPC(pc);
    }
  }

  /// <summary>
  /// type must be the component's exact class name. Unknown strings are ignored. Only the
  /// EventEffect case checks its cast, so the other cases assume type matches c's real class.
  /// </summary>
  public virtual void RegisterComponent(Component c, string type)
  {
    if (c == null)
      return;
    switch (type)
    {
      case "Secret_Button":
        // The Contains checks in each case keep repeated registration of the same component from
        // adding it twice.
        if (!this.map_Secret_Button.Contains(c as Secret_Button))
          this.map_Secret_Button.Add(c as Secret_Button);
        break;
      case "Secret_Door":
        if (!this.map_Secret_Door.Contains(c as Secret_Door))
          this.map_Secret_Door.Add(c as Secret_Door);
        break;
      case "FactionLootItem":
        if (!this.map_FactionLootItem.Contains(c as FactionLootItem))
          this.map_FactionLootItem.Add(c as FactionLootItem);
        break;
      case "SecurityDoor":
        if (!this.map_SecurityDoor.Contains(c as SecurityDoor))
          this.map_SecurityDoor.Add(c as SecurityDoor);
        break;
      case "NavNode_DoorLock":
        if (!this.map_NavNode_DoorLock.Contains(c as NavNode_DoorLock))
          this.map_NavNode_DoorLock.Add(c as NavNode_DoorLock);
        break;
      case "DataJack":
        if (!this.map_DataJack.Contains(c as DataJack))
          this.map_DataJack.Add(c as DataJack);
        break;
      case "EventEffect_SpawnEncounter":
        if (!this.map_EventEffect_SpawnEncounter.Contains(c as EventEffect_SpawnEncounter))
          this.map_EventEffect_SpawnEncounter.Add(c as EventEffect_SpawnEncounter);
        break;
      case "NavNode_SpawnMob":
        if (!this.map_NavNode_SpawnMob.Contains(c as NavNode_SpawnMob))
          this.map_NavNode_SpawnMob.Add(c as NavNode_SpawnMob);
        break;
      case "Puzzle_SewerWater":
        if (!this.map_Puzzle_SewerWater.Contains(c as Puzzle_SewerWater))
          this.map_Puzzle_SewerWater.Add(c as Puzzle_SewerWater);
        break;
      case "Elevator":
        // Stores a serialized ElevatorData snapshot rather than the component, with no duplicate
        // check, so each call adds another snapshot. c must be an Elevator, because the cast
        // result is dereferenced.
        this.map_Elevator.Add((ElevatorData) (c as Elevator).Serialize());
        break;
      case "ShoutOut_Trigger":
        if (!this.map_ShoutOut_Trigger.Contains(c as ShoutOut_Trigger))
          this.map_ShoutOut_Trigger.Add(c as ShoutOut_Trigger);
        break;
      case "JammedDoor":
        if (!this.map_JammedDoor.Contains(c as JammedDoor))
          this.map_JammedDoor.Add(c as JammedDoor);
        break;
      case "EventOption":
        if (!this.map_EventOption.Contains(c as EventOption))
          this.map_EventOption.Add(c as EventOption);
        break;
      case "Trap":
        if (!this.map_Trap.Contains(c as Trap))
          this.map_Trap.Add(c as Trap);
        break;
      case "OnMouseUpAsButton_DestroyObjects":
        if (!this.map_OnMouseUpAsButton_DestroyObjects.Contains(c as OnMouseUpAsButton_DestroyObjects))
          this.map_OnMouseUpAsButton_DestroyObjects.Add(c as OnMouseUpAsButton_DestroyObjects);
        break;
      case "OnMouseDownSendMessage":
        if (!this.map_OnMouseDownSendMessage.Contains(c as OnMouseDownSendMessage))
          this.map_OnMouseDownSendMessage.Add(c as OnMouseDownSendMessage);
        break;
      case "InteractiveProp":
        if (!this.map_InteractiveProp.Contains(c as InteractiveProp))
          this.map_InteractiveProp.Add(c as InteractiveProp);
        break;
      case "Secret_Panel":
        if (!this.map_Secret_Panel.Contains(c as Secret_Panel))
          this.map_Secret_Panel.Add(c as Secret_Panel);
        break;
      case "EventEffect":
        EventEffect eventEffect = c as EventEffect;
        if (eventEffect != null && !this.map_EventEffect.Contains(eventEffect))
          this.map_EventEffect.Add(eventEffect);
        break;
      case "NavNode_Blocker":
        if (!this.map_NavNode_Blocker.Contains(c as NavNode_Blocker))
          this.map_NavNode_Blocker.Add(c as NavNode_Blocker);
        break;
      case "EventTrigger":
        if (!this.map_EventTrigger.Contains(c as EventTrigger))
          this.map_EventTrigger.Add(c as EventTrigger);
        break;
      case "LootContainer":
        if (!this.map_LootContainer.Contains(c as LootContainer))
          this.map_LootContainer.Add(c as LootContainer);
        break;
      case "NavNode_MobBlocker":
        if (!this.map_NavNode_MobBlocker.Contains(c as NavNode_MobBlocker))
          this.map_NavNode_MobBlocker.Add(c as NavNode_MobBlocker);
        break;
    }
  }

  public virtual void SetDestructionLogging(bool allow)
  {
    this.allowDestructionLogging = allow;
  }

  public virtual void LogDestruction(GameObject g, Component c)
  {
    // Recording happens only when logging is enabled and the mission is neither quitting nor being
    // left. A null object is ignored.
    if (!this.allowDestructionLogging || Game.IsQuitting || Game.IsLeavingMission || g == null)
      return;
    if (!Application.isPlaying)
      return;
    // Entries are matched on the GameObject's instance ID, so the first component reported for an
    // object is the one kept.
    foreach (LoggedObject existing in this.loggedDestructions)
    {
      if (existing != null && existing.uniqueId == g.GetInstanceID())
        return;
    }
    // The entry is added before its fields are filled in. It is a reference, so the listed entry
    // gets those values. c must be non-null, because ToString is called on it.
    LoggedObject loggedObject = new LoggedObject();
    this.loggedDestructions.Add(loggedObject);
    loggedObject.objectName = g.name;
    loggedObject.componentName = c.ToString();
    loggedObject.uniqueId = g.GetInstanceID();
    loggedObject.x = g.transform.position.x;
    loggedObject.y = g.transform.position.y;
    loggedObject.z = g.transform.position.z;
  }

  public virtual void LogEventOption(EventOption g, bool isActive)
  {
    if (!Application.isPlaying)
      return;
    // Changes made while a mission is loading are not recorded.
    if (Game.ExecutingMissionLoad || g == null)
      return;
    LoggedObject loggedObject = new LoggedObject();
    this.loggedEventOptions.Add(loggedObject);
    GameObject gameObject = g.gameObject;
    loggedObject.objectName = gameObject.name;
    loggedObject.x = g.transform.position.x;
    loggedObject.y = g.transform.position.y;
    loggedObject.z = g.transform.position.z;
    loggedObject.flag = isActive;
    // Uses the EventOption component's instance ID, whereas LogDestruction uses the GameObject's
    // ID.
    loggedObject.uniqueId = g.GetInstanceID();
  }

  public virtual void AddMob(Enemy_AI_Explore a)
  {
    if (a == null)
      return;
    // Parents the mob under the shared "Mobs" container so all mobs sit in one part of the
    // hierarchy.
    a.transform.SetParent(this.GetMobContainer());
  }

  public virtual Transform GetMobContainer()
  {
    // Looks the container up by name once and caches it. A scene without a "Mobs" object makes
    // this lookup throw.
    if (this.mobContainer == null)
      this.mobContainer = GameObject.Find("Mobs").transform;
    return this.mobContainer;
  }

  public virtual void AddTag(string s)
  {
    // Tags are not deduplicated, so adding a tag twice lists it twice.
    this.Tags.Add(s);
  }

  public virtual bool HasTags(List<string> t)
  {
    // Returns true if any non-empty string in t is a map tag. A null or empty t, or a map without
    // tags, gives false.
    if (this.Tags != null && this.Tags.Count > 0 && t != null)
    {
      foreach (string str in t)
      {
        if (!string.IsNullOrEmpty(str) && this.Tags.Contains(str))
          return true;
      }
    }
    return false;
  }

  public virtual bool HasTag(string t)
  {
    // Matches one tag exactly. A map with no tags always answers false.
    return this.Tags != null && 0 < this.Tags.Count && this.Tags.Contains(t);
  }

  public virtual bool HasValuableItems()
  {
    // Destroyed items compare equal to null in Unity, so only live items count.
    foreach (InteractiveProp interactiveProp in this.hackValuableItems)
    {
      if (interactiveProp != null)
        return true;
    }
    return false;
  }
}
