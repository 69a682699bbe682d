/*
 * Records combat statistics for player party members and writes them as text into a panel toggled
 * by holding D and P and pressing S. Track_DPS_For, Track_TU_For and Track_Hit_For are the entry
 * points. Each ignores null, NPC and hack-program characters, adds an entry through NewEntry when
 * none matches, retries itself, then updates the entry that SetCurrent places in the shared cur
 * field. Entries are matched by class internal name, so party members sharing a class share one
 * entry. Damage also feeds mission and battle totals, and the team and battle views are rebuilt
 * after every damage call. The object survives scene loads and destroys itself on the title
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Object = UnityEngine.Object;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// DPS Monitor
/// </summary>
 [Serializable] public class Tracker : MonoBehaviour
{
    /// <summary>
    /// Running counters for one tracked entry. Dmg counts for as long as the entry exists, Dmg_Mis
    /// is cleared on each mission load, and Dmg_Bat is cleared by CombatStart. The averages are
    /// recomputed on every update: Dmg_Avg is Dmg over Dmg_Entries, Crit_Avg is Crit_Count over
    /// Dmg_Entries, and Hit_Avg is Hit_Success over Hit_Entries.
    /// </summary>
    [Serializable]
    public class CharacterTracker
    {
        public string PlayerName;
        public PlayerCharacter Player;
        public float Dmg;
        public float Dmg_Mis;
        public int TU_Used;
        public float Dmg_Avg;
        public float Dmg_Entries;
        public float Dmg_Per;
        public float Dmg_Bat_Per;
        public float Dmg_Bat;
        public float Crit_Count;
        public float Crit_Avg;
        public int Hit_Entries;
        public int Hit_Success;
        public float Hit_Avg;
        /// <summary>
        /// Holds one record per ability internal name. It is replaced with an empty list on each
        /// mission load.
        /// </summary>
        public List<AbilityTracker> AbilityTracking;
        public CharacterTracker()
        {
            PlayerName = string.Empty;
            AbilityTracking = new List<AbilityTracker>();
        }
    }
    /// <summary>
    /// Damage dealt with one ability. The total is truncated to an int on every addition, so adding
    /// 2.7 to 10 stores 12.
    /// </summary>
    [Serializable]
    public class AbilityTracker
    {
        public string name;
        public int damage;
        public AbilityTracker()
        {
            name = string.Empty;
        }
    }
    public List<CharacterTracker> characters;
    public GameObject display;
    public Text     d_character;
    public Text     d_dps;
    public Text     d_crit;
    public Text     d_hit;
    /// <summary>
    /// Position in the party's AllCharacters list used by the next and previous buttons. The key
    /// toggle and the character view button show entry 0 without resetting it.
    /// </summary>
    private int         index;
    private bool        isActive;
    public float totalMissionDamage;
    public Text teamViewText;
    private float totalBattleDamage;
    public Text battleViewText;
    /// <summary>
    /// The entry most recently chosen by SetCurrent. The Track methods write through it immediately
    /// after calling SetCurrent.
    /// </summary>
    private CharacterTracker cur;
    [NonSerialized] private static Tracker _instance;
    public Tracker()
    {
        characters = new List<CharacterTracker>();
    }
    /// <summary>
    /// Zeroes both totals and discards every entry, together with its lifetime damage. Unity also
    /// calls a method named Reset when the component is reset in the editor.
    /// </summary>
    public virtual void Reset()
    {
        totalMissionDamage = 0;
        totalBattleDamage = 0;
        characters = new List<CharacterTracker>();
    }
    public virtual void OnLevelWasLoaded(int levelIndex)
    {
        // The destroy takes effect after this frame. Only the two scene names are acted on, and
        // any other scene leaves all data as it is.
        if (Application.loadedLevelName == "SC_TitleScreen")
        {
            Object.Destroy(gameObject);
        }
        if (Application.loadedLevelName == "StarCrawlers_Mission")
        {
            // A mission load clears mission damage, TU usage and ability records. Lifetime damage,
            // hit and crit counters and battle damage are kept.
            totalMissionDamage = 0;
            {
                System.Collections.IEnumerator enumerator = characters.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object item = enumerator.Current;
                    CharacterTracker i = item as CharacterTracker;
                    if (i != null)
                    {
                        i.Dmg_Mis = 0;
                        i.TU_Used = 0;
                        i.AbilityTracking = new List<AbilityTracker>();
                    }
                }
            }
        }
    }
    public virtual void Update()
    {
        // GetKeyDown fires only on the frame S goes down, so holding all three keys toggles the
        // panel once.
        if (Input.GetKeyDown(KeyCode.S) && Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.P))
        {
            {
                if (!isActive)
                {
                    isActive = true;
                    ShowCharacter(0);
                }
                else
                {
                    Hide();
                }
            }
        }
    }
    /// <summary>
    /// When no display is assigned, neither the flag nor anything else changes.
    /// </summary>
    public virtual void Hide()
    {
        if ((bool)display)
        {
            isActive = false;
            display.SetActive(false);
        }
    }
    /// <summary>
    /// Fills d_character with the stats of the entry whose Player is exactly c. DTU is Dmg_Mis
    /// divided by TU_Used, so 300 damage over 60 gives 5. When no entry matches, it adds entries
    /// for the whole party and retries once.
    /// </summary>
    public virtual void Show(PlayerCharacter c)
    {
        bool found = false;
        {
            System.Collections.IEnumerator enumerator = characters.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object item = enumerator.Current;
                CharacterTracker i = item as CharacterTracker;
                // This matches by object reference, unlike SetCurrent and TrackingCharacter, which
                // compare class internal names.
                if (i != null && (bool)display && i.Player == c)
                {
                    found = true;
                    display.SetActive(true);
                    // The panel is rebuilt whenever the label is assigned.
                    if ((bool)d_character)
                    {
                        d_character.text = "<color=#72caee>" + i.Player.GetName() + ", Level " +
                        i.Player.GetLevel() + " " + i.Player.Class.DisplayName + "</color>";
                        d_character.text += "\nDMG : " + Mathf.Round(i.Dmg_Avg) + " -> " +
                        i.Dmg_Entries + " entries. ";
                        d_character.text += "\nDTU : " + (i.Dmg_Mis / i.TU_Used);
                        d_character.text += "\nHIT : " + Mathf.Round(i.Hit_Avg * 100) + "% -> " +
                        i.Hit_Success + " hits out of " + i.Hit_Entries + " entries. ";
                        d_character.text += "\nCRI : " + Mathf.Round(i.Crit_Avg * 100) + "% -> " +
                        i.Crit_Count + " crits out of " + i.Dmg_Entries + " entries. ";
                    }
                    break;
                }
            }
        }
        if (!found)
        {
            int countBefore = characters.Count;
            {
                System.Collections.IEnumerator enumerator = Game.GetPlayerInfo().Party.AllCharacters.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object item = enumerator.Current;
                    PlayerCharacter P = item as PlayerCharacter;
                    if ((bool)P)
                    {
                        NewEntry(P);
                    }
                }
            }
            // The retry happens only when NewEntry actually added something. If c still cannot be
            // matched after no growth, the method ends without recursing.
            if (characters.Count > countBefore)
            {
                Show(c);
            }
        }
    }
    public virtual void Button_NextCharacter()
    {
        index++;
        // The index wraps to the start on reaching the party size. With four members the sequence
        // runs 2, 3, 0.
        if (index == Game.GetPlayerInfo().Party.AllCharacters.Count)
        {
            index = 0;
        }
        ShowCharacter(index);
    }
    private void ShowCharacter(int i)
    {
        // Does nothing when player info or party is missing or the party is empty. The index is
        // not checked against the list size.
        if ((bool)Game.GetPlayerInfo() && (bool)Game.GetPlayerInfo().Party &&
        Game.GetPlayerInfo().Party.AllCharacters.Count > 0)
        {
            Show(Game.GetPlayerInfo().Party.AllCharacters[i]);
        }
    }
    public virtual void Button_PreviousCharacter()
    {
        index--;
        // Stepping back from 0 wraps to the last member. With four members that is index 3.
        if (index < 0)
        {
            index = Game.GetPlayerInfo().Party.AllCharacters.Count - 1;
        }
        ShowCharacter(index);
    }
    /// <summary>
    /// Points cur at the first entry whose Player has the same class internal name as c. When none
    /// exists, it builds one from the party member of that class and calls itself again to select
    /// it.
    /// </summary>
    private void SetCurrent(PlayerCharacter c)
    {
        if (!(bool)c)
        {
            return;
        }
        if (c.isNPC || c.isHackProgram)
        {
            return;
        }
        bool found = false;
        if ((bool)c)
        {
            {
                System.Collections.IEnumerator enumerator = characters.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object item = enumerator.Current;
                    CharacterTracker i = item as CharacterTracker;
                    if (i != null && (bool)i.Player && (bool)i.Player.Class && i.Player.Class.InternalName ==
                    c.Class.InternalName)
                    {
                        cur = i;
                        return;
                    }
                }
            }
        }
        if (!found)
        {
            print(c.Class.InternalName + " is not tracked : create new entry for " +
            c.Class.InternalName);
            NewEntry(c.Class.InternalName);
            SetCurrent(c);
        }
    }
    /// <summary>
    /// Lists each selected character's share of mission damage. With a total of 1000 and a
    /// character at 333, Dmg_Per is 0.333, shown as 33%. The TOTAL line adds the rounded shares, so
    /// three characters at 333.33 each sum to 99%.
    /// </summary>
    public virtual void Button_TeamView()
    {
        if ((bool)teamViewText)
        {
            teamViewText.text = "<color=#feaf35>No Data Available</color>";
            // This stays 0 when there is no mission damage, which leaves the No Data text without
            // a TOTAL line.
            int grandTotal = 0;
            if (totalMissionDamage > 0 && (bool)Game.GetPlayerInfo() && Game.GetPlayerInfo().Party.SelectedCharacters != null)
            {
                teamViewText.text = "<color=#72caee>Total Mission Damage : " +
                totalMissionDamage + "</color>";
                {
                    System.Collections.IEnumerator enumerator = characters.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        object item = enumerator.Current;
                        CharacterTracker i = item as CharacterTracker;
                        // Only entries whose Player is in the selected list are printed. Their
                        // shares can therefore sum below 100 when unselected members dealt damage
                        // this mission.
                        if (i != null && Game.GetPlayerInfo().Party.SelectedCharacters.Contains(i.Player))
                        {
                            i.Dmg_Per = i.Dmg_Mis / totalMissionDamage;
                            int damagePercent = (int)(Mathf.Round(i.Dmg_Per * 100));
                            grandTotal += damagePercent;
                            teamViewText.text += " \n" + damagePercent + "%    - " + i.Player.GetName() + ", Lvl " +
                            i.Player.GetLevel() + " " + i.Player.Class.DisplayName + " Total : " +
                            Mathf.Round(i.Dmg_Mis);
                        }
                    }
                }
            }
            if (grandTotal > 0)
            {
                teamViewText.text += " \n" + grandTotal + "% TOTAL";
            }
        }
    }
    /// <summary>
    /// Starts a new battle by zeroing the battle total and every entry's battle damage. Mission and
    /// lifetime damage are kept.
    /// </summary>
    public virtual void CombatStart()
    {
        totalBattleDamage = 0;
        {
            System.Collections.IEnumerator enumerator = characters.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object item = enumerator.Current;
                CharacterTracker i = item as CharacterTracker;
                if (i != null)
                {
                    i.Dmg_Bat = 0;
                }
            }
        }
    }
    /// <summary>
    /// Same layout as the team view, but it divides each entry's Dmg_Bat by the battle total since
    /// the last CombatStart.
    /// </summary>
    public virtual void Button_BattleView()
    {
        if ((bool)battleViewText)
        {
            battleViewText.text = "<color=#feaf35>No Data Available</color>";
            int grandTotal = 0;
            if (totalBattleDamage > 0 && (bool)Game.GetPlayerInfo() && Game.GetPlayerInfo().Party.SelectedCharacters != null)
            {
                battleViewText.text = "<color=#72caee>Total Battle Damage : " +
                totalBattleDamage + "</color>";
                {
                    System.Collections.IEnumerator enumerator = characters.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        object item = enumerator.Current;
                        CharacterTracker i = item as CharacterTracker;
                        if (i != null && Game.GetPlayerInfo().Party.SelectedCharacters.Contains(i.Player))
                        {
                            i.Dmg_Bat_Per = i.Dmg_Bat / totalBattleDamage;
                            int damagePercent = (int)(Mathf.Round(i.Dmg_Bat_Per * 100));
                            grandTotal += damagePercent;
                            battleViewText.text += " \n" + damagePercent + "%    - " + i.Player.GetName() + ", Lvl " +
                            i.Player.GetLevel() + " " + i.Player.Class.DisplayName + " Battle Total : " +
                            Mathf.Round(i.Dmg_Bat);
                        }
                    }
                }
            }
            if (grandTotal > 0)
            {
                battleViewText.text += " \n" + grandTotal + "% BATTLE TOTAL";
            }
        }
    }
    /// <summary>
    /// Always shows the first party member and leaves index unchanged.
    /// </summary>
    public virtual void Button_CharacterView()
    {
        ShowCharacter(0);
    }
    /// <summary>
    /// Replaces the character text with cur's per-ability damage. It does nothing when cur is unset
    /// or the text is currently empty.
    /// </summary>
    public virtual void Button_CharacterAbilityBreakdown()
    {
        if (cur == null)
        {
            return;
        }
        {
            System.Collections.IEnumerator enumerator = characters.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object item = enumerator.Current;
                CharacterTracker i = item as CharacterTracker;
                if (i != null && (bool)display && i == cur)
                {
                    if (!string.IsNullOrEmpty(d_character.text))
                    {
                        d_character.text = string.Empty;
                        {
                            System.Collections.IEnumerator abilityEnumerator = i.AbilityTracking.GetEnumerator();
                            while (abilityEnumerator.MoveNext())
                            {
                                object abilityItem = abilityEnumerator.Current;
                                AbilityTracker I = abilityItem as AbilityTracker;
                                if (I != null)
                                {
                                    d_character.text += I.name + " Damage : " + I.damage;
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Adds d to the lifetime, battle and mission counters and to both totals. Dmg_Entries and
    /// Dmg_Avg change only for positive damage, while a crit is counted regardless of d. With 4
    /// damaging entries and 1 crit, Crit_Avg is 0.25, shown as 25%.
    /// </summary>
    public virtual void Track_DPS_For(PlayerCharacter c, float d, bool isCrit, Ability ability, Character target)
    {
        if (!(bool)c)
        {
            return;
        }
        if (c.isNPC || c.isHackProgram)
        {
            return;
        }
        if (TrackingCharacter(c))
        {
            SetCurrent(c);
            cur.Dmg = cur.Dmg + d;
            cur.Dmg_Bat = cur.Dmg_Bat + d;
            cur.Dmg_Mis = cur.Dmg_Mis + d;
            if (d > 0)
            {
                cur.Dmg_Entries++;
                cur.Dmg_Avg = cur.Dmg / cur.Dmg_Entries;
            }
            if (isCrit)
            {
                cur.Crit_Count++;
                cur.Crit_Avg = cur.Crit_Count / cur.Dmg_Entries;
            }
            totalMissionDamage += d;
            totalBattleDamage += d;
            cur.Dmg_Per = cur.Dmg_Mis / totalMissionDamage;
            if ((bool)ability)
            {
                bool abilityFound = false;
                {
                    System.Collections.IEnumerator enumerator = cur.AbilityTracking.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        object item = enumerator.Current;
                        AbilityTracker at = item as AbilityTracker;
                        // Every ability record with a matching name receives the damage. A new
                        // record is created only when none matched.
                        if (at != null && at.name == ability.GetInternalName())
                        {
                            at.damage = (int)(at.damage + d);
                            abilityFound = true;
                        }
                    }
                }
                if (abilityFound == false)
                {
                    AbilityTracker newEntry = new AbilityTracker();
                    cur.AbilityTracking.Add(newEntry);
                    newEntry.name = ability.GetInternalName();
                    newEntry.damage = (int)(d);
                }
            }
        }
        else
        {
            // Once an entry exists, the retry takes the tracked branch. Both views are then
            // rebuilt in the retry and again here.
            NewEntry(c);
            Track_DPS_For(c, d, isCrit, ability, target);
        }
        Button_TeamView();
        Button_BattleView();
    }
    /// <summary>
    /// Adds a to TU_Used, which Show uses as the divisor for the DTU line.
    /// </summary>
    public virtual void Track_TU_For(PlayerCharacter c, int a)
    {
        if (!(bool)c)
        {
            return;
        }
        if (c.isNPC || c.isHackProgram)
        {
            return;
        }
        if (TrackingCharacter(c))
        {
            SetCurrent(c);
            cur.TU_Used = cur.TU_Used + a;
        }
        else
        {
            NewEntry(c);
            Track_TU_For(c, a);
        }
    }
    public virtual void Track_Hit_For(PlayerCharacter c, bool isHit)
    {
        if (!(bool)c)
        {
            return;
        }
        if (c.isNPC || c.isHackProgram)
        {
            return;
        }
        if (TrackingCharacter(c))
        {
            SetCurrent(c);
            cur.Hit_Entries = cur.Hit_Entries + 1;
            if (isHit)
            {
                cur.Hit_Success = cur.Hit_Success + 1;
            }
            // Multiplying by 1f forces float division. 3 hits in 4 entries gives 0.75 instead of
            // the integer result 0.
            cur.Hit_Avg = cur.Hit_Success / (cur.Hit_Entries * 1f);
        }
        else
        {
            NewEntry(c);
            Track_Hit_For(c, isHit);
        }
    }
    /// <summary>
    /// Walks entries in list order. An entry with no Player whose stored name equals c's name is
    /// bound to c and counts as a match. Any entry whose Player has no class ends the search with
    /// false, so later entries are not examined.
    /// </summary>
    private bool TrackingCharacter(PlayerCharacter c)
    {
        if ((bool)c)
        {
            if (c.isNPC || c.isHackProgram)
            {
                return false;
            }
            {
                System.Collections.IEnumerator enumerator = characters.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object item = enumerator.Current;
                    CharacterTracker entry = item as CharacterTracker;
                    if (entry != null)
                    {
                        if (!entry.Player && c.GetName() == entry.PlayerName)
                        {
                            entry.Player = c;
                            return true;
                        }
                        if ((bool)entry.Player)
                        {
                            if (!entry.Player.Class)
                            {
                                return false;
                            }
                            if (entry.Player.Class.InternalName == c.Class.InternalName)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    public virtual List<CharacterTracker> GetCharacters()
    {
        return characters;
    }
    /// <summary>
    /// Creates an entry for the first party member whose class internal name equals cl, then stops.
    /// </summary>
    private void NewEntry(CharacterClass.ClassName cl)
    {
        {
            System.Collections.IEnumerator enumerator = Game.GetPlayerInfo().Party.AllCharacters.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object item = enumerator.Current;
                PlayerCharacter p = item as PlayerCharacter;
                if ((bool)p && p.Class.InternalName == cl)
                {
                    Debug.Log("Creating a new entry for " + p.Class.InternalName);
                    NewEntry(p);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Skips characters already matched by TrackingCharacter. The new entry takes the first party
    /// member with c's class, which need not be c itself.
    /// </summary>
    private void NewEntry(PlayerCharacter c)
    {
        if (!(bool)c)
        {
            return;
        }
        if (c.isNPC || c.isHackProgram)
        {
            return;
        }
        if (!TrackingCharacter(c))
        {
            if (characters == null)
            {
                characters = new List<CharacterTracker>();
                // An empty entry is added first and filled in only if a party member of c's class
                // is found.
                characters.Add(new CharacterTracker());
                {
                    System.Collections.IEnumerator enumerator = Game.GetPlayerInfo().Party.AllCharacters.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        object item = enumerator.Current;
                        PlayerCharacter o = item as PlayerCharacter;
                        if (o.Class.InternalName == c.Class.InternalName)
                        {
                            characters[0].Player = o;
                            characters[0].PlayerName = o.GetName();
                            break;
                        }
                    }
                }
            }
            else
            {
                CharacterTracker ch = new CharacterTracker();
                {
                    System.Collections.IEnumerator enumerator = Game.GetPlayerInfo().Party.AllCharacters.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        object item = enumerator.Current;
                        PlayerCharacter i = item as PlayerCharacter;
                        if (i.Class.InternalName == c.Class.InternalName)
                        {
                            ch.Player = i;
                            ch.PlayerName = i.GetName();
                            break;
                        }
                    }
                }
                // Added even when no party member matched, leaving an entry with no Player and an
                // empty name.
                characters.Add(ch);
            }
        }
    }
    /// <summary>
    /// Keeps the object across scene loads and stops unused-asset unloading from removing it. The
    /// recorded stats persist between missions as a result.
    /// </summary>
    private void NoCleaning(GameObject Obj)
    {
        Obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
        DontDestroyOnLoad(Obj);
    }
    public virtual void Start()
    {
        NoCleaning(gameObject);
    }
    /// <summary>
    /// When no Tracker exists in the scene, the search returns null and runs again on the next
    /// call.
    /// </summary>
    public static  Tracker GetInstance()
    {
        if (_instance == null)
        {
            _instance = (Tracker)UnityEngine.Object.FindObjectOfType(typeof(Tracker));
        }
        return _instance;
    }
}
