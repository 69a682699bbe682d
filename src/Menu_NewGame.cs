/*
 * Runs new-game character creation, or replays the backstory choices for an existing character in
 * SafetyMode. Show resets the player's data for a fresh game (not in SafetyMode) and opens the
 * name, class and difficulty screen. BTN_CreateCharacter then either starts the game at once or
 * enters the backstory phases 1 to 3 (childhood, adulthood, now), each offering three origin
 * panels filled from _activeClass.classOrigins. BTN_Proceed records each choice as an index and a
 * text key, and advances through ShowPhase. At phase 4 it builds the hero and applies all three
 * origins in order before BeginNewGame hands control to the hub.
 */
using UnityEngine;
using UnityEngine.UI;
using Corale.Colore.Core;
using System.Linq;
using UnityScript.Lang;

[System.Serializable]
public class Menu_NewGame : Menu_Recruit {
    /// <summary>
    /// Set by DoSafetyHero. While true, Show keeps the existing player data and goes straight into
    /// the backstory. BeginNewGame clears it at the end.
    /// </summary>
    public bool SafetyMode = new bool();

	private FactionManager FM;
	
	/// <summary>
	/// Update polls this every frame; setting it true triggers one Show and then resets it.
	/// </summary>
	public bool DEBUG_Show = new bool();
	
	
	/// <summary>
	/// Cleared on the first Show, so the intro screen is activated at most once per component
	/// lifetime.
	/// </summary>
	private bool doIntro = true;
	public string[] difficultyNames;
	public Toggle permadeathToggle;
	public Toggle ironmodeToggle;
	public GameObject ironmodeWarning;
	
	public Slider difficultySlider;
	public Text difficultyText;
	
	public GameObject[] GameObjectsToDisable;
	
	public string[] difficultyDesc;
	public string permadeathDesc;
	public string ironmodeDesc;
	
	public GameObject panel;
	public GameObject introScreen;
	
	private GameObject intro;
	/// <summary>
	/// Credits given by Show to a fresh game's inventory after the wipe.
	/// </summary>
	private int newGameCreds = 0;
	
	
	/// <summary>
	/// 0 is the name, class and difficulty screen, 1 to 3 are the backstory phases, and 4 is the
	/// confirmation screen.
	/// </summary>
	private int phase = 0;
	
	private ClassOrigin selectedOrigin;
	
	/// <summary>
	/// Keys of the chosen options: "URCHIN", "AFFLUENT" or "FRINGE" for childhood, and "A", "B" or
	/// "C" for the later phases. They are matched against TextOption.key to pick text variants for
	/// the next phase's options.
	/// </summary>
	private string origin_child = string.Empty;
	private string origin_class = string.Empty;
	private string origin_crawler = string.Empty;
	
	/// <summary>
	/// Set by ApplyClassOrigin only for origin indices below 6. Cleared by Show and DoPhaseTwo.
	/// Used for bonus text, faction-gated gear and reputation.
	/// </summary>
	private Faction cachedFaction;
	
	/// <summary>
	/// Each is -1 until chosen. They hold direct indices into _activeClass.classOrigins: A is 0-2,
	/// B is 3-5, C is 6-8.
	/// </summary>
	private int phaseChoice_A = -1;
	private int phaseChoice_B = -1;
	private int phaseChoice_C = -1;
	
	public GameObject classPanel;
	
	public CanvasGroup classPanelCG;
	
	public FadeCanvasGroup alphaDown;
	
	public GameObject createPanel;
	public Text createNameText;
	public Image createImage;
	public Button createButton;
	public Text createBtnText;
	
	public Text phaseText;
	
	public ClassOrigin classOrigin_A;
	public ClassOrigin classOrigin_B;
	public ClassOrigin classOrigin_C;
	
	public Image optionImage_A;
	public Image optionImage_B;
	public Image optionImage_C;
	
	public Image summaryBg;
	
    /// <summary>
    /// Snapshot of the first screen, taken by BTN_CreateCharacter so that ShowPhase(0) can restore
    /// it when the player goes back.
    /// </summary>
    private int cachedClass = 0;
	private string cachedName = string.Empty;
	private string cachedGender = string.Empty;
	
