/*
 * Runs the hub scene: moving between vendor areas by toggling GameObjects, firing scripted hub
 * conversations from a configured list, applying graphics and lighting preferences when enabled,
 * and cleaning up party state when the player arrives. TravelTo stores the new location, switches
 * area groups, and asks HubConversationCheck for a pending conversation. Only if none fires does
 * TriggerVendorFor reveal the vendor picture. When a conversation ends, EventEnded reveals the
 * vendor for the stored location, so location is the state shared between those calls.
 * PlayerEnteredHub clears mission leftovers and autosaves before checking for a conversation, then
 * handles mail and the hero backstory check.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;

[Serializable]
public partial class HubControl : MonoBehaviour
{
    /// <summary>
    /// Becomes true once the FLAG_WirePrompt preference shows the prompt was dismissed, which stops
    /// OnEnable from showing it again. ShowWirePrompt resets it.
    /// </summary>
    private bool wirePrompted;
    private bool wireClickCheck;

    [HideInInspector]
    public string id = "hub";
    public static HubControl _instance;
    public GameObject musicPlayerPrefab;

    /// <summary>
    /// Written by TravelTo and read by EventEnded, so the vendor for the area the player is in
    /// reappears after a conversation.
    /// </summary>
    public string location = "hub";

    /// <summary>
    /// Applied to RenderSettings in OnEnable; the three fog values below are copied onto globalFog
    /// by SetGlobalFog.
    /// </summary>
    public Color hubAmbient = Color.white;
    public float hubAmbientIntensity = 1.0f;
    public Color hubFogColor;
    public float hubFogDistance = 115;
    public float hubFogDensity = 0.005f;

    /// <summary>
    /// Each area pairs a Group, its content shown on arrival, with a Pic, the vendor picture that
    /// is hidden on arrival and shown by TriggerVendorFor, and an optional text override used by
    /// SetOverrideText.
    /// </summary>
    public GameObject samGroup;
    public GameObject samPic;
    public OnEnable_SetText samTextOverride;
    public GameObject medGroup;
    public GameObject medPic;
    public OnEnable_SetText medTextOverride;
    public GameObject stoGroup;
    public GameObject stoPic;
    public OnEnable_SetText stoTextOverride;
    public GameObject wireInterface;
    public GameObject deckMenuBtn;

    /// <summary>
    /// When active, HOLIDAY_event can fire once in the hub, tracked through the holidayEvent
    /// preference.
    /// </summary>
    public bool HOLIDAY_isActive;
    public GameObject HOLIDAY_event;
    public GameObject[] HOLIDAY_allEvents;
    public GameObject[] HOLIDAY_setDressings;
    public GameObject[] HOLIDAY_seasonalItems;

    public GameObject LNYGroup;
    public GameObject LNYPic;
    public GameObject HALGroup;
    public GameObject HALPic;

    // hackshop stuff
    public GameObject spaGroup;
    public GameObject marketGroup;
    public GameObject marketPic;
    public OnEnable_SetText marketTextOverride;
    public GameObject hackshopGroup;
    public GameObject hackshopPic;
    public OnEnable_SetText hackshopTextOverride;

    /// <summary>
    /// One scripted hub event and its conditions, all checked by HubConversationCheck. Location and
    /// key filters must all pass. After that, any one of the mission count, exact progression,
    /// any-progression, or minimum-progression rules makes it ready.
    /// </summary>
    [Serializable]
    private class HubConversation
    {
        /// <summary>
        /// -1 matches any progression. The default -2 only takes effect when useEqualOrGreaterThan
        /// is set, where it acts as a minimum that any progression of -2 or more passes.
        /// </summary>
        public int progIndex = -2;
        public int missionsComplete;
        public bool useEqualOrGreaterThan;
        public string location = String.Empty;
        public GameObject @event;
        /// <summary>
        /// Set only in memory by HubConversationCheck, and only when the instantiated event has an
        /// EventTrigger.
        /// </summary>
        public bool triggered;
        public string keyReq = String.Empty; // if set, event will not trigger if the specified key is found in progression
        public string needKey = String.Empty; // if set, event will not trigger UNLESS this key is found
        public int needKeyValue;
        public bool isLive = true; // can be disabled when we need safety nets
    }

    [SerializeField]
    private List<HubConversation> hubConversations;

    public GameObject menuHotkeys;
    public GameObject escHotkeys;

    public GlobalFog globalFog;

    public AntialiasingAsPostEffect antialias;

    public UI_Options_Graphics graphics;

    public GameObject unavailableCam;
    public Text unavailableTitle;
    public Text unavailableReason;

    public ColorCorrectionCurves saturation;

    public Lexicon lexicon;

    public GameObject splashScreen;

    public GameObject trackerPrefab;

    public AudioSource ambientSource;

    public GameObject loadingPanel;

    public GameObject hubConvo;

    public Menu_NewGame NewGame;

    public GameObject welcomeSign;
    public GameObject barPrompt;
    public GameObject wirePrompt;

    public GameObject[] PAX_Disables;
    public GameObject[] PAX_Enables;

    public Menu_Debrief debrief;

    public HubControl()
    {
        hubConversations = new List<HubConversation>();
    }

    public virtual string GetLocation()
    {
        return location;
    }

    public virtual void SetUnavailable(bool b)
    {
        SetUnavailable(b, String.Empty, String.Empty);
    }

    /// <summary>
    /// Both texts are cleared first so no earlier message survives a hide. When showing, an empty
    /// title becomes "UNAVAILABLE" and each {BRK} in the reason becomes a newline. For example,
    /// "Closed{BRK}Try later" shows as two lines.
    /// </summary>
    public virtual void SetUnavailable(bool b, string t, string r)
    {
        unavailableTitle.text = String.Empty;
        unavailableReason.text = String.Empty;

        unavailableCam.SetActive(b);
        saturation.enabled = b;

        if (b)
        {
            if (t == String.Empty)
            {
                t = "UNAVAILABLE";
            }

            unavailableTitle.text = t;
            unavailableReason.text = r.Replace("{BRK}", "\n");
        }
    }

    public virtual void ShowLexicon()
    {
        if (lexicon)
        {
            lexicon.gameObject.SetActive(true);
        }
    }

    public virtual void LexiconClosed()
    {
        //stubbed
    }

    /// <summary>
    /// Turning fog on also copies the hub's density, start distance and colour onto the GlobalFog
    /// effect. Turning it off only disables the component.
    /// </summary>
    public virtual void SetGlobalFog(bool t)
    {
        if (globalFog)
        {
            globalFog.enabled = t;
        }

        if (t)
        {
            globalFog.globalDensity = hubFogDensity;
            globalFog.startDistance = hubFogDistance;
            globalFog.globalFogColor = hubFogColor;
        }
    }

    public virtual void UI_SOUND(string s)
    {
        MusicPlayer.GetInstance().PlayUiPreset(s);
    }

    public virtual void NewGamePlus()
    {
        welcomeSign.SetActive(true);
        barPrompt.SetActive(true);
    }

    /// <summary>
    /// Returns true as soon as one event is instantiated, even if that event has no EventTrigger.
    /// Rounds are tried in list order, so earlier entries take priority. When no scripted round
    /// fires, the one-time holiday event is tried. When neither fires, the game hotkeys are
    /// re-enabled and false is returned, which makes TravelTo show the vendor instead.
    /// </summary>
    public virtual bool HubConversationCheck(string loc)
    {
        PlayerInfo pInfo = Game.GetPlayerInfo();
        int prog = pInfo.GetProgressionIndex();
        EventTrigger trigger = null;
        bool readyToGo = false;

        foreach (HubConversation round in hubConversations)
        {
            if (round != null)
            {
                if (!round.isLive)
                {
                    continue;
                }

                if (round.triggered)
                {
                    continue;
                }

                if (round.location != loc)
                {
                    continue;
                }

                // keyReq works as an exclusion: having that progression key at all blocks the
                // round.
                if (round.keyReq != String.Empty && pInfo.Progression.HasKey(round.keyReq))
                {
                    continue;
                }

                // needKey must both exist and hold exactly needKeyValue. With needKey "X" and
                // needKeyValue 2, a stored value of 1 skips the round.
                if (round.needKey != String.Empty)
                {
                    if (!pInfo.Progression.HasKey(round.needKey))
                    {
                        continue; // we need a key, and don't have it
                    }
                    if (pInfo.Progression.GetKey(round.needKey) != round.needKeyValue)
                    {
                        continue; // the key we have is not the required value
                    }
                }

                // A threshold of 0 or less ignores the mission count. With missionsComplete 3, two
                // finished missions skip the round, while three make it ready whatever progIndex
                // says.
                if (round.missionsComplete >= 1)
                {
                    if (pInfo.Progression.GetMissionsComplete() >= round.missionsComplete)
                    {
                        readyToGo = true;
                    }
                    else
                    {
                        continue; // you must have a higher missionsComplete for this event
                    }
                }

                if (round.progIndex == prog) //current progression matches?
                {
                    readyToGo = true;
                }

                if (round.progIndex == -1) //ANY
                {
                    readyToGo = true;
                }

                // With useEqualOrGreaterThan, progIndex becomes a minimum. progIndex 4 with
                // progression 6 is ready; progression 3 is not.
                if (prog >= round.progIndex)
                {
                    if (round.useEqualOrGreaterThan)
                    {
                        readyToGo = true;
                    }
                }

                if (readyToGo)
                {
                    // A round with no event assigned does not fire, and the search moves on to the
                    // next round.
                    if (round.@event) // something valid is in Event?
                    {
                        this.hubConvo = Instantiate(round.@event);
                        trigger = this.hubConvo.GetComponent<EventTrigger>();

                        if (trigger)
                        {
                            round.triggered = true;
                            trigger.Trigger();
                        }

                        return true;
                    }
                }

            } // end not NULL
        }

        // do holiday event?
        if (HOLIDAY_isActive)
        {
            // The flag is written and saved before the event is spawned, so it fires once per
            // stored preference. PlayerPrefs.GetInt returns 0 for a missing key, so the first hub
            // visit qualifies.
            if (loc == "hub")
            {
                if (HOLIDAY_event != null)
                {
                    if (PlayerPrefs.GetInt("holidayEvent") != null)
                    {
                        if (PlayerPrefs.GetInt("holidayEvent") == 0)
                        {
                            PlayerPrefs.SetInt("holidayEvent", 1);
                            PlayerPrefs.Save();

                            hubConvo = Instantiate(HOLIDAY_event);
                            trigger = hubConvo.GetComponent<EventTrigger>();

                            if (trigger)
                            {
                                trigger.Trigger();
                            }
                            return true;
                        }
                    }
                }
            }
        }

        // clean slate?
        if (Game.GetHotkeys())
        {
            Game.GetHotkeys().SetActive(true);
        }

        return false;
    }

    /// <summary>
    /// The keys match the area ids used by TravelTo. Unknown ids and unassigned overrides are
    /// ignored.
    /// </summary>
    public virtual void SetOverrideText(string who, string what)
    {
        switch (who)
        {
            case "sam":
                if (samTextOverride)
                {
                    samTextOverride.SetOverride(what);
                }
                break;
            case "sto":
                if (stoTextOverride)
                {
                    stoTextOverride.SetOverride(what);
                }
                break;
            case "med":
                if (medTextOverride)
                {
                    medTextOverride.SetOverride(what);
                }
                break;
            case "market":
                if (marketTextOverride)
                {
                    marketTextOverride.SetOverride(what);
                }
                break;
            case "hackshop":
                if (hackshopTextOverride)
                {
                    hackshopTextOverride.SetOverride(what);
                }
                break;
        }
    }

    public virtual void EventEnded()
    {
        TriggerVendorFor(location);
    }

    /// <summary>
    /// Does nothing while the player is hacking. Arriving at a vendor area hides its picture, shows
    /// its group and disables the menu and Esc hotkeys. "hub" closes every area group and restores
    /// those hotkeys. An unrecognised id changes only location; "wire" therefore toggles no groups
    /// here, but TriggerVendorFor opens the wire interface when no conversation fires. Autosave
    /// runs in every case past the hacking check.
    /// </summary>
    public virtual void TravelTo(string loc)
    {
        if (HackingControl.GetInstance().PlayerIsHacking) //sanity check
        {
            return;
        }

        location = loc;

        switch (loc)
        {
            case "sam":
                samPic.SetActive(false);
                // The spa group is shown for both "sam" and "hub".
                spaGroup.SetActive(true);
                samGroup.SetActive(true);
                menuHotkeys.SetActive(false);
                escHotkeys.SetActive(false);
                break;
            case "sto":
                stoPic.SetActive(false);
                stoGroup.SetActive(true);
                menuHotkeys.SetActive(false);
                escHotkeys.SetActive(false);
                break;
            case "med":
                medPic.SetActive(false);
                medGroup.SetActive(true);
                menuHotkeys.SetActive(false);
                escHotkeys.SetActive(false);
                break;
            case "market":
                marketPic.SetActive(false);
                marketGroup.SetActive(true);
                menuHotkeys.SetActive(false);
                escHotkeys.SetActive(false);
                break;
            case "hackshop":
                hackshopPic.SetActive(false);
                hackshopGroup.SetActive(true);
                menuHotkeys.SetActive(false);
                escHotkeys.SetActive(false);
                break;
            case "hub":
                spaGroup.SetActive(true);
                samGroup.SetActive(false);
                medGroup.SetActive(false);
                stoGroup.SetActive(false);
                // The wire interface is opened only through TriggerVendorFor("wire"), so returning
                // to the hub closes it here.
                wireInterface.SetActive(false);
                if (LNYGroup)
                {
                    LNYGroup.SetActive(false);
                }
                if (HALGroup)
                {
                    HALGroup.SetActive(false);
                }
                marketGroup.SetActive(false);
                hackshopGroup.SetActive(false);
                menuHotkeys.SetActive(true);
                escHotkeys.SetActive(true);
                break;
            case "LNY":
                // LNY and HAL areas are optional. Their parent object is activated as well so the
                // group is actually visible.
                if (LNYGroup != null)
                {
                    LNYGroup.transform.parent.gameObject.SetActive(true);
                    LNYPic.SetActive(false);
                    LNYGroup.SetActive(true);
                    menuHotkeys.SetActive(false);
                    escHotkeys.SetActive(false);
                }
                break;
            case "HAL":
                if (HALGroup != null)
                {
                    HALGroup.transform.parent.gameObject.SetActive(true);
                    HALPic.SetActive(false);
                    HALGroup.SetActive(true);
                    menuHotkeys.SetActive(false);
                    escHotkeys.SetActive(false);
                }
                break;
        }

        if (!HubConversationCheck(loc))
        {
            TriggerVendorFor(loc);
        }

        Game.DoAutoSave();
    }

    /// <summary>
    /// Reveals the vendor picture, or the wire interface, once no conversation is pending. "hub"
    /// and unknown ids show nothing.
    /// </summary>
    private void TriggerVendorFor(string loc)
    {
        switch (loc)
        {
            case "sam":
                samPic.SetActive(true);
                break;
            case "sto":
                stoPic.SetActive(true);
                break;
            case "med":
                medPic.SetActive(true);
                break;
            case "market":
                marketPic.SetActive(true);
                break;
            case "hackshop":
                hackshopPic.SetActive(true);
                break;
            case "LNY":
                LNYPic.SetActive(true);
                break;
            case "HAL":
                HALPic.SetActive(true);
                break;
            case "wire":
                wireInterface.SetActive(true);
                break;
            case "hub":
                break;
        }
    }

    /// <summary>
    /// Storing 1 in FLAG_WirePrompt keeps OnEnable from showing the prompt again in later sessions.
    /// </summary>
    public virtual void BTN_ClickedWire()
    {
        wireClickCheck = true;
        wirePrompt.SetActive(false);
        PlayerPrefs.SetInt("FLAG_WirePrompt", 1);
        PlayerPrefs.Save();
    }

    public virtual void ShowWirePrompt()
    {
        wirePrompted = false;
        wirePrompt.SetActive(true);
    }

    /// <summary>
    /// Each enable re-applies holiday state, fog, antialiasing, UI scaling, ambient lighting and
    /// the wire prompt. The hub-entry routine runs from here only when the player is loading a
    /// save.
    /// </summary>
    public virtual void OnEnable()
    {
        Game.HolidayCheck(this);
        Game.SetExploreLockEscKey(false);
        // fade in from a save load
        if (Game.GetPlayerInfo() && Game.GetPlayerInfo().isLoadingSave)
        {
            CameraFader.GetInstance().FadeIn();
            PlayerEnteredHub_Delayed();
        }

        if (!Game.GetIsWireLive())
        {
            if (deckMenuBtn != null)
            {
                deckMenuBtn.SetActive(false);
            }
        }

        // The prompt appears once progression index reaches 6 and the preference flag is still 0.
        // With progression 6 and no flag stored, the flag is created as 0 and the prompt shows.
        if (!wirePrompted)
        {
            if (!PlayerPrefs.HasKey("FLAG_WirePrompt"))
            {
                PlayerPrefs.SetInt("FLAG_WirePrompt", 0);
            }

            if (PlayerPrefs.GetInt("FLAG_WirePrompt") > 0)
            {
                wirePrompted = true;
            }

            if (!wirePrompted)
            {
                if (Game.GetPlayerInfo())
                {
                    if (Game.GetPlayerInfo().GetProgressionIndex() >= 6)
                    {
                        wirePrompt.SetActive(true);
                    }
                }
            }
        }

        // A missing PREF_fog reads as 0, so fog defaults to off.
        if (PlayerPrefs.GetInt("PREF_fog") == 0)
        {
            SetGlobalFog(false);
        }
        else
        {
            SetGlobalFog(true);
        }

        // Without a stored preference, antialiasing keeps whatever state the scene gave it.
        if (PlayerPrefs.HasKey("PREF_antialias"))
        {
            if (PlayerPrefs.GetInt("PREF_antialias") == 0)
            {
                if (antialias)
                {
                    antialias.enabled = false;
                }
            }
            else
            {
                if (antialias)
                {
                    antialias.enabled = true;
                }
            }
        }

        if (graphics)
        {
            graphics.CheckUiScaling();
        }

        // Unity's built-in fog is switched off; hub fog comes only from the GlobalFog effect set
        // above.
        RenderSettings.fog = false;
        RenderSettings.ambientLight = hubAmbient;
        // When Game's ambient flag is set, the ambient colour is scaled by Game's multiplier
        // instead of being used as is.
        if (Game.UnityFuckedAmbientIntensity)
        {
            RenderSettings.ambientLight = Game.MultiplyFuckedAmbientIntensityByThis * hubAmbient;
        }
        RenderSettings.ambientIntensity = hubAmbientIntensity;
        // PREF_gamma is added on top of the hub intensity. An intensity of 1.0 with a stored gamma
        // of 0.2 gives 1.2.
        if (PlayerPrefs.HasKey("PREF_gamma"))
        {
            RenderSettings.ambientIntensity += PlayerPrefs.GetFloat("PREF_gamma");
        }

        if (loadingPanel)
        {
            loadingPanel.SetActive(false);
        }
    }

    public virtual void PlayerEnteredHub_Delayed()
    {
        PlayerEnteredHub();
    }

    /// <summary>
    /// Mission leftovers are cleared before the autosave, so the save never holds NPC party
    /// members, expired syndromes or mission items. The conversation check runs after saving.
    /// </summary>
    public virtual void PlayerEnteredHub()
    {
        PlayerInfo pInfo = Game.GetPlayerInfo();
        if (pInfo.Party)
        {
            pInfo.Party.ClearNPCs();
        }

        if (pInfo.Party)
        {
            foreach (PlayerCharacter character in pInfo.Party.AllCharacters)
            {
                if (character)
                {
                    // GetComponents returns a new array, so expiring syndromes during the loop
                    // does not disturb the iteration. The null test skips components that are
                    // already destroyed.
                    Syndrome[] syndromes = character.gameObject.GetComponents<Syndrome>();

                    foreach (Syndrome s in syndromes)
                    {
                        if (s)
                        {
                            if (!s.isPermanent)
                            {
                                SyndromeManager.GetInstance().Expired(s, character);
                            }
                        }
                    }
                }
            }
        }

        if (pInfo.Inventory)
        {
            pInfo.Inventory.DumpMissionItems();
        }

        FactionManager.GetInstance().CheckFactionOperations();

        //state update
        Game.DoAutoSave();

        HubConversationCheck("hub");

        // PAX mode additionally shows the splash screen and then runs the player's PAX setup.
        if (pInfo.DEBUG_PaxMode)
        {
            if (splashScreen)
            {
                splashScreen.SetActive(true);
            }
            if (barPrompt)
            {
                barPrompt.SetActive(true);
            }

            foreach (GameObject go in PAX_Disables)
            {
                if (go)
                {
                    go.SetActive(false);
                }
            }

            foreach (GameObject go in PAX_Enables)
            {
                if (go)
                {
                    go.SetActive(true);
                }
            }

            pInfo.DEBUG_DoPAX();
        }

        if (MailSystem.GetInstance())
        {
            MailSystem.GetInstance().CheckMail();
        }

        // The HERO_HISTORY_CHECK key is set before DoSafetyHero runs, so each save runs it only
        // once. It is skipped in PAX mode or when the party has no hero.
        if (Game.GetDoCharacterBackstory())
        {
            if (pInfo)
            {
                if (!pInfo.DEBUG_PaxMode)
                {
                    if (pInfo.Progression)
                    {
                        if (!pInfo.Progression.HasKey("HERO_HISTORY_CHECK"))
                        {
                            if (pInfo.Party.GetHero())
                            {
                                pInfo.Progression.SetKey("HERO_HISTORY_CHECK", 1);
                                NewGame.DoSafetyHero(pInfo.Party.GetHero());
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeats the PAX object toggles from PlayerEnteredHub, without the splash screen.
    /// </summary>
    public virtual void DEBUG_DoPAX()
    {
        if (barPrompt)
        {
            barPrompt.SetActive(true);
        }

        foreach (GameObject go in PAX_Disables)
        {
            if (go)
            {
                go.SetActive(false);
            }
        }

        foreach (GameObject go in PAX_Enables)
        {
            if (go)
            {
                go.SetActive(true);
            }
        }
    }

    public virtual void SetId(string setTo)
    {
        id = setTo;
    }

    /// <summary>
    /// The debrief opens only when Game still holds a mission to report on.
    /// </summary>
    public virtual void PlayerReturnedFromMission()
    {
        if (Game.GetMission())
        {
            debrief.gameObject.SetActive(true);
            debrief.SetMission(Game.GetMission());
        }
    }

    /// <summary>
    /// Waits one frame before using the music player. The id parameter hides the id field, so the
    /// song played is the one passed in. The hub's ambient source is handed to the music player
    /// along with its volume.
    /// </summary>
    public virtual IEnumerator StartHubMusic(string id)
    {
        yield return null;

        MusicPlayer mp = MusicPlayer.GetInstance();

        if (mp)
        {
            mp.PlayHubSong(id);
            StartCoroutine(mp.PlayAmbientSong("ship"));
            if (ambientSource)
            {
                mp.ambientSource = ambientSource;
                ambientSource.volume = mp.Get_AmbientVolume();
            }
        }
    }

    /// <summary>
    /// Searches the scene only while nothing is cached, and returns null without logging when no
    /// HubControl exists.
    /// </summary>
    public static HubControl GetInstance()
    {
        if (_instance == null)
        {
            _instance = (HubControl)FindObjectOfType(typeof(HubControl));
        }

        return _instance;
    }
}
