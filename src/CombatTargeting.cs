/*
 * Runs the player's targeting step in a turn-based battle. Touching a mob opens a radial ability
 * wheel, and hovering an icon builds its tooltip and may make that ability active. Releasing the
 * mouse, pressing a number key or pressing the eye-tracking key then hands the ability, the acting
 * character and the target to the combat manager. The string state gates input: Update handles
 * selection only while state is "targeting" and doUpdate is set, and CleanUp turns both off.
 * Before a fight, PreFightInit reads the sticky-wheel and eye-tracking preferences, StartFight
 * applies the health-widget preference, and Init parks and hides the UI; UpdateTargeting runs each
 * turn and TurnOver clears the per-turn selection. Every targeting ellipse is tracked in one list,
 * so a single reset destroys them all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

[Serializable]
public class CombatTargeting : MonoBehaviour {
	/// <summary>
	/// World-space targeter, instantiated by CreateElipse and CreateInspectElipse only when
	/// targeterPrefabUi is unassigned.
	/// </summary>
	public GameObject targeterPrefab;
	public GameObject targeterPrefabUi;
	/// <summary>
	/// Spawned by CreateRandomElipses, one per mob or mob slot.
	/// </summary>
	public GameObject targeterPrefabUiRandom;
	/// <summary>
	/// While set, the release handling in Update and the sticky-wheel buttons return early, and
	/// number-key choices are discarded.
	/// </summary>
	public bool ignoreMouseup;
	public Canvas battleCanvas;
	public RectTransform battleCanvasRect;
	public GameObject abilitySelect;
	Animator abilitySelect_anim;
	AbilityIcon abilityIcon;
	public AbilityIcon[] abilityIconArray;
	/// <summary>
	/// True while the ability wheel is open. It blocks ShowBattleIconOffScreen, and with the sticky
	/// wheel it makes CombatTouch ignore further touches.
	/// </summary>
	public bool targetingActive;
	public FloatingTooltipController tooltipMenu;
	public GameObject battleIcon_offScreen;
	/// <summary>
	/// The character whose icon copy is shown in the off-screen holder; null when none is shown.
	/// </summary>
	public Character offscreenTarget;
	public GameObject offscreenIcon;
	public CombatManager CombatManagerScript;
	public Camera BattleUi;
	public Camera BattleBgCamera;
	public Character lastActiveCharacter;
	public Character activeCharacter;
	/// <summary>
	/// Values set in this class are "null", "targeting" and "resolving"; only "targeting" lets
	/// Update, KeyTouch and CombatTouch act.
	/// </summary>
	public string state = "null";
	Collider mobCollider;
	public Character lastMobTouched;
	public Character mobTarget;
	public Character[] mobArray;
	/// <summary>
	/// Reset to -1 whenever targeting closes.
	/// </summary>
	int lastId = -1;
	bool iconsReset;
	public bool useReqMet;
	List<GameObject> elipseArray = new List<GameObject>();
	MusicPlayer mp;
	/// <summary>
	/// The value returned by the ability's GetTooltip, forwarded to CalculateTuPosition_Immediate
	/// and DoAbilityUse.
	/// </summary>
	int currentTu;
	public AudioClip SelectTargetSound;
	public AudioClip SelectAbilitySound;
	public AudioClip SelectCoolingAbilitySound;
	/// <summary>
	/// Gates Update's targeting input. ToggleMobColliders(bool) and PreFightInit set it, and
	/// CleanUp clears it.
	/// </summary>
	bool doUpdate = true;
	bool executing;
	public RectTransform debugIcon;
	bool DEBUG_keepIconsAlive;
	/// <summary>
	/// The abilities shown on the wheel, rebuilt by RefreshOffensiveAbilities. Index i is displayed
	/// on abilityIconArray[i].
	/// </summary>
	List<Ability> _offensiveAbilities = new List<Ability>();
	/// <summary>
	/// Set only when an ability passes its cooldown and requirement checks. When it is null, a
	/// release cancels instead of using an ability.
	/// </summary>
	Ability _activeAbility;
	bool fleeSystemActive = true;
	public Ability_Flee fleeAbility;
	public AbilityIcon accessoryIcon;
	/// <summary>
	/// Set in PreFightInit from device presence and PREF_EYEX_combat; it drives the cursor-hiding
	/// block at the top of Update.
	/// </summary>
	bool eyeXEnabled = false;
	public bool isEyeXTargeting;
	public bool useEyeXSpacing;
	Character gazeTarget = null;
	/// <summary>
	/// Display text of the "EyeX" input binding, pushed to every mob's AI by SetGazeTarget.
	/// </summary>
	public string eyeXkey = string.Empty;
	public EyeTracking_Combat eyeXCombat;
	public Transform eyeTrackingTooltipPos;
	/// <summary>
	/// While the cursor is visible this timer advances every frame without checking mouse motion,
	/// so the cursor hides cursorHideAfter (10) seconds after it was last shown.
	/// </summary>
	float cursorHideTime;
	float cursorHideAfter = 10f;
	public GameObject eyeXCancelButton;
	public GameObject reticleButton;
	/// <summary>
	/// Armed by SetOptionsMode. The next release in Update opens the options menu, or the hotswap
	/// menu if isHackingHotswap is set.
	/// </summary>
	bool optionsMode;
	public GameObject optionMenu;
	public float eyeTrackingTooltipScale = 0.75f;
	public ResizePanel[] panels;
	public GameObject hotswapButton;
	bool isHackingHotswap;
	public Menu_Hotswap hotswapMenu;
	public Transform healthWidgets;
	/// <summary>
	/// Mirrors PREF_showHealthWidgets; Tab in Update flips both.
	/// </summary>
	bool showingHealthWidgets;
	public bool useEyeXTooltipsLocs = true;
	// == Mouse IDLE == //
	bool mouseSleeping;
	// == Keypad Shortcuts == //
	bool keypadShortcut;
	/// <summary>
	/// Slot index picked by a number key, or -1 when none is pending.
	/// </summary>
	int keypadNum = -1;
	// == ABILITY WHEEL STICKY == //
	public bool useStickyAbilityWheel;
	public GameObject stickCancelButton;
	/// <summary>
	/// The mob under the pointer as reported by KeyTouch. Number keys act only while it is set, and
	/// MouseOffTarget clears it.
	/// </summary>
	Character keyTarget;

	/// <summary>
	/// Cache filled lazily by GetInstance.
	/// </summary>
	[NonSerialized]
	static CombatTargeting _instance = null;

	/// <summary>
	/// Arms options mode with the hotswap flag, so the next release in Update opens the hotswap
	/// menu instead of the options menu.
	/// </summary>
	public void SetHotswapInspect(bool isInspecting) {
		SetOptionsMode(isInspecting);
		isHackingHotswap = isInspecting;
	}

	/// <summary>
	/// Hides the menu and clears inspecting, which Update checks before accepting any release.
	/// </summary>
	public void BTN_CancelHotswapMenu() {
		hotswapMenu.Hide();
		CombatManagerScript.SetIsInspecting(false);
		SetHotswapInspect(false);
	}

	public void AddHealthWidget(GameObject g) {
		g.transform.SetParent(healthWidgets);
		g.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// GetComponentsInChildren returns the container's own transform too, and the true argument
	/// includes inactive children. The name check keeps the container named "HealthWidgets" while
	/// every descendant is destroyed.
	/// </summary>
	public void ClearHealthWidgets() {
		Transform[] kids = healthWidgets.GetComponentsInChildren<Transform>(true);
		foreach(Transform ui in kids) {
			if(ui && ui.gameObject.name != "HealthWidgets")
				Destroy(ui.gameObject);
		}
	}

	/// <summary>
	/// Shows the widget for a living newcomer only while widgets are on; it never hides one.
	/// </summary>
	public void MobJoinedCombat(Character c) {
		bool doShow = true;
		if (!c) return;
		if (!c.GetIsAlive()) return;
		if (showingHealthWidgets == doShow) {
			if (c.GetBattleIcon() != null) c.GetBattleIcon().ShowHealthWidget(true);
		}
	}

	public void StartFight() {
		hotswapButton.SetActive(false);
		// On first run the preference defaults to 0. Only the "on" case acts here, so with 0 the
		// icons keep whatever widget state they had.
		if (!PlayerPrefs.HasKey("PREF_showHealthWidgets")) PlayerPrefs.SetInt("PREF_showHealthWidgets", 0);
		if (PlayerPrefs.GetInt("PREF_showHealthWidgets") == 1) {
			showingHealthWidgets = true;
			foreach(Character mob in CombatManagerScript.GetMobArray()) {
				if (mob && (mob.GetBattleIcon())) {
					mob.GetBattleIcon().ShowHealthWidget(true);
				}
			}
		}
	}

	/// <summary>
	/// True if the pointer is inside any assigned resize panel; null entries are skipped.
	/// </summary>
	public bool InPanels() {
		foreach(ResizePanel r in panels) {
			if(r && r.pointerInMenu)
				return true;
		}
		return false;
	}

	public void SetIgnoreMouseUp(bool ignore) {
		ignoreMouseup = ignore;
	}

	public void SetOptionsMode(bool isOn) {
		optionsMode = isOn;
	}

	/// <summary>
	/// Three conditions must all hold: eye tracking is in use, PREF_EYEX_combat is not set to
	/// something other than 1 (a missing key counts as on), and the flag is set. For example, with
	/// the preference at 0 this returns false even while isEyeXTargeting is true.
	/// </summary>
	public bool GetIsEyeXTargeting() {
		if (EyeXCheck.UsingEyeTracking()) {
			if (PlayerPrefs.HasKey("PREF_EYEX_combat") && PlayerPrefs.GetInt("PREF_EYEX_combat") != 1) {
				return false;
			}
		} else return false;
		return isEyeXTargeting;
	}

	public void SetIsEyeXTargeting(bool b) {
		isEyeXTargeting = b;
	}

	/// <summary>
	/// Rejects a null mob or one without a battle icon and returns false. Otherwise every mob's AI
	/// receives the current key binding and every mob except c drops its gaze target, leaving c's
	/// untouched.
	/// </summary>
	public bool SetGazeTarget(Character c) {
		if (!c) return false;
		if (!c.GetBattleIcon()) return false;
		if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
		gazeTarget = c;
		if (gazeTarget) {
			foreach(Character chara in CombatManagerScript.GetMobArray()) {
				if (chara) {
					chara.GetBattleAi().SetEyeXKey(eyeXkey);
					if (chara != c) chara.GetBattleAi().ClearGazeTarget();
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Restores gaze awareness on every mob, which CombatTouch turns off, and puts the state back
	/// to "targeting".
	/// </summary>
	public void CancelEyeXTargeting() {
		foreach(Character chara in CombatManagerScript.GetMobArray()) {
			if (chara) {
				chara.GetBattleAi().ClearGazeTarget();
				chara.GetBattleAi().SetGazeAware(true);
			}
		}
		SetState("targeting");
		SetIsEyeXTargeting(false);
		if (eyeXCombat) eyeXCombat.Deactivate();
	}

	public void UpdatePlayerPrefs() {
		foreach(Character c in CombatManagerScript.GetMobArray()) {
			if (c) c.GetBattleAi().UpdatePlayerPrefs();
		}
	}

	/// <summary>
	/// SetActiveAbility, ResetActiveAbility and UseActiveAbility play sounds through mp, so it must
	/// be cached before they run.
	/// </summary>
	public void Awake() {
		if (!mp) mp = MusicPlayer.GetInstance();
	}

	public void SetActiveAbility(Ability ability) {
		SetActiveAbility(ability, null);
	}

	public void SetActiveAbility(Ability ability, AbilityIcon icon) {
		// Returning when the ability is already active keeps repeated hovers from replaying the
		// popup sound. GenerateTooltip, not this method, decides whether the ability becomes
		// active.
		if (_activeAbility == ability) return;
		mp.PlayUiSound("event:/ui/battle_attack_sub_popup", mobTarget);
		GenerateTooltip(ability, icon);
	}

	public void SetMobTarget(Character t) {
		mobTarget = t;
	}

	/// <summary>
	/// Called on leaving an icon: the active ability is dropped only if it is that icon's. The
	/// tooltip stays open during eye targeting. Ellipses, icon movement and the arrow preview are
	/// reset.
	/// </summary>
	public void ResetActiveAbility(Ability ability) {
		if(_activeAbility == ability)
			_activeAbility = null;
		if(!GetIsEyeXTargeting())
			ResetTooltip();
		ResetTargetElipse();
		ResetBattleIconPositions();
		CombatManagerScript.ResetTuArrow();
		mp.PlayUiSound("event:/ui/battle_attack_sub_cancel", mobTarget);
	}

	public void UseActiveAbility() {
		if (_activeAbility) {
			// Cooldown and requirements are checked again at the moment of use. If either fails,
			// nothing happens and targeting state is left as it was.
			if (_activeAbility.CooldownRemaining() > 0 || !_activeAbility.RequirementsAreMet(activeCharacter, mobTarget))
				return;
			CancelEyeXTargeting();
			CombatManagerScript.DoAbilityUse(_activeAbility, activeCharacter, mobTarget, currentTu);
			executing = true;
		}
		else {
			// With no active ability the release counts as a cancel; the cancel sound plays only
			// if a target had been picked.
			if(mobTarget != null)
				mp.PlayUiSound("event:/ui/battle_attack_cancel", mobTarget);
			mobTarget = null;
		}
	}

	/// <summary>
	/// Returns to targeting after a flee prompt is dismissed, so input is accepted again.
	/// </summary>
	public void CancelFlee() {
		SetState("targeting");
		executing = false;
	}

	public void FleeFail() {
		HideAbilitySelect();
		SetState("resolving");
		// A failed flee still spends the turn by using fleeAbility through the combat manager.
		CombatManagerScript.DoAbilityUse(fleeAbility, activeCharacter, mobTarget, currentTu);
		executing = true;
	}

	public void FleeSuccess() {
		// A successful flee ends the turn through TurnOver without any ability use.
		executing = true;
		SetState("resolving");
		TurnOver();
	}

	/// <summary>
	/// Clears every highlight except the current target, all ellipses and icon movement. It then
	/// places the tooltip at the fixed eye-tracking anchor, at the hovered icon's own eye-tracking
	/// spot (scaled down when the preference is on), or at the ability wheel. Finally it fills the
	/// tooltip and makes the ability active only if requirements are met and it is off cooldown.
	/// </summary>
	public void GenerateTooltip(Ability ability, AbilityIcon icon) {
		// move previous battle icon back to normal
		bool doPrimary = true;
		ResetBattleIconArray(doPrimary);
		ResetTargetElipse();
		BattleIcon[] list = CombatManagerScript.BI_GetBattleIcons();
		foreach (BattleIcon battleIcon in list) {
			if (battleIcon) battleIcon.ResetMovement();
		}

		tooltipMenu.gameObject.SetActive(true);
		tooltipMenu.transform.localScale = Vector3.one;
		if (GetIsEyeXTargeting() && useEyeXSpacing) {
			tooltipMenu.Align_EyeX((Vector2) eyeTrackingTooltipPos.position);
		}
		else if (GetIsEyeXTargeting() && useEyeXTooltipsLocs == true && icon != null) {
			tooltipMenu.Align_EyeX((Vector2) icon.myEyeXTooltipLoc.position);
			if (PlayerPrefs.HasKey("PREF_EYEX_combat") && PlayerPrefs.GetInt("PREF_EYEX_combat") == 1) {
				tooltipMenu.transform.localScale = new Vector3(eyeTrackingTooltipScale, eyeTrackingTooltipScale, eyeTrackingTooltipScale);
			}
			
		}

		else {
			tooltipMenu.Align((Vector2) abilitySelect.transform.position);
		}

		// Filled before the check so even an unusable ability shows its tooltip.
		currentTu = ability.GetTooltip(activeCharacter, mobTarget, tooltipMenu);
		useReqMet = ability.RequirementsAreMet(activeCharacter, mobTarget);
		if (useReqMet && ability.CooldownRemaining() <= 0) {
			_activeAbility = ability;
			currentTu = ability.GetTooltip(activeCharacter, mobTarget, tooltipMenu);
			// Previews where the active character's marker would land for this cost.
			CombatManagerScript.CalculateTuPosition_Immediate(currentTu);
		}
		else {
			// Unusable abilities leave nothing active, so releasing over them cancels.
			_activeAbility = null;
		}
	}

	void ResetTooltip() {
		tooltipMenu.gameObject.SetActive(false);
	}

	public FloatingTooltipController GetTooltipObject() {
		return tooltipMenu;
	}

	/// <summary>
	/// Only player characters get their wheel list rebuilt and cooldowns ticked; for others just
	/// activeCharacter changes. Cooldowns therefore drop by one per player turn that reaches this
	/// method.
	/// </summary>
	public void UpdateTargeting(Character character) {
		bool doUpdateTargeting = true;
		activeCharacter = character;
		if (activeCharacter.GetIsPlayer() == doUpdateTargeting) {
			RefreshOffensiveAbilities();
			UpdateCooldowns();
		}
	}

	/// <summary>
	/// Copies the non-null equipped abilities into the wheel list, refreshing each display. For
	/// non-hack programs it then guarantees a basic attack, Strike for melee weapons and Shoot
	/// otherwise, found by _internalName. If that attack is missing, a new component is added and
	/// written into slot 5, replacing whatever was there. Because the list was built first, the
	/// added attack joins it only on the next refresh.
	/// </summary>
	void RefreshOffensiveAbilities() {
		if (_offensiveAbilities != null) _offensiveAbilities.Clear();
		_offensiveAbilities = new List<Ability>();
		if (activeCharacter && activeCharacter.Abilities && activeCharacter.Abilities.EquippedAbilities != null) {
			foreach(Ability a in activeCharacter.Abilities.EquippedAbilities) {
				if (a) {
					a.RefreshDisplay();
					_offensiveAbilities.Add(a);
				}
			}
		}
		if (!activeCharacter) return;
		if (!activeCharacter.isHackProgram) {
			if (activeCharacter.GetEquippedWeapon_Class() == Item_Weapon.WeaponCategory.Melee) {
				bool hasMelee = false;
				foreach(Ability ability in activeCharacter.Abilities.EquippedAbilities) {
					if (ability && ability._internalName == "Strike") {
						hasMelee = true;
						break;
					}
				}
				if (!hasMelee) {
					Ability_Strike blah = activeCharacter.gameObject.AddComponent<Ability_Strike>();
					blah.Init();
					// Requires EquippedAbilities to have at least six slots.
					activeCharacter.Abilities.EquippedAbilities[5] = blah;
				}
			}
			else {
				bool hasShoot = false;
				foreach(Ability ability in activeCharacter.Abilities.EquippedAbilities) {
					if (ability && ability._internalName == "Shoot") {
						hasShoot = true;
						break;
					}
				}
				if (!hasShoot) {
					Ability_Shoot blah = activeCharacter.gameObject.AddComponent<Ability_Shoot>();
					blah.Init();
					activeCharacter.Abilities.EquippedAbilities[5] = blah;
				}
			}
		}
	}

	/// <summary>
	/// Counts each positive cooldown down by one and leaves zero alone; for example, 2 becomes 1,
	/// then 0, then stays 0.
	/// </summary>
	void UpdateCooldowns() {
		foreach(Ability ability in _offensiveAbilities) {
			if (ability.CooldownRemaining() > 0) ability.SetCooldownRemaining(ability.CooldownRemaining() - 1);
		}
	}

	public void UpdateMobArray(Character[] mobs) {
		mobArray = mobs;
	}

	public void SetState(string newState) {
		state = newState;
	}

	public string GetState() {
		return state;
	}

	/// <summary>
	/// Parks the wheel at x = -1000 and hides it. It looks scene objects up by name only when they
	/// are unassigned and destroys any leftover off-screen copy. Needs CombatManagerScript to be
	/// set, since it reads the mob array.
	/// </summary>
	public void Init() {
		if (!abilitySelect) abilitySelect = GameObject.Find("AbilitySelect");
		float abilityOffscreen = -1000;
		Vector3 pos = abilitySelect.transform.localPosition;
		pos.x = abilityOffscreen;
		abilitySelect.transform.localPosition = pos;
		if (!abilitySelect_anim) abilitySelect_anim = abilitySelect.GetComponent<Animator>();
		abilitySelect.SetActive(false);
		if (offscreenIcon) Destroy(offscreenIcon);
		if (!battleCanvas) battleCanvas = GameObject.Find("UI_BattleCanvas").GetComponent<Canvas>();
		if (!battleCanvasRect) battleCanvasRect = battleCanvas.gameObject.GetComponent<RectTransform>();
		if (!BattleUi) BattleUi = (Camera) GameObject.Find("BattleUiCamera").GetComponent(typeof(Camera));
		if (!BattleBgCamera) BattleBgCamera = (Camera) GameObject.Find("BattleBgCamera").GetComponent(typeof(Camera));
		battleIcon_offScreen.SetActive(false);
		if (tooltipMenu) tooltipMenu.gameObject.SetActive(false);
		mobArray = CombatManagerScript.GetMobArray();
		elipseArray = new List<GameObject>();
		lastActiveCharacter = null;
	}

	/// <summary>
	/// Clears per-turn selection and UI so the next UpdateTargeting starts from an empty wheel
	/// list.
	/// </summary>
	public void TurnOver() {
		abilitySelect.SetActive(false);
		tooltipMenu.gameObject.SetActive(false);
		_activeAbility = null;
		_offensiveAbilities.Clear();
		HideBattleIconOffScreen_Force();
		offscreenTarget = null;
		mobTarget = null;
		keyTarget = null;
	}

	/// <summary>
	/// Refreshes the cached mob array and sets doUpdate, which gates Update's targeting input; it
	/// changes no collider.
	/// </summary>
	public void ToggleMobColliders(bool isOn) {
		mobArray = CombatManagerScript.GetMobArray();
		doUpdate = isOn;
	}

	/// <summary>
	/// Enables or disables the collider of every mob except ignore; null mobs and mobs without a
	/// collider are skipped.
	/// </summary>
	public void ToggleMobColliders(Character ignore, bool isOn) {
		mobArray = CombatManagerScript.GetMobArray();
		foreach(Character c in mobArray) {
			if (c && c != ignore) {
				Collider co = c.gameObject.GetComponent<Collider>();
				if (co) co.enabled = isOn;
			}
		}
	}

	public void HideAbilitySelect() {
		abilitySelect.SetActive(false);
	}

	/// <summary>
	/// Losing focus mid-targeting is handled as a cancelled release. The active ability is cleared
	/// first, so UseActiveAbility takes its cancel branch and drops the target.
	/// </summary>
	public void OnApplicationFocus(bool hasFocus) {
		if(!hasFocus && state == "targeting") {
			if (GetIsEyeXTargeting()) CancelEyeXTargeting();
			_activeAbility = null;
			ResetBattleIconPositions();
			targetingActive = false;
			UseActiveAbility();
			HideAbilitySelect();
			tooltipMenu.gameObject.SetActive(false);
			HideBattleIconOffScreen_Force();
			ResetTargetElipse();
			lastId = -1;
			if (mobCollider != null) mobCollider.enabled = true;
			ResetBattleIconArray(false);
		}
	}

	public void Update() {
		// -- Mouse Idle --
		if (eyeXEnabled) {
			if (!mouseSleeping) {
				// using eye-tracking and mouse is not being hidden
				if (cursorHideTime < cursorHideAfter) {
					// not long enough to hide the mouse yet
					cursorHideTime += Time.deltaTime;
					if (cursorHideTime >= cursorHideAfter) {
						// cursor has been idle long enough, hide it!
						cursorHideTime = 0f;
						Cursor.visible = false;
						mouseSleeping = true;
					}
				}
			}
			else {
				// using eye-tracking and the mouse is currently hidden, waiting for movement
				if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0) {
					// mouse moved, wake it up!
					cursorHideTime = 0f;
					mouseSleeping = false;
					Cursor.visible = true;
				}
			}
		}
		// -- HEALTH WIDGETS --
		if (Input.GetKeyUp(KeyCode.Tab)) {
			// Runs before the state gate, so Tab toggles widgets and saves the preference in any
			// state.
			if (showingHealthWidgets) {
				PlayerPrefs.SetInt("PREF_showHealthWidgets", 0);
				showingHealthWidgets = false;
			}
			else {
				PlayerPrefs.SetInt("PREF_showHealthWidgets", 1);
				showingHealthWidgets = true;
			}
			foreach(Character mob in CombatManagerScript.GetMobArray()) {
				if (mob && (mob.GetBattleIcon())) {
					mob.GetBattleIcon().ShowHealthWidget(showingHealthWidgets);
				}
			}
			PlayerPrefs.Save();
		}
		// Everything below needs state "targeting" and doUpdate.
		if (state != "targeting" || doUpdate != true) return;
		// Key 1 picks slot 5, the slot where RefreshOffensiveAbilities puts the basic attack; keys
		// 2 to 6 pick slots 0 to 4. Top-row and keypad keys behave the same.
		if (Input.GetKeyUp(KeyCode.Keypad1) || Input.GetKeyUp(KeyCode.Alpha1))
			keypadNum = 5;
		else if (Input.GetKeyUp(KeyCode.Keypad2) || Input.GetKeyUp(KeyCode.Alpha2))
			keypadNum = 0;
		else if (Input.GetKeyUp(KeyCode.Keypad3) || Input.GetKeyUp(KeyCode.Alpha3))
			keypadNum = 1;
		else if (Input.GetKeyUp(KeyCode.Keypad4) || Input.GetKeyUp(KeyCode.Alpha4))
			keypadNum = 2;
		else if (Input.GetKeyUp(KeyCode.Keypad5) || Input.GetKeyUp(KeyCode.Alpha5))
			keypadNum = 3;
		else if (Input.GetKeyUp(KeyCode.Keypad6) || Input.GetKeyUp(KeyCode.Alpha6))
			keypadNum = 4;
		// A key pressed while mouse-up is ignored or while inspecting is dropped.
		if (ignoreMouseup) keypadNum = -1;
		if (CombatManagerScript.GetIsInspecting()) keypadNum = -1;

		// Acts only while the pointer rests on a mob and no shortcut is pending. The chosen slot
		// must hold a real, cooled ability whose requirements hold against keyTarget; then that
		// mob becomes the target and keypadShortcut triggers the release block below in the same
		// frame. Otherwise the invalid sound plays and the key is dropped.
		if (!keypadShortcut && keypadNum > -1 && keyTarget != null) {
			if (activeCharacter.Abilities.EquippedAbilities.Length > keypadNum) {
				_activeAbility = activeCharacter.Abilities.EquippedAbilities[keypadNum];
				if (_activeAbility != null && !(_activeAbility as Ability_Null) && _activeAbility.IsCooled()) {
					currentTu = _activeAbility.GetTooltip(activeCharacter, keyTarget, GetTooltipObject());
					if (_activeAbility.RequirementsAreMet(activeCharacter, keyTarget)) {
						MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_click");
						mobTarget = keyTarget;
						keypadShortcut = true;
					}
				}
			}
			if (!keypadShortcut) {
				MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_invalidclick");
				keypadNum = -1;
			}
		}

		// Entered on a left mouse release, a pending number-key shortcut, or the eye-tracking key
		// during eye targeting.
		if (Input.GetMouseButtonUp(0) || keypadShortcut == true || ((cInput.GetKeyUp("EyeX")) && GetIsEyeXTargeting())) {
			if (ignoreMouseup) return;
			if (CombatManagerScript.GetIsInspecting()) return;
			// Opening either menu sets inspecting, then handling continues below in the same
			// frame.
			if (optionsMode) {
				if (isHackingHotswap) {
					hotswapMenu.Show();
					CombatManagerScript.SetIsInspecting(true);
					isHackingHotswap = false;
					optionsMode = false;
				}
				else {
					optionMenu.SetActive(true);
					CombatManagerScript.SetIsInspecting(true);
					optionsMode = false;
				}
			}
			// With the sticky wheel a release commits nothing; BTN_UseAbility and
			// BTN_CancelTargeting do that instead.
			if (useStickyAbilityWheel) return;
			if((cInput.GetKeyUp("EyeX")) && GetIsEyeXTargeting())
				CancelEyeXTargeting();
			if (_activeAbility == null) ResetBattleIconPositions();
			targetingActive = false;
			// Runs before the teardown so it still reads the chosen ability and target.
			// ResetBattleIconArray(false) then unhighlights every icon, the target's included.
			UseActiveAbility();
			HideAbilitySelect();
			tooltipMenu.gameObject.SetActive(false);
			HideBattleIconOffScreen_Force();
			ResetTargetElipse();
			lastId = -1;
			if (mobCollider != null) mobCollider.enabled = true;
			ResetBattleIconArray(false);
			// Both are cleared so the shortcut does not fire again next frame.
			keypadShortcut = false;
			keypadNum = -1;
		}
	}

	/// <summary>
	/// Sticky-wheel commit button. It does nothing unless the sticky wheel is on and otherwise
	/// performs the same teardown as a release in Update.
	/// </summary>
	public void BTN_UseAbility() {
		if (!useStickyAbilityWheel) return;
		if (ignoreMouseup) return;
		if (CombatManagerScript.GetIsInspecting()) return;
		if (_activeAbility == null) ResetBattleIconPositions();
		targetingActive = false;
		UseActiveAbility();
		HideAbilitySelect();
		tooltipMenu.gameObject.SetActive(false);
		HideBattleIconOffScreen_Force();
		ResetTargetElipse();
		lastId = -1;
		if (mobCollider != null) mobCollider.enabled = true;
		ResetBattleIconArray(false);
	}

	/// <summary>
	/// Same teardown as a release but without UseActiveAbility, so no ability is used.
	/// </summary>
	public void BTN_CancelTargeting() {
		if (state != "targeting" || doUpdate != true) return;
		if (ignoreMouseup) return;
		if (CombatManagerScript.GetIsInspecting()) return;
		if (GetIsEyeXTargeting()) CancelEyeXTargeting();
		ResetBattleIconPositions();
		targetingActive = false;
		HideAbilitySelect();
		tooltipMenu.gameObject.SetActive(false);
		HideBattleIconOffScreen_Force();
		ResetTargetElipse();
		lastId = -1;
		if (mobCollider != null) mobCollider.enabled = true;
		ResetBattleIconArray(false);
	}

	public void ResetBattleIconPositions() {
		BattleIcon[] list = CombatManagerScript.BI_GetBattleIcons();
		foreach (BattleIcon battleIcon in list) {
			if (battleIcon) battleIcon.ResetMovement();
		}
	}

	/// <summary>
	/// With keepPrimary true the current target's icon keeps its highlight; with false every icon
	/// is unhighlighted.
	/// </summary>
	public void ResetBattleIconArray(bool keepPrimary) {
		bool doKeepPrimary = true;
		BattleIcon[] list = CombatManagerScript.BI_GetBattleIcons();
		foreach (BattleIcon battleIcon in list) {
			if(battleIcon != null) {
				if (battleIcon.character == mobTarget && keepPrimary == doKeepPrimary) {
					continue;
				}
				battleIcon.ToggleHighlight(false);
			}
		}
	}

	/// <summary>
	/// Unhighlights a mob the pointer leaves unless it is the target, and forgets it for number
	/// keys.
	/// </summary>
	public void MouseOffTarget(Character chara) {
		if (chara != mobTarget) chara.GetBattleIconScript().ToggleHighlight(false);
		if (keyTarget == chara) keyTarget = null;
	}

	public void KeyTouch(Character mob) {
		if (state != "targeting") return;
		keyTarget = mob;
	}

	/// <summary>
	/// Re-reads the sticky-wheel preference on every touch, so a changed option applies without a
	/// new fight. With the sticky wheel already open, further touches are ignored. Otherwise the
	/// touched mob becomes the target and the wheel opens, either at the mob for eye targeting or
	/// under the cursor.
	/// </summary>
	public void CombatTouch(Character mob) {
		if (state != "targeting") return;
		// === BUTTONS === //
		if (!PlayerPrefs.HasKey("PREF_StickyAbilityWheel")) PlayerPrefs.SetInt("PREF_StickyAbilityWheel", 0);
		if (PlayerPrefs.GetInt("PREF_StickyAbilityWheel") == 1) {
			useStickyAbilityWheel = true;
			if (stickCancelButton) stickCancelButton.SetActive(true);
		}
		else {
			useStickyAbilityWheel = false;
			if (stickCancelButton) stickCancelButton.SetActive(false);
		}
		if (useStickyAbilityWheel && targetingActive) return;
		_activeAbility = null;
		mobTarget = mob;
		mob.GetBattleIcon().ToggleHighlight(false);
		ResetTargetElipse();
		mobArray = CombatManagerScript.GetMobArray();
		if (GetIsEyeXTargeting()) {
			foreach(Character c in CombatManagerScript.GetMobArray()) {
				if (c) c.GetBattleAi().SetGazeAware(false);
			}
			DoStartTargeting_EyeX(mob);
		}
		else {
			DoStartTargeting();
		}
		MusicPlayer.GetInstance().PlayUiSound("event:/ui/battle_attack_popup", mobTarget);
		mobTarget.GetBattleIconScript().ToggleHighlight(true);
		BattleIcon[] list = CombatManagerScript.BI_GetBattleIcons_Living();
		foreach (BattleIcon battleIcon in list) {
			if (battleIcon != null) {
				battleIcon.ToggleHighlight(false);
			}
		}
	}

	/// <summary>
	/// Compares the icon's right edge (anchored x plus width) with the canvas pixel rect's xMax.
	/// For example, x = 900 and width = 200 give 1100, which exceeds an xMax of 1024, so the copy
	/// is shown.
	/// </summary>
	public void CheckOffScreen(Character mob) {
		if (mob.GetBattleIconScript()) {
			Rect r = mob.GetBattleIconScript().trans.rect;
			if (r != null) {
				if (mob.GetBattleIconScript().trans.anchoredPosition.x + r.width > battleCanvas.pixelRect.xMax) {
					ShowBattleIconOffScreen(mob);
				}
			}
		}
	}

	/// <summary>
	/// Does nothing if this target is already shown or the wheel is open. Otherwise it builds a
	/// 0.75-scale copy of the target's icon in the off-screen holder, copies text, bar size and
	/// health fields from the live icon, and pins the copy at x = 0.
	/// </summary>
	public void ShowBattleIconOffScreen(Character target) {
		bool cancel = true;
		if (offscreenTarget == target || targetingActive == cancel) return;
		offscreenTarget = target;
		battleIcon_offScreen.SetActive(true);
		if (offscreenIcon) {
			GameObject gee = offscreenIcon;
			Destroy(gee);
		}
		offscreenIcon = Instantiate(offscreenTarget.GetBattleIcon().gameObject);
		offscreenIcon.transform.SetParent(battleIcon_offScreen.transform);
		offscreenIcon.transform.localEulerAngles = Vector3.zero;
		offscreenIcon.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		Destroy(offscreenIcon.GetComponent<Animator>());
		BattleIcon ico = offscreenIcon.GetComponent<BattleIcon>();
		ico.bg.sprite = ico.bg_default_sprite;
		BattleIcon tIco = offscreenTarget.GetBattleIcon();
		ico.health_text.text = tIco.health_text.text;
		ico.health_bar.size = tIco.health_bar.size;
		ico.status_text.text = tIco.status_text.text;
		ico._healthMax = tIco._healthMax;
		ico._healthCurrent = tIco._healthCurrent;
		ico._healthTarget = tIco._healthTarget;
		ico.name_text.text = tIco.name_text.text;
		ico.targetX = 0;
		ico.trans.anchoredPosition = new Vector2(0, ico.trans.anchoredPosition.y);
		ico.doForceZero = true;
		offscreenIcon.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Never hides the current target's copy, and ignores any mob other than the one shown.
	/// </summary>
	public void HideBattleIconOffScreen(Character target) {
		if(target == mobTarget) return;
		if (target == offscreenTarget) {
			battleIcon_offScreen.SetActive(false);
			offscreenTarget = null;
		}
	}

	public void HideBattleIconOffScreen_Force() {
		battleIcon_offScreen.SetActive(false);
		offscreenTarget = null;
	}

	/// <summary>
	/// Converts the mouse's screen point to a local point on the canvas and back to world space, so
	/// the wheel opens under the cursor.
	/// </summary>
	public void DoStartTargeting() {
		abilitySelect.SetActive(true);
		Vector2 pos = new Vector2(0, 0);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(battleCanvas.transform as RectTransform, Input.mousePosition, battleCanvas.worldCamera, out pos);
		abilitySelect.transform.position = battleCanvas.transform.TransformPoint(pos);
		GeneratePopUps();
		if (eyeXCancelButton) eyeXCancelButton.SetActive(false);
		if (reticleButton) reticleButton.SetActive(true);
	}

	/// <summary>
	/// Places the wheel over the mob's hit-fx point. The viewport point (0 to 1) is mapped to
	/// canvas coordinates centred on the origin: on a 1920×1080 canvas, viewport (0.75, 0.5) gives
	/// x = 0.75×1920 − 960 = 480 and y = 540 − 540 = 0.
	/// </summary>
	public void DoStartTargeting_EyeX(Character c) {
		if (!c) return;
		SetIsEyeXTargeting(true);
		abilitySelect.SetActive(true);
		Vector3 pos = new Vector3(0, 0, 0);
		pos = BattleUi.WorldToViewportPoint(c.myHitFx.transform.position);
		float nx = pos.x * battleCanvasRect.sizeDelta.x - battleCanvasRect.sizeDelta.x * 0.5f;
		float ny = pos.y * battleCanvasRect.sizeDelta.y;
		Vector2 localPos = new Vector2(nx, ny - battleCanvasRect.sizeDelta.y*0.5f);
		abilitySelect.transform.localPosition = new Vector3(localPos.x, localPos.y, abilitySelect.transform.localPosition.z);
		GeneratePopUps();
		if (eyeXCombat) eyeXCombat.Activate();
		if (eyeXCancelButton) eyeXCancelButton.SetActive(true);
		if (reticleButton) reticleButton.SetActive(false);
	}

	/// <summary>
	/// Hides every icon except options icons, marks targeting active and shows the hotswap button
	/// only while hacking. The accessory icon is handled on its own. Ability i is then shown on
	/// icon i, and icons are dimmed when their ability is cooling or fails its requirements against
	/// mobTarget. abilityIconArray must be at least as long as the wheel list.
	/// </summary>
	public void GeneratePopUps() {
		RefreshOffensiveAbilities();
		foreach(AbilityIcon icon in abilityIconArray) {
			if (icon) {
				icon.gameObject.SetActive(false);
				icon.targeter = this;
				if (icon.isOptionsIcon) icon.gameObject.SetActive(true);
			}
		}
		targetingActive = true;
		hotswapButton.SetActive(CombatManagerScript.GetIsHacking());
		// ==== ACCESSORY ==== //
		accessoryIcon.gameObject.SetActive(false);
		if (activeCharacter) {
			Item_Accessory a = activeCharacter.Inventory.GetAccessory();
			if(a.HasCombatAbility()) {
				accessoryIcon.gameObject.SetActive(true);
				accessoryIcon.targeter = this;
				a.GetCombatAbility().RefreshDisplay();
				accessoryIcon.SetAbility(a.GetCombatAbility());
				if(accessoryIcon.ability.CooldownRemaining() > 0 || !accessoryIcon.ability.RequirementsAreMet(activeCharacter, mobTarget)) {
					accessoryIcon.SetInactive(true);
				}
				else {
					accessoryIcon.SetInactive(false);
				}
			}
		}
		int count;
		for (count = 0; count < _offensiveAbilities.Count; count++) {
			abilityIcon = abilityIconArray[count];
			if (_offensiveAbilities[count] != null && !_offensiveAbilities[count].IsNull) {
				abilityIcon.gameObject.SetActive(true);
				if (_offensiveAbilities[count]._iconSprite) abilityIcon.icon.sprite = _offensiveAbilities[count]._iconSprite;
				abilityIcon.SetAbility(_offensiveAbilities[count]);
				if (abilityIcon.ability.CooldownRemaining() > 0 || !abilityIcon.ability.RequirementsAreMet(activeCharacter, mobTarget)) {
					abilityIcon.SetInactive(true);
				}
				else {
					abilityIcon.SetInactive(false);
				}
			}
		}
	}

	/// <summary>
	/// Ends a fight's targeting: state "null" and doUpdate false stop Update's input handling until
	/// PreFightInit runs.
	/// </summary>
	public void CleanUp() {
		state = "null";
		keyTarget = null;
		keypadShortcut = false;
		doUpdate = false;
		targetingActive = false;
		tooltipMenu.gameObject.SetActive(false);
		ResetTargetElipse();
		lastActiveCharacter = null;
	}

	/// <summary>
	/// Eye tracking stays enabled only when a device is in use and PREF_EYEX_combat, which defaults
	/// to 1 on first run, is 1; then the tooltip is scaled down. It also stores the EyeX binding
	/// text, points the Tobii view-point camera at BattleBgCamera, resets the input flags, and
	/// hides both menus.
	/// </summary>
	public void PreFightInit() {
		bool doInit = true;
		keypadShortcut = false;
		ClearHealthWidgets();
		if (!PlayerPrefs.HasKey("PREF_StickyAbilityWheel")) PlayerPrefs.SetInt("PREF_StickyAbilityWheel", 0);
		if (PlayerPrefs.GetInt("PREF_StickyAbilityWheel") == 1) {
			useStickyAbilityWheel = true;
			if (stickCancelButton) stickCancelButton.SetActive(true);
		}
		else {
			useStickyAbilityWheel = false;
			if (stickCancelButton) stickCancelButton.SetActive(false);
		}
		eyeXEnabled = EyeXCheck.UsingEyeTracking();
		useEyeXTooltipsLocs = eyeXEnabled;
		GetTooltipObject().transform.localScale = Vector3.one;
		if(eyeXEnabled) {
			if (!PlayerPrefs.HasKey("PREF_EYEX_combat")) PlayerPrefs.SetInt("PREF_EYEX_combat", 1);
			if (PlayerPrefs.HasKey("PREF_EYEX_combat")) {
				if (PlayerPrefs.GetInt("PREF_EYEX_combat") == 1) {
					GetTooltipObject().transform.localScale = new Vector3(eyeTrackingTooltipScale, eyeTrackingTooltipScale, eyeTrackingTooltipScale);
				}
				else {
					eyeXEnabled = false;
				}
			}
		}
		eyeXkey = cInput.GetText("EyeX");
		Tobii.Gaming.TobiiAPI.SetCurrentUserViewPointCamera(BattleBgCamera);
		ignoreMouseup = false;
		executing = false;
		lastActiveCharacter = null;
		doUpdate = doInit;
		optionMenu.SetActive(false);
		hotswapMenu.Hide();
		// Both menus set inspecting when shown; with them hidden the new fight starts with it cleared.
		CombatManagerScript.SetIsInspecting(false);
		optionsMode = false;
		isHackingHotswap = false;
	}

	public void ResetTargetElipse() {
		ClearElipseArray();
	}

	/// <summary>
	/// Destroys every tracked ellipse and starts a new list; entries Unity has already destroyed
	/// fail the null check and are skipped.
	/// </summary>
	public void ClearElipseArray() {
		if (elipseArray != null) {
			foreach(GameObject e in elipseArray) {
				if(e)
					Destroy(e);
			}
		}
		elipseArray = new List<GameObject>();
	}

	public void AddElipseArrayElement(GameObject element) {
		if(element)
			elipseArray.Add(element);
	}

	/// <summary>
	/// With useSlots it places one ellipse per mob slot, at the occupant's hit-fx point or 0.1
	/// above an empty slot; otherwise one per mob. SetAsFirstSibling makes each ellipse draw before
	/// the canvas's other children. All are tracked for ResetTargetElipse.
	/// </summary>
	public void CreateRandomElipses(bool useSlots) {
		if(targeterPrefabUiRandom) {
			GameObject instance = null;
			if(useSlots) {
				foreach(CombatMobSlot s in CombatManagerScript.GetMobSlots()) {
					if(s) {
						if(s.Occupant()) {
							instance = Instantiate(targeterPrefabUiRandom, s.Occupant().myHitFx.transform.position, Quaternion.identity);
						}
						else {
							instance = Instantiate(targeterPrefabUiRandom, s.transform.position + new Vector3(0f, 0.1f, 0f), Quaternion.identity);
						}
						instance.transform.SetParent(battleCanvas.transform);
						instance.transform.localScale = Vector3.one;
						// drawing problems
						instance.transform.SetAsFirstSibling();
						AddElipseArrayElement(instance);
					}
				}
			}
			else {
				foreach(Character c in CombatManagerScript.GetMobArray()) {
					if(c) {
						instance = Instantiate(targeterPrefabUiRandom, c.myHitFx.transform.position, Quaternion.identity);
						instance.transform.SetParent(battleCanvas.transform);
						instance.transform.localScale = Vector3.one;
						// drawing problems
						instance.transform.SetAsFirstSibling();
						AddElipseArrayElement(instance);
					}
				}
			}
		}
	}

	/// <summary>
	/// Works like CreateElipse but without needing an active ability, and returns null for a
	/// missing or dead target. The UI prefab follows the hit-fx transform; the fallback targeter is
	/// scaled by targeterScalar and raised by mobTargeterYOffset above the mob.
	/// </summary>
	public GameObject CreateInspectElipse(Character target, bool isPrimary) {
		if (target == null || !target.GetIsAlive()) {
			return null;
		}
		target.GetBattleIconScript().ToggleHighlight(true);
		GameObject instance = null;
		if (targeterPrefabUi) {
			instance = Instantiate(targeterPrefabUi, Vector3.zero, Quaternion.identity);
			instance.GetComponent<FollowTransform>().targetTransform = target.myHitFx.transform;
			instance.transform.SetParent(battleCanvas.transform);
			instance.transform.localScale = Vector3.one;
			// drawing problems
			instance.transform.SetAsFirstSibling();
		}
		else {
			instance = Instantiate(targeterPrefab, Vector3.zero, Quaternion.identity);
			instance.GetComponent<Targeter>().Init(target.targeterScalar);
			CombatManagerScript.AddToBattleBox(instance);
			instance.transform.position = target.gameObject.transform.position;
			float y = instance.transform.position.y + target.mobTargeterYOffset;
			Vector3 pos = instance.transform.position;
			pos.y = y;
			instance.transform.position = pos;
		}
		AddElipseArrayElement(instance);
		return instance;
	}

	public GameObject CreateElipse(Character target, bool isPrimary) {
		// No active ability means no ellipse, so target ellipses appear only for an ability that
		// passed GenerateTooltip's checks.
		if(_activeAbility == null) return null;
		if(target != null && target.GetIsAlive()) {
			target.GetBattleIconScript().ToggleHighlight(true);
			GameObject instance = null;
			if(targeterPrefabUi) {
				instance = Instantiate(targeterPrefabUi, Vector3.zero, Quaternion.identity);
				instance.GetComponent<FollowTransform>().targetTransform = target.myHitFx.transform;
				instance.transform.SetParent(battleCanvas.transform);
				instance.transform.localScale = Vector3.one;
				// drawing problems
				instance.transform.SetAsFirstSibling();
			}
			else {
				instance = Instantiate(targeterPrefab, Vector3.zero, Quaternion.identity);
				instance.GetComponent<Targeter>().Init(target.targeterScalar);
				CombatManagerScript.AddToBattleBox(instance);
				instance.transform.position = target.gameObject.transform.position;
				float y = instance.transform.position.y + target.mobTargeterYOffset;
				Vector3 pos = instance.transform.position;
				pos.y = y;
				instance.transform.position = pos;
			}
			AddElipseArrayElement(instance);
			return instance;
		}
		return null;
	}

	public void CancelItemUse() {
		_activeAbility = null;
		mobTarget = null;
		keyTarget = null;
	}

	/// <summary>
	/// Finds the first CombatTargeting in the scene on first call and caches it; if none exists the
	/// search is repeated on the next call.
	/// </summary>
	public static CombatTargeting GetInstance() {
		if(_instance == null) {
			_instance = (CombatTargeting) FindObjectOfType(typeof(CombatTargeting));
		}
		return _instance;
	}
}
