using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Explore-mode controller on the player prefab (Resources "Prefabs/Player", made by Main.InitPlayer).
/// It walks the nav-node grid through its CharacterExploreMover, owns the explore camera and its
/// image effects, and keeps the player's game state, locks and event flag that the rest of the
/// game asks about. A move ends the player's turn; the arrival node's events run once the mover
/// has finished.
/// </summary>
[Serializable]
public class PlayerControl : MonoBehaviour
{
	public CharacterExploreMover Mover;
	public Camera ExploreCam;
	public UI_BankWidget BankWidget;

	/// <summary>
	/// Height of the figure above the node it stands on; loot drops and the elevator ride subtract
	/// or add it. Init hands it to the mover as its PositionOffset.
	/// </summary>
	public Vector3 playerYOffset = new Vector3(0f, 55f, 0f);

	// Image effects on the explore camera, switched from the graphics options.
	public Bloom bloom;
	public GlobalFog globalFog;
	public AntialiasingAsPostEffect antialias;

	public Light flashlight;

	// Gas overlay: TRAP_Gas reads the material and colour and sets the thickness while the player
	// stands in the gas.
	public Material gasMaterial;
	public Color gasColor = new Color(0.55f, 0.75f, 0.2f, 1f);

	// Look settings, read from the control preferences by UpdatePrefs.
	public bool invertY = false;
	public float LookSensitivityX = 2f;
	public float LookSensitivityY = 2f;
	public float pitchLimit = 80f;

	/// <summary>
	/// Set by an event (EventEffect_PlayerLock) to keep the player locked when that event closes:
	/// unlocks are refused until EventToggle(false) uses the flag up and leaves the lock on.
	/// </summary>
	public bool MaintainPlayerLock = false;

	/// <summary>
	/// True while an event popup or a remote view (security camera) has the player's attention.
	/// </summary>
	public bool InEvent = false;

	private string gameState = "null";
	private bool movementLocked = false;
	private bool isBeingMoved = false;
	private bool cinematicMode = false;
	private bool combatLocked = false;
	private bool isLooking = false;
	private bool permLook = true;

	private bool forcedMovement = false;
	private string forcedDirection = string.Empty;
	private bool forcedSpeedSet = false;

	// A move started by this controller whose arrival has not been handled yet.
	private bool arrivalPending = false;
	private int stepsTaken = 0;

	private Main _main;
	private List<Syndrome> syndromeStepListeners = new List<Syndrome>();

	[NonSerialized] private static bool _isLocked = false;
	[NonSerialized] public static Camera PlayerCam;

