/*
 * Runs the game's narrative layer for a map run and for the ending sequence. During play it picks
 * mini, wall, hatch, terminal, robot and secret-door events that match the current MapTheme,
 * places floor events on map event locations, and hands out random names, passcodes and shouts;
 * each random draw first reseeds Unity's generator from a counter that Init or BeginMapEvents
 * resets, so the same starting seed and call order repeat the same picks. Event scripts reach it
 * through static wrappers that forward to the one scene instance found by GetInstance. At the end
 * of a game, TheEnd turns story flags into ordered synopsis items and per-character fate texts,
 * and NextItem, the button handlers, RevealFates and GoodnightSweetPrince then step through
 * synopsis, fates and finale while an FMOD song plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using UnityScript.Lang;
using Math = System.Math;
using Array = System.Array;
using UnityEngine.SceneManagement;

using Types = System.Type;

[System.Serializable]
public class Storyteller : MonoBehaviour
{
    // 
    // FLAGS & SWITCHES
    // 
    public bool FLAG_DoTerminalEvents = true;
    /// <summary>
    /// When false, GenerateEvents places no floor events and instead destroys every event location
    /// object on the current map.
    /// </summary>
    public bool FLAG_DoFloorEvents = true;
    /// <summary>
    /// DoEventFloorSpam gates the extra Debug.Log output written while floor events are chosen and
    /// placed.
    /// </summary>
    public bool DoEventWallSpam, DoEventFloorSpam;

    /// <summary>
    /// Theme of the current map, captured by GenerateEvents(Map) and compared against each floor
    /// event's EventThemes.
    /// </summary>
    private MapTheme targetTheme;

    /// <summary>
    /// Counter behind every random draw: Init sets it to the mission's original seed,
    /// BeginMapEvents sets it to 0, and UseStorytellerSeed adds 1 and reseeds before each draw. It
    /// is static, so all Storyteller instances share it.
    /// </summary>
    [System.NonSerialized]
    private static float seed;

    /// <summary>
    /// Word pools set in the Inspector; each getter indexes them with Random.Range(0, Count), so a
    /// pool must hold at least one entry before its getter is called.
    /// </summary>
    public List<string> sportTeams = new List<string>();
    public List<string> sportPlayers = new List<string>();
    public List<string> pirateNames = new List<string>();
    public List<string> pirateNames_female = new List<string>();
    /// <summary>
    /// Shout pools chosen by GetBountyShout according to the exact name of the bounty GameObject.
    /// </summary>
    public List<string> bountyShout_pirate_male = new List<string>();
    public List<string> bountyShout_pirate_female = new List<string>(); 
    public List<string> bountyShout_corpsec_officer = new List<string>();

    /// <summary>
    /// Candidate pools for the mini, wall, hatch, terminal and robot event pickers; an entry
    /// qualifies only when it is non-null, isLive and its Themes list contains the requested theme.
    /// </summary>
    public List<MiniEvent> miniEvent = new List<MiniEvent>();
    public List<MiniEvent> miniWallEvent = new List<MiniEvent>();
    public List<MiniEvent> miniHatchEvent = new List<MiniEvent>();
    public List<MiniEvent> miniTerminalEvent = new List<MiniEvent>();
    public List<MiniEvent> miniRobotEvent = new List<MiniEvent>();
    /// <summary>
    /// Counts how many times GetMiniWallEventFor has handed out a MiniEvent whose maxPlacement is
    /// positive, so the picker can stop offering it once the count reaches that cap.
    /// </summary>
    [System.Serializable]
    class MiniEventTracker
    {
        public MiniEvent @event;
        public int count;
    }
    /// <summary>
    /// A group of secret-door prefabs that share a set of themes; GetSecretDoorEventFor pools the
    /// events of every group whose themes include the requested one.
    /// </summary>
    [System.Serializable]
    class SecretDoorEvent
    {
        public List<GameObject> events;
        public List<MapTheme> themes;
        public SecretDoorEvent()
        {
            events = new List<GameObject>();
            themes = new List<MapTheme>();
        }
    }
    /// <summary>
    /// Returned by GetSecretDoorEventFor when no group has events for the requested theme.
    /// </summary>
    public GameObject fallbackSecretDoorEvent;
    [SerializeField]
    private List<SecretDoorEvent> secretDoorEvents = new List<SecretDoorEvent>();
    /// <summary>
    /// Per-map placement counts for capped wall events; BeginMapEvents replaces the list so counts
    /// start at zero on each map.
    /// </summary>
    private List<MiniEventTracker> miniEventTrackers = new List<MiniEventTracker>();

    /// <summary>
    /// Root of the ending UI; TheEnd activates it and GoodnightSweetPrince and DEBUG_ResetTheEnd
    /// deactivate it.
    /// </summary>
    public GameObject TheEndView;
    /// <summary>
    /// Every synopsis item in the ending UI; TheEnd and DEBUG_ResetTheEnd call Reset on each
    /// non-null one so a repeated ending starts fresh.
    /// </summary>
    public TheEndSynopsisItem[] AllEndings;
    /// <summary>
    /// Opacity of the synopsis panel; TheEnd sets it to 1 and RevealFates fades it to 0 before the
    /// fates appear.
    /// </summary>
    public CanvasGroup TheEndSynopsisCG;
    public GameObject TheEndFatesGO;
        
    public UnityEngine.UI.Text TheEndTitle;
    public TheEndSynopsisItem TheEndSynopsisPrefab;
    public Transform TheEndTexts;
    /// <summary>
    /// Ordered synopsis items for the current ending, appended by ParseEndings in story-flag order
    /// and shown one per NextItem call.
    /// </summary>
    public List<TheEndSynopsisItem> TheEndItems = new List<TheEndSynopsisItem>();
    /// <summary>
    /// Shared cursor: it indexes TheEndItems during the synopsis phase and TheEndFates during the
    /// fate phase, and RevealFates resets it to 0 between the two.
    /// </summary>
    private int item = 0;

    /// <summary>
    /// Single prefix items; ParseEndings adds the coward and bleak ones and also sets isCoward or
    /// isBleak, which changes every character's fate text.
    /// </summary>
    public TheEndSynopsisItem Ending_Prefix_UFP_Good;
    public TheEndSynopsisItem Ending_Prefix_UFP_Coward;
    public TheEndSynopsisItem Ending_Prefix_UFP_Bleak;

    /// <summary>
    /// Each list is appended whole by ParseEndings when the story flag with the same name is
    /// present.
    /// </summary>
    public List<TheEndSynopsisItem> Ending_UFP_Good = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_UFP_Ragnarok_Good = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_UFP_Ragnarok_DY_Reveal = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_UFP_Ragnarok_DY_Safe = new List<TheEndSynopsisItem>();

    public List<TheEndSynopsisItem> Ending_Accord_Good = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_Accord_DY_Reveal = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_Accord_DY_Control = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_Accord_DY_Safe = new List<TheEndSynopsisItem>();

    public List<TheEndSynopsisItem> Ending_Lucinda_Accord_Good = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_Lucinda_Accord_DY_Reveal = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_Lucinda_Accord_DY_Control = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_Lucinda_Accord_DY_Safe = new List<TheEndSynopsisItem>();

    public List<TheEndSynopsisItem> Ending_Lucinda_Ragnarok_Peace = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_Lucinda_Ragnarok_Peace_DY_Reveal = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_Lucinda_Ragnarok_Peace_DY_Safe = new List<TheEndSynopsisItem>();

    public List<TheEndSynopsisItem> Ending_Coward = new List<TheEndSynopsisItem>();
    public List<TheEndSynopsisItem> Ending_Bleak = new List<TheEndSynopsisItem>();

    public List<string> TheEndSettings = new List<string>();

    /// <summary>
    /// Set from the EndFaction_* flags; GetFate maps "UFP", "Accord" and "Ragnarok" to fate columns
    /// 0, 1 and 2, and ParseFate substitutes it for the {faction} token.
    /// </summary>
    public string TheEndFaction = string.Empty;
    /// <summary>
    /// Fate UI slots filled front to back by DetermineFates, one per fated party member, so it
    /// needs at least as many slots as that count.
    /// </summary>
    public TheEndSynopsisItem[] TheEndFates;
    /// <summary>
    /// Number of TheEndFates slots filled by DetermineFates; NextItem stops the fate phase when the
    /// cursor reaches it.
    /// </summary>
    private int fateItem = 0;
    /// <summary>
    /// Set by ParseEndings and read by GetFate, where bleak selects column 3 and coward column 4;
    /// when both are set, coward wins because it is checked second.
    /// </summary>
    private bool isBleak;
    private bool isCoward;
    public AutoTyper theEndFinale;
    public string[] MedicPrefixes;
    /// <summary>
    /// Indexed by fate slot position rather than by faction, and used only for characters who are
    /// dead in a bleak ending.
    /// </summary>
    public string[] BleakPrefixes;
    public string[] CowardPrefixes;
    /// <summary>
    /// Per-class fate templates indexed by GetFate's column 0 to 4 (UFP, Accord, Ragnarok, bleak,
    /// coward), so each array needs five entries; the text may use the tokens ParseFate replaces.
    /// </summary>
    public string[] SoldierFates;
    public string[] HackerFates;
    public string[] EngineerFates;
    public string[] SmugglerFates;
    public string[] CyberninjaFates;
    public string[] ForcePsykerFates;
    public string[] VoidPsykerFates;
    public string[] PrototypeFates;

    /// <summary>
    /// FMOD event path chosen by an EndSong_* flag; when it stays empty, TheEnd starts no ending
    /// music.
    /// </summary>
    public string TheEndSong = string.Empty;
    /// <summary>
    /// The ending song instance, stopped with fade-out and released before a new song starts, at
    /// the end of the finale, on reset and on destroy.
    /// </summary>
    private FMOD.Studio.EventInstance FMODevent;
    private MusicPlayer MP;

    /// <summary>
    /// Revealed by NextItem once all synopsis items have been shown.
    /// </summary>
    public GameObject FateButton;
    /// <summary>
    /// Guards BUTTON_SynopsisComplete so the fate reveal starts at most once per ending; TheEnd
    /// clears it.
    /// </summary>
    private bool toFate;
    /// <summary>
    /// Revealed by NextItem once all filled fate slots have been shown.
    /// </summary>
    public GameObject FinaleButton;
    /// <summary>
    /// Guards BUTTON_FateComplete so the finale coroutine starts at most once per ending; TheEnd
    /// clears it.
    /// </summary>
    private bool toEndingFinale;
    /// <summary>
    /// Seconds the finale text stays up before the camera fades out in GoodnightSweetPrince.
    /// </summary>
    public float theEndFinaleTimer;
    private bool goodnight;
    /// <summary>
    /// Seconds RevealFates waits before fading the synopsis; the countdown is applied to this field
    /// itself, and a key press sets it to 0.
    /// </summary>
    public float TheEndFatesDelay = 6;
    /// <summary>
    /// True only while RevealFates is counting down; setting it false from TheEnd or
    /// DEBUG_ResetTheEnd ends that wait loop.
    /// </summary>
    private bool doingFateDelay;
    /// <summary>
    /// Chooses which list NextItem steps through: false for synopsis items, true for fate slots.
    /// </summary>
    private bool showingFates;
    /// <summary>
    /// Faction passed to Game.WinGame by DEBUG_TriggerTheEnd, then cleared.
    /// </summary>
    public string DEBUG_WinGameFaction = string.Empty;

    private PlayerParty PP;

    private int eventTotal = 3;

    private float eventPercent = 0.1f;

    private EventPopup popUpScript;
    /// <summary>
    /// Cached by Init; iSetIsLocked does nothing while this is unset.
    /// </summary>
    public PlayerControl playerScript;
    public PlayerMain playerMainScript;
    public PlayerInfo playerInfo;
    /// <summary>
    /// Name pools for iGetRandomNPCName, chosen by the gender string it receives.
    /// </summary>
    public string[] NpcNames_Male;
    public string[] NpcNames_Female;
    public string[] NpcNames_Neutral;
    /// <summary>
    /// Prefix pools for iGetNamePrefix, chosen the same way as the name pools.
    /// </summary>
    public string[] NamePrefixes_Male;
    public string[] NamePrefixes_Female;
    public string[] NamePrefixes_Neutral;
    public string[] Random_Passcodes;

    public int wallEvent_max = 3;
    /// <summary>
    /// Filled once from Resources by iGetWallEvents; ClearEvents empties it.
    /// </summary>
    public GameObject[] WallEvents;

    /// <summary>
    /// Upper bound on floor events per map: GenerateEvents draws Random.Range(1, floorEvent_max +
    /// 1), which with 6 gives a count from 1 to 6.
    /// </summary>
    private int floorEvent_max = 6;
    public List<GameObject> FloorEvents = new List<GameObject>();
    /// <summary>
    /// Resources folders holding floor event prefabs; CollectFloorEvents loads each into the array
    /// declared below it, once per lifetime of this component.
    /// </summary>
    private string GE_path = "Prefabs/Events/FloorEvents/GE";
    private GameObject[] GE_floorEvents;
    private string SH_path = "Prefabs/Events/FloorEvents/SH";
    private GameObject[] SH_floorEvents;
    private string CO_path = "Prefabs/Events/FloorEvents/CO";
    private GameObject[] CO_floorEvents;
    private string MI_path = "Prefabs/Events/FloorEvents/MI";
    private GameObject[] MI_floorEvents;
    private string LA_path = "Prefabs/Events/FloorEvents/LA";
    private GameObject[] LA_floorEvents;
    private string LC_path = "Prefabs/Events/FloorEvents/LC";
    private GameObject[] LC_floorEvents;

    /// <summary>
    /// Set once the Resources folders are loaded so later calls reuse the cached arrays;
    /// ClearEvents leaves these flags as they are.
    /// </summary>
    private bool floorEventsLoaded;
    private bool wallEventsLoaded;

    // stuff for the event scripts
    public Character cacheCharacter_0;
    /// <summary>
    /// Four slots where event scripts store characters and read them back by index 0 to 3 through
    /// Set_CacheCharacter and Get_CacheCharacter.
    /// </summary>
    public Character cacheCharacter_1;
    public Character cacheCharacter_2;
    public Character cacheCharacter_3;
    /// <summary>
    /// Shared string list for event scripts, reset by InitEventHelpers and edited through
    /// AddTo_StringArray, RemoveFrom_StringArray and Get_StringArray.
    /// </summary>
    public UnityScript.Lang.Array EVENT_StringArray = new UnityScript.Lang.Array();

    // for single instance pattern on this class
    [System.NonSerialized]
    private static Storyteller _instance;

    /// <summary>
    /// Looked up from UI_CamEffectsController the first time damage or a screen shake needs it.
    /// </summary>
    private UI_CamEffectsController ScreenDamageIndicator;
    public string DEBUG_AddTheEndSetting = string.Empty;

    [System.NonSerialized]
    private static Random randi = new Random();

    //
    //
    // utility functions
    //
    string ParseFate(PlayerCharacter pc, string result)
    {
        // Replaces every occurrence of each token in the template; for example, "{pro} kept
        // {posPro} word" becomes "she kept her word" for a female character whose class is not
        // Prototype.
        result = result.Replace("{name}", pc.GetName());
        result = result.Replace("{faction}", TheEndFaction);
        result = result.Replace("{posPro}", GetPosPro(pc));
        result = result.Replace("{pro}", GetPro(pc));
        result = result.Replace("{objPro}", GetObjPro(pc));
        return result;
    }
    string GetObjPro(PlayerCharacter pc)
    {
        // Prototype-class characters are always "it"; a character with no class falls through to
        // the gender check.
        return pc.Class && pc.Class.InternalName == CharacterClass.ClassName.Prototype ? "it" : pc.GetIsFemale() ? "her" : "him";
    }
    string GetPro(PlayerCharacter pc)
    {
        return pc.Class && pc.Class.InternalName == CharacterClass.ClassName.Prototype ? "it" : pc.GetIsFemale() ? "she" : "he";
    }
    string GetPosPro(PlayerCharacter pc)
    {
        return pc.Class && pc.Class.InternalName == CharacterClass.ClassName.Prototype ? "its" : pc.GetIsFemale() ? "her" : "his";
    }

    /// <summary>
    /// Appends a whole ending list, keeping its order, after any items already queued.
    /// </summary>
    private void AddEnding(List<TheEndSynopsisItem> i)
    {
        TheEndItems.AddRange(i);
    }
    /// <summary>
    /// Appends one prefix item; where it lands depends on where its flag sits among the story
    /// flags.
    /// </summary>
    private void AddEnding(TheEndSynopsisItem i)
    {
        TheEndItems.Add(i);
    }
    
    
    /// <summary>
    /// Shows the next item of the active phase: synopsis items from TheEndItems, or after
    /// RevealFates the first fateItem slots of TheEndFates. Each shown item gets this Storyteller
    /// as ST, is activated and has its SetLive coroutine started, and the cursor moves on. When the
    /// phase has nothing left, the call reveals FateButton or FinaleButton instead.
    /// </summary>
    public virtual void NextItem()
    {
        if(!showingFates)
        {
            if(item < TheEndItems.Count)
            {
                goodnight = false;
                TheEndItems[item].ST = this;
                TheEndItems[item].gameObject.SetActive(true);
                StartCoroutine(TheEndItems[item].SetLive());
                item++;
            }
            else
            {
                FateButton.SetActive(true);
            }
        }
        else
        {
            if(item < fateItem)
            {
                // Marks the last filled slot; with three fated characters, fateItem is 3 and slot
                // 2 gets finalItem when item reaches 2.
                if(item == fateItem -1)
                {
                    TheEndFates[item].finalItem = true;
                }
                TheEndFates[item].ST = this;
                TheEndFates[item].gameObject.SetActive(true);
                StartCoroutine(TheEndFates[item].SetLive());
                item++;
            }
            else
            {
                FinaleButton.SetActive(true);
            }
        }
    }
    /// <summary>
    /// A second press is ignored once toFate is set, so RevealFates cannot run twice at once.
    /// </summary>
    public virtual void BUTTON_SynopsisComplete()
    {
        if(toFate)
        {
            return;
        }
        toFate = true;
        StartCoroutine(RevealFates());
    }
    /// <summary>
    /// A second press is ignored once toEndingFinale is set, so the finale cannot start twice.
    /// </summary>
    public virtual void BUTTON_FateComplete()
    {
        if(toEndingFinale)
        {
            return;
        }
        toEndingFinale = true;
        StartCoroutine(GoodnightSweetPrince());
    }
    /// <summary>
    /// Finale sequence: fades out the fates, waits 3 seconds, shows the finale text for
    /// theEndFinaleTimer seconds, fades the camera over 3 seconds, stops the song, clears the
    /// ending state and hands control to Game.WinGameComplete. With a timer of 10, that is 16
    /// seconds from the press.
    /// </summary>
    IEnumerator GoodnightSweetPrince()
    {
        for (int i = 0, len = TheEndFates.Length; i < len; i++)
        {
            // Null slots and fates that are already invisible are skipped, so unfilled slots are
            // not faded.
            if(TheEndFates[i] && TheEndFates[i].CG.alpha > 0)
            {    
                StartCoroutine(TheEndFates[i].FadeOut());
            }
        }
        yield return new WaitForSeconds(3);
        theEndFinale.gameObject.SetActive(true);
        yield return new WaitForSeconds(theEndFinaleTimer);
        CameraFader.GetInstance().FadeOut(3);
        yield return new WaitForSeconds(3);
        if (FMODevent != null)
        {
            FMODevent.stop(STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
        theEndFinale.Clear();
        // Starts the next ending from an empty synopsis list, since ParseEndings only appends.
        TheEndItems = new List<TheEndSynopsisItem>();
        TheEndView.SetActive(false);
        StartCoroutine(Game.GetInstance().WinGameComplete());
        Debug.Log("FIN");
    }

    /// <summary>
    /// Waits out TheEndFatesDelay, which any key press skips, fades the synopsis panel, then shows
    /// the fate panel and starts the fate phase. Resetting item and setting showingFates before
    /// anything else matters because NextItem uses the same cursor for both phases.
    /// </summary>
    IEnumerator RevealFates()
    {
        bool timerFlag = true;

        // called after the last 'selector is complete'
        item = 0;
        showingFates = true;
        doingFateDelay = true;
        // The loop also ends when doingFateDelay is cleared elsewhere, which TheEnd and
        // DEBUG_ResetTheEnd do.
        while (TheEndFatesDelay > 0 && doingFateDelay == timerFlag)
        {
            if(Input.anyKeyDown)
            {
                TheEndFatesDelay = 0;
                break;
            }
            TheEndFatesDelay -= Time.deltaTime;
            yield return null;
        }
        doingFateDelay = false;
        // Alpha falls by 0.3 per second, so a fully opaque panel takes about 3.3 seconds to
        // vanish; it is clamped to exactly 0 on the last step.
        while (TheEndSynopsisCG.alpha > 0)
        {
            TheEndSynopsisCG.alpha -= (Time.deltaTime * .3f);
            if (TheEndSynopsisCG.alpha <= 0)
            {
                TheEndSynopsisCG.alpha = 0;
                break;
            }
            yield return null;
        }
        TheEndFatesGO.SetActive(true);
        // Shows the first fate slot; the rest follow through later NextItem calls.
        NextItem();
    }

    public virtual void DEBUG_TriggerTheEnd()
    {
        // Goes through Game.WinGame, which is expected to lead back into TriggerTheEnd.
        Game.GetInstance().WinGame(DEBUG_WinGameFaction);
        DEBUG_WinGameFaction = string.Empty;
    }
	
    public virtual void TriggerTheEnd()
    {
        StartCoroutine(TheEnd());
    }

    /// <summary>
    /// Undoes TheEnd: clears the ending state and both item sets, stops the song, and reactivates
    /// the map, explore UI, hotkey and character menus and player control that TheEnd hid.
    /// </summary>
    public virtual void DEBUG_ResetTheEnd()
    {
        DEBUG_WinGameFaction = string.Empty;
        DEBUG_AddTheEndSetting = string.Empty;
        TheEndSettings = new List<string>();
        TheEndItems = new List<TheEndSynopsisItem>();
        TheEndFaction = string.Empty;
        TheEndView.SetActive(false);
        isBleak = false;
        isCoward = false;
        item = 0;
        fateItem = 0;

        // Restores the synopsis panel that RevealFates faded out.
        TheEndSynopsisCG.alpha = 1;

        theEndFinale.Clear();
        foreach (TheEndSynopsisItem ui in AllEndings)
        {
            if(ui)
                ui.Reset();
        }
        foreach (TheEndSynopsisItem uaa in TheEndFates)
        {
            if(uaa)
                uaa.Reset();
        }

        doingFateDelay = false;
        showingFates = false;

        if (FMODevent != null)
        {
            FMODevent.stop(STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }

        if(Game.GetMap())
            Game.GetMap().gameObject.SetActive(true);
        if(UIView_ExploreMode.GetInstance())
            UIView_ExploreMode.GetInstance().gameObject.SetActive(true);
        if(GameObject.Find("Hotkeys"))
            GameObject.Find("Hotkeys").SetActive(true);
        if(GameObject.Find("MenuHotkeys"))
            GameObject.Find("MenuHotkeys").SetActive(true);
        if (GameObject.Find("CharacterMenu"))
            GameObject.Find("CharacterMenu").SetActive(true);
        if(PlayerControl.GetInstance())
            PlayerControl.GetInstance().gameObject.SetActive(true);

    }

    public virtual void SetTheEndTitle(string s)
    {
        TheEndTitle.text = s;
    }
    public virtual void SetTheEndFaction(string s)
    {
        TheEndFaction = s;
    }
    public virtual void SetTheEndSong(string s)
    {
        TheEndSong = s;
    }
    public virtual void AddTheEndSetting(string s)
    {
        DEBUG_AddTheEndSetting = string.Empty;
        // Stores the key s with value 1 in the player's story progression.
        Game.GetPlayerInfo().Progression.SetKey(s, 1);
    }

    /// <summary>
    /// Fills TheEndFates with one entry per fated party member: the selected characters whose
    /// GetIsPlayer() is true, who are not NPCs and who are not the hero, followed by the hero last
    /// if the hero is selected. Each slot gets its fate text and the character's portrait, and
    /// fateItem ends as the number of slots filled.
    /// </summary>
    void DetermineFates()
    {
        bool aliveFlag = true;
        Storyteller me = this;
        if(!PP)
            PP = Game.GetPlayerInfo().Party;
        List<PlayerCharacter> team = PP.GetSelectedCharacters();
        PlayerCharacter Hero = PP.GetHero();
        List<PlayerCharacter> teamWithoutHero = new List<PlayerCharacter>();
        foreach (PlayerCharacter n in team)
        {
            // The hero is left out here so it can be appended after everyone else and be shown
            // last.
            if (n && n.GetIsPlayer() == aliveFlag && !n.isNPC && n != Hero)
            {
                teamWithoutHero.Add(n);
            }
        }
        if(team.Contains(Hero))
            teamWithoutHero.Add(Hero);
        // Counting starts from zero so the slot index matches the character's position; GetFate
        // also uses that index to pick a bleak prefix.
        fateItem = 0;
        foreach (PlayerCharacter n in teamWithoutHero)
        {
            if(n)
            {
                TheEndFates[fateItem].textBox.text = me.GetFate(n, fateItem);
                TheEndFates[fateItem].image.sprite = n.GetSpriteFor("character");
                fateItem++;
            }
        }        
    }

    /// <summary>
    /// Picks a column from the ending (UFP 0, Accord 1, Ragnarok 2, bleak 3, coward 4), then builds
    /// the text from the character's class template in that column. For a living Hacker in an
    /// Accord ending, the result is HackerFates[1] with its tokens filled in.
    /// </summary>
    string GetFate(PlayerCharacter pc, int fateItem)
    {
        Storyteller me = this;
        string myFate = string.Empty;
        int FATE = -1;
        if(TheEndFaction == "UFP")
        {
            FATE = 0;
        }
        else if(TheEndFaction == "Accord")
        {
            FATE = 1;
        }
        else if (TheEndFaction == "Ragnarok")
        {
            FATE = 2;
        }
        // Bleak and coward replace the faction column; coward is applied second, so it wins when
        // both flags are set.
        if(isBleak)
        {
            Debug.Log("Bleak overrides key to 3!");
            FATE = 3;
        }
        if (isCoward)
        {
            Debug.Log("Bleak overrides key to 4!");
            FATE = 4;
        }
        // No recognised faction and neither flag set: column 0 is used and TheEndFaction is
        // cleared, so {faction} becomes empty.
        if(FATE == -1)
        {
            Debug.Log("Safety! No end faction defined");
            TheEndFaction = string.Empty;
            FATE = 0;
        }
        // In a bleak ending, a dead character gets only the prefix for their slot; clearing pc
        // skips the class text below. A dead character in any other ending still gets the class
        // text.
        if (!pc.GetIsAlive())
        {
            if (FATE == 3)
            {
                myFate = me.ParseFate(pc, BleakPrefixes[fateItem]);
                pc = null;
            }
        }
        // Only the eight classes listed here have templates; a character of any other class gets
        // an empty fate.
        if (pc)
        {
            if (pc.Class.InternalName == CharacterClass.ClassName.Soldier)
            {
                myFate += me.ParseFate(pc, SoldierFates[FATE]);
            }
            else if (pc.Class.InternalName == CharacterClass.ClassName.Hacker)
            {
                myFate += me.ParseFate(pc, HackerFates[FATE]);
            }
            else if (pc.Class.InternalName == CharacterClass.ClassName.Engineer)
            {
                myFate += me.ParseFate(pc, EngineerFates[FATE]);
            }
            else if (pc.Class.InternalName == CharacterClass.ClassName.Smuggler)
            {
                myFate += me.ParseFate(pc, SmugglerFates[FATE]);
            }
            else if (pc.Class.InternalName == CharacterClass.ClassName.ForcePsyker)
            {
                myFate += me.ParseFate(pc, ForcePsykerFates[FATE]);
            }
            else if (pc.Class.InternalName == CharacterClass.ClassName.VoidPsyker)
            {
                myFate += me.ParseFate(pc, VoidPsykerFates[FATE]);
            }
            else if (pc.Class.InternalName == CharacterClass.ClassName.Prototype)
            {
                myFate += me.ParseFate(pc, PrototypeFates[FATE]);
            }
            else if (pc.Class.InternalName == CharacterClass.ClassName.Cyberninja)
            {
                myFate += me.ParseFate(pc, CyberninjaFates[FATE]);
            }
        }
        return myFate;
    }

    /// <summary>
    /// Walks the player's story flags in their stored order and turns ending keys into state. A
    /// later EndFaction or EndSong key overwrites an earlier one, synopsis lists are appended in
    /// the order their keys appear, and null, empty or unknown keys are skipped.
    /// </summary>
    void ParseEndings()
    {
        Storyteller me = this;
        PlayerInfo Player = Game.GetPlayerInfo();

        foreach (StoryProgression.StoryFlag StoryFlag in Player.Progression.StoryFlags)
        {
            if (StoryFlag == null || string.IsNullOrEmpty(StoryFlag.Key))
            {
                continue;
            }
            string key = StoryFlag.Key;
            if(key == "EndFaction_Accord")
                SetTheEndFaction("Accord");
            else if (key == "EndFaction_Ragnarok")
                SetTheEndFaction("Ragnarok");
            else if (key == "EndFaction_UFP")
                SetTheEndFaction("UFP");
            else if (key == "EndSong_Chill")
                SetTheEndSong("event:/music/mus_other_chillcrawlers");
            else if (key == "EndSong_Jazz")
                SetTheEndSong("event:/music/mus_other_elevator");
            else if (key == "EndSong_What")
                SetTheEndSong("event:/music/mus_other_cranegame");
            else if (key == "EndSong_Heist")
                SetTheEndSong("event:/music/mus_exp_onelastheist");
            else if (key == "EndSong_GameOver")
                SetTheEndSong("event:/music/mus_battle_gameover");
            else if (key == "EndSong_Boss")
                SetTheEndSong("event:/music/mus_battle_finalboss");
            else if (key == "EndSong_Bleak")
                SetTheEndSong("event:/music/mus_battle_05");
            else if (key == "EndSong_Victory")
                SetTheEndSong("event:/music/mus_battle_victory");
            else if (key == "Ending_Bleak")
                isBleak = true;
            else if (key == "Ending_Coward")
                isCoward = true;
            else if (key == "Ending_Prefix_UFP_Good")
                me.AddEnding(Ending_Prefix_UFP_Good);
            else if (key == "Ending_Prefix_UFP_Coward")            
            {
                // The coward prefix also forces the coward fate column for every character.
                me.AddEnding(Ending_Prefix_UFP_Coward);
                isCoward = true;
            }
            else if (key == "Ending_Prefix_UFP_Bleak")
            {
                // The bleak prefix also forces the bleak fate column, which gives dead characters
                // their slot's bleak prefix.
                me.AddEnding(Ending_Prefix_UFP_Bleak);
                isBleak = true;
            }
            else if (key == "Ending_UFP_Good")
                me.AddEnding(Ending_UFP_Good);
            else if (key == "Ending_UFP_Ragnarok_Good")
                me.AddEnding(Ending_UFP_Ragnarok_Good);
            else if (key == "Ending_UFP_Ragnarok_DY_Reveal")
                me.AddEnding(Ending_UFP_Ragnarok_DY_Reveal);
            else if (key == "Ending_UFP_Ragnarok_DY_Safe")
                me.AddEnding(Ending_UFP_Ragnarok_DY_Safe);
            else if (key == "Ending_Accord_Good")
                me.AddEnding(Ending_Accord_Good);
            else if (key == "Ending_Accord_DY_Reveal")
                me.AddEnding(Ending_Accord_DY_Reveal);
            else if (key == "Ending_Accord_DY_Control")
                me.AddEnding(Ending_Accord_DY_Control);
            else if (key == "Ending_Accord_DY_Safe")
                me.AddEnding(Ending_Accord_DY_Safe);
            else if (key == "Ending_Lucinda_Accord_Good")
                me.AddEnding(Ending_Lucinda_Accord_Good);
            else if (key == "Ending_Lucinda_Accord_DY_Reveal")
                me.AddEnding(Ending_Lucinda_Accord_DY_Reveal);
            else if (key == "Ending_Lucinda_Accord_DY_Control")
                me.AddEnding(Ending_Lucinda_Accord_DY_Control);
            else if (key == "Ending_Lucinda_Accord_DY_Safe")
                me.AddEnding(Ending_Lucinda_Accord_DY_Safe);
            else if (key == "Ending_Lucinda_Ragnarok_Peace")
                me.AddEnding(Ending_Lucinda_Ragnarok_Peace);
            else if (key == "Ending_Lucinda_Ragnarok_Peace_DY_Reveal")
                me.AddEnding(Ending_Lucinda_Ragnarok_Peace_DY_Reveal);
            else if (key == "Ending_Lucinda_Ragnarok_Peace_DY_Safe")
                me.AddEnding(Ending_Lucinda_Ragnarok_Peace_DY_Safe);
        }
    }

    /// <summary>
    /// Skipped while the game is quitting; otherwise a playing ending song is stopped with fade-out
    /// and released.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (Game.IsQuitting)
        {
            return;
        }
        if (FMODevent != null)
        {
            FMODevent.stop(STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
    }

    /// <summary>
    /// Starts an ending: clears leftover state and items, hides gameplay UI and the map, builds the
    /// synopsis and fates, shows the ending view with a 2-second camera fade-in, starts the ending
    /// song, then shows the title and first synopsis item.
    /// </summary>
    public virtual IEnumerator TheEnd()
    {
        DEBUG_WinGameFaction = string.Empty;
        DEBUG_AddTheEndSetting = string.Empty;
        if (!MP)
            MP = MusicPlayer.GetInstance();
        doingFateDelay = false;
        showingFates = false;
        toFate = false;
        toEndingFinale = false;
        // Clears the state a previous ending may have left, so the button guards and phase flags
        // start fresh.
        theEndFinale.Clear();
        foreach (TheEndSynopsisItem ui in AllEndings)
        {
            if(ui)
                ui.Reset();
        }
        foreach (TheEndSynopsisItem uaa in TheEndFates)
        {
            if(uaa)
                uaa.Reset();
        }
        TheEndTitle.gameObject.SetActive(false);
        // Hides every child of the text container; NextItem reactivates items one at a time.
        for (int i = 0; i < TheEndTexts.transform.childCount; i++)
        {
            if(TheEndTexts.transform.GetChild(i) != null)
                TheEndTexts.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Gameplay input and UI are hidden so the player cannot act during the ending.
        if(GameObject.Find("Hotkeys"))
            GameObject.Find("Hotkeys").SetActive(false);
        if (GameObject.Find("MenuHotkeys"))
            GameObject.Find("MenuHotkeys").SetActive(false);
        if (GameObject.Find("CharacterMenu"))
            GameObject.Find("CharacterMenu").SetActive(false);
        if (PlayerControl.GetInstance())
            PlayerControl.GetInstance().gameObject.SetActive(false);
        if (UIView_ExploreMode.GetInstance())
            UIView_ExploreMode.GetInstance().gameObject.SetActive(false);
        if (Game.GetMap())
            Game.GetMap().gameObject.SetActive(false);
        else
            Debug.Log("No Map found on game?!");
        // Restores the synopsis panel and hides the fate panel in case an earlier ending faded or
        // opened them.
        TheEndSynopsisCG.alpha = 1;
        TheEndFatesGO.SetActive(false);
        item = 0;
        // ParseEndings must run before DetermineFates, because fate text depends on the faction
        // and the bleak and coward flags it sets.
        ParseEndings();
        DetermineFates();
        TheEndView.SetActive(true);
        // The view is made active first so the fade-in shows it.
        CameraFader.GetInstance().FadeIn(2);
        yield return new WaitForSeconds(2);
        if (FMODevent != null)
        {
            FMODevent.stop(STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
        // When a song is set, the ambient music player is told to stop, and the ending song is
        // created from its FMOD path, given the player's music volume and started.
        if (TheEndSong != string.Empty)
        {
            if (!MP)
                MP = MusicPlayer.GetInstance();
            if (MP)
            {
                StartCoroutine(MP.PlayAmbientSong("stop"));
                FMODevent = RuntimeManager.CreateInstance(TheEndSong);
                FMODevent.setVolume(MP.GetMusicVolume());
                FMODevent.start();
            }
        }
        TheEndTitle.gameObject.SetActive(true);
        // Shows the first synopsis item; the rest follow through later NextItem calls.
        NextItem();
    }

    /// <summary>
    /// Called at the start of a map: the seed counter goes back to 0, so the first draw reseeds
    /// with 1, and the wall-event caps start over.
    /// </summary>
    public virtual void BeginMapEvents()
    {
        seed = 0;
        miniEventTrackers = new List<MiniEventTracker>();
    }

    /// <summary>
    /// Advances the shared counter and reseeds Unity's generator with it, so each draw depends only
    /// on how many draws came before. After Init with a mission seed of 500, the next three draws
    /// seed with 501, 502 and 503.
    /// </summary>
    private static void UseStorytellerSeed() {
        seed += 1;
        Random.seed = (int)seed;
    }

    /// <summary>
    /// Matches the GameObject name exactly; a name outside the four listed gets an empty string,
    /// and the seed still advances.
    /// </summary>
    public virtual string GetBountyShout(GameObject g)
    {
        string shout = string.Empty;
        UseStorytellerSeed();
        string n = g.name;
        if (n == "BOUNTY_CorpSecOfficer")
        {
            shout = bountyShout_corpsec_officer[Random.Range(0, bountyShout_corpsec_officer.Count)];
        }
        else if (n == "BOUNTY_Pirate_Berserker")
        {
            shout = bountyShout_pirate_male[Random.Range(0, bountyShout_pirate_male.Count)];
        }
        else if (n == "BOUNTY_Pirate_Captain")
        {
            shout = bountyShout_pirate_male[Random.Range(0, bountyShout_pirate_male.Count)];
        }
        else if (n == "BOUNTY_PirateCaptain_Female")
        {
            shout = bountyShout_pirate_female[Random.Range(0, bountyShout_pirate_female.Count)];
        }
        return shout;
    }
    /// <summary>
    /// Each of these getters advances the seed and draws one entry uniformly from its pool.
    /// </summary>
    public virtual string GetRandomSportPlayer()
    {
        UseStorytellerSeed();
        return sportPlayers[Random.Range(0, sportPlayers.Count)];
    }

    public virtual string GetRandomSportTeam()
    {
        UseStorytellerSeed();
        return sportTeams[Random.Range(0, sportTeams.Count)];
    }
    public virtual string GetRandomPirateName()
    {
        UseStorytellerSeed();
        return pirateNames[Random.Range(0, pirateNames.Count)];
    }

    //All the spawning of mini events
    public virtual MiniEvent GetMiniRobotEventFor(MapTheme m)
    {
        // Filters to live robot events for the theme and returns one at random, or null when none
        // qualify; the seed advances only when there is something to pick.
        List<MiniEvent> temp = new List<MiniEvent>(); //Make a temp list
        foreach (MiniEvent e in miniRobotEvent) //iterate over all miniEvents in the storyteller
        {
            if (e && e.isLive == true && e.Themes.Contains(m)) //Can e be instantiated and has it the tag of the appropriate theme in the map?
            {
                temp.Add(e);                     //Sure? put it in our temp list we made at the start of this!
            }
        } //By the end of the loop we have a list of 0 to x valid MiniEvents.
        if (temp.Count == 0) //If we have no valid Mini events we return null
            return null;
        UseStorytellerSeed();
        int index = Random.Range(0, temp.Count); // Get a random value between the 0 and the amount of items in the list.
        MiniEvent toReturn = temp[index]; //Get one of the MiniEvents in the list out to return.
        return toReturn; //Return it!
    }

    /// <summary>
    /// Same filter-then-pick pattern for general mini events; null when none match the theme.
    /// </summary>
    public virtual MiniEvent GetMiniEventFor(MapTheme m)
    {
        List<MiniEvent> temp = new List<MiniEvent>(); //Make a temp list
        foreach (MiniEvent e in miniEvent) //iterate over all miniEvents in the storyteller
        {
            if (e && e.isLive && e.Themes.Contains(m)) //Can e be instantiated and has it the tag of the appropriate theme in the map?
            {
                temp.Add(e);                     //Sure? put it in our temp list we made at the start of this!
            }
        } //By the end of the loop we have a list of 0 to x valid MiniEvents.
        if (temp.Count == 0) //If we have no valid Mini events we return null
            return null;
        UseStorytellerSeed();
        int index = Random.Range(0, temp.Count); // Get a random value between the 0 and the amount of items in the list.
        MiniEvent toReturn = temp[index]; //Get one of the MiniEvents in the list out to return.
        return toReturn; //Return it!
    }

    /// <summary>
    /// Pools the events of every group that lists the theme, so a prefab found in two matching
    /// groups is twice as likely to be picked. Falls back to fallbackSecretDoorEvent when the pool
    /// is empty.
    /// </summary>
    public virtual GameObject GetSecretDoorEventFor(MapTheme m)
    {
        List<GameObject> temp = new List<GameObject>(); //Make a temp list
        foreach (SecretDoorEvent d in secretDoorEvents) //iterate over all secret door events in the storyteller
        {
            if (d != null && d.events.Count > 0 && d.themes.Contains(m)) //Has it events and the tag of the appropriate theme in the map?
            {
                temp.AddRange(d.events);                     //Sure? put it in our temp list we made at the start of this!
            }
        } //By the end of the loop we have a list of 0 to x valid events.
        if (temp.Count == 0) //If we have no valid events we return the fallback
        {
            Debug.Log(this + " could not find SecretDoorEvent to match requested theme of : " + m + " returning default");
            return fallbackSecretDoorEvent;
        }
        UseStorytellerSeed();
        int index = Random.Range(0, temp.Count); // Get a random value between the 0 and the amount of items in the list.
        GameObject toReturn = temp[index]; //Get one of the events in the list out to return.
        return toReturn; //Return it!
    }

    /// <summary>
    /// Like the other pickers, but also enforces maxPlacement per map: a candidate whose tracker
    /// count has reached its cap is left out, and the chosen event's count is increased. An event
    /// with maxPlacement 0 or less is never tracked or capped.
    /// </summary>
    public virtual MiniEvent GetMiniWallEventFor(MapTheme m)
    {
        List<MiniEvent> temp = new List<MiniEvent>(); //Make a temp list
        MiniEvent toReturn = null;
        foreach (MiniEvent e in miniWallEvent) //iterate over all wallEvents in the storyteller
        {
            if (e && e.isLive == true && e.Themes.Contains(m)) //Can e be instantiated and has it the tag of the appropriate theme in the map?
            {
                toReturn = e;
                // With maxPlacement 2, an event already handed out twice on this map has a tracker
                // count of 2, so it is dropped here; at count 1 it stays.
                if (toReturn.maxPlacement > 0)
                {
                    foreach (MiniEventTracker t in miniEventTrackers)
                    {
                        if (t != null && t.@event == toReturn)
                        {
                            if (t.count < toReturn.maxPlacement)
                            {
                                break;
                            }
                            else
                            {
                                toReturn = null;
                                break;
                            }
                        }
                    }
                }
                if (toReturn)
                    temp.Add(toReturn);                     //Sure? put it in our temp list we made at the start of this!
            }
        } //By the end of the loop we have a list of 0 to x valid MiniEvents.
        if (temp.Count == 0) //If we have no valid Mini events we return null
            return null;
        UseStorytellerSeed();
        int index = Random.Range(0, temp.Count); // Get a random value between the 0 and the amount of items in the list.
        toReturn = temp[index]; //Get one of the MiniEvents in the list out to return.
        // Registration happens after the pick, so only the event actually returned is counted; its
        // first placement creates a tracker with count 1.
        if (toReturn.maxPlacement > 0) //check if we need to register first
        {
            bool exists = false;
            foreach (MiniEventTracker t in miniEventTrackers)
            {
                if (t != null && t.@event == toReturn)
                {
                    t.count++;
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                MiniEventTracker t = new MiniEventTracker();
                t.@event = toReturn;
                t.count = 1;
                miniEventTrackers.Add(t);
            }
        }
        return toReturn; //Return it!
    }

    /// <summary>
    /// Same filter-then-pick pattern for hatch events; null when none match the theme.
    /// </summary>
    public virtual MiniEvent GetMiniHatchEventFor(MapTheme m)
    {
        List<MiniEvent> temp = new List<MiniEvent>(); //Make a temp list
        foreach (MiniEvent e in miniHatchEvent) //iterate over all hatchEvents in the storyteller
        {
            if (e && e.isLive == true && e.Themes.Contains(m)) //Can e be instantiated and has it the tag of the appropriate theme in the map?
            {
                temp.Add(e);                     //Sure? put it in our temp list we made at the start of this!
            }
        } //By the end of the loop we have a list of 0 to x valid MiniEvents.
        if (temp.Count == 0) //If we have no valid Mini events we return null
            return null;
        UseStorytellerSeed();
        int index = Random.Range(0, temp.Count); // Get a random value between the 0 and the amount of items in the list.
        MiniEvent toReturn = temp[index]; //Get one of the MiniEvents in the list out to return.
        return toReturn; //Return it!
    }
    //static access anchors
    public static GameObject AddEvent(GameObject @event, string eventType)
    {
        // Only the "floor" type is handled; any other type string returns null.
        return GetInstance().iAddEvent(@event, eventType);
    }

    //hax anchors
    //these make it possible to call this component's methods from inside event functions
    public static void CreateObjective(string objective, string eventName)
    {
        // These static wrappers resolve the scene instance through GetInstance on every call, so a
        // Storyteller must exist in the scene.
        GetInstance().iCreateObjective(objective, eventName);
    }

    public static PlayerMain GetPlayerMain()
    {
        return GetInstance().iGetPlayerMain();
    }

    public static void GivePlayerXp(string target, int amount)
    {
        GetInstance().iGivePlayerXp(target, amount);
    }

    public static void DamagePlayer(Character target, int amount, ElementType type)
    {
        GetInstance().iDamagePlayer(target, amount, type);
    }

    public static void AlterPlayerHealth(string target, int amount, bool isHeal, ElementType type)
    {
        GetInstance().iAlterPlayerHealth(target, amount, isHeal, type);
    }

    public static void AlterPlayerCredits(int amount)
    {
        GetInstance().iAlterPlayerCredits(amount);
    }

    public static int GetPlayerCredits()
    {
        // Reads the inventory directly and, unlike the other wrappers, does not need a Storyteller
        // instance.
        return Game.GetPlayerInfo().Inventory.GetCredits();
    }

    public static string GetRandomPasscode()
    {
        return GetInstance().iGetRandomPasscode();
    }

    public static void AddQuestToPlayer(string questName)
    {
        GetInstance().iAddQuestToPlayer(questName);
    }

    public static string ParseCommand(string command)
    {
        return GetInstance().iParseCommand(command);
    }

    public static string GetRandomNPCName(string gender)
    {
        return GetInstance().iGetRandomNPCName(gender);
    }

    public static string GetNamePrefix(string gender)
    {
        return GetInstance().iGetNamePrefix(gender);
    }

    public static GameObject[] GetWallEvents()
    {
        return GetInstance().iGetWallEvents();
    }

    public static List<GameObject> GetFloorEvents()
    {
        return GetInstance().iGetFloorEvents();
    }

    public static void SetIsLocked(bool locked)
    {
        GetInstance().iSetIsLocked(locked);
    }

    /// <summary>
    /// When a mission exists, the seed counter starts from the mission's original seed, so event
    /// picks repeat for the same mission. It also caches the player control and main scripts that
    /// iSetIsLocked and the health and XP helpers use.
    /// </summary>
    public virtual void Init()
    {
        if (typeof(Game) != null && Game.GetMission())
        {
            seed = Game.GetMission().GetOriginalMissionSeed();
            Random.seed = (int)seed;
        }

        playerScript = PlayerControl.GetInstance();
        playerMainScript = PlayerMain.GetInstance();
    }

    /// <summary>
    /// Loads the floor event folders from Resources on the first call only, then rebuilds
    /// FloorEvents from the cached arrays on every call, so the caller gets a fresh list it can
    /// change freely.
    /// </summary>
    private void CollectFloorEvents()
    {
        if (!floorEventsLoaded)
        {
            floorEventsLoaded = true;
            GE_floorEvents = Resources.LoadAll<GameObject>(GE_path);
            SH_floorEvents = Resources.LoadAll<GameObject>(SH_path);
            CO_floorEvents = Resources.LoadAll<GameObject>(CO_path);
            MI_floorEvents = Resources.LoadAll<GameObject>(MI_path);
            LA_floorEvents = Resources.LoadAll<GameObject>(LA_path);
            LC_floorEvents = Resources.LoadAll<GameObject>(LC_path);
        }
        FloorEvents = new List<GameObject>();
        foreach (GameObject o in SH_floorEvents)
        {
            FloorEvents.Add(o);
        }
        foreach (GameObject o in CO_floorEvents)
        {
            FloorEvents.Add(o);
        }
        foreach (GameObject o in MI_floorEvents)
        {
            FloorEvents.Add(o);
        }
        foreach (GameObject o in LA_floorEvents)
        {
            FloorEvents.Add(o);
        }
        foreach (GameObject o in LC_floorEvents)
        {
            FloorEvents.Add(o);
        }
    }

    /// <summary>
    /// Empties the event collections; because the loaded flags stay set, later calls to the floor
    /// and wall getters return these emptied sets rather than reloading.
    /// </summary>
    public virtual void ClearEvents()
    {
        FloorEvents = new List<GameObject>();
        SH_floorEvents = new GameObject[0];
        CO_floorEvents = new GameObject[0];
        MI_floorEvents = new GameObject[0];
        LA_floorEvents = new GameObject[0];
        LC_floorEvents = new GameObject[0];
        WallEvents = new GameObject[0];
    }

    /// <summary>
    /// Slots outside 0 to 3 are ignored without any error.
    /// </summary>
    public virtual void Set_CacheCharacter(Character chara, int slot)
    {
        switch (slot)
        {
            case 0:
                cacheCharacter_0 = chara;
                break;
            case 1:
                cacheCharacter_1 = chara;
                break;
            case 2:
                cacheCharacter_2 = chara;
                break;
            case 3:
                cacheCharacter_3 = chara;
                break;
        }
    }

    /// <summary>
    /// Returns null for a slot outside 0 to 3 or for an empty slot.
    /// </summary>
    public virtual Character Get_CacheCharacter(int slot)
    {
        Character returnZ = null;
        switch (slot)
        {
            case 0:
                returnZ = cacheCharacter_0;
                break;
            case 1:
                returnZ = cacheCharacter_1;
                break;
            case 2:
                returnZ = cacheCharacter_2;
                break;
            case 3:
                returnZ = cacheCharacter_3;
                break;
        }
        return returnZ;
    }

    public virtual void InitEventHelpers()
    {
        // Replaces the shared list, dropping every string earlier events added.
        EVENT_StringArray = new UnityScript.Lang.Array();
    }

    public virtual void AddTo_StringArray(string @string)
    {
        EVENT_StringArray.Push(@string);
    }

    /// <summary>
    /// Removes only the first entry equal to the string and reports whether one was found.
    /// </summary>
    public virtual bool RemoveFrom_StringArray(string @string)
    {
        bool returnZ = false;
        for (int i = 0; i < EVENT_StringArray.length; i++)
        {
            if (EVENT_StringArray[i] as string == @string)
            {
                UnityEngine.MonoBehaviour.print("removing: " + (EVENT_StringArray[i] as string));
                EVENT_StringArray.RemoveAt(i);
                returnZ = true;
                break;
            }
        }
        return returnZ;
    }

    /// <summary>
    /// An index outside the list returns false and leaves it unchanged.
    /// </summary>
    public virtual bool RemoveFrom_StringArray(int index)
    {
        bool returnZ = false;
        if (index < 0 || index >= EVENT_StringArray.length) returnZ = false;
        else
        {
            UnityEngine.MonoBehaviour.print("removing: " + (EVENT_StringArray[index] as string));
            EVENT_StringArray.RemoveAt(index);
            returnZ = true;
        }
        return returnZ;
    }

    /// <summary>
    /// Works on a copy, so the shared list is never changed; at most the first entry equal to
    /// exclude is left out of the result.
    /// </summary>
    public virtual string[] Get_StringArray(string exclude)
    {
        UnityScript.Lang.Array tempArray = new UnityScript.Lang.Array(EVENT_StringArray);
        if (!string.IsNullOrEmpty(exclude))
        {
            for (int i = 0; i < tempArray.length; i++)
            {
                if (tempArray[i] as string == exclude)
                {
                    UnityEngine.MonoBehaviour.print("removing: " + (tempArray[i] as string));
                    tempArray.RemoveAt(i);
                    break;
                }
            }
        }
        // Converts the copied UnityScript array into a typed string array for callers.
        return tempArray.ToBuiltin(typeof(string)) as string[];
    }

    //actual workers
    private GameObject[] iGetWallEvents()
    {
        // The prefabs are loaded from Resources once and the same array is returned afterwards.
        if (!wallEventsLoaded)
        {
            WallEvents = Resources.LoadAll<GameObject>("Prefabs/Events/WallEvents"); // gets all the objects inside the folder Resources/Prefabs/Events/WallEvents
            wallEventsLoaded = true;
        }
        return WallEvents;
    }

    /// <summary>
    /// Rebuilds the floor event list each call through CollectFloorEvents.
    /// </summary>
    private List<GameObject> iGetFloorEvents()
    {
        Storyteller me = this;
        me.CollectFloorEvents();
        return FloorEvents;
    }

    /// <summary>
    /// Same filter-then-pick pattern for terminal events; null when none match the theme.
    /// </summary>
    public virtual MiniEvent GetTerminalEventFor(MapTheme m)
    {
        List<MiniEvent> temp = new List<MiniEvent>(); //Make a temp list
        foreach (MiniEvent e in miniTerminalEvent) //iterate over all miniTerminalEvents in the storyteller
        {
            if (e && e.isLive == true && e.Themes.Contains(m)) //Can e be instantiated and has it the tag of the appropriate theme in the map?
            {
                temp.Add(e);                     //Sure? put it in our temp list we made at the start of this!
            }
        } //By the end of the loop we have a list of 0 to x valid MiniEvents.
        if (temp.Count == 0) //If we have no valid Mini events we return null
            return null;
        UseStorytellerSeed();
        int index = Random.Range(0, temp.Count); // Get a random value between the 0 and the amount of items in the list.
        MiniEvent toReturn = temp[index]; //Get one of the MiniEvents in the list out to return.
        return toReturn; //Return it!
    }

    /// <summary>
    /// With floor events turned off, the event location markers are destroyed so none remain on the
    /// map.
    /// </summary>
    public virtual void GenerateEvents()
    {
        if (FLAG_DoFloorEvents)
            GenerateEvents(Game.GetMap());
        else
        {
            List<EventHelper_EventLocation> locations = Game.GetMap().GetEventLocations();
            foreach (EventHelper_EventLocation t in locations)
            {
                Destroy(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Places between 1 and floorEvent_max floor events for the current map. It keeps prefabs whose
    /// EventTrigger lists the map theme, then for each event picks a random free location outside
    /// the spawn room and objective rooms, instantiates a random remaining prefab there, and
    /// removes that prefab from the pool. Every location still unused at the end is destroyed.
    /// </summary>
    private void GenerateEvents(Map m)
    {
        List<EventHelper_EventLocation> availableLocations = Game.GetMap().GetEventLocations();
        targetTheme = Game.GetMap().Theme;
        List<GameObject> possibleEvents = GetFloorEvents(); // all the events

        List<GameObject> validEvents = new List<GameObject>();

        // Without a theme no prefab qualifies, which leads to the early exit below that destroys
        // every location.
        if (targetTheme)
        {
            foreach (GameObject go in possibleEvents)
            {
                EventTrigger evt = go.GetComponent<EventTrigger>();
                if(evt)
                {
                    List<MapTheme> possibleThemes = evt.EventThemes;

                    // Prefabs with no themes are skipped, since a theme match is the only way in.
                    if (possibleThemes.Count == 0)
                    {
                        if (DoEventFloorSpam)
                        {
                            Debug.Log(go + " EventTrigger has no Themes assigned - must be for event selection");
                        }
                        continue;
                    }
                    // A prefab that lists the target theme more than once is added once per match,
                    // which raises its odds.
                    foreach (MapTheme t in possibleThemes)
                    {
                        if (t == targetTheme)
                        {
                            validEvents.Add(go);
                        }
                    }
                }
                else if (DoEventFloorSpam)
                {
                    Debug.Log(go + " has no EventTrigger attached - it must be to used for event selection");
                }
            }
        }

        // With no eligible prefabs, every location is destroyed and nothing is placed.
        if (validEvents.Count == 0)
        {
            if (DoEventFloorSpam)
                Debug.Log("No valid events for MapTheme : " + targetTheme + " - skipping event placement");
            foreach (EventHelper_EventLocation navNode in availableLocations)
            {
                Destroy(navNode.gameObject);
            }
            return;
        }
        else if (availableLocations.Count == 0 && DoEventFloorSpam)
        {
            Debug.Log("No valid events for Map " + Game.GetMap().DisplayName + " - skipping event placement");
            return;
        }
        else
        {
            UseStorytellerSeed();
            // The upper bound is exclusive for integers, so with floorEvent_max 6 this yields 1 to
            // 6.
            int eventNumber = Random.Range(1, floorEvent_max + 1); // get a number of events to place
            for (int currentEvent = 0; currentEvent < eventNumber; currentEvent++) //begin iterating through the number of events
            {
                List<EventHelper_EventLocation> validNodes = new List<EventHelper_EventLocation>(); //validNodes Per event
                // A node qualifies when it is outside the spawn room, its room has no objective,
                // and it is not already active, so each node holds at most one event.
                Room playerSpawnRoom = Game.GetMap().GetPlayerSpawnNode().GetRoom(); //Get the room the player spawns in
                foreach (EventHelper_EventLocation node in availableLocations) //Iterate through all possible nodes
                {
                    if (node.GetRoom() != playerSpawnRoom)
                    {
                        if (!node.GetRoom().ContainsObjective())
                        {
                            if (!node.IsActive)
                            {
                                validNodes.Add(node);
                            }
                        }
                        else if (DoEventFloorSpam)
                            Debug.Log("Skipping event NavNode inside objective room: " + node.GetRoom().gameObject.name);
                    }
                    else if (DoEventFloorSpam)
                        Debug.Log("Skipping event NavNode inside spawn room: " + playerSpawnRoom.gameObject.name);
                }
                if (DoEventFloorSpam)
                    print(currentEvent + ". found valid event nodes: " + validNodes.Count);
                // Placement stops early when every node is used or excluded; the nodes left unused
                // are destroyed after the loop.
                if (validNodes.Count == 0) { //Are there any more nodes left?
                    if (DoEventFloorSpam)
                        Debug.Log("Ran out of valid places to place floor events - placed " + currentEvent + " of " + floorEvent_max); //Guess not...
                    break;
                }

                UseStorytellerSeed();
                int nodeIndex = Random.Range(0, validNodes.Count); //otherwise, choose a random one and move on
                int eventIndex;

                // Each placed prefab is removed from validEvents, so the pool can run dry before
                // eventNumber is reached; that ends placement and destroys the inactive nodes.
                if (validEvents.Count > 0)
                {
                    UseStorytellerSeed();
                    eventIndex = Random.Range(0, validEvents.Count);
                }
                else
                {
                    if (DoEventFloorSpam)
                        Debug.Log("RAN OUT of valid floor events for MapTheme : " + targetTheme + " - ending event placement");
                    foreach (EventHelper_EventLocation navNode in availableLocations)
                    {
                        if (navNode && navNode.IsActive == false)
                        {
                            Destroy(navNode.gameObject);
                        }
                    }
                    return;
                }
                // Instantiated at the chosen node's world position; the position is reset after
                // parenting below.
                GameObject eventPrefab = Instantiate(validEvents[eventIndex], validNodes[nodeIndex].gameObject.transform.position, Quaternion.identity);
                EventTrigger eventScript = eventPrefab.GetComponent<EventTrigger>();
                // A prefab whose EventTrigger has no TriggeredEvent ends all placement for this
                // map, and every inactive node is destroyed.
                if (eventScript.TriggeredEvent == null)
                {
                    if (DoEventFloorSpam)
                        Debug.Log("Attempted to place floor event: " + eventPrefab.gameObject.name + " but it has no EvenTrigger component with a valid 'TriggeredEvent' - no event placed");
                    foreach (EventHelper_EventLocation navNode in availableLocations)
                    {
                        if (navNode && navNode.IsActive == false)
                        {
                            Destroy(navNode.gameObject);
                        }
                    }
                    return;
                }
                else
                {
                    // Binds the trigger to the node, removes the prefab from the pool, marks the
                    // node used, names it by placement order and parents the event to the node's
                    // room.
                    validNodes[nodeIndex].SetEventTrigger(eventScript);
                    validEvents.RemoveAt(eventIndex);
                    validNodes[nodeIndex].IsActive = true;
                    validNodes[nodeIndex].gameObject.name = "EVENT_AREA_" + currentEvent;
                    eventPrefab.transform.SetParent(validNodes[nodeIndex].GetRoom().transform);
                    // After parenting, a zero local position moves the event to the room's origin.
                    eventPrefab.transform.localPosition = Vector3.zero;
                }
            }
            // Inactive nodes are destroyed so no unused event location stays in the scene.
            foreach (EventHelper_EventLocation navNode in availableLocations)
            {
                if (navNode && navNode.IsActive == false)
                {
                    Destroy(navNode.gameObject);
                }
            }

        }

    }

    private GameObject iAddEvent(GameObject @event, string eventType)
    {
        Storyteller me = this;
        switch (eventType)
        {
            case "floor":
                return me.AddEventTo_Floor(@event);
        }
        return null;
    }

    /// <summary>
    /// Instantiates the event and attaches it to a random free-standing floor prop anywhere in the
    /// scene, marks that prop as not replaceable, and initialises every active EventTrigger inside
    /// the new object. Returns the new object, or null after logging an error when no such prop
    /// exists.
    /// </summary>
    private GameObject AddEventTo_Floor(GameObject @event)
    {
        GameObject returnZ = null;
        GameObject eventPrefab;

        eventPrefab = Instantiate(@event);

        // Scans every RandomProp in the scene, so this depends on props already being spawned.
        RandomProp[] Props = (RandomProp[])FindObjectsOfType(typeof(RandomProp));

        List<RandomProp> groundProps = new List<RandomProp>();

        foreach (RandomProp p in Props)
        {
            if (p.Category == RandomProp.PropCategory.FloorFreeStanding)
            {
                groundProps.Add(p);
            }
        }

        if (groundProps.Count < 1)
        {
            Debug.LogError("Tried to place event [" + eventPrefab + "], but ran out of valid RandomProps to place event on! ");
        }
        else
        {
            UseStorytellerSeed();
            int randomPropIndex = Random.Range(0, groundProps.Count);
            groundProps[randomPropIndex].PlaceProp(eventPrefab);
            groundProps [randomPropIndex].CanBeReplaced = false;
            EventTrigger[] children = null;
            children = eventPrefab.GetComponentsInChildren<EventTrigger>();
            // Only triggers that report themselves active are initialised.
            foreach (EventTrigger t in children)
            {
                if (t && t.GetIsActive())
                {
                    t.Init();
                }
            }
            returnZ = eventPrefab;
        }
        return returnZ;
    }

    /// <summary>
    /// The type is found by name with Type.GetType and must derive from EventClass; the new
    /// component is then given this Storyteller through InitClass.
    /// </summary>
    public virtual void AddEventToObject(GameObject @object, string eventName)
    {
        EventClass holder = (EventClass)@object.AddComponent(Types.GetType(eventName));
        holder.InitClass(this);
    }

    //creates an objective & tablet
    private void iCreateObjective(string objective, string eventName)
    {
        // Picks a random unused wall-mount prop for the objective; when none exists, a warning is
        // logged and nothing is created.
        List<RandomProp> Props = RandomProp.FindUnusedProps(RandomProp.PropCategory.WallMount, false);
        if (Props.Count < 1)
        {
            Debug.LogWarning("Unable to find an appropriate WallMount node for new [" + objective + "] objective as part of the event [" + eventName + "]");
        }
        else
        {
            UseStorytellerSeed();
            RandomProp objectProp = Props[Random.Range(0, Props.Count)];
            GameObject objectPrefab = null;
            // Only "terminal" builds anything: a terminal prefab at the prop's pose, locked to
            // that prop, with the named event component added. Any other objective places nothing,
            // although the seed has already advanced.
            switch (objective)
            {
                case "terminal":
                    objectPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/Doodads/Terminal"), objectProp.transform.position, objectProp.transform.rotation);
                    objectProp.PlaceProp(objectPrefab);
                    objectProp.CanBeReplaced = false;
                    AddEventToObject(objectPrefab, eventName);
                    break;
            }

        }
    }

    private void iAddQuestToPlayer(string questName)
    {
        playerMainScript.AddQuest(questName);
    }

    /// <summary>
    /// Advances the seed, then draws a passcode from Random_Passcodes.
    /// </summary>
    public virtual string iGetRandomPasscode()
    {
        string returnZ = "Nonami"; // in case something goes wrong
        UseStorytellerSeed();
        returnZ = Random_Passcodes[Random.Range(0, Random_Passcodes.Length - 1)];
        return returnZ;
    }

    /// <summary>
    /// gender must be exactly "male", "female", "neutral", or the string "null", which pools all
    /// three arrays; any other value returns the preset default. The seed advances either way.
    /// </summary>
    public virtual string iGetRandomNPCName(string gender)
    {
        string returnZ = "Nonami"; // in case something goes wrong
        UseStorytellerSeed();
        switch (gender)
        {
            case "male":
                returnZ = NpcNames_Male[Random.Range(0, NpcNames_Male.Length - 1)];
                break;
            case "female":
                returnZ = NpcNames_Female[Random.Range(0, NpcNames_Female.Length - 1)];
                break;
            case "neutral":
                returnZ = NpcNames_Neutral[Random.Range(0, NpcNames_Neutral.Length - 1)];
                break;
            case "null":
                    UnityScript.Lang.Array allNames = new UnityScript.Lang.Array();
                    allNames = allNames.Concat(NpcNames_Male);
                    allNames = allNames.Concat(NpcNames_Female);
                    allNames = allNames.Concat(NpcNames_Neutral);
                    returnZ = allNames[Random.Range(0, allNames.length - 1)] as string;
                break;
        }
        return returnZ;

    }

    /// <summary>
    /// Chooses among the prefix arrays by the same gender strings and falls back to its preset
    /// default.
    /// </summary>
    public virtual string iGetNamePrefix(string gender) //same as above but different arrays
    {
        string returnZ = "Fast"; // in case something goes wrong
        UseStorytellerSeed();
        switch (gender)
        {
            case "male":
                returnZ = NamePrefixes_Male[Random.Range(0, NamePrefixes_Male.Length - 1)];
                break;
            case "female":
                returnZ = NamePrefixes_Female[Random.Range(0, NamePrefixes_Female.Length - 1)];
                break;
            case "neutral":
                returnZ = NamePrefixes_Neutral[Random.Range(0, NamePrefixes_Neutral.Length - 1)];
                break;
            case "null":
                UnityScript.Lang.Array allNames = new UnityScript.Lang.Array();
                allNames = allNames.Concat(NamePrefixes_Male);
                allNames = allNames.Concat(NamePrefixes_Female);
                allNames = allNames.Concat(NamePrefixes_Neutral);
                returnZ = allNames[Random.Range(0, allNames.length - 1)] as string;
                break;
        }
        return returnZ;
    }

    /// <summary>
    /// Does nothing until Init has cached the player control; otherwise it locks or unlocks control
    /// and marks the player as in an event.
    /// </summary>
    private void iSetIsLocked(bool locked)
    {
        if (playerScript)
        {
            PlayerControl.SetIsLocked(locked);
            playerScript.InEvent = locked;
        }
    }

    /// <summary>
    /// Falls back to finding a GameObject named "PlayerMain" when the script was not cached by
    /// Init.
    /// </summary>
    private PlayerMain iGetPlayerMain()
    {
        if (playerMainScript == null)
        {
            GameObject go = GameObject.Find("PlayerMain");
            if (go)
                playerMainScript = go.GetComponent<PlayerMain>();
        }
        return playerMainScript;
    }

    /// <summary>
    /// Damages or heals living party members. target "random" picks one at random, "all" affects
    /// every one, and any other string is compared with each member's class name, so "Soldier"
    /// affects the first living Soldier only.
    /// </summary>
    private void iAlterPlayerHealth(string target, int amount, bool isHeal, ElementType type)
    {
        bool aliveFlag = true;
        GameObject[] playerParty = playerMainScript.GetPlayerParty();
        UnityScript.Lang.Array randomPlayerCharacter = new UnityScript.Lang.Array();
        PlayerCharacter targetPC = null;
        foreach (GameObject go in playerParty)
        {
            if (go != null)
            {
                targetPC = go.GetComponent<PlayerCharacter>();
                if (targetPC.GetIsAlive() == aliveFlag)
                    randomPlayerCharacter.Push(go);
            }
        }
        // Only members alive when the list above was built are affected.
        switch (target)
        {
            case "random":
                UseStorytellerSeed();
                targetPC = ((randomPlayerCharacter[Random.Range(0, randomPlayerCharacter.length)] as GameObject).GetComponent<PlayerCharacter>());
                if (!isHeal)
                    targetPC.EVENT_DamageHealth(amount, type);
                else targetPC.EVENT_RestoreHealth(amount);
                break;
            case "all":
                foreach (object go in randomPlayerCharacter)
                {
                    targetPC = (go as GameObject).GetComponent<PlayerCharacter>();
                    if (!isHeal)
                        targetPC.EVENT_DamageHealth(amount, type);
                    else targetPC.EVENT_RestoreHealth(amount);
                }
                break;
            // The break stops after the first matching class, unlike the XP helper, which affects
            // every match.
            default:
                foreach (object go in randomPlayerCharacter)
                {
                    targetPC = (go as GameObject).GetComponent<PlayerCharacter>();
                    if (targetPC.Class.InternalName.ToString() == target)
                    {
                        if (!isHeal)
                            targetPC.EVENT_DamageHealth(amount, type);
                        else targetPC.EVENT_RestoreHealth(amount);
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Always uses red for the screen damage tint.
    /// </summary>
    private void iDamagePlayer(Character target, int amount, ElementType type)
    {

        StartCoroutine(DamageCharacter(target, amount, Color.red, type)); // stock red screendmg
    }

    private void iAlterPlayerCredits(int amount)
    {
        Game.GetPlayerInfo().Inventory.AdjustCredits(amount);
    }

    private int iGetPlayerCredits()
    {
        return Game.GetPlayerInfo().Inventory.GetCredits();
    }

    /// <summary>
    /// Gives XP to living party members using the same target rules as iAlterPlayerHealth, except
    /// that a class-name target affects every living member of that class.
    /// </summary>
    private void iGivePlayerXp(string target, int amount)
    {
        bool aliveFlag = true;
        GameObject[] playerParty = playerMainScript.GetPlayerParty();
        UnityScript.Lang.Array randomPlayerCharacter = new UnityScript.Lang.Array();
        PlayerCharacter targetPC = null;
        foreach (GameObject go in playerParty)
        {
            if (go != null)
            {
                targetPC = go.GetComponent<PlayerCharacter>();
                if (targetPC.GetIsAlive() == aliveFlag)
                    randomPlayerCharacter.Push(go);
            }
        }
        switch (target)
        {
            case "random":
                UseStorytellerSeed();
                targetPC = (randomPlayerCharacter[Random.Range(0, randomPlayerCharacter.length)] as GameObject).GetComponent<PlayerCharacter>();
                targetPC.AdjustCurrentXp(amount);
                break;
            case "all":
                foreach (object go in randomPlayerCharacter)
                {
                    targetPC = (go as GameObject).GetComponent<PlayerCharacter>();
                    targetPC.AdjustCurrentXp(amount);
                }
                break;
            default:
                foreach (object go in randomPlayerCharacter)
                {
                    targetPC = (go as GameObject).GetComponent<PlayerCharacter>();
                    if (targetPC.Class.InternalName.ToString() == target)
                    {
                        targetPC.AdjustCurrentXp(amount);
                    }
                }
                break;
        }
    }

    private string iParseCommand(string command)
    {
        return "boobs";
    }

    //single instance pattern on this class for EventHelpers to use
    public static Storyteller GetInstance()
    {
        // Finds the instance on first use and caches it; a destroyed instance compares equal to
        // null in Unity, so the next call searches the scene again. Logs an error and returns null
        // when none exists.
        if (_instance == null)
        {
            _instance = (Storyteller)FindObjectOfType(typeof(Storyteller));
            if (_instance == null)
                Debug.LogError("Storyteller.GetInstance(): No Storyteller component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }

        return _instance;
    }

    /// <summary>
    /// Shows the screen damage effect, applies the rounded damage to the target or to every living
    /// selected character when there is no target, shakes the camera, and checks for a party wipe
    /// one frame later.
    /// </summary>
    public virtual IEnumerator DamageCharacter(Character target, float amount, Color dmgColor, ElementType type)
    {
        if (!ScreenDamageIndicator)
            ScreenDamageIndicator = UI_CamEffectsController.GetInstance();
        ScreenDamageIndicator.TakeDamage("gas", dmgColor);
        // Mathf.Round rounds halves to even, so 2.5 becomes 2; negative amounts become 0, and NaN
        // does too because the comparison fails.
        amount = Mathf.Round(amount);
        if (!(amount >= 0)) amount = 0;

        //special destination handling for triggers that were spawned from EventHelpers, etc
        if (!target)
        {
            //there's a whole lotta nothin passed in as a target...
            List<PlayerCharacter> targs = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living();
            foreach (object o in targs)
            {
                PlayerCharacter pc = o as PlayerCharacter;
                if (pc)
                {
                    pc.EVENT_DamageHealth((int)amount, type);
                }
            }
        }
        else
        {
            // Clears the damage source before applying the hit to a specific target.
            target.SetDamageSource(string.Empty);
            target.EVENT_DamageHealth((int)amount, type);
        }
        ScreenDamageIndicator.CamShake(2f, 1);
        // Waiting one frame lets the damage take effect before the wipe check reads the party.
        yield return null;
        playerMainScript.PartyWipeCheck();
    }

    /// <summary>
    /// Same flow as DamageCharacter, but it calls EVENT_SAFE_DamageHealth and skips the screen
    /// effect, camera shake and wipe check when their objects are missing.
    /// </summary>
    public virtual IEnumerator EventDamageCharacter(Character target, float amount, Color dmgColor, ElementType type)
    {
        if (!ScreenDamageIndicator)
            ScreenDamageIndicator = UI_CamEffectsController.GetInstance(); //assumed to be anchored already

        if (ScreenDamageIndicator)
        {
            ScreenDamageIndicator.TakeDamage("gas", dmgColor);
        }

        amount = Mathf.Round(amount);
        if (!(amount >= 0)) amount = 0;

        //special destination handling for triggers that were spawned from EventHelpers, etc
        if (!target)
        {
            //there's a whole lotta nothin passed in as a target...
            List<PlayerCharacter> targs = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living();
            foreach (object o in targs)
            {
                PlayerCharacter pc = o as PlayerCharacter;
                if (pc)
                {
					pc.EVENT_SAFE_DamageHealth((int)amount, type);
                }
            }
        }
        else
        {
            target.SetDamageSource(string.Empty);
            target.EVENT_SAFE_DamageHealth((int)amount, type);
        }

        if (ScreenDamageIndicator)
            ScreenDamageIndicator.CamShake(2f, 1);

        yield return null;
        if(playerMainScript)
            playerMainScript.PartyWipeCheck();
    }

    /// <summary>
    /// Applies the damage tint and a camera shake of intensity i and duration d without touching
    /// any character; it does nothing when no effects controller is found.
    /// </summary>
    public virtual void DoScreenShake(float i, float d, Color c)
    {
        if (!ScreenDamageIndicator)
            ScreenDamageIndicator = UI_CamEffectsController.GetInstance();
        if (ScreenDamageIndicator)
        {
            ScreenDamageIndicator.TakeDamage("gas", c);
            ScreenDamageIndicator.CamShake(i, d);
        }
    }
}