	private int cachedDiff = 0;
	private bool cachedIronmode = false;
	
	/// <summary>
	/// Created by createNewGame in a fresh game. In SafetyMode, ApplyClassOrigin falls back to
	/// safety_hero.
	/// </summary>
	private PlayerCharacter newHero;
	private PlayerCharacter safety_hero;
	
	public GameObject BackBtn;
	
	public GameObject[] enableTheseAfterSafetyMode;

    public GameObject welcomePanel;

    public GameObject eyeXtriggers;

    /// <summary>
    /// The key SetOriginText and SetSpecificClassOrigin compare with each TextOption.key.
    /// </summary>
    private string lastKey = string.Empty;
    private PlayerInfo p;
    /// <summary>
    /// Filled lazily by GetInstance.
    /// </summary>
    [System.NonSerialized] private static Menu_NewGame _instance;

    public override void Update() {
		if(DEBUG_Show)
		{
			DEBUG_Show = false;
			Show();
		}
	}
	
	/// <summary>
	/// Copies the existing hero's class and name into the form before Show. Show then skips the
	/// first screen and calls BTN_CreateCharacter, whose name check depends on this name.
	/// </summary>
	public virtual void DoSafetyHero(PlayerCharacter pc) {
		SafetyMode = true;
		safety_hero = pc;
		
		_activeClass = safety_hero.Class;
		nameInputPanel.text = safety_hero.GetName();
		
		Show();
	}
	
	public override void Show()
	{
        if (!FM)
        {
            FM = FactionManager.GetInstance();
        }
        phase = 0;
        p = Game.GetPlayerInfo();
        cachedFaction = null;
		// A fresh game only: reputations, player info, party, inventory and stash are reset before
		// the starting credits are set.
		if(!SafetyMode) {
			FactionManager.GetInstance().LoadDefaultReputations();
			p.NewGame();
            p.Party.GenerateNewPlayerParty();
			p.Inventory.WipeInventory();
			p.Stash.WipeStash();
			p.Inventory.SetCredits(newGameCreds);
		}
		
		origin_child = string.Empty;
		origin_class = string.Empty;
		origin_crawler = string.Empty;
		
		createImage.sprite = null;
		// Previews the existing hero's figure, chosen by its stored gender string.
		if(SafetyMode)
		{	
			_activeClass = safety_hero.Class;
			
			_gender = safety_hero.GetGender();
			if(_gender == "Male")
				createImage.sprite = safety_hero.GetSpriteFor("figure", false);
			else
				createImage.sprite = safety_hero.GetSpriteFor("figure", true);
		}
		
		
		// Clears earlier choices, so SetOriginText highlights nothing until a choice is made
		// again.
		phaseChoice_A = -1;
		phaseChoice_B = -1;
		phaseChoice_C = -1;
		
		phaseText.fontSize = 22;
		
		// Makes the class panel visible and clickable again and stops the fade that
		// BTN_CreateCharacter starts.
		if(classPanel) {
            classPanelCG.alpha = 1f;
            classPanelCG.blocksRaycasts = true;
            classPanel.SetActive(true);
			alphaDown.enabled = false;
		}
		
		// The create panel stays hidden, with Proceed disabled, until phase 1 opens it and an
		// origin is picked.
		if(createPanel) {
			createPanel.SetActive(false);
			createButton.interactable = false;
		}
		
		
		// SafetyMode skips the name and difficulty screen entirely.
		if(SafetyMode) {
			BTN_CreateCharacter();
			return;
		}
		
		
		if(doIntro)
		{
			doIntro = false;
			if(introScreen)
				introScreen.SetActive(true);
				
			if(ironmodeWarning)
				ironmodeWarning.SetActive(false);
		}
		panel.SetActive(true);
		
		// Hides the listed objects during creation. BeginNewGame reactivates them for a fresh
		// game.
		for(int i = 0, l = GameObjectsToDisable.Length; i < l; i++) {
			if(GameObjectsToDisable[i])
				GameObjectsToDisable[i].SetActive(false);
		}
		
		Init();
		base.Show();
		
		// The label tells whether BTN_CreateCharacter will start the game at once or enter the
		// backstory phases.
		if((!Game.GetDoCharacterBackstory())) {
            recruitButtonText.text = "ACCEPT & BEGIN";
			buttonString = "ACCEPT & BEGIN";
		}
		else
			recruitButtonText.text = "CREATE BACKSTORY";
	}
	
