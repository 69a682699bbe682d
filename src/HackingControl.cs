/*
 * Runs the hacking mini-game as a scene singleton: it builds or adopts a hack map, moves the
 * player between its nodes with a pathfinder, and starts a CombatManager fight whenever a node is
 * entered unrevealed or on jack-in. CombatComplete then routes the fight's outcome to fleeing
 * back, a failure screen, a debug jack-out or a return to the map. Deck health and mask are stored
 * as HACK_HP and HACK_MP keys on PlayerInfo; RefreshStats derives their maxima from equipped gear,
 * and the static helpers and Adjust methods read and change them. Programs live in four category
 * lists whose unlock state is IsNYI plus invested points, saved and loaded as "NAME_points"
 * strings. Several flags are static, so they are shared across instances, and each transition sets
 * the same state string ("hacking", "explore" or "event") on both Main and PlayerControl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class HackingControl : MonoBehaviour
{
    public bool DEBUG_activate = false;
    public int DEBUG_alarmLevel = 5;
    /// <summary>
    /// Kept in 0..10 by AdjustAlarmLevel; reaching 10 ends the hack through SM_HackFail.
    /// </summary>
    public int AlarmLevel = 0;
    /// <summary>
    /// Indicator images lit in list order, one per alarm point, so index i is shown while
    /// AlarmLevel is at least i+1.
    /// </summary>
    public List<Image> AlarmIndicators = new List<Image>();
    /// <summary>
    /// Node that started the current fight; written by InitHack, which is null for DEBUG_InitHack.
    /// </summary>
    public HackNode callback;

    /// <summary>
    /// Becomes "win" or "fail" from the SM_ methods; the initial text is only a placeholder string.
    /// </summary>
    private string hackResult = "null";

    public GameObject HackFail_Death;
    public GameObject HackFail_Unmasked;

    private CombatManager cm;

    // Player info
    private PlayerCharacter PC;
    /// <summary>
    /// Static, so one cached PlayerInfo is shared by all instances and static methods; GetLevel,
    /// UpdateInfo and RefreshStats fetch it lazily, while NewGame and LoadFrom replace it outright.
    /// </summary>
    [NonSerialized] private static PlayerInfo PI;

    // controls
    [Serializable]
    public enum HackMapTheme
    {
        /// <summary>
        /// The first three are single themes that make SetEncounterForNode retheme every mob; the
        /// last three pair two themes and trigger a per-mob coin flip between them.
        /// </summary>
        Security,
        Corruption,
        Deception,
        SecurityCorruption,
        SecurityDeception,
        CorruptionDeception
    }


    private Main MS;
    private PlayerControl PCC;
    private MusicPlayer MusicP;

    // TESTING
    public EncounterGroup DEBUG_testAi;
    public string DEBUG_AddProgramName = string.Empty;
    public int DEBUG_ProgramLvl = 1;

    private int cipherSuccessChance = 100;
    private int hackerSuccessChance = 100;

    /// <summary>
    /// Ceiling returned by GetRating for any per-level rating.
    /// </summary>
    public int STAT_Hardcap = 30;


    public List<Program> PROGRAMS_Security = new List<Program>();
    public List<Program> PROGRAMS_Corruption = new List<Program>();
    public List<Program> PROGRAMS_Deception = new List<Program>();
    public List<Program> PROGRAMS_Other = new List<Program>();
    /// <summary>
    /// Five slots; GetEquippedPrograms rebuilds a null or short array and fills an empty slot 0
    /// with JOLT.
    /// </summary>
    public Program[] equippedPrograms = new Program[5];
    /// <summary>
    /// Unlocked programs; UnlockProgram, GetProgram and the debug unlock add to it without
    /// duplicates, and NewGame replaces it with an empty list.
    /// </summary>
    public List<Program> programLibrary = new List<Program>();

    /// <summary>
    /// Static flag set by CrashMap, cleared whenever a map is generated or adopted, and carried
    /// through Serialize and LoadFrom.
    /// </summary>
    [NonSerialized] public static bool mapCrashed = false;


    public GameObject hackInterface;
    public GameObject navigation;
    public GameObject interaction;
    public Image interactionGlowverlay;
    /// <summary>
    /// Map prefabs; GenerateHackMap instantiates one chosen at random.
    /// </summary>
    public HackMap[] HACKMAPS;
    /// <summary>
    /// The live map instance; it is destroyed whenever a new one is generated or adopted, and on
    /// NewGame.
    /// </summary>
    private HackMap hackmap;
    public ScrollRect navScrollRect;
    public HackNode currentNode;
    public HackNode fleeNode;
    private HackingPathfinder pathfinder = new HackingPathfinder();
    public bool PlayerIsHacking = false;

    /// <summary>
    /// Static; TravelTo sets it when a fight starts for a node, and Show, EnterHacking, JackOut and
    /// CombatComplete clear it.
    /// </summary>
    [NonSerialized] public static bool EnteringNode;
    /// <summary>
    /// Set by EnterHacking so its first TravelTo always goes through InitHack, even for a revealed
    /// node; TravelTo clears it afterwards.
    /// </summary>
    private bool jackingIn = false;
    /// <summary>
    /// Level-banded encounter charts; SetEncounterForNode pools the encounters of every chart whose
    /// band contains the level.
    /// </summary>
    public HackMapThemeObject[] hackMobCharts;

    /// <summary>
    /// Static copy of the last value computed by GetLevel.
    /// </summary>
    [NonSerialized]
    public static int lvl = -1;

    public Random randi = new Random();


    // hacking deck program control override

    public Canvas playerMenuCanvas;
    /// <summary>
    /// This and inHackDeckBtn are re-read from MissionHudControl on every EnterHacking, replacing
    /// any inspector value.
    /// </summary>
    public Menu_Deck inHackDeckMenu;
    public GameObject inHackDeckBtn;

    /// <summary>
    /// True between BTN_OpenDeck and InHackDeckClose.
    /// </summary>
    private bool inDeckMenu = false;

    private PopupMessage PopM;


    // Hack node objectives

    public GameObject objective_container;
    public Text objective_title;
    public Text objective_body;
    public Image objective_image;
    public Sprite objective_progress;
    public Sprite objective_complete;
    /// <summary>
    /// Shown by JackOut_BTN instead of leaving while a hacking-only primary objective is
    /// unfinished; the _jack texts below mirror the objective on it.
    /// </summary>
    public GameObject jackoutWarning;
    public Text objective_title_jack;
    public Text objective_body_jack;

    public HackNode DEBUG_HackNode;

    /// <summary>
    /// Per-call tallies of how many mob slots HackMobSwapDualType sent to its first versus its
    /// second theme; SetEncounterForNode zeroes both before swapping.
    /// </summary>
    private int aCheck;
    private int bCheck;

    public int GetStatHardCap()
    {
        return STAT_Hardcap;
    }

    public HackMap GetHackmap()
    {
        return hackmap;
    }


    /// <summary>
    /// Also forwards to EventPopup when one exists, so both objective displays disappear together.
    /// </summary>
    public void HideObjectiveDisplay()
    {
        objective_container.SetActive(false);

        if (EventPopup.GetInstance() != null)
            EventPopup.GetInstance().HideObjectiveDisplay();
    }

    /// <summary>
    /// Writes the same title and body to the hack panel and the jack-out warning; the complete flag
    /// picks the tick or progress sprite, and the call is mirrored to EventPopup when present.
    /// </summary>
    public void SetObjectiveText(string title, string descrip, bool complete)
    {
        bool tru = true;
        objective_container.SetActive(true);

        objective_title.text = title;
        objective_title_jack.text = title;

        objective_body.text = descrip;
        objective_body_jack.text = descrip;

        if (complete == tru)
            objective_image.sprite = objective_complete;
        else
            objective_image.sprite = objective_progress;

        if (EventPopup.GetInstance() != null)
            EventPopup.GetInstance().SetObjectiveText(title, descrip, complete);
    }

    #region // DECK PROGRAM OVERRIDES

    /// <summary>
    /// The player menu canvas goes from sorting order 1 to 2 while the deck menu is open;
    /// InHackDeckClose puts it back to 1.
    /// </summary>
    public void BTN_OpenDeck()
    {
        inDeckMenu = true;

        playerMenuCanvas.sortingOrder = 2;
        inHackDeckMenu.HackShow();
        inHackDeckBtn.SetActive(true);
    }

    public void InHackDeckClose()
    {
        inDeckMenu = false;
        playerMenuCanvas.sortingOrder = 1;
        inHackDeckMenu.HackHide();
        inHackDeckBtn.SetActive(false);
    }

    #endregion

    #region //BUILD_MAP

    // Debug only - jack into a test node
    public void InitTestHack(int secLvl)
    {
        // PCC must be resolved before MS because MS comes from PCC.GetMain; the same order recurs
        // in every state switch below.
        if (!PCC)
            PCC = PlayerControl.GetInstance();

        if (MS == null)
            MS = PCC.GetMain();

        MS.SetGameState("hacking");
        PCC.UpdateGameState("hacking");
        PlayerControl.SetIsLocked(true);
        PlayerIsHacking = true;
        EnteringNode = false;

        // The test node gets its security level before the fight starts; CombatComplete recognises
        // DEBUG_HackNode and jacks out instead of returning to the map.
        DEBUG_HackNode.SetSecurityLevel(secLvl);
        currentNode = DEBUG_HackNode;
        jackingIn = true;

        InitHack(DEBUG_HackNode, DEBUG_testAi);
    }

    /// <summary>
    /// Completes the mission only when its primary objective is hacking-only with subtype "CRASH";
    /// the crashed flag is set either way.
    /// </summary>
    public static void CrashMap()
    {
        if (Game.GetMission() != null
            && Game.GetMission().GetPrimaryObjective().GetObjectiveType() ==
                MissionObjective.PrimaryObjectiveType.HackingOnly
            && Game.GetMission().GetPrimaryObjective().GetObjectiveSubtype() == "CRASH")
        {
            Debug.Log("HACK MISSION SUCCESS - Core crashed!");
            Game.GetMission().CompletePrimaryObjective(true);
        }

        mapCrashed = true;
    }



    public static bool GetMapCrashed()
    {
        return mapCrashed;
    }

    /// <summary>
    /// Example: highest party level 45 on playthrough 2 gives 45-30=15, while level 25 on
    /// playthrough 3 gives -35, clamped up to 1; any result stays within 1..30.
    /// </summary>
    public static int GetLevel()
    {
        if (!PI)
            PI = Game.GetPlayerInfo();

        lvl = PI.Party.HighestLevel();

        if (PI.GetPlaythroughIndex() == 2)
            lvl -= 30;

        if (PI.GetPlaythroughIndex() == 3)
            lvl -= 60;

        lvl = Mathf.Clamp(lvl, 1, 30);

        return lvl;
    }



    /// <summary>
    /// After an event-triggered jack-out this clears the flag and runs the full JackOut; otherwise
    /// it only returns Main and PlayerControl to explore and unlocks the player, leaving hack state
    /// untouched.
    /// </summary>
    public void BTN_Dismissed()
    {
        bool tru = true;
        if (JackedOutFromEvent == tru)
        {
            JackedOutFromEvent = false;
            JackOut();
        }
        else
        {
            MS.SetGameState("explore");
            PCC.UpdateGameState("explore");
            PlayerControl.SetIsLocked(false);
        }
    }


    #endregion


    //####     PROGRAM AFFECTORS

    public static void CoreUnmasked()
    {
        Game.GetPlayerInfo().SetKey("HACK_MP", 0);
    }

    /// <summary>
    /// True only while both HACK_MP and HACK_HP are above zero.
    /// </summary>
    public static bool DeckCheck()
    {
        bool tru = true;
        if (IsDeckMasked() == tru && IsDeckAlive() == tru)
            return true;

        return false;
    }

    /// <summary>
    /// Copies the stored maxima into the current values, so it must run after RefreshStats has set
    /// HACK_HP_MAX and HACK_MP_MAX, as NewGame does.
    /// </summary>
    public static void RestoreDeck()
    {
        Game.GetPlayerInfo().SetKey("HACK_MP", Game.GetPlayerInfo().GetKey("HACK_MP_MAX"));
        Game.GetPlayerInfo().SetKey("HACK_HP", Game.GetPlayerInfo().GetKey("HACK_HP_MAX"));
    }

    public static bool IsDeckMasked()
    {
        if (Game.GetPlayerInfo().GetKey("HACK_MP") > 0)
            return true;

        return false;
    }

    public static void CoreDeath()
    {
        Game.GetPlayerInfo().SetKey("HACK_HP", 0);
    }


    public static bool IsDeckAlive()
    {
        if (Game.GetPlayerInfo().GetKey("HACK_HP") > 0)
            return true;

        return false;
    }



    /// <summary>
    /// Picks a node's defender deterministically from seed s, because every random draw here
    /// follows an explicit seed. Security 0 nodes get no defender on a roll of 0..50 (51 of 100
    /// values) and security 1 nodes on 0..30 (31 of 100). Otherwise every encounter group in a
    /// matching level band is rethemed in place and pooled, then one is chosen.
    /// </summary>
    public void SetEncounterForNode(int lvl, HackMapTheme t, HackNode n, float s)
    {
        if (!n) return;

        int r = 0;

        var groups = new List<EncounterGroup>();

        // Setting the seed resets UnityEngine.Random's global state, so any other code using it
        // afterwards continues from this seed.
        UnityEngine.Random.seed = (int)s;

        r = UnityEngine.Random.Range(0, 100);

        if (n.securityLevel == 0)
        {
            if (r <= 50)
            {
                n.ClearDefender();
                return;
            }
        }
        else if (n.securityLevel == 1)
        {
            if (r <= 30)
            {
                n.ClearDefender();
                return;
            }
        }


        // Tallies restart per call; HackMobSwapDualType increments them once per non-null mob
        // slot.
        aCheck = 0;
        bCheck = 0;

        foreach (HackMapThemeObject ui in hackMobCharts)
        {
            if (ui != null)
            {
                if (lvl >= ui.levelMin && lvl <= ui.levelMax)
                {
                    foreach (EncounterGroup eg in ui.encounters)
                    {
                        if (eg)
                        {
                            groups.Add(eg);

                            // The continue inside this switch targets the foreach, so single-theme
                            // groups skip both the dual switch and the seed bump below.
                            switch (t)
                            {
                                // basic themes swap every mob to the theme
                                case (HackMapTheme.Security):
                                case (HackMapTheme.Corruption):
                                case (HackMapTheme.Deception):
                                    HackMobSwap(eg, t);
                                    continue;
                            }

                            // for these multi theme types we can try to swap (50/50) in two different mobs
                            switch (t)
                            {
                                case (HackMapTheme.SecurityCorruption):
                                    HackMobSwapDualType(eg, HackMapTheme.Security, HackMapTheme.Corruption, s);
                                    break;
                                case (HackMapTheme.SecurityDeception):
                                    HackMobSwapDualType(eg, HackMapTheme.Security, HackMapTheme.Deception, s);
                                    break;
                                case (HackMapTheme.CorruptionDeception):
                                    HackMobSwapDualType(eg, HackMapTheme.Corruption, HackMapTheme.Deception, s);
                                    break;
                                default:
                                    Debug.Log("No dualswap match for theme : " + t.ToString());
                                    break;
                            }

                            // Only dual-theme groups reach this, giving each one its own seed;
                            // example: s=5 swaps the first group under seed 5 and the next under
                            // 1005.
                            s += 1000;
                        }
                    }
                }
            }
        }


        // The final pick uses s after all bumps; if no chart matched the level, the node's
        // defender is left unchanged.
        if (groups.Count > 0)
        {
            UnityEngine.Random.seed = (int) s;

            r = UnityEngine.Random.Range(0, groups.Count);

            n.SetDefender(groups[r]);
        }
    }

    /// <summary>
    /// Rethemes each non-null mob by a seeded coin flip: a roll of 0..50 picks theme a (51 of 100),
    /// otherwise b. Unlike HackMobSwap, it does not skip mobs that already carry a theme.
    /// </summary>
    private void HackMobSwapDualType(EncounterGroup eg, HackMapTheme a, HackMapTheme b, float s)
    {
        var dial = new HackMapTheme();

        UnityEngine.Random.seed = (int) s;
        int i = 0;

        Character newMob = null;

        for (i = 0; i < eg.GetCharacters().Length; i++)
            if (eg.GetCharacters()[i] != null)
            {
                newMob = null;

                if (UnityEngine.Random.Range(0, 100) <= 50)
                {
                    dial = a;
                    aTypeString = a.ToString();
                    aCheck++;
                }
                else
                {
                    dial = b;
                    bTypeString = b.ToString();
                    bCheck++;
                }

                // Reseeding after each roll gives slot n the seed s+100·n; example: s=7 rolls slot
                // 0 under 7, then slot 1 under 107.
                s += 100;
                UnityEngine.Random.seed = (int)s;

                // The slot tag in the mob's name is kept and only the theme changes; example: a
                // mob named with "_B_" and the Corruption pick looks for a mob whose name contains
                // "_B_Corruption". A mob with none of the four tags is logged and kept.
                if (eg.GetCharacters()[i].gameObject.name.Contains("_A_"))
                    newMob = GetHackMob("_A_" + dial);
                else if (eg.GetCharacters()[i].gameObject.name.Contains("_B_"))
                    newMob = GetHackMob("_B_" + dial);
                else if (eg.GetCharacters()[i].gameObject.name.Contains("_C_"))
                    newMob = GetHackMob("_C_" + dial);
                else if (eg.GetCharacters()[i].gameObject.name.Contains("_D_"))
                    newMob = GetHackMob("_D_" + dial);

                if (newMob != null)
                    eg.GetCharacters()[i] = newMob;
                else
                    Debug.Log("No replacement mob found for " + eg.GetCharacters()[i].gameObject);
            }
    }

    /// <summary>
    /// Names of the last themes picked for a and b by HackMobSwapDualType.
    /// </summary>
    private string aTypeString = String.Empty;
    private string bTypeString = String.Empty;

    /// <summary>
    /// Replaces every non-null mob whose name lacks the theme name with the same-tag mob of that
    /// theme, writing it into the array GetCharacters returns.
    /// </summary>
    private void HackMobSwap(EncounterGroup eg, HackMapTheme t)
    {
        int i = 0;

        Character newMob = null;

        for (i = 0; i < eg.GetCharacters().Length; i++)
            if (eg.GetCharacters()[i] != null)
            {
                if (eg.GetCharacters()[i].gameObject.name.Contains(t.ToString()))
                    continue;

                newMob = null;

                if (eg.GetCharacters()[i].gameObject.name.Contains("_A_"))
                    newMob = GetHackMob("_A_" + t);
                else if (eg.GetCharacters()[i].gameObject.name.Contains("_B_"))
                    newMob = GetHackMob("_B_" + t);
                else if (eg.GetCharacters()[i].gameObject.name.Contains("_C_"))
                    newMob = GetHackMob("_C_" + t);
                else if (eg.GetCharacters()[i].gameObject.name.Contains("_D_"))
                    newMob = GetHackMob("_D_" + t);

                if (newMob != null)
                    eg.GetCharacters()[i] = newMob;
                else
                    Debug.Log("No replacement mob found for " + eg.GetCharacters()[i].gameObject);
            }
    }

    /// <summary>
    /// Linear substring search, so the first entry of allHackMobs whose name contains t wins and
    /// list order decides ties; returns null with a log line when nothing matches.
    /// </summary>
    public Character GetHackMob(string t)
    {
        foreach (Character c in allHackMobs)
            if (c != null)
                if (c.gameObject.name.Contains(t))
                    return c;


        Debug.Log("No hackmob found that name contains : " + t);
        return null;
    }

    public Character[] allHackMobs;
    private MusicPlayer mp;

    /// <summary>
    /// Resolves MusicPlayer lazily on first use and plays the named UI preset.
    /// </summary>
    public void UI_SOUND(string s)
    {
        if (!mp) mp = MusicPlayer.GetInstance();
        mp.PlayUiPreset(s);
    }

    #region //TRAVEL

    private bool initLinks = false;

    public HackNode GetCurrentNode()
    {
        return currentNode;
    }

    /// <summary>
    /// Starts hacking from the world: it plays the jack-in cue and animation, switches both
    /// controllers to "hacking" and locks the player. It then travels to the given node; because
    /// the target is already currentNode and jackingIn is set, that travel starts a fight with the
    /// node's defender.
    /// </summary>
    public void EnterHacking(HackNode n)
    {
        UI_SOUND("wirecall");
        StartCoroutine(DoJackInAnim());

        if (!PCC)
            PCC = PlayerControl.GetInstance();

        if (MS == null)
            MS = PCC.GetMain();

        if (!PopM) PopM = PopupMessage.GetInstance();

        if (PopM != null)
            PopM.SetIsHacking(true);


        MS.SetGameState("hacking");
        PCC.UpdateGameState("hacking");
        PlayerControl.SetIsLocked(true);
        PlayerIsHacking = true;
        EnteringNode = false;

        currentNode = n;
        fleeNode = null;
        jackingIn = true;

        // The deck menu references come from the mission HUD, so BTN_OpenDeck works on whatever
        // HUD is current.
        playerMenuCanvas = MissionHudControl.GetInstance().playerMenuCanvas;
        inHackDeckMenu = MissionHudControl.GetInstance().deckMenu;
        inHackDeckBtn = MissionHudControl.GetInstance().inHackDeckBtn;

        TravelTo(currentNode);
    }


    /// <summary>
    /// Re-enters the hacking state and shows navigation with interaction hidden. The map is offset
    /// by the negated node position, so the current node sits at the viewport origin; example: node
    /// at (200,-50) puts the map at (-200,50).
    /// </summary>
    public void Show()
    {
        if (!PCC)
            PCC = PlayerControl.GetInstance();

        if (MS == null)
            MS = PCC.GetMain();

        MS.SetGameState("hacking");
        PCC.UpdateGameState("hacking");
        PlayerControl.SetIsLocked(true);
        PlayerIsHacking = true;
        EnteringNode = false;


        hackInterface.SetActive(true);
        navigation.SetActive(true);
        interaction.SetActive(false);
        jackoutWarning.SetActive(false);

        hackmap.Show();

        if (currentNode)
        {
            hackmap.currentNodeMarker.transform.localPosition = currentNode.transform.localPosition;
            currentNode.Reveal();
            UpdateInfo(currentNode);

            // Move the map
            hackmap.transform.localPosition = -currentNode.transform.localPosition;
        }
    }

    public Image INFO_nodeIcon;
    public Image INFO_nodeBase;
    public Text INFO_nodeTitle;
    public Text INFO_nodeText;

    public Button BTN_Deck;
    public Button BTN_JackOut;
    public Text DECK_title;
    public Text DECK_stats;
    public Image hackHP_bar;
    public GameObject hackHP_critical;
    public Text hackHP_text;
    public Image hackMP_bar;
    public GameObject hackMP_critical;
    public Text hackMP_text;

    /// <summary>
    /// Static; while true, UpdateInfo disables the jack-out button and JackOut returns early.
    /// </summary>
    [NonSerialized] public static bool ExitBlocked;

    /// <summary>
    /// Refreshes the node panel and the deck bars; it does nothing if no instance can be found, and
    /// skips the node panel when t is null.
    /// </summary>
    private void UpdateInfo(HackNode t)
    {
        if (!GetInstance())
            return;

        if (t != null)
        {
            INFO_nodeIcon.sprite = t.myIcon.sprite;
            INFO_nodeIcon.color = GetSecurityColor(t.securityLevel);
            INFO_nodeBase.color = GetSecurityColor(t.securityLevel);
            INFO_nodeTitle.text = t.GetNodeTitle();
            INFO_nodeText.text = t.GetSecurityText();
        }

        BTN_JackOut.interactable = !ExitBlocked;


        if (!PI)
            PI = Game.GetPlayerInfo();

        if (PI)
        {
            // The first time this runs, the deck name defaults to "Deck Core" in PlayerPrefs.
            if (!PlayerPrefs.HasKey("HACK_DECKNAME"))
            {
                PlayerPrefs.SetString("HACK_DECKNAME", "Deck Core");
                PlayerPrefs.Save();
            }

            DECK_title.text = PlayerPrefs.GetString("HACK_DECKNAME");
            hackHP_text.text = PI.GetKey("HACK_HP").ToString();
            hackMP_text.text = PI.GetKey("HACK_MP").ToString();

            hackHP_critical.SetActive(false);
            hackMP_critical.SetActive(false);

            // Fill is current/max, cast to float to avoid integer division, and any value below 1
            // shows empty. Example: 9/30 = 0.3 lights the critical marker, while 10/30 ≈ 0.33 does
            // not.
            if (PI.GetKey("HACK_HP") < 1)
                hackHP_bar.fillAmount = 0f;
            else
                hackHP_bar.fillAmount = (float) PI.GetKey("HACK_HP") / (PI.GetKey("HACK_HP_MAX"));

            if (hackHP_bar.fillAmount <= 0.3f)
                hackHP_critical.SetActive(true);

            if (PI.GetKey("HACK_MP") < 1)
                hackMP_bar.fillAmount = 0f;
            else
                hackMP_bar.fillAmount = (float) PI.GetKey("HACK_MP") / (PI.GetKey("HACK_MP_MAX"));

            if (hackMP_bar.fillAmount <= 0.3f)
                hackMP_critical.SetActive(true);
        }
    }

    public void HideInteraction()
    {
        navigation.SetActive(true);
        interaction.SetActive(false);
        interactionGlowverlay.enabled = false;
    }

    /// <summary>
    /// Shows the interaction panel over navigation without hiding it, with the overlay tinted by c.
    /// </summary>
    public void ShowInteraction(Color c)
    {
        interaction.SetActive(true);
        interactionGlowverlay.enabled = true;
        interactionGlowverlay.color = c;
    }

    /// <summary>
    /// Unlike Hide, this leaves PlayerIsHacking set, so the hacking session survives a fight.
    /// </summary>
    public void CombatHide()
    {
        hackInterface.SetActive(false);
        navigation.SetActive(false);
        interaction.SetActive(false);
        jackoutWarning.SetActive(false);
    }

    public void Hide()
    {
        PlayerIsHacking = false;
        hackInterface.SetActive(false);
        navigation.SetActive(false);
        interaction.SetActive(false);
        jackoutWarning.SetActive(false);
    }


    /// <summary>
    /// Shows the warning when the mission's primary objective is hacking-only and unfinished; in
    /// every other case it jacks out straight away.
    /// </summary>
    public void JackOut_BTN()
    {
        if (Game.GetMission() != null
            && Game.GetMission().GetPrimaryObjective() != null
            && Game.GetMission().GetPrimaryObjective().GetObjectiveType() ==
                MissionObjective.PrimaryObjectiveType.HackingOnly
            && !Game.GetMission().GetPrimaryObjective().IsComplete())
            jackoutWarning.SetActive(true);
        else
            JackOut();
    }

    /// <summary>
    /// Ends the session: it returns to explore, clears node state, plays the jack-out animation and
    /// ends hacking music. A hacking-only mission then loads the hub whether or not its objective
    /// is complete.
    /// </summary>
    public void JackOut()
    {
        // initLinks is cleared even when ExitBlocked stops the jack-out.
        initLinks = false;

        if (ExitBlocked)
            return;

        Hide();

        if (!PCC)
            PCC = PlayerControl.GetInstance();

        if (MS == null)
            MS = PCC.GetMain();

        MS.SetGameState("explore");
        PCC.UpdateGameState("explore");
        PlayerControl.SetIsLocked(false);

        PlayerIsHacking = false;

        EnteringNode = false;
        currentNode = null;
        fleeNode = null;

        if (PopM != null)
            PopM.SetIsHacking(false);


        PlayerControl.GetInstance().ResetContextCursor();

        // Just incase the combat state gets thrown we need to tell it to end it
        if (!cm) cm = CombatManager.GetInstance();
        // cm is resolved just above, because the coroutine calls cm.JackingOut after its first 0.2
        // s wait.
        StartCoroutine(DoJackOutAnim());

        if (!MusicP) MusicP = MusicPlayer.GetInstance();

        if (MusicP != null)
            MusicP.HackingComplete();

        if (Game.GetMission() != null
            && Game.GetMission().GetPrimaryObjective() != null
            && Game.GetMission().GetPrimaryObjective().GetObjectiveType() ==
                MissionObjective.PrimaryObjectiveType.HackingOnly)
            Game.LoadHub();
    }

    /// <summary>
    /// Everything here depends on JackOutAnim: without it, neither CombatManager.JackingOut nor
    /// PlayerControl.JackOut is called. With it, the sequence takes 0.4 s.
    /// </summary>
    private IEnumerator DoJackOutAnim()
    {
        if (JackOutAnim)
        {
            JackOutAnim.SetActive(true);
            yield return new WaitForSeconds(0.2f);

            cm.JackingOut();

            yield return new WaitForSeconds(0.2f);
            JackOutAnim.SetActive(false);

            if (PCC != null)
                PCC.JackOut();
        }
    }


    /// <summary>
    /// Shows the jack-in visual for 0.5 s if one is assigned.
    /// </summary>
    private IEnumerator DoJackInAnim()
    {
        if (JackInAnim)
        {
            JackInAnim.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            JackInAnim.SetActive(false);
        }
    }

    public GameObject JackOutAnim;
    public GameObject JackInAnim;

    /// <summary>
    /// Moves to target when the pathfinder finds a route or the override applies. A revealed node
    /// outside jack-in is simply entered; otherwise EnteringNode is set and a fight starts with the
    /// node's defender. An empty route only logs, and all state stays unchanged.
    /// </summary>
    public void TravelTo(HackNode target)
    {
        bool tru = true;

        if (!target) return;

        var r = new List<HackNode>();

        r = pathfinder.FindPath(currentNode, target, hackmap.GetNodes());

        // override if we reached our destination or this is a core node
        if (target == currentNode || currentNode.NodeType == HackNode.HackNodeType.Core)
        {
            // Staying on the same node, or leaving a core node, skips pathfinding: a one-element
            // route lets the move happen directly.
            r = new List<HackNode>();
            r.Add(target);
        }

        if (r.Count > 0)
        {
            // The node being left becomes fleeNode, so CombatComplete can send a fleeing player
            // back to it.
            if (currentNode != null && target != currentNode)
            {
                fleeNode = currentNode;
                currentNode.ExitNode();
            }

            currentNode = target;


            if (target.revealed == tru && !jackingIn)
            {
                if (!hackInterface.activeInHierarchy)
                    Show();

                target.EnterNode();
            }
            else
            {
                EnteringNode = true;

                InitHack(target, target.GetDefender());
            }

            // jackingIn is consumed by this first move, so later moves to revealed nodes skip
            // combat.
            jackingIn = false;


            hackmap.ClearHighlight();
            hackmap.currentNodeMarker.transform.localPosition = currentNode.transform.localPosition;
            ClearRoute();
            UpdateInfo(currentNode);
        }
        else
            Debug.Log("NO path from " + currentNode + " to " + target);
    }

    #endregion

    #region //NAVIGATION

    /// <summary>
    /// Last traced route, with currentNode at index 0 and the target last.
    /// </summary>
    public List<HackNode> path;

    /// <summary>
    /// Highlights the target and shows its info even when it is the current node. A route is drawn
    /// only for another node; from a core node the two-element path is stored without highlighting
    /// any links.
    /// </summary>
    public void TraceRoute(HackNode target)
    {
        ClearRoute();

        hackmap.HighlightNode(target);
        UpdateInfo(target);


        if (!target) return;

        if (target == currentNode)
            return;


        if (currentNode != null && currentNode.NodeType == HackNode.HackNodeType.Core)
        {
            path = new List<HackNode>();
            path.Add(currentNode);
            path.Add(target);
            return;
        }

        path = pathfinder.FindPath(currentNode, target, hackmap.GetNodes());

        if (path.Count > 0)
        {
            // The pathfinder's route gets the start node prepended, so the links are drawn from
            // where the player stands.
            path.Insert(0, currentNode);

            // Each link is highlighted in both directions; example: for [A,B,C] the backward pass
            // does C→B and B→A, and the forward pass does A→B and B→C.
            for (int j = path.Count - 1; j > 0; j--)
                if (path[j] != null)
                    if (j - 1 >= 0)
                        path[j].HighlightRouteTo(path[j - 1]);

            for (int j = 0; j < path.Count; j++)
                if (path[j] != null)
                    if (j + 1 < path.Count)
                        path[j].HighlightRouteTo(path[j + 1]);
        }
    }

    public void ClearRoute()
    {
        hackmap.ClearRoute();
        UpdateInfo(currentNode);
    }

    /// <summary>
    /// Replaces the live map with a random prefab instance and clears the crashed flag. Range(0,
    /// Length) excludes its upper bound, so every index is valid, and the draw follows whatever
    /// global seed was last set.
    /// </summary>
    public HackMap GenerateHackMap()
    {
        if (hackmap != null)
            Destroy(hackmap.gameObject);

        mapCrashed = false;

        hackmap = Instantiate(HACKMAPS[UnityEngine.Random.Range(0, HACKMAPS.Length)]);
        // The map becomes the scroll view's content; position and scale are reset after parenting
        // so it starts at the viewport origin at unit size.
        hackmap.transform.SetParent(navScrollRect.viewport.transform);
        navScrollRect.content = hackmap.transform as RectTransform;
        hackmap.transform.localPosition = Vector3.zero;
        hackmap.transform.localScale = Vector3.one;

        return hackmap;
    }

    /// <summary>
    /// Same setup as above, but adopts an existing map instance instead of instantiating a prefab.
    /// </summary>
    public HackMap GenerateHackMap(HackMap useThis)
    {
        if (hackmap != null)
            Destroy(hackmap.gameObject);

        mapCrashed = false;

        hackmap = useThis;
        hackmap.transform.SetParent(navScrollRect.viewport.transform);
        navScrollRect.content = hackmap.transform as RectTransform;
        hackmap.transform.localPosition = Vector3.zero;
        hackmap.transform.localScale = Vector3.one;

        return hackmap;
    }

    #endregion

    /// <summary>
    /// Exact, case-sensitive theme names; anything else gives white.
    /// </summary>
    public Color GetHackColor(string t)
    {
        switch (t)
        {
            case "Security":
                return HackColor_Security;
            case "Corruption":
                return HackColor_Corruption;
            case "Deception":
                return HackColor_Deception;
        }

        return Color.white;
    }

    public Color HackColor_Security = Color.white;
    public Color HackColor_Corruption = Color.white;
    public Color HackColor_Deception = Color.white;

    public Color SecurityColor_0;
    public Color SecurityColor_1;
    public Color SecurityColor_2;
    public Color SecurityColor_3;
    public Color SecurityColor_4;
    public Color SecurityColor_5;

    /// <summary>
    /// Reads _instance directly rather than through GetInstance, so it relies on Awake having run.
    /// Levels outside 0..5 return a default Color, whose components are all zero.
    /// </summary>
    public static Color GetSecurityColor(int i)
    {
        switch (i)
        {
            case 0:
                return _instance.SecurityColor_0;
            case 1:
                return _instance.SecurityColor_1;
            case 2:
                return _instance.SecurityColor_2;
            case 3:
                return _instance.SecurityColor_3;
            case 4:
                return _instance.SecurityColor_4;
            case 5:
                return _instance.SecurityColor_5;
        }

        return new Color();
    }

    public EventTrigger_HackNode HackingEvent_Core;
    public EventTrigger_HackNode HackingEvent_Port;
    public EventTrigger_HackNode HackingEvent_Data;
    public EventTrigger_HackNode HackingEvent_Security;
    public EventTrigger_HackNode HackingEvent_Control;


    public void DebugNewGame(PlayerInfo pi)
    {
        NewGame(pi);
    }

    private bool isNewGame;


    /// <summary>
    /// Resets hacking for a fresh game. Program lock-down runs before RefreshStats, and isNewGame
    /// is true during that call, so current HP and MP are set to the new gear-derived maxima;
    /// RestoreDeck then copies the maxima again.
    /// </summary>
    public void NewGame(PlayerInfo pi)
    {
        isNewGame = true;
        initLinks = false;

        equippedPrograms = new Program[5];
        programLibrary = new List<Program>();

        PlayerIsHacking = false;
        if (hackmap != null) Destroy(hackmap.gameObject);
        hackmap = null;
        EnteringNode = false;
        jackingIn = false;

        randi = new Random();

        PI = pi;
        // The hack program character is rebuilt, and RefreshStats later reads its equipped gear.
        PC = pi.ResetHackProgram();


        LockProgramLibrary();

        PI.SetKey("HACK_CORES", 1);


        RefreshStats();
        isNewGame = false;
        RestoreDeck();
    }

    /// <summary>
    /// Re-initialises every equipped and library program and zeroes their cooldowns;
    /// GetEquippedPrograms first makes sure slot 0 holds JOLT if it was empty.
    /// </summary>
    public void StartFight()
    {
        foreach (Program p in GetEquippedPrograms())
            if (p)
            {
                p.Init();
                p.SetCooldownRemaining(0);
            }

        foreach (Program p in programLibrary)
            if (p)
            {
                p.Init();
                p.SetCooldownRemaining(0);
            }
    }

    /// <summary>
    /// Returns JOLT from the security list and also raises its investment to at least 1, keeping
    /// any higher level; null if JOLT is missing.
    /// </summary>
    public Program GetFallbackProgram() // returns - JOLT
    {
        Program p = null;

        foreach (Program prog in PROGRAMS_Security)
            if (prog)
                if (prog.GetInternalName() == "JOLT")
                {
                    p = prog;
                    if (p.PointsInvested() < 1)
                        p.SetPointsInvested(1);
                    break;
                }

        return p;
    }

    /// <summary>
    /// Defender HP per security level; GetMobHp multiplies by it.
    /// </summary>
    public int HackMob_HpPerSecLevel = 10;

    /// <summary>
    /// Security is clamped to 1..5 first; with the default 10, level 0 gives 10 HP and level 7
    /// gives 50.
    /// </summary>
    public static int GetMobHp(int secLevel)
    {
        secLevel = Mathf.Clamp(secLevel, 1, 5);
        return secLevel * GetInstance().HackMob_HpPerSecLevel;
    }

    /// <summary>
    /// A null or short array is replaced by five empty slots, dropping its contents, and an empty
    /// slot 0 gets JOLT. Slot 0 stays null only when JOLT is absent from PROGRAMS_Security.
    /// </summary>
    public Program[] GetEquippedPrograms()
    {
        if (equippedPrograms == null)
            equippedPrograms = new Program[5];

        if (equippedPrograms.Length < 5)
            equippedPrograms = new Program[5];

        if (equippedPrograms[0] == null)
            equippedPrograms[0] = GetFallbackProgram();

        return equippedPrograms;
    }

    /// <summary>
    /// Copies an ability set into fresh program slots; any ability that is not a Program leaves its
    /// slot empty.
    /// </summary>
    public void UpdateEquippedPrograms(AbilitySet abil)
    {
        equippedPrograms = new Program[5];

        for (int i = 0; i < abil.EquippedAbilities.Length; i++)
            equippedPrograms[i] = abil.EquippedAbilities[i] as Program;
    }

    /// <summary>
    /// The reverse copy: it gives the ability set a new five-slot array and copies non-null
    /// programs into it, which also lets GetEquippedPrograms place JOLT in slot 0.
    /// </summary>
    public void SetEquippedPrograms(AbilitySet abil)
    {
        abil.EquippedAbilities = new Ability[5];

        for (int i = 0; i < abil.EquippedAbilities.Length; i++)
            if (GetEquippedPrograms()[i] != null)
                abil.EquippedAbilities[i] = GetEquippedPrograms()[i];
    }


    /// <summary>
    /// Registers the singleton; if several exist, the last Awake wins.
    /// </summary>
    public void Awake()
    {
        _instance = this;
    }


    /// <summary>
    /// Recomputes deck stats from the hack program's equipped gear. Max HP and max threat are sums
    /// of gear modifiers, and the current values keep their old fraction of the old maximum. Attack
    /// power, crit, dodge and armor are plain sums truncated to int.
    /// </summary>
    public void RefreshStats()
    {
        bool tru = true;

        if (!PI)
            PI = Game.GetPlayerInfo();

        if (!PC)
            PC = PI.GetHackProgram();

        List<InventoryItem> lit = PC.Inventory.GetEquippedGear();

        // Health
        float r = 0;

        // The fraction must be taken before HACK_HP_MAX is overwritten below; a current value of 0
        // or less keeps the fraction at 0, so a dead deck stays at 0.
        float cHP = PI.GetKey("HACK_HP");
        float mHP = PI.GetKey("HACK_HP_MAX");

        float pHP = 1f;

        if (cHP <= 0)
            pHP = 0;
        else
            pHP = cHP / mHP;

        foreach (InventoryItem ii in lit)
            if (ii)
                r += ii.Mod_Health;

        PI.SetKey("HACK_HP_MAX", (int) r);

        // Example: 15/30 with gear now totalling 40 gives round(40×0.5)=20. From 1/100 with gear
        // totalling 20, round(0.2)=0 is raised to 1, so a living deck never drops to 0.
        r = Mathf.Round(r * pHP);
        if (r < 1 && pHP > 0)
            r = 1f; // don't let this shit round to zero

        // On a new game the current value is filled to the maximum instead of scaled.
        if (isNewGame == tru)
            PI.SetKey("HACK_HP", PI.GetKey("HACK_HP_MAX"));
        else
            PI.SetKey("HACK_HP", (int) r);

        r = 0;

        // Threat
        float cMP = PI.GetKey("HACK_MP");
        // Threat (HACK_MP) is handled exactly like health: the fraction is kept and a masked deck
        // is floored at 1.
        float mMP = PI.GetKey("HACK_MP_MAX");

        float pMP = 1f;

        if (cMP <= 0)
            pMP = 0;
        else
            pMP = cMP / mMP;


        foreach (InventoryItem ii in lit)
            if (ii)
                r += ii.Mod_Threat;

        PI.SetKey("HACK_MP_MAX", (int) r);

        r = Mathf.Round(r * pMP);
        if (r < 1 && pMP > 0)
            r = 1f; // don't let this shit round to zero


        if (isNewGame == tru)
            PI.SetKey("HACK_MP", PI.GetKey("HACK_MP_MAX"));
        else
            PI.SetKey("HACK_MP", (int) r);


        r = 0;


        // Attack Power
        foreach (InventoryItem ii in lit)
            if (ii)
                r += ii.Mod_Damage;
        PI.SetKey("HACK_AP", (int) r);


        r = 0;


        // Critical Strike Chance
        foreach (InventoryItem ii in lit)
            if (ii)
                r += ii.Mod_Crit;
        PI.SetKey("HACK_CR", (int) r);


        r = 0;


        // Avoidance
        foreach (InventoryItem ii in lit)
            if (ii)
                r += ii.Mod_Dodge;
        PI.SetKey("HACK_EV", (int) r);


        r = 0;


        // Armor
        foreach (InventoryItem ii in lit)
            if (ii)
                r += ii.Mod_ArmorBlock;
        PI.SetKey("HACK_DR", (int) r);


        r = 0;
    }


    /// <summary>
    /// Rounds rating per level and caps it at STAT_Hardcap; a rating below 1 gives 0, and a level
    /// below 1 counts as 1. Example: 45 at level 4 → 11.25 → 11; 200 at level 6 → 33 → capped to
    /// 30.
    /// </summary>
    public int GetRating(float rating, float lvl)
    {
        if (rating < 1)
            return 0;

        if (lvl < 1)
            lvl = 1;

        return Mathf.Round(rating / lvl) <= STAT_Hardcap ? (int) Mathf.Round(rating / lvl) : STAT_Hardcap;
    }

    public void DEBUG_InitHack()
    {
        InitHack(null, null);
    }

    /// <summary>
    /// Records the calling node and hands the encounter to CombatManager; the outcome is handled in
    /// CombatComplete.
    /// </summary>
    public void InitHack(HackNode caller, EncounterGroup ai)
    {
        callback = caller;

        if (!cm) cm = CombatManager.GetInstance();
        cm.StartHacking(ai);
    }


    private void DoCipherHack()
    {
    }

    private void DoHackerHack()
    {
    }


    /// <summary>
    /// Clamps to 0..max; example: HP 5 with -8 gives 0, and HP 28 of 30 with +5 gives 30.
    /// EventPopup refreshes its stats when present.
    /// </summary>
    public void AdjustDeckHP(int amount)
    {
        int oldHealth = Game.GetPlayerInfo().GetKey("HACK_HP");
        oldHealth += amount;
        oldHealth = Mathf.Clamp(oldHealth, 0, Game.GetPlayerInfo().GetKey("HACK_HP_MAX"));
        Game.GetPlayerInfo().SetKey("HACK_HP", oldHealth);

        if (EventPopup.GetInstance() != null)
            EventPopup.GetInstance().RefreshHackStats();
    }

    /// <summary>
    /// Same clamp for HACK_MP against HACK_MP_MAX.
    /// </summary>
    public void AdjustDeckMP(int amount)
    {
        int oldHealth = Game.GetPlayerInfo().GetKey("HACK_MP");
        oldHealth += amount;
        oldHealth = Mathf.Clamp(oldHealth, 0, Game.GetPlayerInfo().GetKey("HACK_MP_MAX"));
        Game.GetPlayerInfo().SetKey("HACK_MP", oldHealth);

        if (EventPopup.GetInstance() != null)
            EventPopup.GetInstance().RefreshHackStats();
    }

    /// <summary>
    /// Clamps to 0..10, then shows exactly the first AlarmLevel indicators; example: level 3 lights
    /// indices 0..2. Reaching 10 fails the hack.
    /// </summary>
    public void AdjustAlarmLevel(int amount)
    {
        AlarmLevel += amount;
        AlarmLevel = Mathf.Clamp(AlarmLevel, 0, 10);

        foreach (Image img in AlarmIndicators)
            img.gameObject.SetActive(false);

        for (int i = 0; i < AlarmIndicators.Count; i++)
            if (AlarmLevel - 1 >= i)
                AlarmIndicators[i].gameObject.SetActive(true);

        if (AlarmLevel >= 10)
            SM_HackFail();
    }


    #region //STATEMACHINE CONTROL - diverts player to states between exploration/hacking

    /// <summary>
    /// Clearing the defender means later visits to this node start no fight.
    /// </summary>
    public void SM_HackWin()
    {
        if (currentNode)
            currentNode.ClearDefender();

        hackResult = "win";
    }

    /// <summary>
    /// The result is marked "fail" even when ExitBlocked makes JackOut return early.
    /// </summary>
    public void SM_HackFail()
    {
        JackOut();

        hackResult = "fail";
    }

    /// <summary>
    /// Routes a finished fight into one of four outcomes: returning to fleeNode after a clean flee;
    /// the event state with a death or unmasked screen; jacking out of the debug node; or, after a
    /// normal win, reshowing the map and entering the node.
    /// </summary>
    public void CombatComplete()
    {
        bool tru = true;

        // we jacked out by fleeing and we didn't get masked
        if (IsDeckAlive() == tru && IsDeckMasked() == tru && IsDeckFleeing == tru && fleeNode != null)
        {
            // fleeNode is revealed, so outside jack-in this TravelTo re-enters it without another
            // fight.
            Debug.Log("Player fled combat to node : " + fleeNode.gameObject);
            IsDeckFleeing = false;
            TravelTo(fleeNode);
        }
        // we jacked out likely due to an unwinnable fight or masking or death
        else if (IsDeckAlive() == false || IsDeckMasked() == false || IsDeckFleeing == tru)
        {
            // This branch covers death, unmasking and a flee with no node to return to; the player
            // stays locked in the event state unless the deck is still alive and masked.
            IsDeckFleeing = false;

            if (!PCC)
                PCC = PlayerControl.GetInstance();

            if (MS == null)
                MS = PCC.GetMain();

            MS.SetGameState("event");
            PCC.UpdateGameState("event");
            PlayerControl.SetIsLocked(true);
            PlayerIsHacking = false;
            EnteringNode = false;
            PlayerControl.GetInstance().ResetContextCursor();

            // A hacking-only mission with a target faction, ending with the deck unmasked, is
            // flagged and costs 5 reputation with that faction.
            if (Game.GetMission() != null
                && Game.GetMission().GetPrimaryObjective().GetObjectiveType() ==
                    MissionObjective.PrimaryObjectiveType.HackingOnly
                && !IsDeckMasked()
                && Game.GetMission().GetTargetFaction() != null)
            {
                Debug.Log("HACK FAIL - UNMASKED");
                Game.GetMission().HackWasUnMasked = true;
                FactionManager.GetInstance().AdjustReputation(Game.GetMission().GetTargetFaction(), -5);
            }

            if (!IsDeckFleeing && MusicP != null)
                MusicP.HackingBattleFail();

            if (PopM != null)
                PopM.SetIsHacking(false);

            currentNode = null;
            jackingIn = false;

            // Only one screen shows: death takes priority over unmasking, and the remaining case
            // returns the player to explore.
            if (!IsDeckAlive())
                // we died because of unwinnable encounter or something - show death
                HackFail_Death.SetActive(true);
            else if (!IsDeckMasked())
                // we were unmasked - show unmasked
                HackFail_Unmasked.SetActive(true);
            else // we jacked out but still alive and masked
            {
                MS.SetGameState("explore");
                PCC.UpdateGameState("explore");
                PlayerControl.SetIsLocked(false);
                IsDeckFleeing = false;
            }
        }
        else if (currentNode == DEBUG_HackNode)
            JackOut();
        else
        {
            // A normal win returns to the map and lets the current node run its entry.
            Show();

            if (currentNode)
                currentNode.EnterNode();
        }
    }

    #endregion

    /// <summary>
    /// Static flag set when the player flees; CombatComplete clears it when it uses the flag.
    /// </summary>
    [NonSerialized] public static bool IsDeckFleeing = false;
    /// <summary>
    /// Static flag read and cleared by BTN_Dismissed to choose a full JackOut.
    /// </summary>
    [NonSerialized] public static bool JackedOutFromEvent = false;

    /// <summary>
    /// Picks from the whole lowercase-named category, locked programs included. An unknown type
    /// logs and returns "NULL", which FindProgram and GetProgram treat as no program.
    /// </summary>
    public string GetRandomProgInternalName(string type)
    {
        // Bumping the global seed makes repeated calls after a fixed seed return different picks.
        Random.seed++;

        switch (type)
        {
            case ("security"):
            {
                return PROGRAMS_Security[Random.Range(0, PROGRAMS_Security.Count)].GetInternalName();
            }
            case ("corruption"):
            {
                return PROGRAMS_Corruption[Random.Range(0, PROGRAMS_Corruption.Count)].GetInternalName();
            }
            case ("deception"):
            {
                return PROGRAMS_Deception[Random.Range(0, PROGRAMS_Deception.Count)].GetInternalName();
            }
            case ("other"):
            {
                return PROGRAMS_Other[Random.Range(0, PROGRAMS_Other.Count)].GetInternalName();
            }
        }

        Debug.LogError("Could not get random program internal name with type : " + type);
        return "NULL";
    }


    #region //SERIALIZATION FOR SAVING/LOADING

    /// <summary>
    /// Builds the save record. Equipped programs become exactly five entries, each "NAME_points" or
    /// "NULL" for an empty slot. The library is taken from every unlocked program in the four
    /// category lists rather than from programLibrary; the hack program's inventory is stored
    /// alongside.
    /// </summary>
    public object Serialize()
    {
        var hcd = new HackingControlData();

        int i = 0;

        hcd.mapCrashed = mapCrashed;


        hcd.equippedPrograms = new List<string>();

        // Called for its side effect, so the array has five slots and slot 0 is filled before
        // indexing.
        GetEquippedPrograms();

        for (i = 0; i < 5; i++)
            if (equippedPrograms[i] != null)
            {
                hcd.equippedPrograms.Add(equippedPrograms[i].GetInternalName() + "_" +
                                         equippedPrograms[i].PointsInvested());
            }
            else
                hcd.equippedPrograms.Add("NULL");


        hcd.programLibrary = new List<string>();

        // Example entry: JOLT with 1 point is written as "JOLT_1".
        foreach (Program p in PROGRAMS_Security)
            if (p.IsNYI == false)
                hcd.programLibrary.Add(p.GetInternalName() + "_" + p.PointsInvested());

        foreach (Program p in PROGRAMS_Corruption)
            if (p.IsNYI == false)
                hcd.programLibrary.Add(p.GetInternalName() + "_" + p.PointsInvested());

        foreach (Program p in PROGRAMS_Deception)
            if (p.IsNYI == false)
                hcd.programLibrary.Add(p.GetInternalName() + "_" + p.PointsInvested());

        foreach (Program p in PROGRAMS_Other)
            if (p.IsNYI == false)
                hcd.programLibrary.Add(p.GetInternalName() + "_" + p.PointsInvested());


        hcd.InventoryData = (CharacterInventoryData) Game.GetPlayerInfo().GetHackProgram().Inventory.Serialize();


        return hcd;
    }

    /// <summary>
    /// Restores programs, the crashed flag and the hack inventory, then recomputes stats. Programs
    /// absent from the saved lists are not touched here, so their current unlock state carries
    /// over.
    /// </summary>
    public void LoadFrom(HackingControlData data, PlayerInfo newPi)
    {
        PI = newPi;

        equippedPrograms = new Program[5];

        int i = 0;

        if (data.equippedPrograms != null)
            for (i = 0; i < data.equippedPrograms.Count; i++)
            {
                if (data.equippedPrograms[i] != null)
                    equippedPrograms[i] = GetProgram(data.equippedPrograms[i]);
            }

        // GetProgram is called only for its side effect of applying the saved points and unlock
        // state; its return value is ignored.
        if (data.programLibrary != null)
            for (i = 0; i < data.programLibrary.Count; i++)
            {
                if (data.programLibrary[i] != null)
                    GetProgram(data.programLibrary[i]);
            }

        if (data.mapCrashed != null)
            mapCrashed = data.mapCrashed;

        // The old inventory object is destroyed and a freshly loaded one is parented under the
        // rebuilt hack program.
        if (data.InventoryData != null)
        {
            PC = PI.ResetHackProgram();

            CharacterInventory ci = PC.Inventory;

            if (ci != null)
            {
                Destroy(ci.gameObject);
                PC.Inventory = null;
            }

            ci = CharacterInventory.LoadFrom(data.InventoryData, PC);

            PC.Inventory = ci;
            ci.transform.SetParent(PC.transform);
        }

        // With isNewGame false, this keeps the loaded current HP and MP in proportion to the
        // gear-derived maxima.
        RefreshStats();
    }

    #endregion //SERIALIZATION

    /// <summary>
    /// Locks every program at 0 points with no cooldown, except JOLT in the security list, which is
    /// unlocked at 1 point; programLibrary itself is not changed.
    /// </summary>
    private void LockProgramLibrary()
    {
        foreach (Program p in PROGRAMS_Security)
        {
            p.SetCooldownRemaining(0);

            if (p.GetInternalName() == "JOLT")
            {
                p.SetPointsInvested(1);
                p.IsNYI = false;
            }
            else
            {
                p.SetPointsInvested(0);
                p.IsNYI = true;
            }
        }

        foreach (Program p in PROGRAMS_Corruption)
        {
            p.SetCooldownRemaining(0);
            p.SetPointsInvested(0);
            p.IsNYI = true;
        }

        foreach (Program p in PROGRAMS_Deception)
        {
            p.SetCooldownRemaining(0);
            p.SetPointsInvested(0);
            p.IsNYI = true;
        }

        foreach (Program p in PROGRAMS_Other)
        {
            p.SetCooldownRemaining(0);
            p.SetPointsInvested(0);
            p.IsNYI = true;
        }
    }


    /// <summary>
    /// Unlocks the first program with this name, searching the security, corruption, deception and
    /// other lists in that order. Points only go up; example: JOLT at 3 with x=2 stays at 3. The
    /// program is added to the library once.
    /// </summary>
    public void UnlockProgram(string prog, int x)
    {
        foreach (Program p in PROGRAMS_Security)
            if (p.GetInternalName() == prog)
            {
                p.IsNYI = false;

                if (p.PointsInvested() < x)
                    p.SetPointsInvested(x);

                if (!programLibrary.Contains(p))
                    programLibrary.Add(p);

                return;
            }

        foreach (Program p in PROGRAMS_Corruption)
            if (p.GetInternalName() == prog)
            {
                p.IsNYI = false;

                if (p.PointsInvested() < x)
                    p.SetPointsInvested(x);

                if (!programLibrary.Contains(p))
                    programLibrary.Add(p);

                return;
            }

        foreach (Program p in PROGRAMS_Deception)
            if (p.GetInternalName() == prog)
            {
                p.IsNYI = false;

                if (p.PointsInvested() < x)
                    p.SetPointsInvested(x);

                if (!programLibrary.Contains(p))
                    programLibrary.Add(p);

                return;
            }

        foreach (Program p in PROGRAMS_Other)
            if (p.GetInternalName() == prog)
            {
                p.IsNYI = false;

                if (p.PointsInvested() < x)
                    p.SetPointsInvested(x);

                if (!programLibrary.Contains(p))
                    programLibrary.Add(p);

                return;
            }
    }

    // ProgramInstalled
    public bool ProgInstalled(string prog, int x)
    {
        // Looks only at programLibrary: true when the named program has at least x points, false
        // when absent or below x.
        foreach (Program p in programLibrary)
            if (p.GetInternalName() == prog)
            {
                if (p.PointsInvested() < x)
                    return false;

                return true;
            }


        return false;
    }

    /// <summary>
    /// Sets every program to exactly x points, which can lower existing investment, and adds all of
    /// them to the library.
    /// </summary>
    public void DEBUG_UnlockProgramLibrary(int x)
    {
        foreach (Program p in PROGRAMS_Security)
        {
            p.SetPointsInvested(x);
            p.IsNYI = false;

            if (!programLibrary.Contains(p))
                programLibrary.Add(p);
        }

        foreach (Program p in PROGRAMS_Corruption)
        {
            p.SetPointsInvested(x);
            p.IsNYI = false;

            if (!programLibrary.Contains(p))
                programLibrary.Add(p);
        }

        foreach (Program p in PROGRAMS_Deception)
        {
            p.SetPointsInvested(x);
            p.IsNYI = false;

            if (!programLibrary.Contains(p))
                programLibrary.Add(p);
        }

        foreach (Program p in PROGRAMS_Other)
        {
            p.SetPointsInvested(x);
            p.IsNYI = false;

            if (!programLibrary.Contains(p))
                programLibrary.Add(p);
        }
    }

    /// <summary>
    /// Type names are lowercase; the result keeps only unlocked programs with at least 1 point.
    /// </summary>
    public List<Program> GetProgramsOfType(string type)
    {
        var r = new List<Program>();

        List<Program> lst = null;

        switch (type)
        {
            case "security":
            {
                lst = PROGRAMS_Security;
                break;
            }
            case "deception":
            {
                lst = PROGRAMS_Deception;
                break;
            }
            case "corruption":
            {
                lst = PROGRAMS_Corruption;
                break;
            }
            case "other":
            {
                lst = PROGRAMS_Other;
                break;
            }
        }


        foreach (Program p in lst)
            if (p != null && p.PointsInvested() >= 1 && p.IsNYI == false)
                r.Add(p);


        return r;
    }

    /// <summary>
    /// Temporarily applies pts to the program's leveled stats to read its description, then
    /// restores its real points. Returns an empty string for an unknown name, otherwise the text
    /// after two newlines.
    /// </summary>
    public string GetProgPreview(string p, int pts)
    {
        Program prog = FindProgram(p);

        if (prog == null)
            return String.Empty;

        int currPts = prog.PointsInvested();

        prog.SetLeveledStats(pts);
        var str = prog.GetDescriptiveText();
        prog.SetLeveledStats(currPts);

        return "\n\n" + str;
    }

    /// <summary>
    /// Same list order as FindProgram; a miss logs and returns "ERROR".
    /// </summary>
    public string GetProgramDisplayName(string prog)
    {
        foreach (Program p in PROGRAMS_Security)
            if (p != null && p.GetInternalName() == prog)
                return p._name;

        foreach (Program p in PROGRAMS_Corruption)
            if (p != null && p.GetInternalName() == prog)
                return p._name;

        foreach (Program p in PROGRAMS_Deception)
            if (p != null && p.GetInternalName() == prog)
                return p._name;

        foreach (Program p in PROGRAMS_Other)
            if (p != null && p.GetInternalName() == prog)
                return p._name;

        Debug.LogError("Could not find program with internal name : " + prog);
        return "ERROR";
    }

    /// <summary>
    /// Lookup without side effects, searching the four lists in order. "NULL" returns null
    /// silently, while an unknown name logs an error.
    /// </summary>
    public Program FindProgram(string prog)
    {
        if (prog == "NULL")
            return null;

        foreach (Program p in PROGRAMS_Security)
            if (p != null && p.GetInternalName() == prog)
                return p;

        foreach (Program p in PROGRAMS_Corruption)
            if (p != null && p.GetInternalName() == prog)
                return p;

        foreach (Program p in PROGRAMS_Deception)
            if (p != null && p.GetInternalName() == prog)
                return p;

        foreach (Program p in PROGRAMS_Other)
            if (p != null && p.GetInternalName() == prog)
                return p;

        Debug.LogError("Could not find program with internal name: " + prog);

        return null;
    }

    // Get the known program by its internal name
    public Program GetProgram(string prog)
    {
        // Parses a saved entry and applies it, unlike FindProgram. Example: "JOLT_3" sets JOLT to
        // 3 points, unlocks it and adds it to the library, while "X_0" leaves X locked at 0.
        if (prog == "NULL")
            return null;

        // The name is the text before the first underscore, and the points are the text between it
        // and any next underscore.
        var s = prog.Split("_"[0]);

        prog = s[0];
        int i = int.Parse(s[1]);

        foreach (Program p in PROGRAMS_Security)
            if (p.GetInternalName() == prog)
            {
                p.SetPointsInvested(i);

                if (i <= 0)
                    p.IsNYI = true;
                else
                {
                    p.IsNYI = false;

                    if (!programLibrary.Contains(p))
                        programLibrary.Add(p);
                }

                return p;
            }

        foreach (Program p in PROGRAMS_Corruption)
            if (p.GetInternalName() == prog)
            {
                p.SetPointsInvested(i);

                if (i <= 0)
                    p.IsNYI = true;
                else
                {
                    p.IsNYI = false;

                    if (!programLibrary.Contains(p))
                        programLibrary.Add(p);
                }

                return p;
            }

        foreach (Program p in PROGRAMS_Deception)
            if (p.GetInternalName() == prog)
            {
                p.SetPointsInvested(i);

                if (i <= 0)
                    p.IsNYI = true;
                else
                {
                    p.IsNYI = false;

                    if (!programLibrary.Contains(p))
                        programLibrary.Add(p);
                }

                return p;
            }

        foreach (Program p in PROGRAMS_Other)
            if (p.GetInternalName() == prog)
            {
                p.SetPointsInvested(i);

                if (i <= 0)
                    p.IsNYI = true;
                else
                {
                    p.IsNYI = false;

                    if (!programLibrary.Contains(p))
                        programLibrary.Add(p);
                }

                return p;
            }


        // An unknown name returns null without logging.
        return null;
    }



    /// <summary>
    /// Returns the cached singleton, or searches the scene once; it logs an error and returns null
    /// when there is none.
    /// </summary>
    public static HackingControl GetInstance()
    {
        if (_instance == null)
        {
            _instance = (HackingControl) FindObjectOfType(typeof(HackingControl));
            if (_instance == null)
                Debug.LogError("HackingControl.GetInstance(): No HackingControl component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }

        return _instance;
    }

    [NonSerialized] public static HackingControl _instance;

    // class for assigning hackmobs to maptheme charts
    [Serializable]
    public class HackMapThemeObject
    {
        public string title = string.Empty;
        /// <summary>
        /// Used only by GetHackMapTheme, which matches a map's theme against this list and then
        /// picks from hackThemes.
        /// </summary>
        public List<MapTheme> mapThemes = new List<MapTheme>();
        public HackMapTheme[] hackThemes;
        /// <summary>
        /// Inclusive level band checked by SetEncounterForNode; with both left at -1, only a level
        /// of -1 matches.
        /// </summary>
        public int levelMin = -1;
        public int levelMax = -1;
        public EncounterGroup[] encounters;
    }

    public HackMapThemeObject[] hackMapThemes;
    /// <summary>
    /// Indexed by theme: 0 for Security, 1 for Corruption, 2 for Deception.
    /// </summary>
    public EncounterGroup[] uniqueHackMobs;

    public EncounterGroup GetUniqueHackMob(HackMapTheme t)
    {
        switch (t)
        {
            case (HackMapTheme.Security):
                return uniqueHackMobs[0];
            case (HackMapTheme.Corruption):
                return uniqueHackMobs[1];
            case (HackMapTheme.Deception):
                return uniqueHackMobs[2];

            // Each dual theme reuses one single-theme entry: Security+Corruption and
            // Corruption+Deception take their first theme's entry, while Security+Deception takes
            // Deception's.
            case (HackMapTheme.SecurityCorruption):
                return uniqueHackMobs[0];
            case (HackMapTheme.SecurityDeception):
                return uniqueHackMobs[2];
            case (HackMapTheme.CorruptionDeception):
                return uniqueHackMobs[1];
        }

        return uniqueHackMobs[0];
    }

    /// <summary>
    /// Picks a map's hack theme under the given seed. The first chart listing the map's theme
    /// supplies one of its hackThemes at random; with no match, a 0..100 roll decides instead.
    /// </summary>
    public HackMapTheme GetHackMapTheme(Map m, float seed)
    {
        Random.seed = (int) seed;

        int i = 0;

        var t = new HackMapTheme();

        foreach (HackMapThemeObject ui in hackMapThemes)
            if (ui != null)
                if (ui.mapThemes.Contains(m.GetMapTheme()))
                {
                    t = ui.hackThemes[Random.Range(0, ui.hackThemes.Length)];
                    return t;
                }

        // if we are here - we didnt find a theme :(
        i = Random.Range(0, 101);

        // Range(0, 101) gives 0..100: 66..100 (35 values) is Deception, 0..33 (34 values)
        // Corruption and 34..65 (32 values) Security; example: a roll of 50 gives Security.
        if (i >= 66)
            t = HackMapTheme.Deception;
        else if (i <= 33)
            t = HackMapTheme.Corruption;
        else
            t = HackMapTheme.Security;

        return t;
    }
}
