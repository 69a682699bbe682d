/*
 * Drives the in-combat hacking menu, where the player can rearrange equipped programs, review deck
 * stats and cores, buy cores with credits and unequip gear. Show snapshots the equipped abilities.
 * Each drop runs EquipAbility and then Refresh, which recounts how many equipped abilities are not
 * in that snapshot and prices the swap in TU. Cancel writes the snapshot back. Confirm spends the
 * price through CombatManager by using the hotswap program on the active character. Player,
 * hacking and character references are looked up lazily, so most entry points first fill in any
 * that are still missing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public class Menu_Hotswap : SCMenu
{
    /// Attributes ============================================ 
    /// ================================
    [NonSerialized]
    public static PlayerInfo PI; //Reference to PlayerInfo so we can use the player's data

    private HackingControl HC; //Reference to Central Hacking Values

    public CombatManager CM; //Reference to CombatManager

    //Deck Info 
    public Text deckTitle; //Name of Player Deck
    public InputField deckEdit; //Input Field for Deck Name Changing
    public Text coreTitle; //Lvl of Deck
    public Text Stat_HP; //Player Stat Values
    public Text Stat_MP;
    public Text Stat_AP;
    public Text Stat_CR;
    public Text Stat_EV;
    public Text Stat_DR;
    public GameObject[] CoreImages; //Lvl of Deck Indicator
    public GameObject[] CoreImagesX; //Lvl of Deck Indicator
    public GameObject AddCoreButton;
    public Text coreTip;
    /// <summary>
    /// Set only by BTN_CalculateCoreCost. BTN_BuyCore recalculates it before comparing it against
    /// the player's credits.
    /// </summary>
    private int coreCost;

    public GameObject UtilBtn;
    public GameObject UtilBtn_Active;

    public PlayerCharacter PC; //Player's Current Character
    public LoadoutSlotIcon WeaponUtil; //References to All Equippable UI item slots
    public LoadoutSlotIcon ArmorUtil;
    public LoadoutSlotIcon ShieldUtil;
    public LoadoutSlotIcon AccessoryUtil;

    public PlayerInventory _playerInventory; //Reference to all owned Items
    public UIBackpack BackpackUI; //Reference to Backpack UI
    public GameObject ProgramMenu; //Reference To Programs Menu

    public GameObject ProgBtn;
    public GameObject ProgBtn_Active;


    //Program Menu BTN Refferences to interactable/display
    public Button[] AllBtns;
    public Button SecurityBtn;
    public Button CorruptionBtn;
    public Button DeceptionBtn;
    public Button OtherBtn;

    public Transform progGrid; //Parent Object for Prog Menu
    private List<GameObject> progItems = new List<GameObject>(); //Reference to Currently Created UI Prog Objects
    public UIItem_Prog progPrefab; //Prefab For UI Prog Objects
    /// <summary>
    /// Starts as five entries. Refresh fills each one from the equipped ability at the same index
    /// and clears any slot past the end of EquippedAbilities.
    /// </summary>
    public ActiveAbilitySlotIcon[] ActiveAbilitySlots = new ActiveAbilitySlotIcon[5]; //References to Hotswappable Program Slots
    public GameObject dragContainer; //Temp Parent Object for dragging UIProg Objects

    private List<Ability>
        initAbilityList = new List<Ability>(); //Store Initial State of Hotswapper Abilitys So we can Check against Final State
    public int hotswapCost = 150; //Cost in TU to hotswap
    public Text hotswapCostText;
    /// <summary>
    /// Number of equipped abilities that are not in the snapshot. Multiplied by hotswapCost it
    /// gives the TU price: two new programs at the default 150 come to 300.
    /// </summary>
    private int hotswapperCostCheck; //Check to see if an Attempted Hotswap is Valid

    public CombatTargeting CT; //UI References to open all menus with a button press

    [NonSerialized]
    public static int lvl = -1;

    /// <summary>
    /// Refresh reopens the tab named here. DisplayPrograms overwrites it, so the last category
    /// shown is the one that comes back. Any value other than the four category names skips the
    /// grid rebuild.
    /// </summary>
    private string viewingProgs = string.Empty; //Tracker to Know Which Prog Type you are viewing

    public Program_Hotswap hotswapProg; //Reference to the Hotswapper Program


    /// Player Data Hacking Menu ==================================== 
    /// ================================================
    ///		Loadout Equippables
    ///		Resistances -  Toggle between resistances and class stats
    public override void OnEnable()
    {
    }

    //Check if a program which is being dragged is stored in an active program slot
    public override void OnDropAbility(Ability ability, ActiveAbilitySlotIcon slot)
    {
        Menu_Hotswap me = this;

        // If the slot passed in is not one of ActiveAbilitySlots, the loop leaves slotIndex at 0
        // and the ability is aimed at the first slot.
        var slotIndex = 0;
        for (var i = 0; i < ActiveAbilitySlots.Length; i++)
            if (ActiveAbilitySlots[i] == slot)
            {
                slotIndex = i;
                break;
            }

        // Refresh runs only when the equip succeeds. Any leftover drag objects are cleared in both
        // cases.
        if (me.EquipAbility(ability, slotIndex))
            me.Refresh();
        me.ClearDragGrid();
    }

    private bool EquipAbility(Ability ability, int slot)
    {
        // Checks run in order: slot range, a null or Ability_Null ability, no points invested, and
        // then passive abilities, which fail without logging. Each failure returns false and
        // leaves EquippedAbilities as it was.
        if (slot < 0 || slot >= PC.Abilities.EquippedAbilities.Length ||
            RuntimeServices.EqualityOperator(slot, null))
        {
            Debug.LogWarning(RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition("Attempted to equip ability in invalid slot!  Ability: ", ability),
                    "  Slot: "), slot));
            return false;
        }

        if (ability == null || ability is Ability_Null)
        {
            Debug.LogWarning("Attempted to equip null ability!");
            return false;
        }

        if (ability.PointsInvested() <= 0)
        {
            Debug.Log("Attempted to equip ability without enough points invested!");
            return false;
        }

        if (ability.IsPassive)
        {
            return false;
        }

        // Looks for the ability in another slot so that it is moved there and not duplicated.
        var swapSlot = -1;
        for (var i = 0; i < PC.Abilities.EquippedAbilities.Length; i++)
            if (ability == PC.Abilities.EquippedAbilities[i])
            {
                swapSlot = i;
                break;
            }

        if (swapSlot >= 0)
        {
            var swap = PC.Abilities.EquippedAbilities[slot];
            PC.Abilities.EquippedAbilities[swapSlot] = swap;
        }

        PC.Abilities.EquippedAbilities[slot] = ability;

        // HackingControl is told after every successful equip, so its view of the equipped
        // programs matches PC.Abilities before the menu redraws.
        HC.UpdateEquippedPrograms(PC.Abilities);
        MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_ability_activate");

        return true;
    }

    /// Update Program Lists ============================================
    /// ====================================
    private void ClearProgramGrid()
    {
        // Destroys every grid entry that still exists, then replaces the list rather than clearing
        // it.
        foreach (GameObject progItem in progItems)
            if (progItem)
            {
                Destroy(progItem);
            }

        progItems = new List<GameObject>();
    }

    private void ClearDragGrid()
    {
        // Removes any objects left under the temporary drag parent, such as a program copy still
        // there after a drop.
        if (dragContainer != null)
            foreach (Transform child in dragContainer.transform)
            {
                Destroy(child.gameObject);
            }
    }

    private List<Program> GetPrograms() //return all Currently Stored Programs In Hard Drive
    {
        return HC.programLibrary;
    }

    private void DisplayPrograms(string type)
    {
        Menu_Hotswap me = this;

        // DisplayPrograms can run before Show, for example through Refresh, so HC may still be
        // unset here.
        if (!HC) HC = HackingControl.GetInstance();

        viewingProgs = type;

        // Stats are refreshed before the programs of this category are read from HackingControl.
        HC.RefreshStats();
        me.ClearProgramGrid();

        var programs = HC.GetProgramsOfType(type);
        // Populate the grid
        foreach (Program prog in programs)
            if (prog)
            {
                var uiProg = Instantiate(progPrefab);
                uiProg.dragContainer = dragContainer;

                // SetParent without a second argument keeps the world transform, so local scale
                // and position are reset afterwards to sit the entry cleanly in progGrid.
                uiProg.transform.SetParent(progGrid);
                uiProg.transform.localScale = Vector3.one;
                uiProg.transform.localPosition = Vector3.zero;
                progItems.Add(uiProg.gameObject);

                uiProg.icon.sprite = prog._iconSprite;
                uiProg.title.text = prog.GetName();
                uiProg.descrip.text = prog.GetMenuText();
                uiProg.SetAbility(prog);
            }
    }

    private void ResetAllBtns()
    {
        // First re-enables and shows every category button, then hides any category that has no
        // programs. The calling BTN_ method then greys out its own button to mark it as the open
        // tab.
        foreach (Button btn in AllBtns)
        {
            btn.interactable = true;
            btn.gameObject.SetActive(true);
        }

        if (!HC) HC = HackingControl.GetInstance();

        if (HC.GetProgramsOfType("security").Count == 0) SecurityBtn.gameObject.SetActive(false);
        if (HC.GetProgramsOfType("corruption").Count == 0) CorruptionBtn.gameObject.SetActive(false);
        if (HC.GetProgramsOfType("deception").Count == 0) DeceptionBtn.gameObject.SetActive(false);
        if (HC.GetProgramsOfType("other").Count == 0) OtherBtn.gameObject.SetActive(false);
    }


    /// Button Events ============================================ 
    /// ================================
    public override void BTN_Security()
    {
        Menu_Hotswap me = this;

        // Every category button works the same way: reset the buttons, disable the chosen one,
        // then rebuild the grid for that type.
        me.ResetAllBtns();

        SecurityBtn.interactable = false;
        me.DisplayPrograms("security");
    }

    public override void BTN_Corruption()
    {
        Menu_Hotswap me = this;

        me.ResetAllBtns();

        CorruptionBtn.interactable = false;
        me.DisplayPrograms("corruption");
    }

    public override void BTN_Deception()
    {
        Menu_Hotswap me = this;

        me.ResetAllBtns();

        DeceptionBtn.interactable = false;
        me.DisplayPrograms("deception");
    }

    public override void BTN_Other()
    {
        Menu_Hotswap me = this;

        me.ResetAllBtns();

        OtherBtn.interactable = false;
        me.DisplayPrograms("other");
    }

    public override void BTN_SwitchToProgs()
    {
        // Opens the program panel and redraws it. Refresh then reopens whichever category
        // viewingProgs names.
        ProgramMenu.SetActive(true);
        Refresh();
    }


    //UI Events ============================================ 
    ///	All Events That Are Not Button Press Events Go Here

    //Calculate Core Cost Values and Display the Price and Players Credit Amount
    public override void BTN_CalculateCoreCost()
    {
        if (!PI) PI = Game.GetPlayerInfo();

        string cash = TextFormatter.AddCommas(PI.Inventory.GetCredits());
        // Balances above 9,999,999 get a trailing "+" after the comma-formatted amount.
        if (PI.Inventory.GetCredits() > 9999999) cash = RuntimeServices.op_Addition(cash, "+");
        // The price rises by 200,000 per core already owned: with 1 core it is 100,000, and with 2
        // cores it is 300,000.
        coreCost = PI.GetKey("HACK_CORES") * 200000 - 100000;
        coreTip.text = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition("<color=#72caee>CORE COST</color> :     ",
                    TextFormatter.AddCommas(coreCost)), "\nYou have     "), cash);
    }

    //Attempt to buy a core wit current credits
    public override void BTN_BuyCore()
    {
        if (!PI) PI = Game.GetPlayerInfo();

        // Recomputed first so the comparison below uses the price for the current core count
        // rather than a stale value.
        BTN_CalculateCoreCost();

        if (PI.Inventory.GetCredits() >= coreCost)
        {
            // Credits are taken off before the core is added. BTN_AddCore then redraws and shows
            // the price of the next core.
            PI.Inventory.AdjustCredits(-coreCost);
            BTN_AddCore();
        }
        else
        {
            ErrorPanel.ShowError("Insufficient credits");
        }
    }

    //Show Menu
    public override void Show()
    {
        if (!PI) PI = Game.GetPlayerInfo();
        if (!HC) HC = HackingControl.GetInstance();
        if (!PC) PC = PI.GetHackProgram();

        if (!CM) CM = CombatManager.GetInstance();

        // Record initial hacking equips, empty slots included, so we can return them if a player cancels out
        initAbilityList = new List<Ability>();
        // The snapshot must be taken before anything can change the slots, because both the
        // hotswap price and Cancel depend on it.
        foreach (Ability ability in PC.Abilities.EquippedAbilities)
            initAbilityList.Add(ability);

        base.Show();

        // Every opening starts on the security tab with a zero cost shown. BTN_SwitchToProgs then
        // runs Refresh, which fills in the real cost.
        viewingProgs = "security";
        hotswapperCostCheck = 0;
        hotswapCostText.text = "0";
        BTN_SwitchToProgs();
    }


    /// Program Management ============================================ 
    /// ================================
    public override void BTN_AddCore()
    {
        // Adds one to the stored core count. No upper bound is checked here.
        PI.SetKey("HACK_CORES", PI.GetKey("HACK_CORES") + 1);
        Refresh();
        BTN_CalculateCoreCost();
    }

    //Confirmation Of Edit Deck Name and Save
    public override void BTN_ConfirmNewDeckName()
    {
        // Saves the typed name and locks the field again. Refresh shows the name in deckTitle, and
        // PlayerPrefs.Save writes it to disk.
        PlayerPrefs.SetString("HACK_DECKNAME", deckEdit.text);
        deckEdit.interactable = false;
        Refresh();

        PlayerPrefs.Save();
    }

    //Refresh UI Elements
    public override void Refresh()
    {
        Menu_Hotswap me = this;

        if (!PI) PI = Game.GetPlayerInfo();
        if (!HC) HC = HackingControl.GetInstance();

        HC.RefreshStats();
        lvl = HackingControl.GetLevel();

        // Gives the deck a default name the first time, so deckTitle is never read from a missing
        // key.
        if (!PlayerPrefs.HasKey("HACK_DECKNAME"))
        {
            PlayerPrefs.SetString("HACK_DECKNAME", "Deck Core");
            PlayerPrefs.Save();
        }

        deckTitle.text = PlayerPrefs.GetString("HACK_DECKNAME");

        var cores = PI.GetKey("HACK_CORES");
        var i = 0;

        // Filled core images are active for every index below the core count, and the X images are
        // the reverse. With 2 cores and four images of each, indexes 0 and 1 show filled images
        // and indexes 2 and 3 show X.
        for (i = 0; i < CoreImages.Length; i++)
            if (cores > i)
                CoreImages[i].SetActive(true);
            else
                CoreImages[i].SetActive(false);

        for (i = 0; i < CoreImagesX.Length; i++)
            if (cores > i)
                CoreImagesX[i].SetActive(false);
            else
                CoreImagesX[i].SetActive(true);

        // For core counts from 1 to 4 the title is replaced and then suffixed, so 2 cores give
        // "Dual-core Deck".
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

        coreTitle.text = RuntimeServices.op_Addition(coreTitle.text, "-core Deck");

        // HP and MP read "current / max". CR, EV and DR read "value ( rating% )", with the rating
        // taken from HackingControl at the current level.
        Stat_HP.text = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(PI.GetKey("HACK_HP").ToString(), " / "),
            PI.GetKey("HACK_HP_MAX").ToString());
        Stat_MP.text = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(PI.GetKey("HACK_MP").ToString(), " / "),
            PI.GetKey("HACK_MP_MAX").ToString());
        Stat_AP.text = PI.GetKey("HACK_AP").ToString();

        Stat_CR.text = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(PI.GetKey("HACK_CR").ToString(), " ( "),
                HC.GetRating(PI.GetKey("HACK_CR"), lvl)), "% )");
        Stat_EV.text = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(PI.GetKey("HACK_EV").ToString(), " ( "),
                HC.GetRating(PI.GetKey("HACK_EV"), lvl)), "% )");
        Stat_DR.text = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(PI.GetKey("HACK_DR").ToString(), " ( "),
                HC.GetRating(PI.GetKey("HACK_DR"), lvl)), "% )");

        // PC is fetched again on every refresh, so the slots below read the current hack program's
        // abilities.
        PC = PI.GetHackProgram();

        me.ClearDragGrid();

        // Re-runs the open tab's button handler, which resets the category buttons and rebuilds
        // the program grid.
        var caseValue = viewingProgs;
        switch (caseValue)
        {
            case "security":
                BTN_Security();
                break;
            case "deception":
                BTN_Deception();
                break;
            case "corruption":
                BTN_Corruption();
                break;
            case "other":
                BTN_Other();
                break;
        }

        // The count is rebuilt from zero on every refresh, so removing a newly added program
        // lowers the price again.
        hotswapperCostCheck = 0;

        for (i = 0; i < ActiveAbilitySlots.Length; i++)
            if (i < PC.Abilities.EquippedAbilities.Length)
            {
                ActiveAbilitySlots[i].SetAbility(PC.Abilities.EquippedAbilities[i]);
                if (PC.Abilities.EquippedAbilities[i] != null && !initAbilityList.Contains(
                        PC.Abilities.EquippedAbilities[i]))
                    hotswapperCostCheck++;
            }
            else
            {
                ActiveAbilitySlots[i].Clear();
            }

        hotswapCostText.text = (hotswapperCostCheck * hotswapCost).ToString();
        // The same price is pushed to the hotswap program's TU modifier, so the displayed cost and
        // the program stay in step.
        hotswapProg._tuMod = hotswapperCostCheck * hotswapCost;
    }

    public virtual void BTN_CancelHotswap()
    {
        var i = 0;
        // Restores every slot by snapshot index, empty ones included, and tells HackingControl.
        for (i = 0; i < initAbilityList.Count; i++)
            PC.Abilities.EquippedAbilities[i] = initAbilityList[i];
        // HackingControl is told about the restored slots before the snapshot is cleared and the
        // menu is closed through CombatTargeting.
        HC.UpdateEquippedPrograms(PC.Abilities);

        initAbilityList.Clear();
        CT.BTN_CancelHotswapMenu();
    }

    public virtual void BTN_ConfirmHotswap()
    {
        initAbilityList.Clear();

        // The modifier is written again just before use, taken from the count of the most recent
        // Refresh.
        hotswapProg._tuMod = hotswapperCostCheck * hotswapCost;

        // The active character is passed as both user and target of the hotswap program.
        CM.DoAbilityUse(hotswapProg, CM.GetActiveCharacter(), CM.GetActiveCharacter(), hotswapProg.GetTuCost());

        CT.BTN_CancelHotswapMenu();
    }

    public override void UnequipItem(LoadoutSlotIcon i)
    {
        // Holding either Shift key makes this return at once, without the Refresh at the end of
        // the method.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) return;

        var item = i.ItemUI.GetItem();

        if (item)
        {
            // A locked inventory and gear tagged FALLBACK_GEAR both block unequipping.
            if (PC && PC.Inventory && PC.Inventory.isLocked) return;

            if (item.HasTag("FALLBACK_GEAR")) return;

            // The item leaves its slot only if the backpack accepts it. Otherwise a "Hard Drive
            // Full" error is shown and the equipment stays as it is.
            if (BackpackUI.GetInventory().AddItem(item))
            {
                if (item) item.OnUnequip(PC);
                BackpackUI.Refresh();

                // The item is tested again after OnUnequip and the backpack refresh. If it no
                // longer tests true, no fallback is equipped.
                if (item)
                {
                    InventoryItem fallbackItem = null;

                    // Picks the class's default item for the slot that was clicked. A slot that
                    // matches none of the four creates no fallback.
                    var caseValue = i;
                    if (caseValue == WeaponUtil)
                    {
                        fallbackItem = Instantiate(PC.Class.DefaultWeapon);
                    }
                    else if (caseValue == ArmorUtil)
                    {
                        fallbackItem = Instantiate(PC.Class.DefaultArmor);
                    }
                    else if (caseValue == ShieldUtil)
                    {
                        fallbackItem = Instantiate(PC.Class.DefaultShield);
                    }
                    else if (caseValue == AccessoryUtil)
                    {
                        fallbackItem = Instantiate(PC.Class.DefaultAccessory);
                    }

                    if (fallbackItem)
                    {
                        fallbackItem.AddTag("FALLBACK_GEAR");
                        PC.Inventory.Equip(fallbackItem, false, false);
                    }
                }
            }
            else
            {
                ErrorPanel.ShowError("Hard Drive Full");
            }
        }

        Refresh();
    }

    //Inform UI Elements that an Item is Currently Being dragged
    public override void OnBeginDragItem(UIItem itemUI)
    {
        var item = itemUI.GetItem();
        // Crated items and null items highlight nothing. Otherwise only the slot matching the
        // item's type is highlighted.
        if (item != null && !item.GetIsCrated())
        {
            var caseValue = item.Type;

            switch (caseValue)
            {
                case InventoryItem.ItemType.Weapon:
                    WeaponUtil.Highlight();
                    break;
                case InventoryItem.ItemType.Armor:
                    ArmorUtil.Highlight();
                    break;
                case InventoryItem.ItemType.Shield:
                    ShieldUtil.Highlight();
                    break;
                case InventoryItem.ItemType.Accessory:
                    AccessoryUtil.Highlight();
                    break;
            }
        }
    }

    //Inform UI Elements that an Item Is No Longer Being Dragged
    public override void OnEndDragItem(UIItem itemUI)
    {
        // All four slots are unhighlighted whatever was dragged, which also covers drags that
        // never highlighted one.
        WeaponUtil.Unhighlight();
        ArmorUtil.Unhighlight();
        ShieldUtil.Unhighlight();
        AccessoryUtil.Unhighlight();
    }

    //Check if an Item was just assigned to an equip slot
    public override void OnClickItem(PointerEventData data)
    {
        Menu_Hotswap me = this;

        // Only right clicks act. The item comes from the event's pointerDrag object, not from the
        // object under the pointer.
        if (data.button == PointerEventData.InputButton.Right)
        {
            var item = me.GetActionItem(data);
            if (item != null && !item.GetIsCrated())
            {
                var caseValue = item.Type;

                switch (caseValue)
                {
                    case InventoryItem.ItemType.Weapon:
                        WeaponUtil.SetItem(item);
                        break;
                    case InventoryItem.ItemType.Armor:
                        ArmorUtil.SetItem(item);
                        break;
                    case InventoryItem.ItemType.Shield:
                        ShieldUtil.SetItem(item);
                        break;
                    case InventoryItem.ItemType.Accessory:
                        AccessoryUtil.SetItem(item);
                        break;
                    // Item types other than the four equipment types are consumed on the current
                    // character, if there is one.
                    default:
                        if (PC) item.ItemEvent_OnConsume(PC);
                        break;
                }

                // Refresh runs after any non-crated item is handled, whether it was equipped or
                // consumed.
                me.Refresh();
            }
        }
    }

    protected override void useError(string message)
    {
        ErrorPanel.ShowError(message);
    }

    /// Utility and Generic Functions
    private InventoryItem GetActionItem(PointerEventData data)
    {
        var dragObject = data.pointerDrag;

        // Returns null when nothing is being dragged or the dragged object has no UIItem.
        if (dragObject == null)
            return null;

        var ui = dragObject.GetComponent<UIItem>();

        return ui == null ? null : ui.GetItem();
    }

    /// Singleton
    [NonSerialized] private static Menu_Hotswap _instance;

    public static Menu_Hotswap GetInstance()
    {
        // The first successful call caches the scene's Menu_Hotswap. While none exists, each call
        // searches again, logs an error and returns null.
        if (_instance == null)
        {
            _instance = (Menu_Hotswap)FindObjectOfType(typeof(Menu_Hotswap));
            if (_instance == null) Debug.LogError("No Menu_Hotswap component found!");
        }

        return _instance;
    }
}