	/// <summary>
	/// The explore lock belongs to the player: once the mission's player is gone (back in the hub),
	/// nothing stays locked.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (_instance == this || !_instance)
			_isLocked = false;
	}

	public virtual void Awake()
	{
		// The newest player wins, so a second InitPlayer replaces the one the game talks to.
		_instance = this;

		if (!Mover) Mover = gameObject.GetComponent<CharacterExploreMover>();
		if (!Mover) Mover = gameObject.AddComponent<CharacterExploreMover>();
		Mover.isPlayer = true;

		if (!ExploreCam) ExploreCam = gameObject.GetComponentInChildren<Camera>();
		PlayerCam = ExploreCam;

		if (ExploreCam)
		{
			if (!bloom) bloom = ExploreCam.GetComponent<Bloom>();
			if (!globalFog) globalFog = ExploreCam.GetComponent<GlobalFog>();
			if (!antialias) antialias = ExploreCam.GetComponent<AntialiasingAsPostEffect>();
		}
	}

	public virtual void Start()
	{
		if (!BankWidget) BankWidget = (UI_BankWidget)Object.FindObjectOfType(typeof(UI_BankWidget));

		UpdatePrefs();

		// Graphics preferences: fog reads as off when never written, the others only act once
		// their key exists.
		SetGlobalFog(PlayerPrefs.GetInt("PREF_fog") != 0);
		if (PlayerPrefs.HasKey("PREF_bloom")) SetBloom(PlayerPrefs.GetInt("PREF_bloom") != 0);
		if (PlayerPrefs.HasKey("PREF_antialias")) SetAntialias(PlayerPrefs.GetInt("PREF_antialias") != 0);
		if (PlayerPrefs.HasKey("PREF_FOV")) UpdateFoV(PlayerPrefs.GetFloat("PREF_FOV"));
	}

	/// <summary>
	/// Places the player on its start node. The mover enters the node (discovering its room), the
	/// interactive props of the map and the storyteller are pointed at this controller.
	/// </summary>
	public virtual void Init(NavNode node)
	{
		Mover.isPlayer = true;
		Mover.PositionOffset = playerYOffset;
		if (node) Mover.SetCurrentNode(node);
		arrivalPending = false;

		Mission mission = Game.GetMission();
		stepsTaken = mission ? mission.GetTotalStepsTaken() : 0;

		if (Game.GetMap()) Game.GetMap().UpdateInteractiveProps(this);
		// The storyteller started before the player existed; its event locks act on this controller.
		if (Game.GetMission()) Storyteller.GetInstance().playerScript = this;
		UpdateGameState("explore");
	}

	public virtual void Update()
	{
		if (isBeingMoved) return;
		if (Mover.IsMoving()) return;

		if (arrivalPending)
		{
			// A fight that the arrival started keeps the node's events waiting until it is over.
			if (gameState == "combat") return;
			arrivalPending = false;
			EndTurn();
			ArrivedAtNode(Mover.GetCurrentNode());
			return;
		}

		if (!CanControl()) return;

		Look();

		if (movementLocked) return;

		if (forcedMovement)
		{
			ForcedStep();
			return;
		}

		if (cInput.GetKeyDown("TurnLeft")) Turn(-90f);
		else if (cInput.GetKeyDown("TurnRight")) Turn(90f);
		else if (cInput.GetKeyDown("MoveForward")) Step(0f);
		else if (cInput.GetKeyDown("MoveBack")) Step(180f);
		else if (cInput.GetKeyDown("StrafeLeft")) Step(-90f);
		else if (cInput.GetKeyDown("StrafeRight")) Step(90f);
	}

	/// <summary>
	/// The player acts only in explore state, with no lock, event, scripted move, cinematic camera
	/// or combat lock in the way, and not while the map is still being built.
	/// </summary>
	private bool CanControl()
	{
		return gameState == "explore" && !_isLocked && !InEvent && !cinematicMode && !combatLocked && !Game.IsBuildingMap;
	}

	private void Look()
	{
		// Looking at an inspectable object keeps the view still under the cursor.
		if (isLooking) return;
		if (!permLook && !Input.GetMouseButton(1)) return;

		float yaw = Input.GetAxis("Mouse X") * LookSensitivityX;
		float pitch = Input.GetAxis("Mouse Y") * LookSensitivityY;
		if (!invertY) pitch = -pitch;

		if (yaw != 0)
		{
			Vector3 e = transform.localEulerAngles;
			e.y += yaw;
			transform.localEulerAngles = e;
		}

		if (pitch != 0 && ExploreCam)
		{
			Vector3 c = ExploreCam.transform.localEulerAngles;
			float x = c.x > 180f ? c.x - 360f : c.x;
			x = Mathf.Clamp(x + pitch, -pitchLimit, pitchLimit);
			ExploreCam.transform.localEulerAngles = new Vector3(x, 0f, 0f);
		}
	}

	private void Turn(float degrees)
	{
		Vector3 e = transform.localEulerAngles;
		e.y = Wrap360(e.y + degrees);
		transform.localEulerAngles = e;
	}

	private static float Wrap360(float angle)
	{
		angle %= 360f;
		return angle < 0 ? angle + 360f : angle;
	}

	/// <summary>
	/// Moves to the node linked on the side the player faces, turned by offset degrees (0 forward,
	/// 180 back, -90 left, 90 right). The facing is snapped to the nearest of the four grid
	/// directions.
	/// </summary>
	private bool Step(float offset)
	{
		NavNode current = Mover.GetCurrentNode();
		if (!current) return false;
		return StepTo(LinkFacing(current, transform.localEulerAngles.y + offset));
	}

	/// <summary>
	/// Link slots follow NavNode.AddMe: 0 = +x, 1 = -x, 2 = +z, 3 = -z. Yaw 0 looks along +z,
	/// yaw 90 along +x.
	/// </summary>
	private static NavNode LinkFacing(NavNode node, float yaw)
	{
		int quarter = Mathf.RoundToInt(Wrap360(yaw) / 90f) % 4;
		int slot = 2;
		switch (quarter)
		{
			case 0: slot = 2; break;
			case 1: slot = 0; break;
			case 2: slot = 3; break;
			case 3: slot = 1; break;
		}
		NavNode[] links = node.GetLinks();
		if (links == null || slot >= links.Length) return null;
		return links[slot];
	}

	private bool StepTo(NavNode target)
	{
		if (!target) return false;
		// MoveTo refuses occupied nodes, blocked sides and locked doors.
		if (!Mover.MoveTo(target)) return false;
		arrivalPending = true;
		// The mobs take their turn while the player walks, so they move in step and are where they
		// went when the mover's end has them look for a fight; the player's turn ends once the mover
		// has finished (Update), on the node arrived at.
		MobsTakeTurn();
		return true;
	}

	private void ForcedStep()
	{
		NavNode current = Mover.GetCurrentNode();
		NavNode target = null;
		if (current)
		{
			if (forcedDirection == string.Empty)
				target = LinkFacing(current, transform.localEulerAngles.y);
			else
				target = LinkInDirection(current, current.ConvertStringDirectionToVector(forcedDirection));
		}
		// When the push cannot go on, it ends and the player has control again.
		if (!StepTo(target)) SetForcedMovement(false, string.Empty, 0f);
	}

	private static NavNode LinkInDirection(NavNode node, Vector3 dir)
	{
		int slot = -1;
		if (dir.x > 0.5f) slot = 0;
		else if (dir.x < -0.5f) slot = 1;
		else if (dir.z > 0.5f) slot = 2;
		else if (dir.z < -0.5f) slot = 3;
		NavNode[] links = node.GetLinks();
		if (slot < 0 || links == null || slot >= links.Length) return null;
		return links[slot];
	}

	/// <summary>
	/// The node's own triggers come first; when none fires, the step counts toward the mission's
	/// timed events.
	/// </summary>
	private void ArrivedAtNode(NavNode node)
	{
		if (!node) return;
		if (node.EventCheck()) return;

		Mission mission = Game.GetMission();
		if (mission && !Game.IsBuildingMap)
		{
			stepsTaken++;
			mission.TimedEventCheck(stepsTaken);
		}
	}

	/// <summary>
	/// Ends the player's turn: step-limited syndromes count a step, the mission and the turn
	/// listeners hear of it, and the mobs take their turn.
	/// </summary>
	public virtual void PlayerTurnOver()
	{
		EndTurn();
		MobsTakeTurn();
	}

	private void EndTurn()
	{
		// Purged syndromes are dropped; the copy lets a purge happen during the count.
		syndromeStepListeners.RemoveAll(s => s == null);
		foreach (Syndrome s in new List<Syndrome>(syndromeStepListeners))
		{
			if (s) s.ModStepCount(1);
		}

		if (Game.GetMission())
			Game.OnExploreTurnOver();
	}

	private void MobsTakeTurn()
	{
		MobManager mobManager = MobManager.GetInstance();
		if (mobManager)
			mobManager.UpdateMobs(GetRoom());
	}

	public virtual void AddSyndromeStepListener(Syndrome s)
	{
		if (s && !syndromeStepListeners.Contains(s))
			syndromeStepListeners.Add(s);
	}

	/// <summary>
	/// Pushes the player one node per turn in direction ("x+", "x-", "z+", "z-", or the facing
	/// when empty) until it is switched off or blocked. A speed above zero overrides the walking
	/// speed while the push lasts.
	/// </summary>
	public virtual void SetForcedMovement(bool forced, string direction, float overrideSpeed)
	{
		forcedMovement = forced;
		forcedDirection = direction ?? string.Empty;

		if (forced && overrideSpeed > 0)
		{
			Mover.SetOverrideSpeed(overrideSpeed);
			forcedSpeedSet = true;
		}
		else if (!forced && forcedSpeedSet)
		{
			Mover.ClearOverrideSpeed();
			forcedSpeedSet = false;
		}
	}

	// ------------------------------------------------------------------ state

	public virtual string GetGameState()
	{
		return gameState;
	}

	/// <summary>
	/// Main keeps the same state, so setting it here is enough for both.
	/// </summary>
	public virtual void UpdateGameState(string state)
	{
		gameState = state;
		if (GetMain()) GetMain().SetGameState(state);
	}

	public virtual Main GetMain()
	{
		if (!_main) _main = (Main)Object.FindObjectOfType(typeof(Main));
		return _main;
	}

	public virtual bool GetInEvent()
	{
		return InEvent;
	}

	/// <summary>
	/// Closing the event hands the player back to exploring when the event owned the state. An
	/// event that asked to maintain the lock leaves the player locked; the flag is used up then.
	/// </summary>
	public virtual void EventToggle(bool inEvent)
	{
		InEvent = inEvent;
		if (inEvent) return;
		if (MaintainPlayerLock)
		{
			MaintainPlayerLock = false;
			_isLocked = true;
		}
		if (gameState == "event")
			UpdateGameState("explore");
	}

	/// <summary>
	/// Unlock requests are refused while MaintainPlayerLock is set.
	/// </summary>
	public static void SetIsLocked(bool isLocked)
	{
		if (!isLocked && _instance && _instance.MaintainPlayerLock)
			return;
		_isLocked = isLocked;
	}

	public static bool IsLocked()
	{
		return _isLocked;
	}

	/// <summary>
	/// Stops the player walking (turning and looking still work), e.g. while an elevator carries
	/// the player.
	/// </summary>
	public virtual void LockMovement(bool locked)
	{
		movementLocked = locked;
	}

	/// <summary>
	/// Set while a script relocates the player; the controller takes no input and handles no
	/// arrival of its own until it is cleared.
	/// </summary>
	public virtual void SetIsBeingMoved(bool beingMoved)
	{
		isBeingMoved = beingMoved;
		if (beingMoved) arrivalPending = false;
	}

	public virtual void SetCinematicMode(bool cinematic)
	{
		cinematicMode = cinematic;
	}

	public virtual void SetLooking(bool looking)
	{
		isLooking = looking;
	}

	public virtual bool IsMoving()
	{
		return Mover.IsMoving();
	}

	/// <summary>
	/// Whether a fight, trap or hazard may engage the player now: free to act in explore state.
	/// </summary>
	public virtual bool CanFight()
	{
		return gameState == "explore" && !_isLocked && !InEvent && !isBeingMoved && !cinematicMode;
	}

	public virtual void ResetContextCursor()
	{
		ContextualCursor.ClearImmediate();
		isLooking = false;
	}

	// ------------------------------------------------------------------ combat and hacking

	public virtual void EnteringCombat()
	{
		SetForcedMovement(false, string.Empty, 0f);
		UpdateGameState("combat");
		ResetContextCursor();
	}

	/// <summary>
	/// The explore cursor and look stay out of the fight until ExitCombat.
	/// </summary>
	public virtual void CombatLock()
	{
		combatLocked = true;
		ResetContextCursor();
	}

	public virtual void ExitCombat()
	{
		combatLocked = false;
		UpdateGameState("explore");
		SetIsLocked(false);
		ResetContextCursor();
	}

	/// <summary>
	/// Back from the network: the explore view is shown again and the lock of the node fights is released.
	/// </summary>
	public virtual void JackOut()
	{
		combatLocked = false;
		if (ExploreCam) ExploreCam.enabled = true;
		ResetContextCursor();
	}

	// ------------------------------------------------------------------ where the player is

	public virtual Room GetRoom()
	{
		NavNode node = Mover.GetCurrentNode();
		return node ? node.GetRoom() : null;
	}

	public static NavNode GetCurrentNavNode()
	{
		PlayerControl pc = GetInstance();
		return pc ? pc.Mover.GetCurrentNode() : null;
	}

	public static Room GetCurrentRoom()
	{
		PlayerControl pc = GetInstance();
		return pc ? pc.GetRoom() : null;
	}

	/// <summary>
	/// x is the camera pitch and y the body yaw, as Map.Serialize stores them.
	/// </summary>
	public virtual void LoadRotation(float x, float y)
	{
		transform.localEulerAngles = new Vector3(0f, y, 0f);
		if (ExploreCam) ExploreCam.transform.localEulerAngles = new Vector3(x, 0f, 0f);
	}

	// ------------------------------------------------------------------ gas and flashlight

	public virtual Material GetGas()
	{
		return gasMaterial;
	}

	public virtual Color GetGasColor()
	{
		return gasColor;
	}

	/// <summary>
	/// Thickens the gas overlay to alpha (0 clear, 1 full).
	/// </summary>
	public virtual void Gassing(float alpha)
	{
		if (!gasMaterial) return;
		Color c = gasMaterial.GetColor("_TintColor");
		c.a = Mathf.Clamp01(alpha);
		gasMaterial.SetColor("_TintColor", c);
	}

	public virtual void DrainGas()
	{
		Gassing(0f);
	}

	public virtual void ToggleFlashlight()
	{
		if (flashlight) flashlight.enabled = !flashlight.enabled;
	}

	// ------------------------------------------------------------------ camera settings

	public virtual void SetBloom(bool enable)
	{
		if (bloom) bloom.enabled = enable;
	}

	/// <summary>
	/// The fog shows only when the map has fog of its own to apply.
	/// </summary>
	public virtual void SetGlobalFog(bool enable)
	{
		if (!globalFog) return;
		Map map = Game.GetMap();
		globalFog.enabled = enable && map && map.SetFog(globalFog);
	}

	public virtual void SetAntialias(bool enable)
	{
		if (antialias) antialias.enabled = enable;
	}

	public virtual void UpdateFoV(float fov)
	{
		if (ExploreCam) ExploreCam.fieldOfView = fov;
	}

	/// <summary>
	/// Rereads the control preferences. A missing or zero sensitivity reads as 1, as for the
	/// security cameras.
	/// </summary>
	public virtual void UpdatePrefs()
	{
		invertY = PlayerPrefs.GetInt("PREF_InvertY") == 1;

		float sensitivity = PlayerPrefs.GetFloat("PREF_LookSensitivity");
		if (sensitivity == 0) sensitivity = 1f;
		LookSensitivityX = sensitivity;
		LookSensitivityY = sensitivity;

		permLook = !PlayerPrefs.HasKey("PREF_PermLook") || PlayerPrefs.GetInt("PREF_PermLook") == 1;

		if (Mover) Mover.doSmoothLerp = PlayerPrefs.GetInt("PREF_useSmooth") == 1;
	}

	[NonSerialized] public static PlayerControl _instance;

	/// <summary>
	/// Found by scene search and cached; null where no player exists (hub, menus), which many
	/// callers test for.
	/// </summary>
	public static PlayerControl GetInstance()
	{
		if (_instance == null)
			_instance = (PlayerControl)Object.FindObjectOfType(typeof(PlayerControl));
		return _instance;
	}
}
