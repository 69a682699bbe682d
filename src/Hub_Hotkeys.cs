/*
 * Opens menus from hotkeys and closes them again. Each index i pairs the cInput key name
 * HotkeyString[i] with the button UI_Hotkey[i], and pressing that key clicks the button. If i is
 * the menu marked active through activeHotkey, the key clicks escButton instead. In mission mode,
 * keys are ignored during combat, while the player moves, or while player control is locked
 * outside the menus. Opening a menu unlocks and shows the cursor and hides TpNotifier, and Reset
 * clears the menu state and shows disabledGO again.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class Hub_Hotkeys : MonoBehaviour
{
    public Button[] UI_Hotkey;

    public string[] HotkeyString;

    public Button escButton;

    public GameObject[] disabledGO;

    public bool LockDuringEvent;

    public bool missionMode;

    public bool combatMode;

    /// <summary>
    /// Index of the hotkey whose menu is open, or -1 for none. Only activeHotkey sets it; a
    /// toggle-close or Reset clears it.
    /// </summary>
    private int _activeButton;

    /// <summary>
    /// True once a menu has been opened from here, which lets hotkeys work while PlayerControl is
    /// locked until Reset.
    /// </summary>
    private bool _inMenus;

    public Menu_CharacterSelector charSelect;

    private PlayerControl pc;

    public Hub_Hotkeys()
    {
        _activeButton = -1;
    }

    public virtual void Update()
    {
        bool status = true;
        if (missionMode == status)
        {
            if (!pc)
            {
                pc = PlayerControl.GetInstance();
            }
            if (!pc)
            {
                return;
            }
            if (PlayerControl.IsLocked() == status && !_inMenus)
            {
                return;
            }
            // Combat and movement block hotkeys only in mission mode; outside it, every frame
            // scans the keys.
            if (pc.GetGameState() == "combat")
            {
                return;
            }
            if (pc.IsMoving())
            {
                return;
            }
        }
        for (int i = 0; i < HotkeyString.Length; i++)
        {
            // Null or empty key names are skipped, with a warning each frame.
            if (HotkeyString[i] == null || HotkeyString[i] == string.Empty)
            {
                Debug.LogWarning("MenuHotkey needs a hot key string!");
            }
            else
            {
                if (cInput.GetKeyDown(HotkeyString[i]) == true)
                {
                    if (missionMode == status)
                    {
                        if (Game.GetExploreLockEscKey() == true)
                        {
                            Debug.Log(this + " Character meny hotkeys key are locked", gameObject);
                            // The lock stops the whole scan for this frame, not just this key.
                            break;
                        }
                    }
                    // Pressing the key of the open menu closes it through escButton. For example,
                    // if activeHotkey("X") matched index 1, pressing that key again clicks
                    // escButton instead of UI_Hotkey[1].
                    if (_activeButton == i)
                    {
                        escButton.onClick.Invoke();
                        _activeButton = -1;
                    }
                    else
                    {
                        UI_Hotkey[i].onClick.Invoke();
                        _inMenus = true;
                        Cursor.lockState = CursorLockMode.None;
                        Cursor.visible = true;
                        TpNotifier.GetInstance().Hide();
                    }
                }
            }
        }
    }

    public virtual void OnDisable()
    {
        if ((bool)TpNotifier.GetInstance())
        {
            TpNotifier.GetInstance().Hide();
        }
    }

    public virtual void OnEnable()
    {
        if ((bool)TpNotifier.GetInstance())
        {
            TpNotifier.GetInstance().PointCheck();
        }
    }

    public virtual void TPShortcut()
    {
        bool status = true;
        if (gameObject.activeInHierarchy == status)
        {
            if ((bool)TpNotifier.GetInstance().GetActiveCharacter() && (bool)charSelect)
            {
                charSelect.SetCharacter(TpNotifier.GetInstance().GetActiveCharacter());
            }
            // This opens the third hotkey button, but only while this object is active in the
            // hierarchy. disabledGO is hidden either way.
            UI_Hotkey[2].onClick.Invoke();
            _inMenus = true;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            TpNotifier.GetInstance().Hide();
        }
        if (!RuntimeServices.EqualityOperator(disabledGO, null))
        {
            int i = 0;
            for (int count = disabledGO.Length; i < count; i++)
            {
                disabledGO[i].SetActive(false);
            }
        }
    }

    public virtual void activeHotkey(string Hotkey)
    {
        int i = 0;
        for (; i < HotkeyString.Length; i++)
        {
            // If several entries match, the last one becomes active.
            if (HotkeyString[i] == Hotkey)
            {
                _activeButton = i;
            }
        }
        if (!RuntimeServices.EqualityOperator(disabledGO, null))
        {
            int disabledIndex = 0;
            for (int count = disabledGO.Length; disabledIndex < count; disabledIndex++)
            {
                disabledGO[disabledIndex].SetActive(false);
            }
        }
    }

    public virtual void menuButton()
    {
        UI_Hotkey[0].onClick.Invoke();
        _inMenus = true;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public virtual void Reset()
    {
        _activeButton = -1;
        _inMenus = false;
        if (!RuntimeServices.EqualityOperator(disabledGO, null))
        {
            int i = 0;
            for (int count = disabledGO.Length; i < count; i++)
            {
                disabledGO[i].SetActive(true);
            }
        }
    }

    public virtual void Main()
    {
    }
}
