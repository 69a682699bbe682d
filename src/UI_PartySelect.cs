/*
 * Runs the pre-mission screen in two modes. In the normal mode Refresh rebuilds one UI_PartyMember
 * per party character, dimming unselected ones, marking dead ones and dropping unavailable or dead
 * characters from the selection. It then enables the launch button only when the selection reaches
 * the crew minimum. In hackshop mode it shows deck name, core count, deck health and repair cost
 * instead, and blocks launch when deck health is at or below zero. selectPartyMember changes the
 * selection through PlayerParty and rebuilds the screen after each change, and StartMission checks
 * and may consume the mission's required item before a coroutine loads the mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UI_PartySelect : SCMenu
{
    /// <summary>
    /// Acts only in demo mode, filling the class title and blurb for the given character; each
    /// label is optional.
    /// </summary>
    public void Roll(PlayerCharacter c)
    {
        if (isDemo)
        {
            if (demo_classBlurb)
            {
                demo_classBlurb.text = c.Class.ClassSelectionText;
            }
    
            if (demo_classTitle)
            {
                demo_classTitle.text = c.Class.DisplayName;
            }
        }
    }

    /// <summary>
    /// Blanks the same two labels Roll fills.
    /// </summary>
    public void RollClear()
    {
        if (isDemo)
        {
            if (demo_classBlurb)
            {
                demo_classBlurb.text = string.Empty;
            }
            
            if (demo_classTitle)
            {
                demo_classTitle.text = string.Empty;
            }
        }
    }

    public Text launchText;
    public Text reqText;
    public GameObject headerText;
    /// <summary>
    /// Defaults used when no mission is active; Refresh overwrites both from the mission's CrewMax
    /// and CrewMin.
    /// </summary>
    public int MaximumCharacters = 4;
    public int MinimumCharacters = 1;
    public GameObject characterGrid;
    public Button StartMissionButton;
    public UI_PartyMember characterPrefab;

    private Dictionary<PlayerCharacter, UI_PartyMember> _characterIcons = new Dictionary<PlayerCharacter, UI_PartyMember>();
    private PlayerParty _party;
    private List<PlayerCharacter> _allCharacters;
    /// <summary>
    /// Reassigned from the party's SelectedCharacters at the start of every Refresh and read by
    /// selectPartyMember.
    /// </summary>
    private List<PlayerCharacter> _activeParty;
    /// <summary>
    /// Boxes built by the last Refresh; loadMission disables their buttons.
    /// </summary>
    private List<UI_PartyMember> _characterBoxes = new List<UI_PartyMember>();
    public UI_LoadingScreen loadingScreen;
    public MailSystem mailSystem;

    public override void Init()
    {
        // Init must run before Refresh, which reads _party and _allCharacters.
        _party = Game.GetPlayerInfo().Party;
        _allCharacters = Game.GetPlayerInfo().Party.AllCharacters;

        // An empty roster is replaced by a generated debug party, and HubControl's OnEnable is
        // called directly when a hub exists.
        if (_allCharacters.Count == 0)
        {
            Game.GetPlayerInfo().Party.GenerateDebugParty();
            _allCharacters = Game.GetPlayerInfo().Party.AllCharacters;

            if (HubControl.GetInstance())
            {
                HubControl.GetInstance().OnEnable();
            }
        }
        Refresh();
    }

    public override void Refresh()
    {
        // With no current mission the previous crew limits stay in force.
        if (Game.GetMission())
        {
            MaximumCharacters = Game.GetMission().CrewMax;
            MinimumCharacters = Game.GetMission().CrewMin;
        }

        _activeParty = _party.SelectedCharacters;
        // Old boxes are destroyed before new ones are built, so each Refresh starts from an empty
        // grid.
        Clear();

        if (PI == null)
            PI = Game.GetPlayerInfo();

        #region Hackshop Setup
        if (isHackshop == true)
        {
            if (HC == null)
                HC = HackingControl.GetInstance();

            //Header UI Changes
            headerText.SetActive(false);
            deckText.SetActive(true);

            // A default deck name is stored in PlayerPrefs the first time, so the label always has
            // a value.
            if (!PlayerPrefs.HasKey("HACK_DECKNAME"))
            {
                PlayerPrefs.SetString("HACK_DECKNAME", "Deck Core");
                PlayerPrefs.Save();
            }
            deckNameText.text = PlayerPrefs.GetString("HACK_DECKNAME");
            int cores = PI.GetKey("HACK_CORES");
            // Maps a core count of 1 to 4 to a word; the suffix appended after the switch gives
            // e.g. "Dual-core Deck" for 2.
            switch (cores)
            {
                case 1:
                    coreTitle.text = "Solo";
                    break;
                case 2:
                    coreTitle.text = "Dual";
                    break;
                case 3:
                    coreTitle.text = "Triple";
                    break;
                case 4:
                    coreTitle.text = "Quad";
                    break;
            }
            coreTitle.text += "-core Deck";

            // Shown as current over maximum, e.g. "7 / 10".
            deckHp.text = PI.GetKey("HACK_HP") + " / " + PI.GetKey("HACK_HP_MAX");
            // Launch is enabled here and withdrawn only in the zero-health branch below.
            StartMissionButton.interactable = true;
            if (launchText)
                launchText.gameObject.SetActive(true);
            if (reqText)
            {
                reqText.text = "DECK CHECK:\nOK!";
                reqText.gameObject.SetActive(false);
            }
            // Three bands: health at or above max shows the OK marker; at or below zero shows the
            // warning, blocks launch and asks for repair; anything between shows the warning but
            // still allows launch.
            if (PI.GetKey("HACK_HP") >= PI.GetKey("HACK_HP_MAX"))
            {
                deckHp.color = HC.SecurityColor_3;
                deckWarning.SetActive(false);
                deckOk.SetActive(true);
            }
            else if (PI.GetKey("HACK_HP") <= 0)
            {
                deckHp.color = HC.SecurityColor_5;
                deckWarning.SetActive(true);
                deckOk.SetActive(false);
                StartMissionButton.interactable = false;
                if (launchText)
                    launchText.gameObject.SetActive(false);
                if (reqText)
                {
                    reqText.text = "DECK NEEDS\nREPAIR";
                    reqText.gameObject.SetActive(true);
                }
            }
            else
            {
                deckHp.color = HC.SecurityColor_4;
                deckWarning.SetActive(true);
                deckOk.SetActive(false);
            }

            // The label reads hack_repairCost after CalculateRepairCost is called and is shown
            // only when that call returns more than zero.
            if (hackshop.CalculateRepairCost() > 0)
            {
                hackRepairObj.SetActive(true);
                hackRepairText.text = hackshop.hack_repairCost.ToString();
            }
            else
                hackRepairObj.SetActive(false);

        }
        #endregion
        else
        {
            //Header UI Changes
            headerText.SetActive(true);
            deckText.SetActive(false);

            // add characters
            CanvasGroup itemcanvasgroup = null;
            // Each character gets a fresh box under characterGrid; styling starts fully opaque and
            // is then dimmed for unselected characters and tinted dark red for dead ones, the
            // later branch winning where both apply.
            foreach (PlayerCharacter character in _allCharacters)
            {
                UI_PartyMember item = Instantiate(characterPrefab);

                // With a CanvasGroup the whole box is faded through its alpha; without one only
                // BattleImage is darkened.
                itemcanvasgroup = item.GetComponentInChildren<CanvasGroup>();

                item.SetCharacter(character);
                item.transform.SetParent(characterGrid.transform, false);
                item.partyPanel = this;

                if (itemcanvasgroup)
                {
                    item.BattleImage.color = new Color32(255, 255, 255, 255);
                    itemcanvasgroup.alpha = 1;
                }
                else
                {
                    item.BattleImage.color = new Color32(255, 255, 255, 255);
                }

                Color classColor = item.ClassText_Short.color;
                classColor.a = 1f;
                item.ClassText_Short.color = classColor;
                Color nameColor = item.NameText.color;
                nameColor.a = 1f;
                item.NameText.color = nameColor;

                _characterBoxes.Add(item);

                // Unavailable characters get a disabled button and are removed from the selection.
                if (character.GetAvailable() == false)
                {
                    item.button.interactable = false;

                    if (_activeParty.Contains(character))
                    {
                        _party.Deselect(character);
                    }
                }

                // character is not selected
                if (_activeParty.Contains(character) == false)
                {

                    // Unselected boxes get half alpha (or a dark grey image without a
                    // CanvasGroup), the alternate background, and class and name text at 0.4
                    // alpha.
                    if (itemcanvasgroup)
                        itemcanvasgroup.alpha = 0.5f;
                    else
                        item.BattleImage.color = new Color32(64, 64, 64, 255);

                    item.buttonImage.sprite = item.buttonAltBG;

                    Color classColorAlt = item.ClassText_Short.color;
                    classColorAlt.a = 0.4f;
                    item.ClassText_Short.color = classColorAlt;

                    Color nameColorAlt = item.NameText.color;
                    nameColorAlt.a = 0.4f;
                    item.NameText.color = nameColorAlt;
                }

                // Dead characters get a dark red image over any grey tint and a disabled button,
                // and are removed from the selection.
                if (character.GetIsAlive() == false)
                {
                    item.BattleImage.color = new Color32(128, 0, 0, 255);
                    if (itemcanvasgroup)
                    {
                        itemcanvasgroup.alpha = 0.5f;
                    }

                    item.buttonImage.sprite = item.buttonAltBG;

                    item.button.interactable = false;

                    if (_activeParty.Contains(character))
                    {
                        _party.Deselect(character);
                    }
                }
            }//</foreach>

            // Counted after the loop's deselections, so dropping dead or unavailable members can
            // block launch; e.g. a minimum of 2 with one valid pick shows "REQUIRED TEAM 1 / 2"
            // over three lines and disables the button.
            if (_party.SelectedCharacters.Count < MinimumCharacters)
            {
                StartMissionButton.interactable = false;
                if (launchText)
                    launchText.gameObject.SetActive(false);
                if (reqText)
                {
                    reqText.text = "REQUIRED\nTEAM\n" + _party.SelectedCharacters.Count + " / " + MinimumCharacters;
                    reqText.gameObject.SetActive(true);
                }
            }
            else
            {
                StartMissionButton.interactable = true;
                if (launchText)
                    launchText.gameObject.SetActive(true);
                if (reqText)
                {
                    // When the minimum is met the text is written as complete but kept hidden, and
                    // the launch label is shown instead.
                    reqText.text = "REQUIRED\nTEAM\n" + MinimumCharacters + " / " + MinimumCharacters;
                    reqText.gameObject.SetActive(false);
                }
            }
        }
    }//</Refresh>

    public override void Clear()
    {
        _characterBoxes.Clear();

        // destroy all characters
        GameObject grid = characterGrid;
        // The count is read once; Destroy takes effect at the end of the frame, so GetChild(i)
        // stays valid for every index during the loop.
        int children = grid.transform.childCount;
        if (children != 0)
        {
            for (int i = 0; i < children; i++)
            {
                Transform transform = characterGrid.transform.GetChild(i);

                Destroy(transform.gameObject);
            }
        }
    }

    /// <summary>
    /// Every branch that changes the selection or reports an error rebuilds the screen through
    /// Refresh.
    /// </summary>
    public virtual void selectPartyMember(PlayerCharacter character)
    {
        UI_PartySelect c = this;

        // A null or false-converting character is ignored.
        if ((bool)character == false)
            return;

        // An unavailable character is deselected and reported even when it was not selected.
        if (character.GetAvailable() == false)
        {
            _party.Deselect(character);
            c.partyError("Unavailable");
            Refresh();
        }
        // already selected
        else if (_activeParty.Contains(character))
        {
            // must have at least one
            if (_party.GetSelectedCharacters_Living().Count <= 1)
                return;

            // Reached only when more than one living character is selected; otherwise the click
            // returns silently, so the party never loses its last living member.
            _party.Deselect(character);
            Refresh();
        }
        else if (_party.SelectedCharacters.Count < MaximumCharacters) // There's room in the party!
        {
            // Selection is allowed while the count is below MaximumCharacters, e.g. a third pick
            // when the mission allows four.
            _party.Select(character);
            Refresh();
        }
        else if (_party.SelectedCharacters.Count >= MaximumCharacters)
        {
            // At or above the limit the pick is refused with an error.
            c.partyError("Team full");
            Refresh();
        }
    }

    private void partyError(string message)
    {
        ErrorPanel.ShowError(message);
    }

    public virtual void StartMission()
    {
        UI_PartySelect c = this;
        var BT_booleanToggleObject = true;
        // A mission with a non-empty required tag aborts the launch, with only a log entry, when
        // the inventory lacks an item carrying that tag.
        if (Game.GetMission() && Game.GetMission().RequireItemTag!=string.Empty)
        {
            if (Game.GetPlayerInfo().Inventory.HasTag(Game.GetMission().RequireItemTag) == false)
            {
                Debug.LogError("Mission was about to Start, but player does not have item with tag : " + Game.GetMission().RequireItemTag);
                return;
            }
            else
            {
                // When the mission is flagged to consume it, the item returned by GetItemWithTag
                // is destroyed before loading.
                if (Game.GetMission().ConsumeRequiredItemOnLaunch == BT_booleanToggleObject)
                {
                    Debug.Log("Destroying item from inventory : " + Game.GetPlayerInfo().Inventory.GetItemWithTag(Game.GetMission().RequireItemTag));
                    Game.GetPlayerInfo().Inventory.DestroyItem(Game.GetPlayerInfo().Inventory.GetItemWithTag(Game.GetMission().RequireItemTag));
                }
            }
        }

        // Random missions are switched back on before loading, when a generator exists.
        if (MissionGenerator.GetInstance())
            MissionGenerator.GetInstance().SetAllowRandomMissions(true);

        StartCoroutine(c.loadMission());
    }

    /// <summary>
    /// Disables every character button so the selection cannot change, notifies the mail system,
    /// waits one frame, then hands over to Game.LoadMission.
    /// </summary>
    IEnumerator loadMission()
    {
        foreach (UI_PartyMember characterbox in _characterBoxes)
        {
            characterbox.button.interactable = false;
        }

        if (mailSystem)
            mailSystem.MissionLoadTriggered();

        yield return null;

        Game.LoadMission();
    }

    #region HackShop Variables and Functions
    /// <summary>
    /// Fields for the hackshop mode of Refresh; isHackshop picks that mode and isDemo enables Roll
    /// and RollClear.
    /// </summary>
    public GameObject deckText;
    public Text deckNameText;
    public GameObject deckWarning;
    public GameObject deckOk;
    public Text coreTitle;
    public Text deckHp;
    public Menu_Vendor hackshop;
    public GameObject hackRepairObj;
    public Text hackRepairText;
    /// <summary>
    /// PI and HC are fetched on the first Refresh that finds them null.
    /// </summary>
    private PlayerInfo PI;
    public bool isHackshop = false;
    public bool isDemo = false;
    private HackingControl HC;
    public Text demo_classBlurb;
    public Text demo_classTitle;


    #endregion
} // CLASS