	/// <summary>
	/// The slider value is truncated to an int and indexes both difficultyDesc and difficultyNames,
	/// so each slider position needs an entry in both arrays. Position 0 hides the ironmode toggle,
	/// and createNewGame also forces ironmode off there.
	/// </summary>
	public virtual void updateDifficulty() {
		int i = (int)difficultySlider.value;
		recruitDescText.text = difficultyDesc[i].Replace("<BRK>", "\n");
		difficultyText.text = difficultyNames[i];
		
		if(skillDescText)
			skillDescText.gameObject.SetActive(false);
			
		if(i == 0)
			ironmodeToggle.gameObject.SetActive(false);
		else
			ironmodeToggle.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The warning appears only when ironmode is switched on and Game.GetIronmodeSave returns a
	/// save. Switching off hides it; switching on with no save leaves it unchanged.
	/// </summary>
	public virtual void UpdateIronmode() {
		if(ironmodeToggle.isOn)
		{
			if(Game.GetIronmodeSave() != null)
			{
                if (ironmodeWarning)
                {
                    ironmodeWarning.SetActive(true);
                }
			}
		}
		else
		{
            if (ironmodeWarning)
            {
                ironmodeWarning.SetActive(false);
            }
		}
	}
	
	public virtual void describePermaDeath() {
		recruitDescText.text = permadeathDesc.Replace("<BRK>", "\n");
		if(skillDescText)
			skillDescText.gameObject.SetActive(false);
	}
	
	public override void describeIronmode() {
		recruitDescText.text = ironmodeDesc.Replace("<BRK>", "\n");
		if(skillDescText)
			skillDescText.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// crawlerIndex indexes playerClasses directly. The skill text panel is shown here but hidden
	/// by the difficulty, permadeath and ironmode descriptions.
	/// </summary>
	public virtual void describeClass(int crawlerIndex) {
		recruitClassText.text = playerClasses[crawlerIndex].DisplayName;
		
		recruitDescText.text = playerClasses[crawlerIndex].ClassSelectionText.Replace("<BRK>", "\n");
		if(skillDescText) {
			skillDescText.text = playerClasses[crawlerIndex].GetSkillText();
			skillDescText.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Shrinks all three panels and enlarges the one clicked. Choosing any origin unlocks Proceed.
	/// </summary>
	public virtual void BTN_ClassOriginSelected(ClassOrigin o) {
		classOrigin_A.Minimize();
		classOrigin_B.Minimize();
		classOrigin_C.Minimize();
		
		if(o == classOrigin_A)
			o.Maximize();
		if(o == classOrigin_B)
			o.Maximize();
		if(o == classOrigin_C)
			o.Maximize();
		
		selectedOrigin = o;
		
		createButton.interactable = true;
	}
	
	/// <summary>
	/// Clamped at 0. ShowPhase(0) rebuilds the first screen from the cached snapshot.
	/// </summary>
	public virtual void BTN_Previous() {
		phase--;
		if(phase < 0)
			phase = 0;
		ShowPhase(phase);
	}
	
	/// <summary>
	/// In phases 1-3, the selected panel becomes an origin index and a text key. ApplyClassOrigin
	/// only caches the faction there, because its full effects wait for phase 4.
	/// </summary>
	public virtual void BTN_Proceed() {
		if(phase == 1)
		{
			//created child
			ClassOrigin t = selectedOrigin;
			if(t == classOrigin_A) {
				origin_child = "URCHIN";
				phaseChoice_A = 0;
				
				// Caches this childhood origin's faction. DoPhaseTwo clears it again before the
				// adulthood options are shown.
				ApplyClassOrigin(phaseChoice_A);
			}
			else if(t == classOrigin_B) {
				origin_child = "AFFLUENT";
				phaseChoice_A = 1;
				
				ApplyClassOrigin(phaseChoice_A);
			}
			else if(t == classOrigin_C) {
				origin_child = "FRINGE";
				phaseChoice_A = 2;
				
				ApplyClassOrigin(phaseChoice_A);
			}
			ShowPhase(2);
		}
		else if(phase == 2)
		{
			// created adult
			ClassOrigin t = selectedOrigin;
			// For example, picking panel B here gives phaseChoice_B = 4, and ApplyClassOrigin(4)
			// caches classOrigins[4].cachedFaction. That faction then shapes the bonus text of the
			// "now" options and of the confirmation screen.
			if(t == classOrigin_A) {
				phaseChoice_B = 3;
				origin_class = "A";
				
				ApplyClassOrigin(phaseChoice_B);
			}
			else if(t == classOrigin_B) {
				phaseChoice_B = 4;
				origin_class = "B";
				
				ApplyClassOrigin(phaseChoice_B);
			}
			else if(t == classOrigin_C) {
				phaseChoice_B = 5;
				origin_class = "C";
				
				ApplyClassOrigin(phaseChoice_B);
			}
			ShowPhase(3);
		}
		else if(phase == 3)
		{
			// What are you doing now
			ClassOrigin t = selectedOrigin;
			// Indices 6-8 are never below 6, so before confirmation ApplyClassOrigin does nothing
			// for this phase.
			if(t == classOrigin_A) {
				phaseChoice_C = 6;
				origin_crawler = "A";
				
				ApplyClassOrigin(phaseChoice_C);
			}
			else if(t == classOrigin_B) {
				phaseChoice_C = 7;
				origin_crawler = "B";
				
				ApplyClassOrigin(phaseChoice_C);
			}
			else if(t == classOrigin_C) {
				phaseChoice_C = 8;
				origin_crawler = "C";
				
				ApplyClassOrigin(phaseChoice_C);
			}
			
			ShowPhase(4);
		}
		else if(phase == 4)
		{
			// confirm creation
			createNewGame();
			
			ApplyClassOrigin(phaseChoice_A);
			ApplyClassOrigin(phaseChoice_B);
			ApplyClassOrigin(phaseChoice_C);
			
			BeginNewGame();
		}
	}
	
	/// <summary>
	/// Before phase 4, this only caches the faction. At phase 4 it tags the hero, adjusts
	/// reputations, grants gear, items and credits, and applies stat changes for
	/// classOrigins[index].
	/// </summary>
	private void ApplyClassOrigin(int index) {
        if (index < 6)
        {
            //only do faction stuff here - rest later
            cachedFaction = _activeClass.classOrigins[index].cachedFaction;
        }


        // Backstory phases stop here; the full application happens during confirmation.
        if (phase < 4)
        {
            //do it durning confirm
            return;
        }

        // In SafetyMode, createNewGame creates no hero, so the existing character receives the
        // origin.
        if (!newHero)
        {
            newHero = safety_hero;
        }

        if (_activeClass.classOrigins[index].internalName != string.Empty)
        {
            newHero.AddTag(_activeClass.classOrigins[index].internalName);
        }

        if (!FM)
        {
            FM = FactionManager.GetInstance();
        }


        // The reputation change for the cached faction needs both a faction and a nonzero
        // modifier.
        if (cachedFaction && _activeClass.classOrigins[index].cachedFaction_repMod != 0)
        {
            FM.AdjustReputation(cachedFaction, _activeClass.classOrigins[index].cachedFaction_repMod);
        }
        
        foreach(CharacterClass.FactionRepMod m in _activeClass.classOrigins[index].factionRepMods)
        {
            if (m != null && m.faction)
            {
                FM.AdjustReputation(m.faction, m.mod_rep);
            }
        }
        
        InventoryItem newItem = null;
        InventoryItem newItem_oldItem = null;

        // Sums the origin's credit modifier and the bonus of the first eligible gear entry. For
        // example, a modifier of 50 plus a bonus of 25 adds 75 credits.
        int creds = 0;


        if(_activeClass.classOrigins[index].mod_credits != 0)
            creds +=  _activeClass.classOrigins[index].mod_credits;

        
        // Only the first non-null entry whose required faction is unset or equals cachedFaction
        // counts; the break stops after it.
        foreach(CharacterClass.StarterItem i in _activeClass.classOrigins[index].mod_gear)
        {
            if (i != null)
            {
                if ((bool)i.requiresFaction && cachedFaction != i.requiresFaction)
                {
                    continue;
                }
                if (i.GetBonusCredits(cachedFaction) != 0)
                {
                    creds += i.GetBonusCredits(cachedFaction);
                }
                break;
            }
        }

        // Uses the same selection as the loop above, but grants that entry's items instead of its
        // credits.
        foreach(CharacterClass.StarterItem i in _activeClass.classOrigins[index].mod_gear)
        {
            if (i != null)
            {
                if ((bool)i.requiresFaction && cachedFaction != i.requiresFaction)
                {
                    continue;
                }
                foreach(InventoryItem i_ii in i.items)
                {
                    if (i_ii)
                    {
                        newItem = UnityEngine.Object.Instantiate<InventoryItem>(i_ii);
                        
                        // When the copy has a RandomGearLoot, the item returned by DoMod replaces
                        // the copy.
                        RandomGearLoot rgl = newItem.gameObject.GetComponent<RandomGearLoot>();
                        if(rgl)
                            newItem = rgl.DoMod();
                           
                        // An existing hero's gear goes to the player's inventory, and is mailed
                        // when AddItem fails. A new hero equips it, and any item it displaces is
                        // destroyed.
                        if (SafetyMode) 
                        {
                            if(!p.Inventory.AddItem(newItem)) {
                                p.CreateMail_SingleItem(newItem, 0, "Hoi friend,<BRK><BRK>Found this floating in space and figured you'd lost it.<BRK><BRK>Cheers!", "The Wiremaster", "Lost In Space", true);
                            }
                        } 
                        else
                        {
                            newItem_oldItem = newHero.Inventory.Equip(newItem, false, true);
                            if (newItem_oldItem)
                                UnityEngine.Object.Destroy(newItem_oldItem.gameObject);
                        }
                    }
                }
                break;
            }
        }
        
        //give the items
        foreach(CharacterClass.StarterItem i in _activeClass.classOrigins[index].mod_items)
        {
            if (i != null)
            {
                if (cachedFaction != i.requiresFaction)
                {
                    continue;
                }
                foreach(InventoryItem i_ii in i.items)
                {
                    if (i_ii)
                    {
                        newItem = UnityEngine.Object.Instantiate<InventoryItem>(i_ii);
                        p.Inventory.AddItem(newItem);
                    }
                }
                break;
            }
        }
        
        // Credits are applied only when the net total is positive; a negative sum is dropped.
        if(creds > 0)
            p.Inventory.AdjustCredits(creds, false);
        
        //Update character stats
        _activeClass.classOrigins[index].ApplyStatChanges(newHero);
    }
	
	/// <summary>
	/// Every phase change resets the selection, locks Proceed and restores option images and labels
	/// before the phase-specific setup.
	/// </summary>
	private void ShowPhase(int p) {
		phase = p;
		
		createButton.interactable = false;
		selectedOrigin = null;
		
        recruitButtonText.text = "PROCEED";
		createBtnText.text = "PROCEED";
		
		optionImage_A.enabled = true;
		optionImage_B.enabled = true;
		optionImage_C.enabled = true;
		summaryBg.enabled = false;
		
		switch(p) {
			case 0:
				// Show resets the choices and the form, so the cached snapshot is then written
				// back into the name, gender, class, difficulty and ironmode controls.
				Show();
				named = true;
				recruitButtonText.text = "CREATE BACKSTORY";
				if(!SafetyMode) {
                    nameInputPanel.text = cachedName;
                    _gender = cachedGender;
					BUTTON_GenderPref(_gender);
					if(_gender == "Male") {
						maleToggle.isOn = true;
						femaleToggle.isOn = false;
					}
					else {
						femaleToggle.isOn = true;
						maleToggle.isOn = false;
					}
					
					setClass(cachedClass);
					difficultySlider.value = cachedDiff;
					updateDifficulty();
					
					ironmodeToggle.isOn = cachedIronmode;
					UpdateIronmode();
				}
				break;
			case 1:
				BTN_CreateCharacter();	
				break;
			case 2:
				DoPhaseTwo();
				break;
			case 3:
				DoPhaseThree();
				break;
			// The confirmation screen swaps the option images for a summary background and shows
			// the three chosen origins.
			case 4:
				optionImage_A.enabled = false;
				optionImage_B.enabled = false;
				optionImage_C.enabled = false;
				summaryBg.enabled = true;
				createBtnText.text = "ACCEPT & BEGIN";
				recruitButtonText.text = "ACCEPT & BEGIN";
				DoConfirmScreen();
				break;
		}
	}
	
	/// <summary>
	/// BackBtn reappears in SafetyMode from this phase on; BTN_CreateCharacter hides it. Clearing
	/// the faction keeps the childhood faction out of the adulthood bonus text.
	/// </summary>
	private void DoPhaseTwo() {
		if(SafetyMode && BackBtn)
			BackBtn.SetActive(true);
	
		cachedFaction = null;
		phaseText.text = "ADULTHOOD";
		SetOriginText(3);
	}
	
	private void DoPhaseThree() {
		createNameText.text = nameInputPanel.text;
		phaseText.text = "NOW";
		phaseText.fontSize = 22;
		SetOriginText(6);
	}
	
	/// <summary>
	/// The three panels are locked so that they show the final picks. Each lastKey assignment sets
	/// the key for the next panel: the adulthood panel matches the childhood key and the "now"
	/// panel the adulthood key. Panel A keeps the key left by the last SetOriginText call.
	/// </summary>
	private void DoConfirmScreen() {
		phaseText.text = "History";
		phaseText.fontSize = 28;
		createNameText.text = nameInputPanel.text + "'s";
		
		classOrigin_A.Lock();
		classOrigin_B.Lock();
		classOrigin_C.Lock();
		
		createButton.interactable = true;
		
		SetSpecificClassOrigin(classOrigin_A, _activeClass.classOrigins[phaseChoice_A]);
        lastKey = origin_child;
		SetSpecificClassOrigin(classOrigin_B, _activeClass.classOrigins[phaseChoice_B]);
        lastKey = origin_class;
        SetSpecificClassOrigin(classOrigin_C, _activeClass.classOrigins[phaseChoice_C]);
        lastKey = origin_crawler;
    }
	
	/// <summary>
	/// Fills the panel from the origin's base text. The first TextOption whose key equals lastKey
	/// then overrides only its non-empty fields.
	/// </summary>
	private void SetSpecificClassOrigin(ClassOrigin current, CharacterClass.ClassOriginItem c) {
		current.title.text = c.title;
		current.description.text = c.description;
		current.bonus.text = c.GetBonusText(cachedFaction);
        if (c.textOptions.Count > 0)
        {
            foreach(CharacterClass.TextOption tex_c in c.textOptions)
            {
                if (tex_c.key == lastKey)
                {
                    if (tex_c.title != string.Empty)
                    {
                        current.title.text = tex_c.title;
                    }
                    if (tex_c.description != string.Empty)
                    {
                        current.description.text = tex_c.description;
                    }
                    if (tex_c.bonus != string.Empty)
                    {
                        current.bonus.text = tex_c.bonus;
                    }
                    break;
                }
            }
        }
    }
	
	/// <summary>
	/// Fills panels A, B and C with classOrigins[index], [index+1] and [index+2]. For example,
	/// index 3 shows origins 3, 4 and 5. Phase 2 uses the childhood key and phase 3 the adulthood
	/// key to pick text variants.
	/// </summary>
	private void SetOriginText(int index) {
		ClassOrigin current = null;
        for (int i = 0; i < 3; i++)
        {
            switch (i)
            {
                case 0:
                    current = classOrigin_A;
                    break;
                case 1:
                    current = classOrigin_B;
                    break;
                case 2:
                    current = classOrigin_C;
                    break;
            }
            current.Normalize();
            lastKey = string.Empty;
            switch (phase)
            {
                case 2:
                    lastKey = origin_child;
                    break;
                case 3:
                    lastKey = origin_class;
                    break;
                case 4:
                    lastKey = origin_crawler;
                    break;
            }
            CharacterClass.ClassOriginItem c = _activeClass.classOrigins[index];
            current.title.text = c.title;
            current.description.text = c.description;
            current.bonus.text = c.GetBonusText(cachedFaction);
            if (c.textOptions.Count > 0)
            {
                foreach (CharacterClass.TextOption tex_c in c.textOptions)
                {
                    if (tex_c.key == lastKey)
                    {
                        if (tex_c.title != string.Empty)
                        {
                            current.title.text = tex_c.title;
                        }
                        if (tex_c.description != string.Empty)
                        {
                            current.description.text = tex_c.description;
                        }
                        if (tex_c.bonus != string.Empty)
                        {
                            current.bonus.text = tex_c.bonus;
                        }
                        break;
                    }
                }
            }
            ++index;
        }
        // Re-highlights a choice kept from before, as after BTN_Previous. Index mod 3 picks the
        // panel, so phaseChoice_B = 4 maximizes B and unlocks Proceed.
        int selected = -1;

        if (phase == 1 && phaseChoice_A > -1)
        {
            selected = phaseChoice_A;
        }
        else if (phase == 2 && phaseChoice_B > -1)
        {
            selected = phaseChoice_B;
        }
        else if (phase == 3 && phaseChoice_C > -1)
        {
            selected = phaseChoice_C;
        }

        if (selected > -1)
        {
            classOrigin_A.Minimize();
            classOrigin_B.Minimize();
            classOrigin_C.Minimize();

            switch (selected)
            {
                case 0:
                case 3:
                case 6:
                    classOrigin_A.Maximize();
                    selectedOrigin = classOrigin_A;
                    break;
                case 1:
                case 4:
                case 7:
                    classOrigin_B.Maximize();
                    selectedOrigin = classOrigin_B;
                    break;
                case 2:
                case 5:
                case 8:
                    classOrigin_C.Maximize();
                    selectedOrigin = classOrigin_C;
                    break;
            }
            createButton.interactable = true;
        }
	}
	
	/// <summary>
	/// Rejects an empty name. With backstories turned off, it creates and starts the game at once,
	/// and the phase choices stay -1.
	/// </summary>
	public virtual void BTN_CreateCharacter() {
		if(SafetyMode && BackBtn)
			BackBtn.SetActive(false);
			
		if(nameInputPanel.text == string.Empty || nameInputPanel.text == null) {
			recruitError("Invalid Name");
			return;
		}
		
		if(!Game.GetDoCharacterBackstory()) {
			createNewGame();
			BeginNewGame();
			return;
		}
		
		
		
		
		// Snapshot that ShowPhase(0) restores if the player backs out of the backstory.
		cachedClass = activeIndex;
		cachedName = nameInputPanel.text;
		cachedGender = _gender;
		
		cachedDiff = (int)difficultySlider.value;
		cachedIronmode = ironmodeToggle.isOn;
		
		phase = 1;
		
		createButton.interactable = false;
		
		// The male default figure is mirrored horizontally by a negative x scale.
		if(_gender == "Male") {
            createImage.sprite = _activeClass.DefaultFigureSpriteMale;
			createImage.rectTransform.localScale = new Vector3(-1, 1, 1);
		}
		else
		{
            createImage.sprite = _activeClass.DefaultFigureSpriteFemale;
			createImage.rectTransform.localScale = Vector3.one;
		}
		
		// Fades the class panel out while the create panel takes over for the childhood phase.
		alphaDown.canvasAlphaDown = true;
		alphaDown.canvasAlphaUp = false;
		alphaDown.enabled = true;
		
		createNameText.text = nameInputPanel.text;
		phaseText.text = "CHILDHOOD";
		SetOriginText(0);
		
		if(createPanel)
			createPanel.SetActive(true);
	}
	
	/// <summary>
	/// A fresh game recruits the hero, records the origin indices and sets the hero as selected and
	/// party hero. SafetyMode only records the indices on the existing character.
	/// </summary>
	public virtual void createNewGame() {
		if(!SafetyMode) {
			newHero = recruitCharacter(false, false);
			newHero.origin_child = phaseChoice_A;
			newHero.origin_class = phaseChoice_B;
			newHero.origin_crawler = phaseChoice_C;
			
			p.Party.Select(newHero);
			p.Party.SetHero(newHero);
			// Difficulty is the slider value minus one, so slider 2 stores 1 and slider 0 stores
			// -1.
			p.Settings.Difficulty = (int)(difficultySlider.value - 1);
			
			// Slider 0 forces the ironmode toggle off, and both Permadeath and Ironmode follow
			// that toggle.
			if(difficultySlider.value == 0)
				ironmodeToggle.isOn = false;
			
			p.Settings.Permadeath = ironmodeToggle.isOn;
			p.Settings.Ironmode = ironmodeToggle.isOn;
		}
		else {
			safety_hero.origin_child = phaseChoice_A;
			safety_hero.origin_class = phaseChoice_B;
			safety_hero.origin_crawler = phaseChoice_C;
		}
	}
 
	/// <summary>
	/// Finishes creation in both modes, then hands over to the welcome panel and hides this menu.
	/// </summary>
	public virtual void BeginNewGame()
	{
		bool t = true;

        ChromaControl.Reset();

        if (!p) p = Game.GetPlayerInfo();
		
		if(!SafetyMode) {
			p.Progression.WipeCompletedMissions();
		
			for(int i = 0, l = GameObjectsToDisable.Length; i < l; i++) {
				if(GameObjectsToDisable[i])
					GameObjectsToDisable[i].SetActive(true);
			}
        }
		// Set in both modes, including after a SafetyMode backstory.
		p.Progression.SetKey("HERO_HISTORY_CHECK", 1);

        if ((bool)Game.GetHotkeys())
            Game.GetHotkeys().SetActive(true);
		
		if(!SafetyMode) {
			HubControl.GetInstance().PlayerEnteredHub_Delayed();
			
			// The ironmode key joins a random number from 1000-9998 (UnityEngine's int Range
			// excludes the maximum) with the current time string.
			if(p.Settings.Ironmode == t)
				p.Settings.SetIronmodeKey(Random.Range(1000, 9999).ToString() + "_" + System.DateTime.Now.ToString());
				
		} else {
			// A SafetyMode run re-enables its own list of objects and leaves SafetyMode, so the
			// next Show is a normal new game.
			for(int i = 0, l = enableTheseAfterSafetyMode.Length; i < l; i++) {
				if(enableTheseAfterSafetyMode[i])
					enableTheseAfterSafetyMode[i].SetActive(true);
			}
			
			SafetyMode = false;
		}
		
		// The eye-tracking triggers follow the result of EyeXCheck.UsingEyeTracking.
		if(EyeXCheck.UsingEyeTracking() == true) {
			if(eyeXtriggers)
				eyeXtriggers.SetActive(true);
		} else {
			if(eyeXtriggers)
				eyeXtriggers.SetActive(false);
        }
        welcomePanel.SetActive(true);
        gameObject.SetActive(false);
        panel.SetActive(false);
    }

    /// <summary>
    /// Searches the scene once and caches the result. If none is found, it logs an error and
    /// returns null, and searches again on the next call.
    /// </summary>
    public static Menu_NewGame GetInstance() {
        if(_instance == null) {
            _instance = (Menu_NewGame)GameObject.FindObjectOfType(typeof(Menu_NewGame));
            
            if(_instance == null)
                Debug.LogError("Menu_NewGame.GetInstance(): No Menu_NewGame component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }
        return _instance;
    }
}
