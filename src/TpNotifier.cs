/*
 * Shows or hides a notifier object that flags a party member who still has unspent ability points.
 * Start caches the player control and runs PointCheck, which scans the party for the first such
 * character, stores it as the active character and calls Show, or calls Hide when there is none.
 * Show refuses to turn the notifier on during combat or while player control is locked. Update
 * hides it once the cached player control reports an event. The IsActive flag is shared by Show,
 * Hide and Update, and it makes repeated Show calls do nothing while the notifier is already up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

[Serializable]
public class TpNotifier : MonoBehaviour
{
    /// <summary>
    /// Cached instance, filled on the first GetInstance call by a scene search.
    /// </summary>
    [NonSerialized] private static TpNotifier _instance;
    public GameObject notifier;
    public GameObject context;
    public Text      contextText;
    /// <summary>
    /// True only after Show has passed its combat and lock checks. Hide clears it, and so do the
    /// blocked branches of Show.
    /// </summary>
    private bool        IsActive;
    private PlayerControl pc;
    private PlayerCharacter activeCharacter;
    public TpNotifier()
    {
    }
    public virtual void Show()
    {
        bool inCombatI = true;
        if (IsActive)
        {
            return;
        }
        // The combat check comes before the lock check. When either blocks, only the flag is
        // cleared and the notifier object is left untouched.
        if ((bool)CombatManager.GetInstance() && CombatManager.GetInstance().GetInCombat() == inCombatI)
        {
            IsActive = false;
        }
        else if ((bool)PlayerControl.GetInstance() && PlayerControl.IsLocked())
        {
            IsActive = false;
        }
        else
        {
            // The flag is set even when no notifier object is assigned, so later Show calls still
            // return early.
            if ((bool)notifier)
            {
                notifier.SetActive(true);
            }
            IsActive = true;
        }
    }
    public virtual void Update()
    {
        bool inEvent = true;
        // pc is assigned only in Start. Until then it is null, and this check never hides the
        // notifier.
        if (IsActive && (bool)pc && pc.GetInEvent() == inEvent)
        {
            Hide();
        }
    }
    public virtual void Hide()
    {
        if ((bool)notifier)
        {
            notifier.SetActive(false);
        }
        IsActive = false;
    }
    public virtual void Awake()
    {
        // Calling GetInstance here caches this component before any other script asks for it.
        GetInstance();
    }
    public virtual void Start()
    {
        pc = PlayerControl.GetInstance();
        PointCheck();
    }
    public virtual PlayerCharacter GetActiveCharacter()
    {
        return activeCharacter;
    }
    /// <summary>
    /// Reached from Start. It clears the active character first, so GetActiveCharacter returns null
    /// unless this pass finds someone.
    /// </summary>
    public virtual void PointCheck()
    {
        activeCharacter = null;
        if ((bool)Game.GetInstance())
        {
            if ((bool)Game.GetPlayerInfo() && (bool)Game.GetPlayerInfo().Party)
            {
                // In the mission scene only the selected characters are scanned. In any other
                // scene every party member is scanned.
                if (SceneManager.GetActiveScene().name == "StarCrawlers_Mission")
                {
                    {
                        System.Collections.IEnumerator enumerator = Game.GetPlayerInfo().Party.SelectedCharacters.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            object item = enumerator.Current;
                            PlayerCharacter p = item as PlayerCharacter;
                            if ((bool)p && p.Abilities._unspentPoints > 0)
                            {
                                // The first character with points above zero wins. The return that
                                // follows skips the Hide call at the end.
                                activeCharacter = p;
                                Show();
                                // In this branch the context panel is only ever switched on, when
                                // the preference equals 1. Otherwise it keeps whatever state it
                                // had before.
                                if (PlayerPrefs.HasKey("PREF_PermLook") && PlayerPrefs.GetInt("PREF_PermLook") == 1 && (bool)context)
                                {
                                    context.SetActive(true);
                                    if ((bool)contextText)
                                    {
                                        contextText.text = "You have unspent Ability Points";
                                    }
                                }
                                return;
                            }
                        }
                    }
                }
                else
                {
                    {
                        System.Collections.IEnumerator enumerator = Game.GetPlayerInfo().Party.AllCharacters.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            object item = enumerator.Current;
                            PlayerCharacter p = item as PlayerCharacter;
                            if ((bool)p && p.Abilities._unspentPoints > 0)
                            {
                                activeCharacter = p;
                                Show();
                                // Outside the mission the context panel follows the preference
                                // exactly. It is shown for a value of 1 and hidden for any other
                                // value or when the key is missing.
                                if (PlayerPrefs.HasKey("PREF_PermLook"))
                                {
                                    if (PlayerPrefs.GetInt("PREF_PermLook") == 1)
                                    {
                                        if ((bool)context)
                                        {
                                            context.SetActive(true);
                                            if ((bool)contextText)
                                            {
                                                contextText.text = "You have unspent Ability Points";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if ((bool)context)
                                        {
                                            context.SetActive(false);
                                        }
                                    }
                                }
                                else
                                {
                                    if ((bool)context)
                                    {
                                        context.SetActive(false);
                                    }
                                }
                                return;
                            }
                        }
                    }
                }
            }
            // Reached when no scanned character has points left, or when player info or party is
            // missing. It is not reached when the Game instance is absent, so the notifier keeps
            // its state.
            Hide();
        }
    }
    /// <summary>
    /// When no TpNotifier exists in the scene, the search returns null and runs again on the next
    /// call.
    /// </summary>
    public static  TpNotifier GetInstance()
    {
        if (_instance == null)
        {
            _instance = (TpNotifier)UnityEngine.Object.FindObjectOfType(typeof(TpNotifier));
        }
        return _instance;
    }
}
