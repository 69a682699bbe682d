/*
 * Keeps a capped history of combat messages and draws them into a UI Text, filtered by
 * per-category static switches. The static `Log` overloads are the entry point. They do nothing
 * until `Activate` sets the shared logging flag, then forward to the single scene instance found
 * by `GetInstance`. `iLog` appends an entry and evicts the oldest, then `UpdateText` rebuilds the
 * whole text and a coroutine re-docks and scrolls a frame later. `Show` and `Hide` save visibility
 * in PlayerPrefs, and `OnEnable` reads it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CombatLogItem
{
    public string @string;

    public CombatLogType type;
}

[Serializable]
public class CombatLog : MonoBehaviour
{
    /// <summary>
    /// The Tracking_ flags are static, so they are shared by every CombatLog. Changing one hides or
    /// shows entries of that category at the next rebuild without deleting them.
    /// </summary>
    [NonSerialized]
    public static bool Tracking_Misc = true;

    [NonSerialized]
    public static bool Tracking_BarrierAbsorb = true;

    [NonSerialized]
    public static bool Tracking_ShieldAbsorb = true;

    [NonSerialized]
    public static bool Tracking_ArmorAbsorb = true;

    [NonSerialized]
    public static bool Tracking_ElementResist = true;

    [NonSerialized]
    public static bool Tracking_HealthDmg = true;

    [NonSerialized]
    public static bool Tracking_MissAttack = true;

    [NonSerialized]
    public static bool Tracking_DmgResist = true;

    /// <summary>
    /// Defaults that values serialized from the Inspector override.
    /// </summary>
    public CombatLog()
    {
        logStrings = new List<CombatLogItem>();
        maxLogCount = 100;
        yDock = 10;
    }

    public Text log;

    public Scrollbar scroller;

    public List<CombatLogItem> logStrings;

    /// <summary>
    /// False by default, so nothing is logged until Activate is called.
    /// </summary>
    [NonSerialized]
    private static bool isLogging;

    [NonSerialized]
    public static string LastLog;

    public int maxLogCount;

    public Button btn;

    public float yDock;

    [NonSerialized]
    private static CombatLog _instance;

    public static void Activate()
    {
        isLogging = true;
    }

    public static void Deactivate()
    {
        isLogging = false;
    }

    static CombatLog()
    {
        LastLog = string.Empty;
    }

    public static void SetLastLog(string s)
    {
        LastLog = s;
    }

    public static string GetLastLog()
    {
        return LastLog;
    }

    public virtual void OnEnable()
    {
        // Creates the preference as hidden (0) on first run so the GetInt below has a stored
        // value.
        if (!PlayerPrefs.HasKey("PREF_ShowCombatLog"))
        {
            PlayerPrefs.SetInt("PREF_ShowCombatLog", 0);
        }
        // Replays a click on the assigned button to bring back the shown state saved by Show; with
        // no button, the saved preference is ignored.
        if (PlayerPrefs.GetInt("PREF_ShowCombatLog") == 1 && btn)
        {
            btn.onClick.Invoke();
        }
        Vector3 localPosition = log.transform.localPosition;
        localPosition.y = yDock;
        log.transform.localPosition = localPosition;
    }

    /// <summary>
    /// Entries typed Null, and any type not listed, always pass; the other categories pass only
    /// while their static flag is true.
    /// </summary>
    public static bool TrackingCheck(CombatLogType t)
    {
        switch (t)
        {
            case CombatLogType.Null:
                return true;
            case CombatLogType.Misc:
                return Tracking_Misc;
            case CombatLogType.BarrierAbsorb:
                return Tracking_BarrierAbsorb;
            case CombatLogType.ShieldAbsorb:
                return Tracking_ShieldAbsorb;
            case CombatLogType.ArmorAbsorb:
                return Tracking_ArmorAbsorb;
            case CombatLogType.ElementResist:
                return Tracking_ElementResist;
            case CombatLogType.HealthDmg:
                return Tracking_HealthDmg;
            case CombatLogType.MissAttack:
                return Tracking_MissAttack;
            case CombatLogType.DmgResist:
                return Tracking_DmgResist;
            default:
                return true;
        }
    }

    public static void Log(string s)
    {
        if (!isLogging)
        {
            return;
        }
        // GetInstance may find no CombatLog in the scene, in which case the message is dropped.
        if ((bool)GetInstance())
        {
            GetInstance().iLog(s, CombatLogType.Null);
        }
    }

    public static void Log(string s, CombatLogType t)
    {
        if (!isLogging)
        {
            return;
        }
        if ((bool)GetInstance())
        {
            GetInstance().iLog(s, t);
        }
    }

    public virtual void Show()
    {
        PlayerPrefs.SetInt("PREF_ShowCombatLog", 1);
        PlayerPrefs.Save();
        UpdateText();
    }

    /// <summary>
    /// Only the displayed text is emptied; logStrings is kept so Show can rebuild it.
    /// </summary>
    public virtual void Hide()
    {
        PlayerPrefs.SetInt("PREF_ShowCombatLog", 0);
        PlayerPrefs.Save();
        log.text = string.Empty;
    }

    /// <summary>
    /// Unlike Log, Clear ignores the logging flag.
    /// </summary>
    public static void Clear()
    {
        if ((bool)GetInstance())
        {
            GetInstance().iClear();
        }
    }

    public virtual void iClear()
    {
        log.text = string.Empty;
        logStrings = new List<CombatLogItem>();
    }

    public virtual void UpdateText()
    {
        // Skipped while the object is inactive, because StartCoroutine below cannot run on an
        // inactive object.
        if (!gameObject.activeInHierarchy) { return; }
        log.text = string.Empty;
        foreach (CombatLogItem logString in logStrings)
        {
            if (logString != null && TrackingCheck(logString.type))
            {
                // Each entry is prefixed with a newline, so the rebuilt text starts with an empty
                // line.
                log.text += "\n" + logString.@string;
            }
        }
        Vector3 localPosition = log.transform.localPosition;
        localPosition.y = yDock;
        log.transform.localPosition = localPosition;
        StartCoroutine(ScrollUpdate());
    }

    /// <summary>
    /// Waits one frame, then sets the scrollbar value to 0 and puts the text back at yDock, so
    /// these run after the frame in which the text changed.
    /// </summary>
    private IEnumerator ScrollUpdate()
    {
        yield return null;
        if ((bool)scroller)
        {
            scroller.value = 0;
        }
        Vector3 localPosition = log.transform.localPosition;
        localPosition.y = yDock;
        log.transform.localPosition = localPosition;
    }

    public virtual void iLog(string s, CombatLogType type)
    {
        // Drops repeated empty messages: an empty string is stored only if the previous message
        // was not empty.
        if (s == string.Empty && GetLastLog() == string.Empty)
        {
            return;
        }
        SetLastLog(s);
        // Keeps the list at maxLogCount: with 100 entries and a cap of 100, entry 0 is removed and
        // the new one added, leaving 100. Only one entry is removed per call, so lowering the cap
        // below the current count does not shrink the list at once.
        if (logStrings.Count >= maxLogCount)
        {
            logStrings.RemoveAt(0);
        }
        CombatLogItem combatLogItem = new CombatLogItem();
        combatLogItem.@string = s;
        combatLogItem.type = type;
        logStrings.Add(combatLogItem);
        UpdateText();
    }

    /// <summary>
    /// The instance is cached; the search runs again only when the cache is null or its object has
    /// been destroyed, since Unity's == treats destroyed objects as null.
    /// </summary>
    public static CombatLog GetInstance()
    {
        if (_instance == null)
        {
            _instance = UnityEngine.Object.FindObjectOfType(typeof(CombatLog)) as CombatLog;
            if (_instance == null)
            {
            }
        }
        return _instance;
    }
}
