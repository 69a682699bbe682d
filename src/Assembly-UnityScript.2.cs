using UnityEngine;

public class UI_OptionsControlButton : MonoBehaviour
{
	public UnityEngine.UI.Text keyDisplayName;
	public UnityEngine.UI.Text keyDisplay;
	public UI_Options_Controls controlMenu;
	public GameObject waitPanel;
	public string _keyName;
	public virtual void UI_SOUND(string s)
	{
		MusicPlayer.GetInstance().PlayUiPreset(s);
	}
	public virtual void setKey(string name, string key)
	{
		// _keyName keeps the raw binding name for cInput; the local name is changed only for
		// display.
		_keyName = name;
		string s = name;
		switch (s)
		{
			case "Mouse1":
			name = "Mouse1 (RMB)";
			break;
			case "MoveForward":
			name = "Move Forward";
			break;
			case "MoveBack":
			name = "Move Back";
			break;
			case "TurnLeft":
			name = "Turn Left";
			break;
			case "TurnRight":
			name = "Turn Right";
			break;
			case "StrafeLeft":
			name = "Strafe Left";
			break;
			case "StrafeRight":
			name = "Strafe Right";
			break;
			case "CharacterMenu":
			name = "Character Menu";
			break;
			case "InventoryMenu":
			name = "Inventory Menu";
			break;
			case "AbilityMenu":
			name = "Ability Menu";
			break;
			case "InfoMenu":
			name = "Info Menu";
			break;
			case "MiniMap":
			name = "Open Map";
			break;
		}
		if (keyDisplayName) keyDisplayName.text = name;
		if (keyDisplay)
		{
			keyDisplay.text = key;
			string s2 = key;
			switch (s2)
			{
				case "Mouse1":
				keyDisplay.text = "Right Mouse Button";
				break;
				case " ":
				keyDisplay.text = "Space";
				break;
			}
		}
	}
	public virtual void changePrimaryKey()
	{
		waitPanel.SetActive(true);
		// The wait panel stays up until waitforKey sees a key press, then the controls menu
		// refreshes to show the new binding.
		cInput.ChangeKey(_keyName, 1, false, true);
		StartCoroutine(waitforKey());
	}
	public virtual void OnEnable()
	{
		int num = 0;
		Vector3 v = gameObject.transform.localPosition;
		float z;
		// The z offset is zeroed and the scale reset each time the object is enabled, so a layout
		// parent cannot leave the button misplaced.
		v.z = z = num;
		Vector3 v2;
		gameObject.transform.localPosition = v2 = v;
		gameObject.transform.localScale = Vector3.one;
	}
	public virtual System.Collections.IEnumerator waitforKey()
	{
		bool flag = true;
		bool keypress = false;
		float elapsedTime = 0.001f;
		// The loop ends only through yield break once a key is pressed; elapsedTime is counted but
		// never used to time out.
		while (keypress != flag)
		{
			if (Input.anyKeyDown)
			{
				waitPanel.SetActive(false);
				controlMenu.Refresh();
				keypress = true;
				yield break;
			}
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}
}
public class PipBar : MonoBehaviour
{
	public UnityEngine.UI.Image[] pips;
	public Color litColor;
	public Color dimmedColor;
	public PipBar()
	{
		litColor = new Color(1, 1, 1, 1);
		dimmedColor = new Color(1, 1, 1, 0.5f);
	}
	public virtual void SetValue(int current, int max)
	{
		// Visible pips are capped at the array length, so a max larger than the bar still fits in
		// the available pips.
		int num = max >= pips.Length ? pips.Length : max;
		// Lit pips are current/max scaled to the shown pip count and floored. With max 10, 5 pips
		// and current 7: num = 5, num2 = floor(0.7 * 5) = 3, so three lit, two dimmed, the rest
		// hidden.
		int num2 = (int) Mathf.Floor(UnityScript.Lang.UnityBuiltins.parseFloat(current) / UnityScript.Lang.UnityBuiltins.parseFloat(max) * UnityScript.Lang.UnityBuiltins.parseFloat(num));
		if (pips.Length > 0)
		{
			// Each pip below num2 is lit, below num is dimmed, and the rest are hidden, so a
			// current above max still lights no more than num pips.
			for (int i = 0; i < pips.Length; i++) if (i < num2)
			{
				pips[i].gameObject.SetActive(true);
				pips[i].color = litColor;
			}
			else if (i < num)
			{
				pips[i].gameObject.SetActive(true);
				pips[i].color = dimmedColor;
			}
			else pips[i].gameObject.SetActive(false);
		}
	}
}
public class PlayerCam_Blur : MonoBehaviour
{
	private GameObject playerCam;
	private Blur blur;
	private float blurMinSize;
	private float blurMaxSize;
	private bool isBlurry;
	private float duration;
	private float derp;
	private bool updateBlur;
	private float blurSize;
	public PlayerCam_Blur()
	{
		blurMaxSize = 2f;
		duration = 1f;
	}
	public virtual void enableBlur()
	{
		// The isBlurry guard keeps repeated calls from restarting the ramp while blur is already
		// on.
		if (!isBlurry)
		{
			isBlurry = true;
			if (!playerCam) playerCam = GameObject.Find("Player");
			if (!blur && playerCam) blur = playerCam.GetComponentInChildren<Blur>();
			if ((bool) blur)
			{
				blur.enabled = true;
				blur.blurSize = blurMinSize;
				// The Player object and its Blur are looked up lazily and cached; if none is
				// found, nothing is enabled and no ramp starts.
				blurSize = 0;
				updateBlur = true;
			}
		}
	}
	public virtual void disableBlur()
	{
		if (!playerCam) playerCam = GameObject.Find("Player");
		if (!blur && playerCam) blur = playerCam.GetComponentInChildren<Blur>();
		if ((bool) blur)
		{
			blur.enabled = false;
			isBlurry = false;
			updateBlur = false;
		}
	}
	public virtual void Update()
	{
		// The blur grows from the min to the max size over about one second of derp, then stops
		// updating and resets derp so the next enableBlur ramps up from the start.
		if (updateBlur && !(derp >= 1))
		{
			derp += Time.deltaTime;
			blurSize = Mathf.Lerp(blurMinSize, blurMaxSize, derp);
			blur.blurSize = blurSize;
			if (!(derp < 1))
			{
				blurSize = blurMaxSize;
				derp = 0;
				updateBlur = false;
			}
		}
	}
}
public class PlayerControlLock : MonoBehaviour
{
	public virtual void Lock()
	{
		PlayerControl.SetIsLocked(true);
	}
	public virtual void Unlock()
	{
		string gameState = PlayerControl.GetInstance().GetGameState();
		// Unlocking is refused during combat and events, so only the code that owns those states
		// can release the controls.
		if (gameState == "combat") return;
		if (gameState == "event") return;
		PlayerControl.SetIsLocked(false);
	}
}
public class RefreshParentMenu : MonoBehaviour
{
	private SCMenu parentMenu;
	public virtual void Start()
	{
		parentMenu = GetComponentInParent<SCMenu>();
	}
	public virtual void Refresh()
	{
		if ((bool) parentMenu) parentMenu.Refresh();
	}
}
public class RemoteButton : MonoBehaviour
{
	public UnityEngine.UI.Button[] TargetButton;
	public virtual void ClickButton()
	{
		// A null array only logs a warning; empty entries in the array are skipped.
		if (Boo.Lang.Runtime.RuntimeServices.op_Equality(TargetButton, null)) Debug.LogWarning("RemoteButton needs a target button!"); else
		{
			int num = 0;
			UnityEngine.UI.Button[] array = TargetButton;
			for (int i = array.Length; num < i; num++) if ((bool) array[num]) array[num].onClick.Invoke();
		}
	}
}
public class UISaveData : MonoBehaviour
{
	public UnityEngine.UI.Text Name;
	public UnityEngine.UI.Text TagText;
	public UnityEngine.UI.Text Location;
	public UnityEngine.UI.Text OnMissionText;
	public UnityEngine.UI.Text Timestamp;
	public UnityEngine.UI.InputField SaveText;
	public Menu_SaveLoad saveMenu;
	public Menu_NewGamePlus saveMenuNG;
	public UnityEngine.UI.Image bg;
	public GameObject deleteButton;
	public bool isEmpty;
	private SaveData _saveData;
	public Color ironModeColor;
	public bool isLoading;
	public bool isIronmode;
	public virtual void DeleteThisData()
	{
		if (saveMenu)
		{
			saveMenu.Select(this);
			saveMenu.DeleteThisData(this);
		}
		if (saveMenuNG)
		{
			saveMenuNG.Select(this);
			saveMenuNG.DeleteThisData(this);
		}
	}
	public virtual void UI_SOUND(string s)
	{
		MusicPlayer.GetInstance().PlayUiPreset(s);
	}
	public virtual void SetSaveData(SaveData saveData)
	{
		_saveData = saveData;
		Refresh();
	}
	public virtual SaveData GetSaveData()
	{
		return _saveData;
	}
	public virtual void HideDeleteButton()
	{
		if (deleteButton) deleteButton.SetActive(false);
	}
	public virtual void OnSelect()
	{
		if (isLoading)
		{
			Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("Set active ", this));
			if (saveMenu) saveMenu.Select(this);
			if (saveMenuNG) saveMenuNG.Select(this);
		}
	}
	public virtual void SaveCommit()
	{
		UI_SOUND("subMenu");
	}
	public virtual void OnDeselect()
	{
	}
	public virtual void Refresh()
	{
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(_saveData, null))
		{
			// A non-empty ironmode key marks the slot as ironmode and tints its background.
			if (bg && !string.IsNullOrEmpty(_saveData.ironmodeKey) && _saveData.ironmodeKey != string.Empty)
			{
				bg.color = ironModeColor;
				isIronmode = true;
			}
			if (Name != null) Name.text = _saveData.Name;
			if (Location != null) Location.text = _saveData.Location;
			if (OnMissionText && !string.IsNullOrEmpty(_saveData.onMissionText) && _saveData.onMissionText != string.Empty)
			{
				OnMissionText.text = _saveData.onMissionText;
				OnMissionText.gameObject.SetActive(true);
			}
			if (SaveText) SaveText.text = _saveData.Location;
			if (Timestamp != null) Timestamp.text = _saveData.Timestamp;
			if (TagText) if (!string.IsNullOrEmpty(_saveData.saveTag)) TagText.text = _saveData.saveTag; else TagText.text = string.Empty;
		}
		else Clear();
	}
	public virtual void Clear()
	{
		_saveData = null;
		if (Name != null) Name.text = string.Empty;
		if (Location != null) Location.text = string.Empty;
		if (OnMissionText) OnMissionText.text = string.Empty;
		if (Timestamp != null) Timestamp.text = string.Empty;
		if (TagText) TagText.text = string.Empty;
		// Clear hides the save text field, and Refresh never shows it again, so a cleared slot
		// keeps it hidden.
		if (SaveText) SaveText.gameObject.SetActive(false);
	}
}
public class UISaveDataMenuLink : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
	private Menu_SaveLoad _menu;
	private Menu_NewGamePlus _menuNG;
	public virtual void SetMenu(Menu_SaveLoad menu)
	{
		_menu = menu;
	}
	public virtual void SetMenu(Menu_NewGamePlus menu)
	{
		_menuNG = menu;
	}
	public virtual void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (_menu) _menu.Select(GetComponent<UISaveData>());
		if (_menuNG) _menuNG.Select(GetComponent<UISaveData>());
	}
}
public class UI_BankWidget : SCMenu
{
	public UnityEngine.UI.Text creditText;
	public UnityEngine.UI.Image creditSymbol;
	public UnityEngine.UI.Text symbolText;
	public UnityEngine.UI.Image transactionPanel;
	public UnityEngine.UI.Text transactionCredits;
	public UnityEngine.Animator contentPanel;
	private Color minusColor;
	private Color plusColor;
	private PopupMessage PM;
	[System.NonSerialized]
	private static UI_BankWidget _instance;
	public UI_BankWidget()
	{
		minusColor = (Color) new Color32(208, 53, 54, 255);
		plusColor = (Color) new Color32(125, 254, 59, 255);
	}
	public override void OnEnable()
	{
		transactionPanel.gameObject.SetActive(false);
	}
	public override void Refresh()
	{
		if (creditText != null && Game.GetPlayerInfo() && Game.GetPlayerInfo().Inventory)
		{
			int num = Game.GetPlayerInfo().Inventory.Credits;
			// Balances of 999,999 or more are capped in the display so the text keeps its width.
			if (num >= 999999) creditText.text = "999,999+"; else creditText.text = TextFormatter.AddCommas(num);
		}
	}
	public virtual void Show(int amount)
	{
		if (!PM) PM = PopupMessage.GetInstance();
		if (PM) PM.ShowMessage_Credits(amount);
		Refresh();
	}
	public virtual void updateWidget(int amount)
	{
		if (!PM) PM = PopupMessage.GetInstance();
		if (PM) PM.ShowMessage_Credits(amount);
		Refresh();
	}
	public override void Clear()
	{
		if (creditText != null) creditText.text = string.Empty;
		if (transactionPanel != null)
		{
			symbolText.text = string.Empty;
			transactionPanel.gameObject.SetActive(false);
			transactionCredits.text = string.Empty;
		}
	}
	public virtual System.Collections.IEnumerator ResetWidget(float delay)
	{
		yield return new WaitForSeconds(delay);
		contentPanel.SetBool("widgetOn", false);
		Clear();
	}
	public static UI_BankWidget GetInstance()
	{
		if (_instance == null)
		{
			// The instance is found once by scene search and cached; a missing widget is logged
			// and null is returned.
			_instance = (UI_BankWidget) (object) Object.FindObjectOfType(typeof(UI_BankWidget));
			if (_instance == null) Debug.LogError("UI_BankWidget.GetInstance(): No UI_BankWidget component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
		}
		return _instance;
	}
}
public class UI_BattleOutro : SCMenu
{
	public UICharacter_Debrief characterPrefab;
	public UnityEngine.UI.HorizontalLayoutGroup characterGrid;
	public float XPCountdownDuration;
	public GameObject outroPanel;
	private bool _isAnimatingIntro;
	private int _clickCount;
	private System.Collections.Generic.List<UICharacter_Debrief> _profileList;
	private bool clicked;
	public float displayDelay;
	public UI_BattleOutro()
	{
		XPCountdownDuration = 3;
		_profileList = new System.Collections.Generic.List<UICharacter_Debrief>();
		displayDelay = 0.15f;
	}
	public virtual void FleeCombat()
	{
	}
	public virtual void Add(PlayerCharacter c, float xp)
	{
		UICharacter_Debrief ui = Object.Instantiate<UICharacter_Debrief>(characterPrefab);
		ui.SetCharacter(c);
		ui.transform.SetParent(characterGrid.transform, false);
		ui.transform.localScale = Vector3.one;
		ui.transform.localPosition = Vector3.zero;
		ui.AddCharacter(c, (int) xp);
		_profileList.Add(ui);
	}
	public virtual System.Collections.IEnumerator Display()
	{
		UnityEngine.Animator anim = null;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(_profileList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is UICharacter_Debrief)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(UICharacter_Debrief));
			UICharacter_Debrief value = (UICharacter_Debrief) current;
			if (value)
			{
				// Each profile card waits displayDelay before its intro plays, so the cards appear
				// one after another; the null check is repeated because a card can be destroyed
				// during the wait.
				yield return new WaitForSeconds(displayDelay);
				if (value)
				{
					anim = value.GetComponent<UnityEngine.Animator>();
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, value);
					if (anim)
					{
						anim.enabled = true;
						// An Animator that was just enabled may not be initialised yet, so it is
						// rebound before Play.
						if (!anim.isInitialized) anim.Rebind();
						anim.Play("Intro");
					}
				}
			}
		}
	}
	public virtual void Summary()
	{
		Clear();
		outroPanel.SetActive(true);
		clicked = false;
	}
	public override void Clear()
	{
		UICharacter_Debrief ui;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(_profileList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is UICharacter_Debrief)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(UICharacter_Debrief));
			ui = (UICharacter_Debrief) current;
			if (ui)
			{
				Object.Destroy(ui.gameObject);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, ui);
			}
		}
		// The list is replaced, not cleared, after the cards are destroyed.
		_profileList = new System.Collections.Generic.List<UICharacter_Debrief>();
	}
	public override void clickUpdate()
	{
		UI_BattleOutro self_ = this;
		// The clicked flag makes a second click do nothing, so Complete and Exit run once per
		// summary; Summary resets it.
		if (clicked) return;
		clicked = true;
		UICharacter_Debrief ui;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(_profileList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is UICharacter_Debrief)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(UICharacter_Debrief));
			ui = (UICharacter_Debrief) current;
			if (ui)
			{
				ui.Complete();
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, ui);
			}
		}
		self_.Exit();
	}
	private void Exit()
	{
		Clear();
		enabled = false;
		gameObject.SetActive(false);
		// The combat manager is told the outro is done only after the panel is cleared and hidden.
		CombatManager.GetInstance().BattleOutroComplete();
	}
}
public class UI_JobListing : MonoBehaviour
{
	public UnityEngine.UI.Text Name;
	public UIJobBoard Board;
	public UnityEngine.UI.Image storyIcon;
	public GameObject special;
	public GameObject targetTitle;
	public UnityEngine.UI.Text targetText;
	public UnityEngine.UI.Text employerTitle;
	public UnityEngine.UI.Text employerFaction;
	public UnityEngine.UI.Text creditText;
	public UnityEngine.UI.Text jobtypeText;
	public UnityEngine.UI.Image frame;
	public Color storyColor;
	private Mission _mission;
	public bool isSkipTurn;
	public CanvasGroup canvasGroup;
	public ActivatableButton ab;
	public bool isSelected;
	public virtual void UI_SOUND(string s)
	{
		MusicPlayer.GetInstance().PlayUiPreset(s);
	}
	public virtual void SetDisplayAlpha(float f)
	{
		canvasGroup.alpha = f;
	}
	public virtual void SetStoryMission()
	{
		if (frame) frame.color = storyColor;
		if (storyIcon) storyIcon.gameObject.SetActive(true);
	}
	public virtual void SetSpecialMission()
	{
		if (frame) frame.color = storyColor;
		if (special) special.SetActive(true);
	}
	public virtual void setMission(Mission mission)
	{
		if (isSkipTurn) return;
		if (!mission) return;
		int num = Game.GetPlayerInfo().Party.HighestLevel();
		int effectiveDifficulty = mission.EffectiveDifficulty;
		int num2 = 0;
		// The gap is difficulty minus party level in both branches when difficulty is not
		// negative; Abs changes the result only for a negative difficulty.
		if (num >= effectiveDifficulty) num2 = Mathf.Abs(effectiveDifficulty) - num;
		if (num < effectiveDifficulty) num2 = effectiveDifficulty - num;
		// The gap is clamped to -2..4 so it always lands on one of the colour cases in the
		// fallback switch below.
		num2 = Mathf.Clamp(num2, -2, 4);
		// A named danger rating takes priority over the level gap; the gap colours are used only
		// when the rating is empty.
		if (mission.DangerRating != string.Empty)
		{
			string dangerRating = mission.DangerRating;
			switch (dangerRating)
			{
				case "CAKEWALK":
				Name.text = "<color=grey>";
				break;
				case "EASY":
				Name.text = "<color=white>";
				break;
				case "NORMAL":
				Name.text = "<color=#76ed39>";
				break;
				case "CHALLENGING":
				Name.text = "<color=#feaf35>";
				break;
				case "HARD":
				Name.text = "<color=#d03536>";
				break;
				case "VERY HARD":
				Name.text = "<color=#d03536>";
				break;
				case "EXTREME":
				Name.text = "<color=red>";
				break;
				default:
				Name.text = "<color=red>";
				break;
			}
		}
		else
		{
			int num3 = num2;
			switch (num3)
			{
				case -2:
				Name.text = "<color=grey>";
				break;
				case -1:
				Name.text = "<color=white>";
				break;
				case 0:
				Name.text = "<color=#76ed39>";
				break;
				case 1:
				Name.text = "<color=#feaf35>";
				break;
				case 2:
				Name.text = "<color=#feaf35>";
				break;
				case 3:
				Name.text = "<color=#d03536>";
				break;
				case 4:
				Name.text = "<color=red>";
				break;
				default:
				Name.text = "<color=red>";
				break;
			}
		}
		// Name.text holds only an opening colour tag at this point, so the mission name and the
		// closing tag are appended to complete the rich text.
		Name.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Name.text, Boo.Lang.Runtime.RuntimeServices.op_Addition(mission.Name, "</color>"));
		_mission = mission;
		if (employerFaction) if (mission.GetPrimaryObjective().GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly) employerFaction.text = _mission.HackAssigningFaction; else
		{
			employerFaction.text = _mission.AssigningFaction.GetDisplayNameShort();
			// A mission that requires an item shows the requirement in the employer title and
			// blanks the faction name.
			if (_mission.RequireItemTag != string.Empty)
			{
				employerFaction.text = string.Empty;
				if (employerTitle) employerTitle.text = Boo.Lang.Runtime.RuntimeServices.op_Addition("Requires : ", _mission.RequireItemDisplayName);
			}
		}
		if (targetText)
		{
			// The target line is reset first so a reused listing never keeps the previous
			// mission's target.
			targetText.text = string.Empty;
			targetTitle.SetActive(false);
			if (_mission.TargetFaction)
			{
				// The target faction is named only when it differs from the assigning faction;
				// otherwise just the map preview name is shown.
				if (_mission.TargetFaction != _mission.AssigningFaction)
				{
					targetTitle.SetActive(true);
					targetText.text = _mission.TargetFaction.GetDisplayNameShort();
					if (_mission.MapPrefab.PreviewName != string.Empty) targetText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(targetText.text, Boo.Lang.Runtime.RuntimeServices.op_Addition(" ", _mission.MapPrefab.PreviewName));
				}
				else if (_mission.MapPrefab.PreviewName != string.Empty)
				{
					targetTitle.SetActive(true);
					targetText.text = _mission.MapPrefab.PreviewName;
				}
			}
			else if (_mission.MapPrefab.PreviewName != string.Empty)
			{
				targetTitle.SetActive(true);
				targetText.text = _mission.MapPrefab.PreviewName;
			}
		}
		if (jobtypeText) jobtypeText.text = TextFormatter.CapitalizeFirst(_mission.PrimaryObjective.TypeWord());
		if (creditText != null) creditText.text = _mission.CalculateRewardsCreds().ToString();
	}
	public virtual Mission GetMission()
	{
		return _mission;
	}
	public virtual void OnClick()
	{
		Board.SetSelectedListing(this);
	}
	public virtual void Select()
	{
		if (ab) ab.enabled = false;
	}
	public virtual void Deselect()
	{
		if (ab) ab.enabled = true;
	}
	public virtual void BTN_OnMouseOut()
	{
		// The alpha on mouse-out depends on whether the board already has a selected mission;
		// selected and skip-turn listings keep their alpha.
		if (!isSelected && !isSkipTurn) if (Board.SelectedMission()) SetDisplayAlpha(Board.value_delisted); else SetDisplayAlpha(Board.value_inspected);
	}
	public virtual void BTN_OnMouseOver()
	{
		if (!isSelected && !isSkipTurn) SetDisplayAlpha(Board.value_inspected);
	}
}
