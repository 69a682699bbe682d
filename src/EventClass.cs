/*
 * Runs one branching text event: it shows a popup with a main passage and up to a handful of
 * choice buttons, runs the effects attached to the event and to each chosen option, and ends the
 * event by notifying its trigger, the mission and the hub. Entry comes through SM_Enter_Parent
 * (first entry from a trigger) or SM_Enter (re-entry). Both apply the event effects, set up the
 * images and then fill slot 0 with the main text and later slots with valid options. All text
 * passes through CheckReplace, which fills class-voiced {SAY_...} tags, and then ParseString,
 * which swaps each {command} for a value from ParseCommand. A choice flows through
 * Parent_ChoiceMade to ChoiceMade and the option's own ApplyEffects and EvaluateChoice, and
 * Resolve closes the event after the popup's outro. In the editor, OnDrawGizmos draws the event as
 * a box joined by lines to its options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class EventClass : MonoBehaviour
{
	/// <summary>
	/// Editor-only switch for OnDrawGizmos; DumpEditorComponents turns it off at runtime.
	/// </summary>
	public bool drawGizmos;

	[HideInInspector]
	public string triggerName;

	public GameObject node;

	/// <summary>
	/// Scratch list, reassigned by each party query below with the party list that query needs; its
	/// contents are not kept between calls.
	/// </summary>
	protected List<PlayerCharacter> playerParty;

	private PlayerCharacter tempCharacter;

	/// <summary>
	/// Input gate: Parent_ChoiceMade drops clicks while this is false, so a choice cannot run again
	/// while one is still being handled.
	/// </summary>
	public bool isEnabled;

	public bool doIntro;

	public bool isRepeatable;

	/// <summary>
	/// When true, SetMainText writes the fully resolved text back into mainText, so random names
	/// and words chosen on first display stay the same on later displays.
	/// </summary>
	public bool lockInitialText;

	public GameObject imageLeft;

	public Sprite comImage;

	/// <summary>
	/// Holds the image that SetComImageOverride replaced; GeneratePopup puts it back after one use.
	/// </summary>
	private Sprite cacheComImage;

	/// <summary>
	/// Terminal that opened this event; SM_TerminalActivated disables it and OutroComplete_PhaseOne
	/// enables it again.
	/// </summary>
	public Terminal callingTerminal;

	public GameObject popUp;

	public EventTrigger trigger;

	/// <summary>
	/// Shared popup that renders all text, choices and images; GeneratePopup fetches it if it is
	/// not set.
	/// </summary>
	public EventPopup popUpScript;

	public string mainText;

	private string main_parsedString;

	public Text textInput;

	protected RectTransform trans;

	public float textBoxSize;

	public float optionsXOffset;

	public float textBox_heightMod;

	public float textBox_widthMod;

	/// <summary>
	/// Choice nodes in display order; an option's index in this array is the code passed to the
	/// popup and received back by ChoiceMade.
	/// </summary>
	public EventOption[] options;

	[HideInInspector]
	public List<TemplateNPC> npcArray;

	[HideInInspector]
	public string nameCached;

	[HideInInspector]
	public Faction factionCached;

	[HideInInspector]
	public int creditCached;

	[HideInInspector]
	public string nameRandom_cached;

	private string classCached;

	private string cachedString;

	private InventoryItem itemReference;

	private Enemy_AI_Explore _encounterAI;

	protected PlayerControl playerControl;

	private string TAG_Success;

	private string TAG_Fail;

	public CharacterClass.ClassName firstSpeaker;

	/// <summary>
	/// Extra text set by AddTempText; SetMainText parses it, appends it once and then clears it.
	/// </summary>
	private string tempText;

	private bool dumped;

	/// <summary>
	/// Seed counter for the excluding random-name overload; zero means it has not been seeded yet.
	/// </summary>
	private float randoSeed;

	private bool gizmoCheck;

	/// <summary>
	/// Set by CheckReplace_ForClass when the text holds no {SAY tag, so CheckReplace skips the
	/// remaining classes.
	/// </summary>
	private bool noSay;

	/// <summary>
	/// commandLength, resultPhrase, command, indexStart and indexEnd are working fields for
	/// ParseString; they are overwritten on each recursive step.
	/// </summary>
	private int commandLength;

	private string resultPhrase;

	private string command;

	private int indexStart;

	private int indexEnd;

	/// <summary>
	/// Primary-objective casts filled once by ParseCommand; at most one of them is non-null for a
	/// given objective.
	/// </summary>
	private Objective_Assassinate obj_assassinate;

	private Objective_Collect obj_collect;

	private Objective_DefendLocation obj_defendLoc;

	private Objective_DefendNPC obj_defendNPC;

	private Objective_Escort obj_escort;

	private Objective_Exterminate obj_exterminate;

	private Objective_Hunt obj_hunt;

	private Objective_Interact obj_interact;

	private Objective_Retrieve obj_retrieve;

	/// <summary>
	/// Set after the first ParseCommand call so the objective casts run only once per event object.
	/// </summary>
	private bool obj_determined;

	/// <summary>
	/// Field defaults for a new component; the two TAG strings are rich-text color markup shown for
	/// {SUCCESS} and {FAIL}.
	/// </summary>
	public EventClass()
	{
		drawGizmos = true;
		triggerName = string.Empty;
		playerParty = new List<PlayerCharacter>();
		isEnabled = true;
		textBoxSize = 200f;
		optionsXOffset = 40f;
		textBox_heightMod = 10f;
		textBox_widthMod = 10f;
		options = new EventOption[0];
		npcArray = new List<TemplateNPC>();
		nameCached = "null";
		creditCached = -1;
		nameRandom_cached = "null";
		cachedString = string.Empty;
		TAG_Success = "<color=#72CaEe>[SUCCESS]</color>";
		TAG_Fail = "<color=#feaf35>[FAIL]</color>";
		tempText = string.Empty;
	}

	public virtual void SM_ShareInputText(string s)
	{
		SetCachedString(s);
	}

	public virtual void SetCachedString(string s)
	{
		cachedString = s;
	}

	public virtual void SetItemReference(InventoryItem i)
	{
		itemReference = i;
	}

	public virtual InventoryItem GetItemReference()
	{
		return itemReference;
	}

	/// <summary>
	/// Fetches the PlayerControl singleton lazily and reuses it while the stored reference is
	/// alive.
	/// </summary>
	protected virtual PlayerControl PC()
	{
		if (!playerControl)
		{
			playerControl = PlayerControl.GetInstance();
		}
		return playerControl;
	}

	/// <summary>
	/// Runs the first EventOption_Default whose exitOnSelect is true, as if the player picked it.
	/// The loop stops at that option even when ChoiceIsValid fails, so at most one exit option is
	/// tried; options of other types are skipped.
	/// </summary>
	public virtual void DoExitOption()
	{
		bool exitValue = true;
		int i = 0;
		for (int length = options.Length; i < length; i++)
		{
			if ((bool)options[i])
			{
				EventOption_Default eventOption_Default = options[i] as EventOption_Default;
				if ((bool)eventOption_Default && eventOption_Default.exitOnSelect == exitValue)
				{
					if (eventOption_Default.ChoiceIsValid())
					{
						if ((bool)popUpScript)
						{
							// Records the chosen option's object name on the popup before its
							// effects run.
							popUpScript.choiceMade = eventOption_Default.gameObject.name;
						}
						ClearAllText();
						eventOption_Default.ApplyEffects(this);
						eventOption_Default.EvaluateChoice(this);
					}
					isEnabled = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Copies cached event state (faction, credit, name, NPCs, encounter AI, item) into another
	/// event. The NPC list is copied into a new list, so later changes to either list do not reach
	/// the other; the NPC objects themselves are shared.
	/// </summary>
	public virtual void TransferTo(EventClass e)
	{
		if ((bool)e)
		{
			e.factionCached = factionCached;
			e.creditCached = creditCached;
			e.nameCached = nameCached;
			e.npcArray = new List<TemplateNPC>(npcArray);
			e.SetEncounterAI(GetEncounterAI());
			e.SetItemReference(GetItemReference());
		}
	}

	public virtual void SetFirstSpeaker(CharacterClass.ClassName s)
	{
		firstSpeaker = s;
	}

	/// <summary>
	/// Strips editor helpers and then moves the object 5000 units up on Y; the y and
	/// appliedPosition locals only hold steps of that assignment.
	/// </summary>
	public virtual void Start()
	{
		DumpEditorComponents();
		float raisedY = base.gameObject.transform.position.y + 5000;
		Vector3 position = base.gameObject.transform.position;
		float y;
		position.y = (y = raisedY);
		Vector3 appliedPosition = base.gameObject.transform.position = position;
	}

	public virtual void InitClass(Storyteller teller)
	{
		Init();
		DumpEditorComponents();
	}

	/// <summary>
	/// Returns the cached RectTransform, looking it up or adding one on first use, so callers never
	/// get null from a live object.
	/// </summary>
	public virtual RectTransform GetTrans()
	{
		RectTransform result;
		if ((bool)trans)
		{
			result = trans;
		}
		else
		{
			trans = base.gameObject.GetComponent<RectTransform>();
			if (!trans)
			{
				trans = base.gameObject.AddComponent<RectTransform>();
			}
			result = trans;
		}
		return result;
	}

	public virtual void Init()
	{
		DumpEditorComponents();
	}

	/// <summary>
	/// Grows options by one element and puts the new option last. Example: with 3 options, a
	/// 4-element array is built, indices 0–2 are copied and the new option goes to index 3.
	/// </summary>
	public virtual void AddOption(EventOption newOption)
	{
		EventOption[] newOptions = new EventOption[options.Length + 1];
		for (int i = 0; i < options.Length; i++)
		{
			newOptions[i] = options[i];
		}
		newOptions[newOptions.Length - 1] = newOption;
		options = newOptions;
	}

	/// <summary>
	/// Removes editor-only parts at runtime: the label Text component used by the gizmo view, each
	/// option's own editor parts, and gizmo drawing.
	/// </summary>
	public virtual void DumpEditorComponents()
	{
		if (dumped)
		{
			return;
		}
		if ((bool)textInput)
		{
			UnityEngine.Object.Destroy(textInput);
		}
		if (!RuntimeServices.EqualityOperator(options, null) && Extensions.get_length(options) > 0)
		{
			foreach (EventOption eventOption in options)
			{
				if (eventOption != null)
				{
					eventOption.DumpEditorComponents();
				}
			}
		}
		drawGizmos = false;
	}

	public virtual void CreateObjective(string objective, string phrase)
	{
		Storyteller.CreateObjective(objective, phrase);
	}

	/// <summary>
	/// First entry into the event from a trigger. It falls back to an EventTrigger on the same
	/// object, takes that trigger's NPC list, and deactivates the trigger unless the event is
	/// repeatable. It then prepares the storyteller helpers, runs effects, images and popup, and
	/// locks the player in the "event" state with traps updated using false. Slot 0 gets the main
	/// text; active, valid options fill slots 1 to 4, and the loop returns once slot reaches 5.
	/// Example: options [inactive A, null, valid B, valid special C] give B in slot 1 (white) and C
	/// in slot 2 (blue).
	/// </summary>
	public virtual void SM_Enter_Parent(EventTrigger trig)
	{
		bool specialValue = true;
		if (!trig)
		{
			trig = base.gameObject.GetComponent<EventTrigger>();
		}
		if ((bool)trig)
		{
			// A new list is built so that later edits here do not change the trigger's own list.
			npcArray = new List<TemplateNPC>(trig.npcArray);
		}
		ContextualCursor.ClearContextTextImmediate();
		trigger = trig;
		if (!isRepeatable && trigger != null)
		{
			trigger.IsActive = false;
		}
		Storyteller.GetInstance().InitEventHelpers();
		ApplyEffects();
		ImageCheck();
		GeneratePopup();
		if ((bool)popUpScript)
		{
			popUpScript.Show();
			popUpScript.CanvasJog();
		}
		if ((bool)PC())
		{
			PlayerControl.SetIsLocked(isLocked: true);
			PC().ResetContextCursor();
			PC().UpdateGameState("event");
			Game.Traps_DoUpdate(PlayerControl.GetCurrentRoom(), false);
		}
		SetMainText(0, mainText, 0);
		int optionIndex = 0;
		int slot = 1;
		for (optionIndex = 0; optionIndex < Extensions.get_length(options); optionIndex++)
		{
			if (slot >= 5)
			{
				return;
			}
			if (!options[optionIndex])
			{
				continue;
			}
			if (!options[optionIndex].isActive)
			{
				continue;
			}
			if (options[optionIndex].Validate())
			{
				options[optionIndex].trigger = trigger;
				// The option's array index is passed as the code, so the chosen slot maps back to
				// options[optionIndex] in ChoiceMade.
				SetText(slot, options[optionIndex].GetMainText(this), optionIndex);
				if (options[optionIndex].isSpecial == specialValue)
				{
					SetChoiceColor(slot, "blue");
				}
				else
				{
					SetChoiceColor(slot, "white");
				}
				slot++;
			}
		}
	}

	/// <summary>
	/// Re-entry into an event whose popup already exists: it runs effects and images and locks the
	/// player, but does not touch the trigger, NPC list or game state. It fills up to six option
	/// slots (it returns once slot passes 6) where SM_Enter_Parent fills four.
	/// </summary>
	public virtual void SM_Enter()
	{
		ApplyEffects();
		ImageCheck();
		if ((bool)popUpScript)
		{
			popUpScript.Show();
			popUpScript.CanvasJog();
		}
		if ((bool)PC())
		{
			PlayerControl.SetIsLocked(isLocked: true);
		}
		SetMainText(0, mainText, 0);
		int optionIndex = 0;
		int slot = 1;
		for (optionIndex = 0; optionIndex < Extensions.get_length(options); optionIndex++)
		{
			if (slot > 6)
			{
				return;
			}
			if (options[optionIndex] == null)
			{
				continue;
			}
			if (!options[optionIndex].isActive)
			{
				continue;
			}
			if (options[optionIndex].Validate())
			{
				options[optionIndex].trigger = trigger;
				SetText(slot, options[optionIndex].GetMainText(this), optionIndex);
				if (options[optionIndex].isSpecial)
				{
					SetChoiceColor(slot, "blue");
				}
				else
				{
					SetChoiceColor(slot, "white");
				}
				slot++;
			}
		}
	}

	public virtual void HideImage()
	{
		comImage = null;
		if ((bool)popUpScript)
		{
			popUpScript.HideImage();
		}
	}

	/// <summary>
	/// Picks the portrait. An imageLeft object named after a party class is replaced by the
	/// matching party member's event sprite, with the sprite variant chosen by gender. Any other
	/// imageLeft object is shown as it is, and a comImage set anywhere wins over both. Example:
	/// "EVENT_Soldier_Female" maps to Soldier, and the Soldier in the party supplies the sprite.
	/// </summary>
	private void ImageCheck()
	{
		CharacterClass.ClassName className = default(CharacterClass.ClassName);
		if ((bool)imageLeft)
		{
			string imageName = imageLeft.name;
			if (imageName == "EVENT_Hacker_Female" || imageName == "EVENT_Hacker_Male")
			{
				className = CharacterClass.ClassName.Hacker;
			}
			else if (imageName == "EVENT_Engineer_Female" || imageName == "EVENT_Engineer_Male")
			{
				className = CharacterClass.ClassName.Engineer;
			}
			else if (imageName == "EVENT_ForcePsyker_Female" || imageName == "EVENT_ForcePsyker_Male")
			{
				className = CharacterClass.ClassName.ForcePsyker;
			}
			else if (imageName == "EVENT_VoidPsyker_Female" || imageName == "EVENT_VoidPsyker_Male")
			{
				className = CharacterClass.ClassName.VoidPsyker;
			}
			else if (imageName == "EVENT_Soldier_Female" || imageName == "EVENT_Soldier_Male")
			{
				className = CharacterClass.ClassName.Soldier;
			}
			else if (imageName == "EVENT_Smuggler_Female" || imageName == "EVENT_Smuggler_Male")
			{
				className = CharacterClass.ClassName.Smuggler;
			}
			else if (imageName == "EVENT_Cyberninja_Female" || imageName == "EVENT_Cyberninja_Male")
			{
				className = CharacterClass.ClassName.Cyberninja;
			}
			else if (imageName == "EVENT_Prototype" || imageName == "EVENT_Prototype_Male" || imageName == "EVENT_Prototype_Female")
			{
				className = CharacterClass.ClassName.Prototype;
			}
			else if (imageName == "EVENT_Riggo" || imageName == "EVENT_Riggo_Male" || imageName == "EVENT_Riggo_Female")
			{
				className = CharacterClass.ClassName.Riggo;
			}
		}
		// A name that matched none of the checks leaves className at the enum's default value,
		// which this test treats as no class.
		if (className != default(CharacterClass.ClassName))
		{
			PlayerCharacter partyMember_ByClass = Game.GetPlayerInfo().Party.GetPartyMember_ByClass(className);
			if ((bool)partyMember_ByClass)
			{
				// A non-male character gets the variant fetched with true, and a male character
				// gets the one fetched with false.
				comImage = ((!(partyMember_ByClass.GetGender() == "Male")) ? partyMember_ByClass.GetSpriteFor("event", true) : partyMember_ByClass.GetSpriteFor("event", false));
			}
			popUpScript.SetImage(null);
		}
		else if ((bool)imageLeft && (bool)popUpScript)
		{
			popUpScript.SetImage(imageLeft);
		}
		if (comImage != null && (bool)popUpScript)
		{
			popUpScript.SetImage(null);
			popUpScript.SetComImage(comImage);
		}
	}

	/// <summary>
	/// Runs every EventEffect component on this object in component order and logs each one; null
	/// entries are skipped.
	/// </summary>
	private void ApplyEffects()
	{
		EventEffect[] effects = null;
		effects = base.gameObject.GetComponents<EventEffect>();
		int i = 0;
		for (int length = effects.Length; i < length; i++)
		{
			if ((bool)effects[i])
			{
				effects[i].TriggerEffect(this);
				effects[i].LogTrigger();
			}
		}
	}

	/// <summary>
	/// Disables the terminal while the event is open; OutroComplete_PhaseOne enables it again.
	/// </summary>
	public virtual void SM_TerminalActivated(Terminal caller)
	{
		callingTerminal = caller;
		caller.enabled = false;
	}

	/// <summary>
	/// Guards ChoiceMade with isEnabled, so a second click that arrives while a choice is being
	/// processed is logged and ignored.
	/// </summary>
	public virtual void Parent_ChoiceMade(int ec)
	{
		if (!isEnabled)
		{
			print("EventClass - ignoring input");
			return;
		}
		isEnabled = false;
		ChoiceMade(ec);
		isEnabled = true;
	}

	public virtual void ClearAllText()
	{
		popUpScript.ClearAllText();
	}

	/// <summary>
	/// Runs the option at index ec: it records the choice on the popup, clears the popup text,
	/// applies the option's effects and then lets the option decide what follows. An invalid choice
	/// does nothing except re-enable input. An ec outside the options array throws.
	/// </summary>
	public virtual void ChoiceMade(int ec)
	{
		if (options[ec] != null && (bool)options[ec].gameObject)
		{
			if (options[ec].ChoiceIsValid())
			{
				if ((bool)popUpScript)
				{
					popUpScript.choiceMade = options[ec].gameObject.name;
				}
				ClearAllText();
				options[ec].ApplyEffects(this);
				options[ec].EvaluateChoice(this);
			}
			isEnabled = true;
		}
	}

	/// <summary>
	/// Starts the popup outro and then finishes the event the hacking way or the normal way,
	/// depending on whether the player is hacking.
	/// </summary>
	public virtual void Resolve()
	{
		DoOutro();
		if (!HackingControl.GetInstance().PlayerIsHacking)
		{
			EventComplete();
		}
		else
		{
			HackEventComplete();
		}
	}

	public virtual void SetImage(GameObject i)
	{
		imageLeft = i;
	}

	public virtual void SetComImage(Sprite i)
	{
		comImage = i;
	}

	/// <summary>
	/// Swaps in a portrait for the next GeneratePopup only. The current image is saved first (only
	/// when one is set), and GeneratePopup restores it after pushing the override.
	/// </summary>
	public virtual void SetComImageOverride(Sprite i)
	{
		if ((bool)comImage)
		{
			cacheComImage = comImage;
		}
		comImage = i;
	}

	/// <summary>
	/// Fetches the shared popup if none is held, passes it the images and runs its intro check. It
	/// then restores any image saved by SetComImageOverride, so an override lasts one popup build.
	/// </summary>
	public virtual void GeneratePopup()
	{
		if (!popUpScript)
		{
			popUpScript = EventPopup.GetInstance();
			popUpScript.triggerName = triggerName;
			popUpScript.Show();
		}
		popUp = popUpScript.gameObject;
		if ((bool)imageLeft)
		{
			popUpScript.SetImage(imageLeft);
		}
		if ((bool)comImage)
		{
			popUpScript.SetComImage(comImage);
		}
		popUpScript.CheckIntro(this, doIntro);
		if ((bool)cacheComImage)
		{
			comImage = cacheComImage;
			cacheComImage = null;
		}
	}

	/// <summary>
	/// Unlocks or locks player input through Storyteller, and only while a PlayerControl instance
	/// exists.
	/// </summary>
	public virtual void SetPlayerLock(bool locked)
	{
		if ((bool)PlayerControl.GetInstance())
		{
			Storyteller.SetIsLocked(locked);
		}
	}

	/// <summary>
	/// Normal end of an event: it unlocks the player, tells the trigger, updates traps in the
	/// current room with true (entry used false), ends the hub event and refreshes mission status.
	/// Each step is skipped when its singleton is missing.
	/// </summary>
	public virtual void EventComplete()
	{
		SetPlayerLock(locked: false);
		if ((bool)trigger)
		{
			trigger.EventComplete();
		}
		if ((bool)PlayerControl.GetInstance())
		{
			Game.Traps_DoUpdate(PlayerControl.GetCurrentRoom(), true);
		}
		if ((bool)HubControl.GetInstance())
		{
			HubControl.GetInstance().EventEnded();
		}
		if ((bool)Game.GetMission())
		{
			Game.GetMission().UpdateStatus();
		}
	}

	/// <summary>
	/// End of an event raised while hacking: it leaves the player lock and traps alone and hides
	/// the hacking interaction instead.
	/// </summary>
	public virtual void HackEventComplete()
	{
		if ((bool)trigger)
		{
			trigger.EventComplete();
		}
		if ((bool)Game.GetMission())
		{
			Game.GetMission().UpdateStatus();
		}
		HackingControl._instance.HideInteraction();
	}

	public virtual void DoOutro()
	{
		popUpScript.DoOutro();
	}

	/// <summary>
	/// Called when the outro ends. It re-enables the calling terminal, hides the popup and re-opens
	/// input, then runs phase two.
	/// </summary>
	public virtual void OutroComplete_PhaseOne()
	{
		if (callingTerminal != null)
		{
			callingTerminal.enabled = true;
		}
		popUpScript.Hide();
		isEnabled = true;
		OutroComplete_PhaseTwo();
	}

	/// <summary>
	/// When the current hub location is "hub", travels back to the hub.
	/// </summary>
	public virtual void OutroComplete_PhaseTwo()
	{
		if (HubControl._instance != null && HubControl._instance.GetLocation() == "hub")
		{
			HubControl._instance.TravelTo("hub");
		}
	}

	/// <summary>
	/// Fills one choice slot after resolving {SAY} tags and then {commands}; the order matters
	/// because CheckReplace only handles {SAY_...} tags and ParseString would otherwise treat them
	/// as unknown commands.
	/// </summary>
	public virtual void SetText(int id, string t, int code)
	{
		string text = CheckReplace(t);
		text = ParseString(text);
		popUpScript.SetText(id, text, code);
	}

	/// <summary>
	/// Builds slot 0's text. "RandomClass" is first lowered to "randomClass", and each
	/// "randomClass" is replaced by the internal class name of a random living party member. The
	/// text then goes through the {SAY} and {command} passes. Pending tempText gets the same
	/// treatment and is appended once. Example: "{nameRandomClass}" becomes "{nameSoldier}" when a
	/// Soldier is drawn, and that then resolves to the Soldier's name.
	/// </summary>
	public virtual void SetMainText(int id, string t, int code)
	{
		if ((bool)popUpScript)
		{
			popUpScript.parsedEvent = base.gameObject.name;
		}
		main_parsedString = t;
		string randomClassName = string.Empty;
		if (t.Contains("RandomClass"))
		{
			t = t.Replace("RandomClass", "randomClass");
		}
		if (t.Contains("randomClass"))
		{
			randomClassName = Game.GetPlayerInfo().Party.GetRandomPartyMember_Living().Class.InternalName.ToString();
			main_parsedString = t.Replace("randomClass", randomClassName);
		}
		main_parsedString = CheckReplace(main_parsedString);
		main_parsedString = ParseString(main_parsedString);
		// Stores the resolved text back so later redisplays skip the random picks.
		if (lockInitialText)
		{
			mainText = main_parsedString;
		}
		if (tempText != string.Empty)
		{
			if (tempText.Contains("randomClass"))
			{
				randomClassName = Game.GetPlayerInfo().Party.GetRandomPartyMember_Living().Class.InternalName.ToString();
				tempText = tempText.Replace("randomClass", randomClassName);
			}
			tempText = CheckReplace(tempText);
			tempText = ParseString(tempText);
			main_parsedString = main_parsedString + tempText;
			tempText = string.Empty;
		}
		popUpScript.SetText(id, main_parsedString, code);
	}

	/// <summary>
	/// Replaces, not appends to, any pending extra text; it is shown on the next SetMainText call.
	/// </summary>
	public virtual void AddTempText(string t)
	{
		tempText = t;
	}

	public virtual void SetChoiceVisibility(int id, bool visible)
	{
		popUpScript.SetChoiceVisibility(id, visible);
	}

	public virtual void SetChoiceColor(int id, string color)
	{
		popUpScript.SetChoiceColor(id, color);
	}

	public virtual void ShakeBg(float duration)
	{
		popUpScript.ShakeBg(duration);
	}

	public virtual bool REQ_HasQuest(string questName)
	{
		return Storyteller.GetPlayerMain().HasQuest(questName);
	}

	/// <summary>
	/// True only when a living party member has the given internal class name. During a mission
	/// only the selected characters count; outside a mission all living characters count.
	/// </summary>
	public virtual bool REQ_DoesPartyContainClass(string className)
	{
		bool aliveValue = true;
		if ((bool)Game.GetMission())
		{
			playerParty = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		}
		else
		{
			playerParty = Game.GetPlayerInfo().Party.GetAllCharacters_Living();
		}
		bool result = false;
		// The list is enumerated untyped, so each item is coerced to PlayerCharacter before the
		// checks.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(playerParty);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is PlayerCharacter))
			{
				current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
			}
			PlayerCharacter playerCharacter = (PlayerCharacter)current;
			if ((bool)playerCharacter && playerCharacter.Class.InternalName.ToString() == className && playerCharacter.GetIsAlive() == aliveValue)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	public virtual PlayerCharacter GetPlayerCharacterByClass(string className)
	{
		return GetPlayerCharacterByClass(className, useAllCharacters: false);
	}

	/// <summary>
	/// Returns the first living member with the given class name, or null. By default it searches
	/// the selected characters; useAllCharacters searches all living ones.
	/// </summary>
	public virtual PlayerCharacter GetPlayerCharacterByClass(string className, bool useAllCharacters)
	{
		bool aliveValue = true;
		if (useAllCharacters)
		{
			playerParty = Game.GetPlayerInfo().Party.GetAllCharacters_Living();
		}
		else
		{
			playerParty = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		}
		PlayerCharacter result = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(playerParty);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is PlayerCharacter))
			{
				current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
			}
			PlayerCharacter playerCharacter = (PlayerCharacter)current;
			if ((bool)playerCharacter && playerCharacter.Class.InternalName.ToString() == className && playerCharacter.GetIsAlive() == aliveValue)
			{
				result = playerCharacter;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Gender of the first selected member with the class, alive or not. It returns "Male" when
	/// there is none, so pronoun commands for a missing class give the male form.
	/// </summary>
	public virtual string GetPlayerCharacterGenderByClass(string className)
	{
		playerParty = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		string result = "Male";
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(playerParty);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is PlayerCharacter))
			{
				current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
			}
			PlayerCharacter playerCharacter = (PlayerCharacter)current;
			if ((bool)playerCharacter && playerCharacter.Class.InternalName.ToString() == className)
			{
				result = playerCharacter.GetGender();
				break;
			}
		}
		return result;
	}

	public virtual string GetHeroName(bool highlight)
	{
		return (!highlight) ? Game.GetPlayerInfo().Party.GetHero().GetName() : ("<color=#72CaEe>" + Game.GetPlayerInfo().Party.GetHero().GetName() + "</color>");
	}

	/// <summary>
	/// Searches all living characters and returns the name, or null when no one has the class. With
	/// highlight, the name is wrapped in a color tag, and a null name leaves the tag empty.
	/// </summary>
	public virtual string GetPartyMemberName(string className, bool highlight)
	{
		playerParty = Game.GetPlayerInfo().Party.GetAllCharacters_Living();
		string name = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(playerParty);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is PlayerCharacter))
			{
				current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
			}
			PlayerCharacter playerCharacter = (PlayerCharacter)current;
			if ((bool)playerCharacter && playerCharacter.Class.InternalName.ToString() == className)
			{
				name = playerCharacter.GetName();
				UnityRuntimeServices.Update(enumerator, playerCharacter);
				break;
			}
		}
		if (highlight)
		{
			name = "<color=#72CaEe>" + name + "</color>";
		}
		return name;
	}

	/// <summary>
	/// The hero's doc name when the hero is among the selected characters, otherwise the doc name
	/// of a random selected member; "chum" when none are selected.
	/// </summary>
	public virtual string GetDocClassName()
	{
		playerParty = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		if (playerParty.Count < 0)
		{
			playerParty.Add(Game.GetPlayerInfo().Party.GetHero());
		}
		string result;
		if (playerParty.Count > 0)
		{
			result = ((!playerParty.Contains(Game.GetPlayerInfo().Party.GetHero())) ? playerParty[UnityEngine.Random.Range(0, playerParty.Count)].Class.GetDocName() : Game.GetPlayerInfo().Party.GetHero().Class.GetDocName());
		}
		else
		{
			string fallback = "chum";
			result = fallback;
		}
		return result;
	}

	/// <summary>
	/// Picks a random selected, living character that is a player character and stores the name in
	/// nameRandom_cached. It returns an empty string when there is no candidate.
	/// </summary>
	public virtual string GetRandomPartyMemberName()
	{
		playerParty = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living();
		List<PlayerCharacter> players = new List<PlayerCharacter>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(playerParty);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is PlayerCharacter))
			{
				current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
			}
			PlayerCharacter playerCharacter = (PlayerCharacter)current;
			if ((bool)playerCharacter && playerCharacter.GetIsPlayer())
			{
				players.Add(playerCharacter);
				UnityRuntimeServices.Update(enumerator, playerCharacter);
			}
		}
		string result;
		if (players != null && players.Count > 0)
		{
			string memberName = players[UnityEngine.Random.Range(0, players.Count)].GetName();
			nameRandom_cached = memberName;
			result = memberName;
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	/// <summary>
	/// Random living selected member whose class is not the excluded one, or "Unknown". It reseeds
	/// Unity's generator on each call: the first call uses Time.time, then the stored seed grows by
	/// 1. Example: first call at 12.7 s seeds 12, the next call seeds 13.
	/// </summary>
	public virtual string GetRandomPartyMemberName(string exclude)
	{
		if (randoSeed == 0f)
		{
			randoSeed = Time.time;
		}
		else
		{
			randoSeed += 1f;
		}
		// Setting the seed here also changes later random draws made anywhere through
		// UnityEngine.Random.
		UnityEngine.Random.seed = (int)randoSeed;
		string memberName = "Unknown";
		playerParty = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living();
		if (playerParty != null && playerParty.Count > 0)
		{
			List<PlayerCharacter> candidates = new List<PlayerCharacter>();
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(playerParty);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is PlayerCharacter))
				{
					current = RuntimeServices.Coerce(current, typeof(PlayerCharacter));
				}
				PlayerCharacter playerCharacter = (PlayerCharacter)current;
				if ((bool)playerCharacter && playerCharacter.Class.InternalName.ToString() != exclude)
				{
					candidates.Add(playerCharacter);
					UnityRuntimeServices.Update(enumerator, playerCharacter);
				}
			}
			if (candidates.Count > 0)
			{
				memberName = candidates[UnityEngine.Random.Range(0, candidates.Count)].GetName();
				nameRandom_cached = memberName;
			}
		}
		return memberName;
	}

	public virtual string GetRandomNPCName(string gender)
	{
		return Storyteller.GetRandomNPCName(gender);
	}

	public virtual string GetNamePrefix(string gender)
	{
		return Storyteller.GetNamePrefix(gender);
	}

	public virtual string GetRandomPasscode()
	{
		return Storyteller.GetRandomPasscode();
	}

	/// <summary>
	/// Editor helper that adds a Text label showing mainText when none exists and then copies the
	/// label's text back into mainText, so edits made in the label reach the event.
	/// </summary>
	public virtual void SetLabelText()
	{
		if (!textInput)
		{
			textInput = base.gameObject.AddComponent<Text>();
			textInput.text = mainText;
			textInput.transform.localScale = Vector3.one;
		}
		if ((bool)textInput)
		{
			mainText = textInput.text;
		}
	}

	/// <summary>
	/// Draws the event in the scene view. It redraws only when the RectTransform has changed, and
	/// sizes the box to the rect plus a 20-unit margin. The box is white, or red when there are no
	/// options or every entry is null. Lines run to each option from the box edge nearest to it.
	/// Example: a 200-wide rect gives halfWidth (200+20)*0.5 = 110, so an option more than 110
	/// units to the right is joined from the right edge to its own left edge.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		if (!drawGizmos)
		{
			return;
		}
		if (!trans)
		{
			trans = base.gameObject.GetComponent<RectTransform>();
		}
		if ((bool)trans && !trans.hasChanged)
		{
			return;
		}
		SetLabelText();
		Gizmos.color = Color.white;
		if (Extensions.get_length(options) <= 0)
		{
			Gizmos.color = Color.red;
		}
		else if (!gizmoCheck)
		{
			int i = 0;
			for (int length = options.Length; i < length; i++)
			{
				if (options[i] != null)
				{
					// Once a non-null option has been seen this flag stays set, so the scan does
					// not run again.
					gizmoCheck = true;
				}
			}
			if (!gizmoCheck)
			{
				Gizmos.color = Color.red;
			}
		}
		Gizmos.DrawWireCube(base.transform.position, new Vector3(trans.rect.width + 20f, trans.rect.height + 20f, 1f));
		if (Extensions.get_length(options) <= 0)
		{
			return;
		}
		Vector3 lineStart = new Vector3(0f, 0f, 0f);
		Vector3 lineEnd = new Vector3(0f, 0f, 0f);
		int j = 0;
		for (int length = options.Length; j < length; j++)
		{
			if (!options[j] || !options[j].GetTrans())
			{
				continue;
			}
			// Keeps each option unrotated so the edge maths below, which uses unrotated rect
			// sizes, lines up with it.
			options[j].transform.rotation = Quaternion.identity;
			lineStart = base.transform.position;
			float halfHeight = (trans.rect.height + 20f) * 0.5f;
			float halfWidth = (trans.rect.width + 20f) * 0.5f;
			lineEnd = options[j].transform.position;
			float optionHalfWidth = (options[j].GetTrans().rect.width + 20f) * 0.5f;
			float optionHalfHeight = (options[j].GetTrans().rect.height + 20f) * 0.5f;
			if (!(options[j].transform.position.x <= base.transform.position.x + halfWidth))
			{
				lineStart.x = base.transform.position.x + halfWidth;
				lineEnd.x = options[j].transform.position.x - optionHalfWidth;
			}
			else if (!(options[j].transform.position.x >= base.transform.position.x - halfWidth))
			{
				lineStart.x = base.transform.position.x - halfWidth;
				lineEnd.x = options[j].transform.position.x + optionHalfWidth;
			}
			else if (!(options[j].transform.position.y <= base.transform.position.y + halfHeight))
			{
				lineStart.y = base.transform.position.y + halfHeight;
				lineEnd.y = options[j].transform.position.y - optionHalfHeight;
			}
			else if (!(options[j].transform.position.y >= base.transform.position.y - halfHeight))
			{
				lineStart.y = base.transform.position.y - halfHeight;
				lineStart.x = base.transform.position.x - halfWidth * 0.9f;
				lineEnd.y = options[j].transform.position.y;
				lineEnd.x = base.transform.position.x - halfWidth * 0.9f;
				DrawGizmoLine(lineStart, lineEnd);
				lineStart = lineEnd;
				lineEnd.x = options[j].transform.position.x - optionHalfWidth;
			}
			DrawGizmoLine(lineStart, lineEnd);
		}
	}

	/// <summary>
	/// Replaces each {SAY_kind_Class} tag for one class with a phrase from that class, for kinds
	/// attempt, fail, win, fightstart, loot, goodjob, agree and disagree. Replace swaps every copy
	/// of a tag at once, so each tag kind gets one phrase per call. Text without "{SAY" is returned
	/// unchanged and sets noSay.
	/// </summary>
	private string CheckReplace_ForClass(string result, string className)
	{
		string output;
		if (!result.Contains("{SAY"))
		{
			noSay = true;
			output = result;
		}
		else
		{
			CharacterClass characterClass = CharacterClass.GetClass(className);
			string tag = string.Empty;
			tag = "{SAY_attempt_" + className + "}";
			if (result.Contains(tag))
			{
				while (result.Contains(tag))
				{
					result = result.Replace(tag, characterClass.GetPhraseFor("attempt"));
				}
			}
			tag = "{SAY_fail_" + className + "}";
			if (result.Contains(tag))
			{
				while (result.Contains(tag))
				{
					result = result.Replace(tag, characterClass.GetPhraseFor("fail"));
				}
			}
			tag = "{SAY_win_" + className + "}";
			if (result.Contains(tag))
			{
				while (result.Contains(tag))
				{
					result = result.Replace(tag, characterClass.GetPhraseFor("win"));
				}
			}
			tag = "{SAY_fightstart_" + className + "}";
			if (result.Contains(tag))
			{
				while (result.Contains(tag))
				{
					result = result.Replace(tag, characterClass.GetPhraseFor("fightstart"));
				}
			}
			tag = "{SAY_loot_" + className + "}";
			if (result.Contains(tag))
			{
				while (result.Contains(tag))
				{
					result = result.Replace(tag, characterClass.GetPhraseFor("loot"));
				}
			}
			tag = "{SAY_goodjob_" + className + "}";
			if (result.Contains(tag))
			{
				while (result.Contains(tag))
				{
					// When this condition on cached character 0 holds, the goodjob tag is removed
					// instead of voiced.
					if ((bool)Get_CacheCharacter(0) && (bool)(Get_CacheCharacter(0) as PlayerCharacter) && RuntimeServices.EqualityOperator(typeof(CharacterClass.ClassName), className))
					{
						result = result.Replace(tag, string.Empty);
					}
					else
					{
						result = result.Replace(tag, characterClass.GetPhraseFor("goodjob"));
					}
				}
			}
			tag = "{SAY_agree_" + className + "}";
			if (result.Contains(tag))
			{
				while (result.Contains(tag))
				{
					result = result.Replace(tag, characterClass.GetPhraseFor("agree"));
				}
			}
			tag = "{SAY_disagree_" + className + "}";
			if (result.Contains(tag))
			{
				while (result.Contains(tag))
				{
					result = result.Replace(tag, characterClass.GetPhraseFor("disagree"));
				}
			}
			output = result;
		}
		return output;
	}

	/// <summary>
	/// Runs the per-class {SAY} pass for each class present alive in the party, in a fixed order.
	/// The first class that finds no "{SAY" in the text sets noSay, which skips the rest, since
	/// later classes cannot find tags either.
	/// </summary>
	public virtual string CheckReplace(string result)
	{
		noSay = false;
		if (!noSay && REQ_DoesPartyContainClass("Soldier"))
		{
			result = CheckReplace_ForClass(result, "Soldier");
		}
		if (!noSay && REQ_DoesPartyContainClass("ForcePsyker"))
		{
			result = CheckReplace_ForClass(result, "ForcePsyker");
		}
		if (!noSay && REQ_DoesPartyContainClass("VoidPsyker"))
		{
			result = CheckReplace_ForClass(result, "VoidPsyker");
		}
		if (!noSay && REQ_DoesPartyContainClass("Hacker"))
		{
			result = CheckReplace_ForClass(result, "Hacker");
		}
		if (!noSay && REQ_DoesPartyContainClass("Engineer"))
		{
			result = CheckReplace_ForClass(result, "Engineer");
		}
		if (!noSay && REQ_DoesPartyContainClass("Cyberninja"))
		{
			result = CheckReplace_ForClass(result, "Cyberninja");
		}
		if (!noSay && REQ_DoesPartyContainClass("Smuggler"))
		{
			result = CheckReplace_ForClass(result, "Smuggler");
		}
		if (!noSay && REQ_DoesPartyContainClass("Prototype"))
		{
			result = CheckReplace_ForClass(result, "Prototype");
		}
		return result;
	}

	/// <summary>
	/// Resolves {command} tokens left to right. It takes the first "{" and the first "}", swaps
	/// that token for ParseCommand's result and recurses until no "{" remains. Example: "Hi
	/// {nameHero}!" has start 3 and end 12, so the length is 12-1-3 = 8 and the command is
	/// "nameHero"; Remove(3, 10) drops the token and the hero's name is inserted. A result that
	/// itself holds "{" is parsed again on the next pass.
	/// </summary>
	public virtual string ParseString(string phrase)
	{
		string result;
		if (!phrase.Contains("{"))
		{
			result = phrase;
		}
		else
		{
			resultPhrase = phrase;
			indexStart = phrase.IndexOf("{");
			indexEnd = phrase.IndexOf("}");
			if (indexStart == -1)
			{
				result = resultPhrase;
			}
			else
			{
				commandLength = indexEnd - 1 - indexStart;
				command = phrase.Substring(indexStart + 1, commandLength);
				resultPhrase = resultPhrase.Remove(indexStart, commandLength + 2);
				resultPhrase = resultPhrase.Insert(indexStart, ParseCommand(command));
				result = ParseString(resultPhrase);
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the index between "&lt;" and "&gt;" and returns that NPC. Example:
	/// "npc_name_&lt;2&gt;" gives npcArray[2]. A non-numeric or out-of-range index throws.
	/// </summary>
	public virtual TemplateNPC Get_NPC(string s)
	{
		int index = int.Parse(Extract(s, "<", ">"));
		return npcArray[index];
	}

	/// <summary>
	/// Progression value for the key inside "&lt;...&gt;", as text, or "0" when the key is absent.
	/// </summary>
	public virtual string Get_StoryKey(string s)
	{
		string key = Extract(s, "<", ">");
		return (!Game.GetPlayerInfo().Progression.HasKey(key)) ? "0" : Game.GetPlayerInfo().Progression.GetKey(key).ToString();
	}

	public virtual Character Get_CacheCharacter(string s)
	{
		int cacheIndex = int.Parse(Extract(s, "<", ">"));
		return Storyteller.GetInstance().Get_CacheCharacter(cacheIndex);
	}

	public virtual Character Get_CacheCharacter(int i)
	{
		return Storyteller.GetInstance().Get_CacheCharacter(i);
	}

	public virtual PlayerCharacter Get_CacheCharacterAsPlayerCharacter(int i)
	{
		return Storyteller.GetInstance().Get_CacheCharacter(i) as PlayerCharacter;
	}

	/// <summary>
	/// Returns the trimmed text between the first start marker and the first end marker, or an
	/// empty string when the end comes before the start or is missing. Example:
	/// Extract("npc_name_&lt;2&gt;", "&lt;", "&gt;"): startIndex is 9+1 = 10, endIndex is 11 and
	/// the length is 1, giving "2".
	/// </summary>
	private string Extract(string text, string start, string end)
	{
		string result = string.Empty;
		int startIndex = text.IndexOf(start) + start.Length;
		int endIndex = text.IndexOf(end);
		int length = endIndex - startIndex;
		if (text != string.Empty)
		{
			if (startIndex <= -1)
			{
				return string.Empty;
			}
			if (length <= -1)
			{
				return string.Empty;
			}
			result = text.Substring(startIndex, length);
			result = result.Trim();
		}
		return result;
	}

	public virtual void CacheCredit(int i)
	{
		creditCached = i;
	}

	public virtual int Get_CachedCredit()
	{
		return creditCached;
	}

	public virtual void CacheFaction(Faction f)
	{
		factionCached = f;
	}

	/// <summary>
	/// Logs when asked for a faction that was never cached, but still returns it.
	/// </summary>
	public virtual Faction Get_CachedFaction()
	{
		if (!factionCached)
		{
			Debug.Log("cachedFaction was request but is null");
		}
		return factionCached;
	}

	/// <summary>
	/// Maps one command token to text. Checks that look for a substring run first, in order, so
	/// "cacheCharacter&lt;" and "CacheCharacter&lt;" stay distinct only because Contains is
	/// case-sensitive. Remaining commands must match exactly. Unknown commands, and faction
	/// commands with no faction, yield "*NO STRING FOUND*". Some commands also act on the popup
	/// (hideImage, npc_com_) and return an empty string.
	/// </summary>
	private string ParseCommand(string command)
	{
		string notFound = "*NO STRING FOUND*";
		if (!obj_determined)
		{
			// Each `as` cast leaves null unless the primary objective is that type, so later
			// commands read the field for the mission's actual objective.
			if ((bool)Game.GetMission() && (bool)Game.GetMission().PrimaryObjective)
			{
				MissionObjective primaryObjective = Game.GetMission().PrimaryObjective;
				obj_assassinate = primaryObjective as Objective_Assassinate;
				obj_collect = primaryObjective as Objective_Collect;
				obj_defendLoc = primaryObjective as Objective_DefendLocation;
				obj_defendNPC = primaryObjective as Objective_DefendNPC;
				obj_escort = primaryObjective as Objective_Escort;
				obj_exterminate = primaryObjective as Objective_Exterminate;
				obj_hunt = primaryObjective as Objective_Hunt;
				obj_interact = primaryObjective as Objective_Interact;
				obj_retrieve = primaryObjective as Objective_Retrieve;
			}
			obj_determined = true;
		}
		string result = notFound;
		if (command.Contains("storykey<"))
		{
			result = Get_StoryKey(command);
		}
		else if (command.Contains("cacheCharacter<"))
		{
			result = Get_CacheCharacter(command).DisplayName;
		}
		else if (command.Contains("CacheCharacter<"))
		{
			result = "<color=#72CaEe>" + Get_CacheCharacter(command).DisplayName + "</color>";
		}
		else if (command.Contains("npc_article_<"))
		{
			result = TextFormatter.ArticleWordFor(Get_NPC(command).job);
		}
		else if (command.Contains("npc_Article_<"))
		{
			result = TextFormatter.CapitalizeFirst(TextFormatter.ArticleWordFor(Get_NPC(command).job));
		}
		else if (command.Contains("npc_Name_<"))
		{
			result = "<color=#72CaEe>" + Get_NPC(command).name + "</color>";
		}
		else if (command.Contains("npc_name_<"))
		{
			result = Get_NPC(command).name;
		}
		else if (command.Contains("npc_pro_<"))
		{
			result = Get_NPC(command).pro;
		}
		else if (command.Contains("npc_Pro_<"))
		{
			result = TextFormatter.CapitalizeFirst(Get_NPC(command).pro);
		}
		else if (command.Contains("npc_pospro_<"))
		{
			result = Get_NPC(command).pospro;
		}
		else if (command.Contains("npc_posPro_<"))
		{
			result = Get_NPC(command).pospro;
		}
		else if (command.Contains("npc_job_<"))
		{
			result = Get_NPC(command).job;
		}
		else if (command.Contains("hideImage"))
		{
			if ((bool)popUpScript)
			{
				popUpScript.HideImage();
			}
			result = string.Empty;
		}
		else if (command.Contains("npc_com_<"))
		{
			if ((bool)popUpScript)
			{
				popUpScript.SetComImage(Get_NPC(command).comImage);
			}
			result = string.Empty;
		}
		else if (command.Contains("<BRK>"))
		{
			result = "\n";
		}
		else if (command.Contains("RAND("))
		{
			result = RandomWord(command);
		}
		else if (command.Contains("deadCharacter<"))
		{
			result = DeadCharacter(command);
		}
		else
		{
			string text = command;
			if (text == "cachedString")
			{
				result = cachedString;
			}
			else if (text == "CachedString")
			{
				result = TextFormatter.CapitalizeFirst(cachedString);
			}
			else if (text == "randomSportPlayer")
			{
				result = Storyteller.GetInstance().GetRandomSportPlayer();
			}
			else if (text == "randomSportTeam")
			{
				result = Storyteller.GetInstance().GetRandomSportTeam();
			}
			else if (text == "targetFactionShort")
			{
				if ((bool)Game.GetMission().TargetFaction)
				{
					result = Game.GetMission().TargetFaction.GetDisplayNameShort();
				}
			}
			else if (text == "targetFaction")
			{
				if ((bool)Game.GetMission().TargetFaction)
				{
					result = Game.GetMission().TargetFaction.GetDisplayName();
				}
			}
			else if (text == "factionCachedFavor")
			{
				if ((bool)factionCached)
				{
					result = Get_CachedFaction().GetFavor().ToString();
				}
			}
			else if (text == "factionCachedName")
			{
				if ((bool)factionCached)
				{
					result = Get_CachedFaction().GetDisplayName();
				}
			}
			else if (text == "creditCached")
			{
				result = Get_CachedCredit().ToString();
			}
			else if (text == "factionCachedNameShort")
			{
				if ((bool)factionCached)
				{
					result = Get_CachedFaction().GetDisplayNameShort();
				}
			}
			else if (text == "assigningFaction")
			{
				if ((bool)Game.GetMission().AssigningFaction)
				{
					result = Game.GetMission().AssigningFaction.GetDisplayNameShort();
				}
			}
			else if (text == "lineReturn")
			{
				result = "\n";
			}
			else if (text == "docClassName")
			{
				result = GetDocClassName();
			}
			else if (text == "interactObject")
			{
				result = Game.GetMission().GetInteractObject_Name();
			}
			else if (text == "InteractObject")
			{
				result = TextFormatter.CapitalizeFirst(Game.GetMission().GetInteractObject_Name());
			}
			else if (text == "interactCount")
			{
				result = obj_interact._numberToInteractWith.ToString();
			}
			else if (text == "interactCountWord")
			{
				result = TextFormatter.NumberToWord(obj_interact._numberToInteractWith);
			}
			else if (text == "interactObjectByCount")
			{
				// Uses the singular name only when exactly one object must be used; 0 or 2+ use
				// the plural.
				result = ((obj_interact._numberToInteractWith != 1) ? obj_interact.InteractObject_NamePlural : obj_interact.InteractObject_Name);
			}
			else if (text == "escortStatement_BattleSkill")
			{
				result = obj_escort.EscortEvent_Statement_BattleSkill;
			}
			else if (text == "escortNameLong")
			{
				result = obj_escort.EscortEvent_NameLong;
			}
			else if (text == "escortName")
			{
				result = obj_escort.EscortEvent_Name;
			}
			else if (text == "EscortNameLong")
			{
				result = "<color=#72CaEe>" + obj_escort.EscortEvent_NameLong + "</color>";
			}
			else if (text == "EscortName")
			{
				result = "<color=#72CaEe>" + obj_escort.EscortEvent_Name + "</color>";
			}
			else if (text == "interactActionLong")
			{
				result = Game.GetMission().GetInteractObject_ActionLong();
			}
			else if (text == "InteractActionLong")
			{
				result = TextFormatter.CapitalizeFirst(Game.GetMission().GetInteractObject_ActionLong());
			}
			else if (text == "interactAction")
			{
				result = Game.GetMission().GetInteractObject_Action();
			}
			else if (text == "InteractAction")
			{
				result = TextFormatter.CapitalizeFirst(Game.GetMission().GetInteractObject_Action());
			}
			else if (text == "nameCached")
			{
				result = nameCached;
			}
			else if (text == "nameRandom_cached")
			{
				result = nameRandom_cached;
			}
			else if (text == "SUCCESS")
			{
				result = TAG_Success;
			}
			else if (text == "FAIL")
			{
				result = TAG_Fail;
			}
			else if (text == "nameRandom")
			{
				result = GetRandomPartyMemberName();
			}
			else if (text == "NameRandom")
			{
				result = "<color=#72CaEe>" + GetRandomPartyMemberName() + "</color>";
			}
			else if (text == "nameRandom_ExcludeSoldier")
			{
				result = GetRandomPartyMemberName("Soldier");
			}
			else if (text == "nameRandom_ExcludeFPsyker")
			{
				result = GetRandomPartyMemberName("ForcePsyker");
			}
			else if (text == "nameRandom_ExcludeVPsyker")
			{
				result = GetRandomPartyMemberName("VoidPsyker");
			}
			else if (text == "nameRandom_ExcludeCyberNinja")
			{
				result = GetRandomPartyMemberName("Cyberninja");
			}
			else if (text == "nameRandom_ExcludeNinja")
			{
				result = GetRandomPartyMemberName("Cyberninja");
			}
			else if (text == "nameRandom_ExcludeSmuggler")
			{
				result = GetRandomPartyMemberName("Smuggler");
			}
			else if (text == "nameRandom_ExcludePrototype")
			{
				result = GetRandomPartyMemberName("Prototype");
			}
			else if (text == "nameRandom_ExcludeHacker")
			{
				result = GetRandomPartyMemberName("Hacker");
			}
			else if (text == "nameRandom_ExcludeEngineer")
			{
				result = GetRandomPartyMemberName("Engineer");
			}
			else if (text == "nameHero")
			{
				result = GetHeroName(highlight: false);
			}
			else if (text == "NameHero")
			{
				result = GetHeroName(highlight: true);
			}
			else if (text == "nameSoldier")
			{
				result = GetPartyMemberName("Soldier", highlight: false);
			}
			else if (text == "NameSoldier")
			{
				result = GetPartyMemberName("Soldier", highlight: true);
			}
			else if (text == "nameVPsyker")
			{
				result = GetPartyMemberName("VoidPsyker", highlight: false);
			}
			else if (text == "NameVoidPsyker")
			{
				result = GetPartyMemberName("VoidPsyker", highlight: true);
			}
			else if (text == "nameVoidPsyker")
			{
				result = GetPartyMemberName("VoidPsyker", highlight: false);
			}
			else if (text == "NameVPsyker")
			{
				result = GetPartyMemberName("VoidPsyker", highlight: true);
			}
			else if (text == "nameNinja")
			{
				result = GetPartyMemberName("Cyberninja", highlight: false);
			}
			else if (text == "NameNinja")
			{
				result = GetPartyMemberName("Cyberninja", highlight: true);
			}
			else if (text == "nameCyberNinja")
			{
				result = GetPartyMemberName("Cyberninja", highlight: false);
			}
			else if (text == "NameCyberNinja")
			{
				result = GetPartyMemberName("Cyberninja", highlight: true);
			}
			else if (text == "nameCyberninja")
			{
				result = GetPartyMemberName("Cyberninja", highlight: false);
			}
			else if (text == "NameCyberninja")
			{
				result = GetPartyMemberName("Cyberninja", highlight: true);
			}
			else if (text == "nameHacker")
			{
				result = GetPartyMemberName("Hacker", highlight: false);
			}
			else if (text == "NameHacker")
			{
				result = GetPartyMemberName("Hacker", highlight: true);
			}
			else if (text == "nameEngineer")
			{
				result = GetPartyMemberName("Engineer", highlight: false);
			}
			else if (text == "NameEngineer")
			{
				result = GetPartyMemberName("Engineer", highlight: true);
			}
			else if (text == "nameFPsyker")
			{
				result = GetPartyMemberName("ForcePsyker", highlight: false);
			}
			else if (text == "NameFPsyker")
			{
				result = GetPartyMemberName("ForcePsyker", highlight: true);
			}
			else if (text == "nameForcePsyker")
			{
				result = GetPartyMemberName("ForcePsyker", highlight: false);
			}
			else if (text == "NameForcePsyker")
			{
				result = GetPartyMemberName("ForcePsyker", highlight: true);
			}
			else if (text == "nameSmuggler")
			{
				result = GetPartyMemberName("Smuggler", highlight: false);
			}
			else if (text == "NameSmuggler")
			{
				result = GetPartyMemberName("Smuggler", highlight: true);
			}
			else if (text == "namePrototype")
			{
				result = GetPartyMemberName("Prototype", highlight: false);
			}
			else if (text == "NamePrototype")
			{
				result = GetPartyMemberName("Prototype", highlight: true);
			}
			else if (text == "possPro_Prototype")
			{
				result = "its";
			}
			else if (text == "possPro_CacheCharacter0")
			{
				result = ((!(Storyteller.GetInstance().Get_CacheCharacter(0).Gender == "Male")) ? "her" : "his");
			}
			else if (text == "subPro_CacheCharacter0")
			{
				result = ((!(Storyteller.GetInstance().Get_CacheCharacter(0).Gender == "Male")) ? ((!(Storyteller.GetInstance().Get_CacheCharacter(0).Gender == "Female")) ? "it" : "her") : "him");
			}
			else if (text == "possPro_Hacker")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Hacker") == "Male")) ? "her" : "his");
			}
			else if (text == "possPro_CyberNinja")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Cyberninja") == "Male")) ? "her" : "his");
			}
			else if (text == "possPro_Cyberninja")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Cyberninja") == "Male")) ? "her" : "his");
			}
			else if (text == "possPro_Engineer")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Engineer") == "Male")) ? "her" : "his");
			}
			else if (text == "possPro_Soldier")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Soldier") == "Male")) ? "her" : "his");
			}
			else if (text == "possPro_Smuggler")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Smuggler") == "Male")) ? "her" : "his");
			}
			else if (text == "possPro_ForcePsyker")
			{
				result = ((!(GetPlayerCharacterGenderByClass("ForcePsyker") == "Male")) ? "her" : "his");
			}
			else if (text == "possPro_VoidPsyker")
			{
				result = ((!(GetPlayerCharacterGenderByClass("VoidPsyker") == "Male")) ? "her" : "his");
			}
			else if (text == "pro_CacheCharacter0")
			{
				result = ((!(Storyteller.GetInstance().Get_CacheCharacter(0).Gender == "Male")) ? ((!(Storyteller.GetInstance().Get_CacheCharacter(0).Gender == "Female")) ? "it" : "she") : "he");
			}
			else if (text == "pro_Prototype")
			{
				result = "it";
			}
			else if (text == "pro_Hacker")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Hacker") == "Male")) ? "she" : "he");
			}
			else if (text == "pro_CyberNinja")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Cyberninja") == "Male")) ? "she" : "he");
			}
			else if (text == "pro_Cyberninja")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Cyberninja") == "Male")) ? "she" : "he");
			}
			else if (text == "proSelf_CyberNinja")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Cyberninja") == "Male")) ? "herself" : "himself");
			}
			else if (text == "proSelf_Cyberninja")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Cyberninja") == "Male")) ? "herself" : "himself");
			}
			else if (text == "pro_Engineer")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Engineer") == "Male")) ? "she" : "he");
			}
			else if (text == "pro_Soldier")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Soldier") == "Male")) ? "she" : "he");
			}
			else if (text == "pro_Smuggler")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Smuggler") == "Male")) ? "she" : "he");
			}
			else if (text == "pro_ForcePsyker")
			{
				result = ((!(GetPlayerCharacterGenderByClass("ForcePsyker") == "Male")) ? "she" : "he");
			}
			else if (text == "pro_VoidPsyker")
			{
				result = ((!(GetPlayerCharacterGenderByClass("VoidPsyker") == "Male")) ? "she" : "he");
			}
			else if (text == "Pro_Prototype")
			{
				result = "It";
			}
			else if (text == "Pro_Hacker")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Hacker") == "Male")) ? "She" : "He");
			}
			else if (text == "Pro_CyberNinja")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Cyberninja") == "Male")) ? "She" : "He");
			}
			else if (text == "Pro_Engineer")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Engineer") == "Male")) ? "She" : "He");
			}
			else if (text == "Pro_Soldier")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Soldier") == "Male")) ? "She" : "He");
			}
			else if (text == "Pro_Smuggler")
			{
				result = ((!(GetPlayerCharacterGenderByClass("Smuggler") == "Male")) ? "She" : "He");
			}
			else if (text == "Pro_ForcePsyker")
			{
				result = ((!(GetPlayerCharacterGenderByClass("ForcePsyker") == "Male")) ? "She" : "He");
			}
			else if (text == "Pro_VoidPsyker")
			{
				result = ((!(GetPlayerCharacterGenderByClass("VoidPsyker") == "Male")) ? "She" : "He");
			}
			else if (text == "missionStatus")
			{
				result = Game.GetMission().GetDisplayStatus();
			}
			else if (text == "missionProgress")
			{
				Game.GetMission().UpdateStatus();
				result = Game.GetMission().GetProgressText();
			}
			else if (text == "namePrefix")
			{
				result = GetNamePrefix("null");
			}
			else if (text == "nameRandom_NPC")
			{
				result = GetRandomNPCName("null");
			}
			else if (text == "nameRandom_NPC_male")
			{
				result = GetRandomNPCName("male");
			}
			else if (text == "nameRandom_NPC_female")
			{
				result = GetRandomNPCName("female");
			}
			else if (text == "passcode_Random")
			{
				result = GetRandomPasscode();
			}
			else if (text == "attemptsRemaining")
			{
				result = Game.GetMission().AttemptsRemaining.ToString();
			}
			else if (text == "getPassPhrase1")
			{
				result = PassPhrase.GetWord(1);
			}
			else if (text == "getPassPhrase2")
			{
				result = PassPhrase.GetWord(2);
			}
			else if (text == "getPassPhrase3")
			{
				result = PassPhrase.GetWord(3);
			}
			else
			{
				result = notFound;
			}
		}
		return result;
	}

	/// <summary>
	/// Color.black works as "keep the current gizmo color", because the three-argument overload
	/// only sets the color when it is not black.
	/// </summary>
	protected virtual void DrawGizmoLine(Vector3 lineStart, Vector3 lineEnd)
	{
		DrawGizmoLine(lineStart, lineEnd, Color.black);
	}

	protected virtual void DrawGizmoLine(Vector3 lineStart, Vector3 lineEnd, Color c)
	{
		if (c != Color.black)
		{
			Gizmos.color = c;
		}
		Gizmos.DrawLine(lineStart, lineEnd);
	}

	protected virtual void DrawGizmoConnection(EventClass target)
	{
		DrawGizmoConnection(target, Color.black);
	}

	/// <summary>
	/// Joins this event's box to another event's box from the edge that faces it, using the same
	/// edge rules as OnDrawGizmos but with a single segment for targets below. It reads this
	/// event's trans field directly, so GetTrans or OnDrawGizmos must have set it first.
	/// </summary>
	protected virtual void DrawGizmoConnection(EventClass target, Color c)
	{
		if ((bool)target && (bool)target.GetTrans())
		{
			Vector3 lineStart = default(Vector3);
			Vector3 lineEnd = default(Vector3);
			lineStart = base.transform.position;
			float halfHeight = (trans.rect.height + 20f) * 0.5f;
			float halfWidth = (trans.rect.width + 20f) * 0.5f;
			lineEnd = target.transform.position;
			float targetHalfWidth = (target.GetTrans().rect.width + 20f) * 0.5f;
			float targetHalfHeight = (target.GetTrans().rect.height + 20f) * 0.5f;
			if (!(target.transform.position.x <= base.transform.position.x + halfWidth))
			{
				lineStart.x = base.transform.position.x + halfWidth;
				lineEnd.x = target.transform.position.x - targetHalfWidth;
			}
			else if (!(target.transform.position.x >= base.transform.position.x - halfWidth))
			{
				lineStart.x = base.transform.position.x - halfWidth;
				lineEnd.x = target.transform.position.x + targetHalfWidth;
			}
			else if (!(target.transform.position.y <= base.transform.position.y + halfHeight))
			{
				lineStart.y = base.transform.position.y + halfHeight;
				lineEnd.y = target.transform.position.y - targetHalfHeight;
			}
			else if (!(target.transform.position.y >= base.transform.position.y - halfHeight))
			{
				lineStart.y = base.transform.position.y - halfHeight;
				lineEnd.y = target.transform.position.y + targetHalfHeight;
			}
			DrawGizmoLine(lineStart, lineEnd, c);
		}
	}

	/// <summary>
	/// Name of the map's cached character at the index inside "&lt;...&gt;", or an empty string
	/// when none. The full token in mainText is replaced too, so later displays keep the name.
	/// </summary>
	private string DeadCharacter(string s)
	{
		string characterName = string.Empty;
		string indexText = Extract(s, "<", ">");
		int index = int.Parse(indexText);
		PlayerCharacter cachedCharacter = Game.GetMap().GetCachedCharacter(index);
		if ((bool)cachedCharacter)
		{
			characterName = cachedCharacter.GetName();
		}
		mainText = mainText.Replace("{" + s + "}", characterName);
		return characterName;
	}

	/// <summary>
	/// Picks one word from a "RAND([a][b][c])" token. It counts the "[" marks (3 here), then pulls
	/// the bracketed words out one at a time, removing each from the working string. The pick is
	/// written back into mainText in place of the whole token.
	/// </summary>
	private string RandomWord(string s)
	{
		string result = string.Empty;
		string choices = Extract(s, "(", ")");
		int count = 0;
		string oldValue = "{" + s + "}";
		int bracketIndex = 0;
		for (int i = 0; i < choices.Length; i = bracketIndex + 1)
		{
			bracketIndex = choices.IndexOf("[", i);
			if (bracketIndex == -1)
			{
				break;
			}
			count++;
		}
		List<string> words = new List<string>();
		string word;
		while (count > 0)
		{
			word = Extract(choices, "[", "]");
			words.Add(word);
			if (choices.Length > 0)
			{
				choices = choices.Replace("[" + word + "]", string.Empty);
				count--;
				continue;
			}
			break;
		}
		// Seeding from the trigger position plus the mission seed makes the same trigger in the
		// same mission pick the same word each time.
		if ((bool)Game.GetMission() && (bool)trigger)
		{
			float seed = trigger.transform.position.x + trigger.transform.position.y + trigger.transform.position.z;
			seed += Game.GetMission().GetMissionSeed();
			UnityEngine.Random.seed = (int)seed;
		}
		if (words.Count > 0)
		{
			result = words[UnityEngine.Random.Range(0, words.Count)];
		}
		mainText = mainText.Replace(oldValue, result);
		return result;
	}

	/// <summary>
	/// Looks up the object named "Cartographer" and the navigation node nearest this event's
	/// position.
	/// </summary>
	public virtual void ApplyEvent()
	{
		Cartographer cartographer = GameObject.Find("Cartographer").GetComponent<Cartographer>();
		NavNode navNode = Cartographer.FindNearestNodeTo(base.transform.position);
	}

	public virtual void SetEncounterAI(Enemy_AI_Explore ai)
	{
		_encounterAI = ai;
	}

	public virtual Enemy_AI_Explore GetEncounterAI()
	{
		return _encounterAI;
	}
}
