/*
 * Drives an on-screen event dialog: it shows body text, up to five numbered choices, a character
 * or comms portrait, and optional panels for hacking stats, objectives, text input and faction
 * selection. An EventClass attaches itself through CheckIntro, fills the dialog through SetText
 * and the image setters, and gets the player's pick back through Parent_ChoiceMade, from either a
 * button (SM_Choice) or a number key (DoKeyChecks, run from Update). Closing is split across
 * frames: DoOutro only raises a flag, and the next Update hides the portraits and calls back into
 * the event. OnEnable and OnDisable switch global state, such as hotkeys, player control and the
 * game's event status, on and off together, so anything one sets the other must undo. A static
 * instance is cached for global access through GetInstance.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class EventPopup : MonoBehaviour
{

	public virtual void HideObjectiveDisplay()
	{
		// Both fields are emptied so stale objective text cannot appear when the container is
		// later reactivated.
		objective_container.SetActive(false);
		objective_title.text = string.Empty;
		objective_body.text = string.Empty;
	}

	public virtual void SetObjectiveText(string title, string descrip, bool complete)
	{
		objective_container.SetActive(true);
		objective_title.text = title;
		objective_body.text = descrip;
		// A completed objective gets the complete sprite, and anything else falls back to the
		// progress sprite.
		if (complete == true)
		{
			objective_image.sprite = objective_complete;
		}
		else
		{
			objective_image.sprite = objective_progress;
		}
	}

	public virtual void ShowHack(Color c, string t, Sprite s)
	{
		// This must be set before RefreshHackStats at the end, because that method returns at once
		// while the flag is false.
		inEventHacking = true;
		// One colour tints the comms portrait, the hack badge, icon, label and the particle start
		// colour.
		image_com.color = c;
		hackObject.SetActive(true);
		hackBase.color = c;
		hackIcon.sprite = s;
		hackIcon.color = c;
		hackText.text = t;
		hackText.color = c;
		// ParticleSystem.main returns a struct accessor, so its property is set through a local
		// copy.
		var mainRef = hackParticle.main;
		mainRef.startColor = c;
		RefreshHackStats();
	}

	public virtual void RefreshHackStats()
	{
		// Outside a hacking event the stats panel is left untouched.
		if (!inEventHacking)
		{
			return;
		}
		if (!PI)
		{
			PI = Game.GetPlayerInfo();
		}
		hackingStatsContainer.SetActive(true);
		// A default deck name is stored the first time so the label below never reads an absent
		// key.
		if (!PlayerPrefs.HasKey("HACK_DECKNAME"))
		{
			PlayerPrefs.SetString("HACK_DECKNAME", "Deck Core");
			PlayerPrefs.Save();
		}
		hackName.text = PlayerPrefs.GetString("HACK_DECKNAME");
		hackHP_text.text = PI.GetKey("HACK_HP").ToString();
		hackMP_text.text = PI.GetKey("HACK_MP").ToString();
		hackHP_critical.SetActive(false);
		hackMP_critical.SetActive(false);
		// Values below 1 pin the target to 0; otherwise the target is the current to maximum
		// ratio, e.g. 30 HP of 100 gives 0.3.
		if (PI.GetKey("HACK_HP") < 1)
		{
			hackHP_targetFill = 0f;
		}
		else
		{
			hackHP_targetFill = (PI.GetKey("HACK_HP") * 1f / (PI.GetKey("HACK_HP_MAX") * 1f));
		}
		// Ratios at or under 0.3 switch on the critical marker, so the 30 of 100 case above shows
		// it. Update then eases the bar toward the target.
		if (hackHP_targetFill <= 0.3f)
		{
			hackHP_critical.SetActive(true);
		}
		if (PI.GetKey("HACK_MP") < 1)
		{
			hackMP_targetFill = 0f;
		}
		else
		{
			hackMP_targetFill = (PI.GetKey("HACK_MP") * 1f / (PI.GetKey("HACK_MP_MAX") * 1f));
		}
		if (hackMP_targetFill <= 0.3f)
		{
			hackMP_critical.SetActive(true);
		}
	}

	public virtual void HideHack()
	{
		inEventHacking = false;
		hackObject.SetActive(false);
		hackingStatsContainer.SetActive(false);
	}

	public virtual void FACT_Show(Faction bossFaction, string filter, string description, EventClass caller, List<Faction> exclude)
	{
		// Builds the faction picker: it resets the filter flags, destroys the previous icons,
		// makes one icon for each qualifying minor faction under faction_grid, and opens the
		// display if any icon was made. With no icon made it runs faction_failEvent instead.
		EventPopup eventPopup = this;
		faction_callingEvent = caller;
		// A faction's display name sets the title and show_bossFaction; a null faction gets the
		// independent title and leaves show_bossFaction unchanged.
		if (bossFaction)
		{
			show_bossFaction = bossFaction.GetDisplayName();
			faction_title.text = RuntimeServices.op_Addition(bossFaction.GetDisplayName(), " Corporations");
		}
		else
		{
			faction_title.text = "Independent Corporations";
		}
		faction_text.text = description;
		show_enemies = false;
		show_friendly = false;
		show_allies = false;
		// Only "enemies", "friends" and "allies" match; any other filter leaves all three flags
		// false, so MakeIcon returns null for every faction and the fail path runs.
		if (filter == "enemies")
		{
			show_enemies = true;
		}
		else if (filter == "friends")
		{
			show_friendly = true;
		}
		else if (filter == "allies")
		{
			show_allies = true;
		}
		List<FactionReputation> list = new List<FactionReputation>(FactionManager.GetInstance().GetReputations());
		// Old icon objects are destroyed before the list is replaced, so repeated calls do not
		// pile icons up in the grid.
		IEnumerator oldIconEnumerator = UnityRuntimeServices.GetEnumerator(icons);
		while (oldIconEnumerator.MoveNext())
		{
			var item = oldIconEnumerator.Current;
			if (!(item is UIFactionReputation))
			{
				item = RuntimeServices.Coerce(item, typeof(UIFactionReputation));
			}

			var oldIcon = (UIFactionReputation)item;
			if (oldIcon)
			{
				Destroy(oldIcon.gameObject);
				UnityRuntimeServices.Update(oldIconEnumerator, oldIcon);
			}
		}
		icons = new List<UIFactionReputation>();
		IEnumerator reputationEnumerator = UnityRuntimeServices.GetEnumerator(list);
		while (reputationEnumerator.MoveNext())
		{
			var item = reputationEnumerator.Current;
			if (!(item is FactionReputation))
			{
				item = RuntimeServices.Coerce(item, typeof(FactionReputation));
			}

			var factionReputation = (FactionReputation)item;
			if (factionReputation != null)
			{
				// exclude is read for every reputation, so callers must pass a list, even an empty
				// one.
				if (exclude.Contains(factionReputation.faction))
				{
					continue;
				}
				if (factionReputation.faction.isMinor == true)
				{
					UIFactionReputation icon = null;
					// With no boss faction, a minor faction qualifies if it has no parent, or if
					// its parent is not yet discovered.
					if (bossFaction == null)
					{
						if (factionReputation.faction.partOf)
						{
							if (!factionReputation.faction.partOf.GetIsDiscovered())
							{
								icon = eventPopup.MakeIcon(factionReputation.Reputation);
								UnityRuntimeServices.Update(reputationEnumerator, factionReputation);
							}
						}
						else
						{
							icon = eventPopup.MakeIcon(factionReputation.Reputation);
							UnityRuntimeServices.Update(reputationEnumerator, factionReputation);
						}
					}
					// With a UFP or Accord boss, only minor factions whose parent is that same
					// faction qualify.
					if (bossFaction == FACT_UFP && factionReputation.faction.partOf && factionReputation.faction.partOf == FACT_UFP)
					{
						icon = eventPopup.MakeIcon(factionReputation.Reputation);
						UnityRuntimeServices.Update(reputationEnumerator, factionReputation);
					}
					if (bossFaction == FACT_Accord && factionReputation.faction.partOf && factionReputation.faction.partOf == FACT_Accord)
					{
						icon = eventPopup.MakeIcon(factionReputation.Reputation);
						UnityRuntimeServices.Update(reputationEnumerator, factionReputation);
					}
					// icon is null when MakeIcon rejected the reputation, so only accepted
					// factions are named, parented and told which popup to report to.
					if (icon)
					{
						icons.Add(icon);
						icon.SetReputation(factionReputation);
						UnityRuntimeServices.Update(reputationEnumerator, factionReputation);
						icon.gameObject.name = factionReputation.faction.GetDisplayName();
						UnityRuntimeServices.Update(reputationEnumerator, factionReputation);
						icon.eventPopup = this;
						// Passing false keeps the icon's local layout values instead of preserving
						// its world position under the grid.
						icon.transform.SetParent(faction_grid, false);
					}
				}
			}
		}
		// Any non-null icon is enough to open the display, and the method returns there so the
		// fail event runs only when nothing was added.
		IEnumerator newIconEnumerator = UnityRuntimeServices.GetEnumerator(icons);
		while (newIconEnumerator.MoveNext())
		{
			var item = newIconEnumerator.Current;
			if (!(item is UIFactionReputation))
			{
				item = RuntimeServices.Coerce(item, typeof(UIFactionReputation));
			}

			var newIcon = (UIFactionReputation)item;
			if (newIcon != null)
			{
				FACT_ShowFactionDisplay(true);
				return;
			}
		}
		if (faction_failEvent)
		{
			eventPopup.TriggerEventClass(faction_failEvent, faction_callingEvent);
		}
	}

	public virtual void UI_SOUND(string s)
	{
		// The music player is looked up lazily, and sounds are played only while this popup is
		// active in the hierarchy.
		if (!MP)
		{
			MP = MusicPlayer.GetInstance();
		}
		if (MP && gameObject.activeInHierarchy)
		{
			MP.PlayUiPreset(s);
		}
	}

	/// <summary>
	/// Returns a new prefab instance when the reputation passes the active filter and null
	/// otherwise. Example: -5 passes only "enemies", 4 passes only "friends", and 15 passes
	/// "friends" and "allies".
	/// </summary>
	private UIFactionReputation MakeIcon(int repAmount)
	{
		if (show_enemies && repAmount < 0)
		{
			return Instantiate(faction_itemPrefab);
		}
		if (show_friendly && repAmount >= 0)
		{
			return Instantiate(faction_itemPrefab);
		}
		if (show_allies && repAmount >= 11)
		{
			return Instantiate(faction_itemPrefab);
		}
		return null;
	}

	public virtual void FACT_ItemSelected(UIFactionReputation item)
	{
		EventPopup eventPopup = this;
		// Both events cache the chosen faction before the switch, so the caller and the event that
		// follows it each see the selection.
		if (faction_selectedEvent)
		{
			faction_callingEvent.CacheFaction(item.GetReputation().faction);
			faction_selectedEvent.CacheFaction(item.GetReputation().faction);
			eventPopup.TriggerEventClass(faction_selectedEvent, faction_callingEvent);
		}
	}

	private void TriggerEventClass(EventClass ec, EventClass caller)
	{
		// Hands control from caller to ec by copying the caller's names, trigger, encounter AI,
		// transferred data and popup links onto ec. It then points the popup script at ec and
		// enters it.
		if (ec)
		{
			ec.nameRandom_cached = caller.nameRandom_cached;
			ec.trigger = caller.trigger;
			ec.SetEncounterAI(caller.GetEncounterAI());
			caller.TransferTo(ec);
			ec.nameCached = caller.nameCached;
			ec.popUp = caller.popUp;
			ec.popUpScript = caller.popUpScript;
			// This reassignment comes before SM_Enter so that the popup script already refers to
			// the new event once ec starts.
			ec.popUpScript.@event = ec;
			ec.SM_Enter();
			// The faction picker is closed after the new event starts, whether the switch came
			// from a selection, a cancel or a failure.
			FACT_ShowFactionDisplay(false);
		}
	}

	public virtual void FACT_ShowFactionDisplay(bool f)
	{
		faction_display.SetActive(f);
		// Closing also clears the title, text and filter flags so the next FACT_Show starts from
		// empty.
		if (!f)
		{
			show_bossFaction = string.Empty;
			faction_text.text = string.Empty;
			faction_title.text = string.Empty;
			show_enemies = false;
			show_friendly = false;
			show_allies = false;
		}
	}

	public virtual void FACT_CancelButton()
	{
		EventPopup eventPopup = this;
		// The display is closed even when no cancel event is assigned.
		FACT_ShowFactionDisplay(false);
		if (faction_cancelEvent)
		{
			eventPopup.TriggerEventClass(faction_cancelEvent, faction_callingEvent);
		}
	}

	public virtual void CanvasJog()
	{
		// Canvas and camera are each switched off and straight back on within one call, and only
		// when doJogging is enabled.
		if (doJogging)
		{
			if (canvas)
			{
				canvas.enabled = false;
				canvas.enabled = true;
			}
			if (cam)
			{
				cam.enabled = false;
				cam.enabled = true;
			}
		}
	}

	public virtual void DEBUG_ForceQuitEvent()
	{
		// The current event is resolved before the popup hides, so OnDisable cleanup runs after
		// resolution.
		if (@event)
		{
			@event.Resolve();
		}
		Hide();
	}

	public virtual void DEBUG_ReportEvent()
	{
		// Builds a one-line report of trigger, choice, parsed text and current room, copies it to
		// the system clipboard through a TextEditor, and opens bugReportURL when that is not
		// empty.
		string text = string.Empty;
		if (@event)
		{
			// The trigger part is added only when an event is attached; the choice and parsed
			// parts are always appended.
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition("E : ", triggerName));
		}
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(": C : ", choiceMade));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(": T : ", parsedEvent));
		if (PlayerControl.GetInstance())
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(" : ", PlayerControl.GetCurrentRoom().GetInternalName()));
		}
		TextEditor textEditor = new TextEditor();
		textEditor.content = new GUIContent(text);
		textEditor.SelectAll();
		textEditor.Copy();
		if (copiedText)
		{
			copiedText.SetActive(true);
		}
		if (bugReportURL != string.Empty)
		{
			Application.OpenURL(bugReportURL);
		}
	}

	public virtual void INPUT_InputChanged()
	{
		// Each change to the input field is forwarded to the option that requested input, if one
		// is registered.
		if (inputEventOption)
		{
			inputEventOption.InputChanged(input.text);
		}
	}

	public virtual void DisplayInput(bool show)
	{
		// inputActive is updated even with no inputUi, and it blocks number key choices in
		// DoKeyChecks while true.
		inputActive = show;
		if (inputUi)
		{
			inputUi.SetActive(show);
			if (!show)
			{
				// Hiding input also drops the registered option, so later text changes are not
				// forwarded.
				inputEventOption = null;
			}
		}
	}

	/// <summary>
	/// Finds the InputField lazily among the children and empties its text on every call, so each
	/// caller gets a blank field; returns null if none exists.
	/// </summary>
	public virtual InputField GetInput()
	{
		EventPopup eventPopup = this;
		if (!input)
		{
			input = gameObject.GetComponentInChildren<InputField>();
		}
		InputField result;
		if (input)
		{
			eventPopup.ResetInput();
			result = input;
		}
		else
		{
			result = null;
		}
		return result;
	}

	private void ResetInput()
	{
		input.text = string.Empty;
	}

	public virtual void Awake()
	{
		// Sets up the popup hidden: input off, choices blocked, shakers disabled and portrait
		// sprites cleared.
		MP = MusicPlayer.GetInstance();
		DisplayInput(false);
		isEnabled = false;
		if (bgShaker)
		{
			bgShaker.enabled = false;
		}
		if (eventShaker)
		{
			eventShaker.enabled = false;
		}
		// Only the first instance to wake is kept as the cached singleton.
		if (_instance == null)
		{
			_instance = this;
		}
		if (gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
		}
		image_com.sprite = null;
		image_character.sprite = null;
	}

	private void SetEyeXComponents(bool f)
	{
		foreach (ActivatableButton activatableButton in EYEX_button)
		{
			if (activatableButton)
			{
				activatableButton.enabled = f;
			}
		}
	}

	public virtual void OnEnable()
	{
		EventPopup eventPopup = this;
		// With eye tracking in use, a stored preference of 0 disables the gaze buttons and any
		// other value enables them; with no stored preference they are left as they were.
		if (EyeXCheck.UsingEyeTracking())
		{
			if (PlayerPrefs.HasKey("PREF_EYEX_event"))
			{
				if (PlayerPrefs.GetInt("PREF_EYEX_event") == 0)
				{
					eventPopup.SetEyeXComponents(false);
				}
				else
				{
					eventPopup.SetEyeXComponents(true);
				}
			}
		}
		else
		{
			eventPopup.SetEyeXComponents(false);
		}
		DisplayInput(false);
		if (brokeInput)
		{
			brokeInput.SetActive(false);
		}
		// The object named "cObject" is found once and cached, then hidden while the popup is
		// open; OnDisable shows it again.
		if (DisableCObjectOnEnable)
		{
			if (!cobject)
			{
				cobject = GameObject.Find("cObject");
			}
			if (cobject)
			{
				cobject.SetActive(false);
			}
		}
		if (HUBhotkeys != null)
		{
			// Menu hotkeys are switched off while the event is open and switched back on in
			// OnDisable.
			foreach (MenuHotkey menuHotkey in HUBhotkeys)
			{
				if (menuHotkey)
				{
					menuHotkey.IsActive = false;
				}
			}
		}
		if (PlayerControl.GetInstance())
		{
			PlayerControl.GetInstance().EventToggle(true);
		}
		// The game's event status is set to true here and to false in OnDisable, bracketing the
		// time the popup is visible.
		Game.SetEventStatus(true);
		if (TpNotifier.GetInstance())
		{
			TpNotifier.GetInstance().Hide();
		}
	}

	public virtual void DoOutro()
	{
		// Only raises the flag; the next Update runs OutroImages. isEnabled is cleared at once so
		// SM_Choice ignores clicks meanwhile.
		doOutro = true;
		isEnabled = false;
	}

	/// <summary>
	/// Attaches the calling event, cancels any pending outro, re-enables choices and clears all
	/// text ready for SetText calls.
	/// </summary>
	public virtual void CheckIntro(EventClass caller, bool shouldWeDoIntro)
	{
		@event = caller;
		doOutro = false;
		isEnabled = true;
		ClearAllText();
	}

	private void OutroImages()
	{
		image_characterAnim.enabled = false;
		// The portrait is pushed off-screen to the left and disabled before OutroComplete hands
		// control back to the event.
		int offScreenX = -1500;
		Vector3 localPosition = image_character.gameObject.transform.localPosition;
		localPosition.x = offScreenX;
		image_character.gameObject.transform.localPosition = localPosition;
		image_character.gameObject.SetActive(false);
		com.SetActive(false);
		OutroComplete();
	}

	public virtual void Show()
	{
		if (tooltip)
		{
			tooltip.hideTooltip();
		}
		// The hack panel is hidden on every Show unless the player is currently hacking.
		if (!HackingControl.GetInstance().PlayerIsHacking)
		{
			HideHack();
		}
		// The open sound plays only when the popup was actually hidden, so repeated Show calls
		// stay silent.
		if (!gameObject.activeInHierarchy)
		{
			if (!MP)
			{
				MP = MusicPlayer.GetInstance();
			}
			MP.PlayUiSound("event:/ui/gameplay_dialog_open");
			gameObject.SetActive(true);
		}
		if (TpNotifier.GetInstance())
		{
			TpNotifier.GetInstance().Hide();
		}
	}

	public virtual void OutroComplete()
	{
		if (!MP)
		{
			MP = MusicPlayer.GetInstance();
		}
		MP.PlayUiSound("event:/ui/gameplay_dialog_close");
		if (TpNotifier.GetInstance())
		{
			TpNotifier.GetInstance().PointCheck();
		}
		// @event must still be attached here; the event's own outro continues from this call.
		@event.OutroComplete_PhaseOne();
	}

	private void DoKeyChecks()
	{
		EventPopup eventPopup = this;
		// Keyboard choices are ignored while text input is shown or the player is in a vendor.
		if (inputActive)
		{
			return;
		}
		if (eventPopup.GetPlayerInVendor())
		{
			return;
		}
		// Choices fire on key release, from the top row or the keypad, and only for slots whose
		// text is not empty. Several keys released in one frame each send their code.
		if (Input.GetKeyUp(KeyCode.Alpha1) || Input.GetKeyUp(KeyCode.Keypad1))
		{
			if (choiceText_1.text != string.Empty)
			{
				@event.Parent_ChoiceMade(choiceCode_1);
			}
		}
		if (Input.GetKeyUp(KeyCode.Alpha2) || Input.GetKeyUp(KeyCode.Keypad2))
		{
			if (choiceText_2.text != string.Empty)
			{
				@event.Parent_ChoiceMade(choiceCode_2);
			}
		}
		if (Input.GetKeyUp(KeyCode.Alpha3) || Input.GetKeyUp(KeyCode.Keypad3))
		{
			if (choiceText_3.text != string.Empty)
			{
				@event.Parent_ChoiceMade(choiceCode_3);
			}
		}
		if (Input.GetKeyUp(KeyCode.Alpha4) || Input.GetKeyUp(KeyCode.Keypad4))
		{
			if (choiceText_4.text != string.Empty)
			{
				@event.Parent_ChoiceMade(choiceCode_4);
			}
		}
		if (Input.GetKeyUp(KeyCode.Alpha5) || Input.GetKeyUp(KeyCode.Keypad5))
		{
			if (choiceText_5.text != string.Empty)
			{
				@event.Parent_ChoiceMade(choiceCode_5);
			}
		}
		// Escape asks the attached event to take its exit option.
		if (Input.GetKeyUp(KeyCode.Escape) && (bool)@event)
		{
			@event.DoExitOption();
		}
	}

	public virtual void Update()
	{
		EventPopup eventPopup = this;
		if (brokeInput)
		{
			// The brokeInput object is shown whenever the body text is empty and hidden again once
			// text appears.
			if (text.text == string.Empty)
			{
				brokeInput.SetActive(true);
			}
			if (brokeInput.activeInHierarchy && text.text != string.Empty)
			{
				brokeInput.SetActive(false);
			}
		}
		eventPopup.DoKeyChecks();
		// The flag is cleared before OutroImages runs, so the outro happens only once per DoOutro
		// call.
		if (doOutro)
		{
			doOutro = false;
			eventPopup.OutroImages();
		}
		if (inEventHacking == true)
		{
			// Each bar moves toward its target at hackingFillSpeedMod units per second and is
			// clamped on overshoot. Example: from 1.0 to a 0.3 target at speed 1 it takes about
			// 0.7 seconds.
			if (hackHP_bar.fillAmount != hackHP_targetFill)
			{
				if (hackHP_bar.fillAmount > hackHP_targetFill)
				{
					hackHP_bar.fillAmount -= Time.deltaTime * hackingFillSpeedMod;
					if (hackHP_bar.fillAmount < hackHP_targetFill)
					{
						hackHP_bar.fillAmount = hackHP_targetFill;
					}
				}
				else if (hackHP_bar.fillAmount < hackHP_targetFill)
				{
					hackHP_bar.fillAmount += Time.deltaTime * hackingFillSpeedMod;
					if (hackHP_bar.fillAmount > hackHP_targetFill)
					{
						hackHP_bar.fillAmount = hackHP_targetFill;
					}
				}
			}
			if (hackMP_bar.fillAmount != hackMP_targetFill)
			{
				if (hackMP_bar.fillAmount > hackMP_targetFill)
				{
					hackMP_bar.fillAmount -= Time.deltaTime * hackingFillSpeedMod;
					if (hackMP_bar.fillAmount < hackMP_targetFill)
					{
						hackMP_bar.fillAmount = hackMP_targetFill;
					}
				}
				else if (hackMP_bar.fillAmount < hackMP_targetFill)
				{
					hackMP_bar.fillAmount += Time.deltaTime * hackingFillSpeedMod;
					if (hackMP_bar.fillAmount > hackMP_targetFill)
					{
						hackMP_bar.fillAmount = hackMP_targetFill;
					}
				}
			}
		}
	}

	public virtual void SetPlayerInVendor(bool f)
	{
		playerInVendor = f;
	}

	private bool GetPlayerInVendor()
	{
		return playerInVendor;
	}

	public virtual void SM_Choice(int id)
	{
		// Clicks are dropped between DoOutro and the next CheckIntro.
		if (!isEnabled)
		{
			return;
		}
		int choiceCode = 0;
		// Id 0 and unknown ids send code 0; ids 1 to 5 send the code that SetText stored for that
		// slot, e.g. id 3 sends choiceCode_3.
		switch (id)
		{
		case 0:
			break;
		case 1:
			choiceCode = choiceCode_1;
			break;
		case 2:
			choiceCode = choiceCode_2;
			break;
		case 3:
			choiceCode = choiceCode_3;
			break;
		case 4:
			choiceCode = choiceCode_4;
			break;
		case 5:
			choiceCode = choiceCode_5;
			break;
		default:
			choiceCode = 0;
			break;
		}
		MP.PlayUiPreset("clickHud");
		@event.Parent_ChoiceMade(choiceCode);
	}

	public virtual void SetText(int id, string @string, int code)
	{
		// Id 0 sets the body text and ids 1 to 5 set a choice slot and its code; other ids change
		// nothing and return at the check below.
		Text text = null;
		switch (id)
		{
		case 0:
			this.text.color = textDefaultColor;
			eventText = @string;
			this.text.text = @string;
			text = this.text;
			// Any running typing effect is stopped. It restarts only while the player is hacking,
			// and the hack colour is used only when a current node exists.
			if (autotyper != null)
			{
				autotyper.Stop();
				autotyper.enabled = false;
				if (HC == null)
				{
					HC = HackingControl.GetInstance();
				}
				if (HC.PlayerIsHacking == true)
				{
					if (HC.GetCurrentNode() != null)
					{
						this.text.color = textHackColor;
					}
					autotyper.enabled = true;
					StartCoroutine(autotyper.DoHackingTyper(eventText));
				}
			}
			break;
		case 1:
			choiceText_1.text = @string;
			choiceCode_1 = code;
			text = choiceText_1;
			break;
		case 2:
			choiceText_2.text = @string;
			choiceCode_2 = code;
			text = choiceText_2;
			break;
		case 3:
			choiceText_3.text = @string;
			choiceCode_3 = code;
			text = choiceText_3;
			break;
		case 4:
			choiceText_4.text = @string;
			choiceCode_4 = code;
			text = choiceText_4;
			break;
		case 5:
			choiceText_5.text = @string;
			choiceCode_5 = code;
			text = choiceText_5;
			break;
		}
		if (!text)
		{
			return;
		}
		// The text's parent object is shown only when text is present, so passing an empty string
		// hides a choice slot.
		if (text.text == string.Empty)
		{
			text.gameObject.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			text.gameObject.transform.parent.gameObject.SetActive(true);
		}
	}

	public virtual void ClearAllText()
	{
		// Resets the dialog between events: input hidden, body emptied, and all five choice slots
		// emptied, hidden and set back to white.
		DisplayInput(false);
		text.text = string.Empty;
		choiceText_1.text = string.Empty;
		choiceText_1.gameObject.transform.parent.gameObject.SetActive(false);
		choiceText_2.text = string.Empty;
		choiceText_2.gameObject.transform.parent.gameObject.SetActive(false);
		choiceText_3.text = string.Empty;
		choiceText_3.gameObject.transform.parent.gameObject.SetActive(false);
		choiceText_4.text = string.Empty;
		choiceText_4.gameObject.transform.parent.gameObject.SetActive(false);
		choiceText_5.text = string.Empty;
		choiceText_5.gameObject.transform.parent.gameObject.SetActive(false);
		for (int i = 1; i <= 5; i++)
		{
			SetChoiceColor(i, "white");
		}
	}

	public virtual void SetChoiceColor(int id, string color)
	{
		Text text = null;
		switch (id)
		{
		case 1:
			text = choiceText_1;
			break;
		case 2:
			text = choiceText_2;
			break;
		case 3:
			text = choiceText_3;
			break;
		case 4:
			text = choiceText_4;
			break;
		case 5:
			text = choiceText_5;
			break;
		}
		// Only "orange", "white" and "blue" change the colour; other names, null or an id outside
		// 1 to 5 leave it as it is.
		if (color != null && text != null)
		{
			if (color == "orange")
			{
				text.color = new Color(1f, 0.65f, 0.3f, 1f);
			}
			else if (color == "white")
			{
				text.color = new Color(1f, 1f, 1f, 1f);
			}
			else if (color == "blue")
			{
				text.color = new Color(0.3f, 0.8f, 1f, 1f);
			}
		}
	}

	public virtual void SetChoiceVisibility(int id, bool visible)
	{
		switch (id)
		{
		case 1:
			choiceText_1.gameObject.transform.parent.gameObject.SetActive(visible);
			break;
		case 2:
			choiceText_2.gameObject.transform.parent.gameObject.SetActive(visible);
			break;
		case 3:
			choiceText_3.gameObject.transform.parent.gameObject.SetActive(visible);
			break;
		case 4:
			choiceText_4.gameObject.transform.parent.gameObject.SetActive(visible);
			break;
		case 5:
			choiceText_5.gameObject.transform.parent.gameObject.SetActive(visible);
			break;
		}
	}

	public virtual void HideImage()
	{
		// The comms sprite is cleared first because SetImage does nothing while image_com.sprite
		// is set.
		SetComImage(null);
		SetImage(null);
	}

	public virtual void SetImage(GameObject image)
	{
		// A comms sprite takes priority, so character portraits are ignored while one is shown.
		if (image_com.sprite == null)
		{
			if (image)
			{
				// A copy with the same name as the requested prefab is already shown, so nothing
				// is redone.
				if ((bool)currentImage && currentImage.name == image.name)
				{
					return;
				}
				// A prefab with an Image component only lends its sprite to image_character at
				// 0.75 scale; any other prefab is instantiated off-screen and parented under
				// image_character at unit scale and zero position.
				Image component = image.GetComponent<Image>();
				if ((bool)component)
				{
					image_character.enabled = true;
					image_character.sprite = component.sprite;
					image_character.gameObject.SetActive(true);
					image_characterAnim.enabled = true;
					image_character.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
				}
				else
				{
					if ((bool)currentImage)
					{
						Destroy(currentImage);
					}
					currentImage = Instantiate(image, new Vector3(-1500, 0, 0), Quaternion.identity);
					currentImage.name = image.name;
					currentImage.transform.localScale = Vector3.one;
					image_character.transform.localScale = Vector3.one;
					image_character.enabled = false;
					image_character.gameObject.SetActive(true);
					image_characterAnim.enabled = true;
					currentImage.transform.SetParent(image_character.transform);
					currentImage.transform.localScale = Vector3.one;
					currentImage.transform.localPosition = Vector3.zero;
				}
			}
			else
			{
				if ((bool)currentImage)
				{
					Destroy(currentImage);
				}
				image_character.gameObject.SetActive(false);
			}
			// The background is moved to the last sibling so it is drawn after the other children.
			if (eventBg.activeInHierarchy)
			{
				eventBg.transform.SetAsLastSibling();
			}
		}
	}

	public virtual void SetComImage(Sprite image)
	{
		if (image)
		{
			image_com.sprite = image;
			com.SetActive(true);
		}
		else
		{
			image_com.sprite = null;
			com.SetActive(false);
		}
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void OnDisable()
	{
		// Undoes what OnEnable set up: hotkeys, player control and event status are restored,
		// images and coroutines are cleared, and "cObject" is shown again.
		ChromaControl.Reset();
		if (HUBhotkeys != null)
		{
			foreach (MenuHotkey menuHotkey in HUBhotkeys)
			{
				if (menuHotkey)
				{
					menuHotkey.IsActive = true;
				}
			}
		}
		HideImage();
		image_com.sprite = null;
		image_com.color = Color.white;
		image_character.sprite = null;
		if (PlayerControl.GetInstance())
		{
			PlayerControl.GetInstance().EventToggle(false);
		}
		Game.SetEventStatus(false);
		// This stops coroutines started on this component, such as the typing effect and both
		// shakes.
		StopAllCoroutines();
		if (currentImage)
		{
			Destroy(currentImage);
		}
		if ((bool)copiedText && copiedText.activeInHierarchy == true)
		{
			copiedText.SetActive(false);
		}
		if ((bool)brokeInput && brokeInput.activeInHierarchy == true)
		{
			brokeInput.SetActive(false);
		}
		if (DisableCObjectOnEnable)
		{
			if (!cobject)
			{
				cobject = GameObject.Find("cObject");
			}
			if (cobject && !cobject.activeInHierarchy)
			{
				cobject.SetActive(true);
			}
		}
	}

	public virtual void ShakeBg(float duration)
	{
		if (bgShaker)
		{
			// The background shaker is disabled in Awake, so it is enabled here before its
			// coroutine starts.
			bgShaker.enabled = true;
			StartCoroutine(bgShaker.SM_Shake(duration));
		}
	}

	public virtual void DoScreenShake(float i, float d, Color c)
	{
		if (eventShaker)
		{
			StartCoroutine(eventShaker.DoShake(i, d, c));
		}
	}

	/// <summary>
	/// Returns the cached instance, or else searches the scene, then asks PlayerMain; it can still
	/// return null if neither finds one.
	/// </summary>
	public static EventPopup GetInstance()
	{
		if (_instance == null)
		{
			_instance = (EventPopup)FindObjectOfType(typeof(EventPopup));
			if (!_instance && PlayerMain.GetInstance())
			{
				_instance = PlayerMain.GetInstance().GetEventPopUp();
			}
		}
		return _instance;
	}

	/// <summary>
	/// The event currently driving the dialog; set by CheckIntro and read by the choice, outro and
	/// debug methods.
	/// </summary>
	public EventClass @event;

	public string eventText = string.Empty;

	[HideInInspector]
	public string triggerName = string.Empty;

	[HideInInspector]
	public string parsedEvent = string.Empty;

	[HideInInspector]
	public string choiceMade = string.Empty;

	private bool doIntro = true;

	private bool doOutro;

	public Image image_character;

	public Animator image_characterAnim;

	public Image image_com;

	public GameObject com;

	private GameObject currentImage;

	public Text text;

	public Color textDefaultColor;

	public Color textHackColor;

	public Text choiceText_1;

	/// <summary>
	/// Each choiceCode_n is the value sent to the event when slot n is picked, and is set with the
	/// slot's text in SetText.
	/// </summary>
	public int choiceCode_1;

	public Text choiceText_2;

	public int choiceCode_2;

	public Text choiceText_3;

	public int choiceCode_3;

	public Text choiceText_4;

	public int choiceCode_4;

	public Text choiceText_5;

	public int choiceCode_5;

	public GameObject eventBg;

	public GameObject bg;

	public TabShake bgShaker;

	public TabShake eventShaker;

	public GameObject inputUi;

	public InputField input;

	public Text inputPlaceholder;

	[HideInInspector]
	public EventOption_InputField inputEventOption;

	private bool inputActive;

	/// <summary>
	/// Gate for SM_Choice; cleared by Awake and DoOutro, set by CheckIntro.
	/// </summary>
	private bool isEnabled = true;

	public MenuHotkey[] HUBhotkeys;

	public UIItem_Tooltip tooltip;

	public bool DisableCObjectOnEnable;

	private GameObject cobject;

	public GameObject brokeInput;

	public string bugReportURL = string.Empty;

	public GameObject copiedText;

	public Canvas canvas;

	public Camera cam;

	public bool doJogging;

	private MusicPlayer MP;

	public GameObject faction_display;

	public Transform faction_grid;

	public UIFactionReputation faction_itemPrefab;

	private string show_bossFaction = string.Empty;

	private bool show_enemies;

	private bool show_friendly;

	private bool show_allies;

	public Text faction_text;

	public Text faction_title;

	public EventClass faction_selectedEvent;

	public EventClass faction_cancelEvent;

	public EventClass faction_failEvent;

	/// <summary>
	/// The event that opened the faction picker, passed as the source of state in every
	/// TriggerEventClass call.
	/// </summary>
	private EventClass faction_callingEvent;

	private List<UIFactionReputation> icons = new List<UIFactionReputation>();

	public Faction FACT_UFP;

	public Faction FACT_Accord;

	public Faction FACT_Other;

	public HackingControl HC;

	public GameObject hackObject;

	public Image hackBase;

	public Image hackIcon;

	public Text hackText;

	public ParticleSystem hackParticle;

	public GameObject hackingStatsContainer;

	public Text hackName;

	public Image hackHP_bar;

	/// <summary>
	/// Target fill ratios for the hack bars, from 0 to 1, set by RefreshHackStats and approached in
	/// Update.
	/// </summary>
	private float hackHP_targetFill = 1f;

	public GameObject hackHP_critical;

	public Text hackHP_text;

	public Image hackMP_bar;

	private float hackMP_targetFill = 1f;

	public GameObject hackMP_critical;

	public Text hackMP_text;

	private PlayerInfo PI;

	public bool inEventHacking;

	public float hackingFillSpeedMod = 1f;

	public GameObject objective_container;

	public Text objective_title;

	public Text objective_body;

	public Image objective_image;

	public Sprite objective_progress;

	public Sprite objective_complete;

	public ActivatableButton[] EYEX_button;

	/// <summary>
	/// While true, DoKeyChecks ignores all keyboard choices.
	/// </summary>
	private bool playerInVendor;

	public AutoTyper autotyper;

	/// <summary>
	/// The shared instance is static and kept out of serialization; it is set in Awake or
	/// GetInstance.
	/// </summary>
	[NonSerialized]
	private static EventPopup _instance;
}
