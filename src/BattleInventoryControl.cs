/*
 * Runs the in-combat item panel for the active player character and the target picking that
 * follows. OpenBattleInventory is a toggle that fills the grid with combat-usable items, taken
 * from the deck list while the combat manager reports hacking. SelectedItem stores the chosen item
 * and previews its time-unit cost, ShowCharacterGrid lists valid targets as BattleIcons, and
 * BattleIconSelected runs Ability_UseItem through the CombatManager and consumes the item.
 * CancelItemUse, DoClose and the ResetTargeting coroutine tear this state down and keep
 * CombatTargeting in step. The end-turn controls are also handled here, guarded by isSkippingTurn
 * until UnlockInventory starts the next player turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class BattleInventoryControl : MonoBehaviour
{
    public BattleInventoryControl reference;
    public PlayerInventory Inventory;
    public CombatManager cms;
    public GameObject battleBlocker;
    public GameObject _item_panel;
    public Button _button_image;
    public Button _etbutton;
    private List<InventoryItem> _items;
    /// <summary>
    /// True between choosing an item and using or cancelling it. BattleIconSelected acts only while
    /// it is set.
    /// </summary>
    public bool IsUsingItem;
    public InventoryItem usingItem;
    private int tuCost;
    public Ability_UseItem ability_UseItem;
    private Character usingCharacter;
    private Character targetCharacter;
    private InventoryItem viewingItem;
    public UIItem ItemIconPrefab;
    public UIItem_Tooltip ItemToolTip;
    public GameObject TargetPanel;
    /// <summary>
    /// Target icons for the current item. They are destroyed whenever the panel opens, the target
    /// list is rebuilt or use is cancelled.
    /// </summary>
    private List<BattleIcon> targetIcons;
    public GameObject ItemGrid;
    public GameObject tooltipBtn;
    private List<UIItem> _itemIcons;
    public Text targetSelectionTip;
    public BattleIcon battleIconPrefab;
    public GameObject targetIconGrid;
    public GameObject itemBlocker;
    private PlayerInventory _inventory;
    private PlayerInfo playerInfo;
    public CombatTargeting combatTargeting;
    public Camera battleCam;
    public Ability_EndTurn ability_EndTurn;
    public bool DEBUG_showInteractions;
    public bool _isOpen;
    public InventoryItem DEBUG_medkit_item;
    public Image[] toggleImages;
    public GameObject[] toggleGameObjects;
    /// <summary>
    /// Set when an end-turn request is sent and cleared only by UnlockInventory, so repeated Wait
    /// presses within one turn send a single end-turn ability.
    /// </summary>
    public bool isSkippingTurn;
    [NonSerialized]
    private static BattleInventoryControl _instance;

    public BattleInventoryControl()
    {
        IsUsingItem = true;
        targetIcons = new List<BattleIcon>();
        _itemIcons = new List<UIItem>();
        DEBUG_showInteractions = true;
    }

    /// <summary>
    /// Destroys every item icon in the grid, skipping ones already destroyed, and then empties the
    /// list.
    /// </summary>
    private void ClearItemGrid()
    {
        var enumerator = _itemIcons.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var icon = enumerator.Current;
            {
                if (icon)
                {
                    Destroy(icon.gameObject);
                }
            }
        }
        _itemIcons.Clear();
    }

    /// <summary>
    /// Shows or hides the configured images and objects together. ShowCharacterGrid hides them
    /// while mobs are being chosen, and DoClose shows them again.
    /// </summary>
    private void SetMobTargeting(bool f)
    {
        int i = 0;
        for (int iter_length = toggleImages.Length; i < iter_length; ++i)
        {
            var image = toggleImages[i];
            if (image)
            {
                image.enabled = f;
            }
        }
        int j = 0;
        for (int iter_length = toggleGameObjects.Length; j < iter_length; ++j)
        {
            var go = toggleGameObjects[j];
            if (go)
            {
                go.SetActive(f);
            }
        }
    }

    /// <summary>
    /// The panel starts closed with both buttons locked, so UnlockInventory must be called before
    /// the player can open it or end the turn. CancelItemUse runs only when cms is set, because it
    /// uses cms directly.
    /// </summary>
    public virtual void Start()
    {
        BattleInventoryControl battleInventoryControl = this;
        if (cms)
        {
            cms.SetInCombatInventory(false);
            battleInventoryControl.CancelItemUse();
        }
        if (!ability_UseItem)
        {
            ability_UseItem = gameObject.GetComponent<Ability_UseItem>();
        }
        if (!combatTargeting)
        {
            combatTargeting = CombatTargeting.GetInstance();
        }
        LockInventory();
    }

    public virtual void OnEnable()
    {
        if (tooltipBtn) tooltipBtn.SetActive(false);
        if (!combatTargeting) combatTargeting = CombatTargeting.GetInstance();
    }

    public virtual void OnDisable()
    {
        ClearItemGrid();
    }

    /// <summary>
    /// Fetches the player's inventory from the game's player info on first use and caches it.
    /// </summary>
    public virtual PlayerInventory GetInventory()
    {
        if (!_inventory)
        {
            _inventory = Game.GetPlayerInfo().Inventory;
        }
        return _inventory;
    }

    /// <summary>
    /// Rebuilds the grid from _inventory, which OpenBattleInventory fills before calling here.
    /// Items are first filtered by ValidForCombatUse, then each one gets a draggable icon with the
    /// tooltip reference and a link back to this control.
    /// </summary>
    public virtual void RefreshItemGrid()
    {
        ClearItemGrid();
        List<InventoryItem> inventoryItems = null;
        if (cms.GetIsHacking() == true)
        {
            inventoryItems = _inventory.DeckGetItems();
        }
        else
        {
            inventoryItems = _inventory.GetItems();
        }
        List<InventoryItem> combatItems = new List<InventoryItem>();
        var iterator = inventoryItems.GetEnumerator();
        while (iterator.MoveNext())
        {
            var iconItem = iterator.Current;
            {
                if (iconItem && iconItem.ValidForCombatUse())
                {
                    combatItems.Add(iconItem);
                }
            }
        }
        var enumerator = combatItems.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var item = enumerator.Current;
            {
                if (item)
                {
                    // The prefab is typed as UIItem, so it must carry a UIItemDraggable for this
                    // cast to succeed.
                    var uiItemDraggable = (UIItemDraggable)Instantiate<UIItem>(ItemIconPrefab);
                    uiItemDraggable.SetItem(item);
                    uiItemDraggable.tooltipTag = "Right-click to use";
                    uiItemDraggable.itemTooltip = ItemToolTip;
                    uiItemDraggable.transform.SetParent(ItemGrid.transform, false);
                    uiItemDraggable.battleInventory = this;
                    _itemIcons.Add(uiItemDraggable);
                }
            }
        }
    }

    /// <summary>
    /// Chooses the target list by item type. Medkits, syndrome-applying items and syndrome cures
    /// target players and NPCs (mode 0), and attack consumables target mobs (mode 1), checked in
    /// that order. Any other item type leaves usingItem unchanged and shows nothing. usingCharacter
    /// is recorded before the null check, so it updates even when the item is null.
    /// </summary>
    public virtual void SelectedItem(InventoryItem i)
    {
        BattleInventoryControl battleInventoryControl = this;
        usingCharacter = cms.GetActiveCharacter();
        if (!i)
        {
            Debug.Log("Received null for SelectedItem");
            return;
        }
        Item_Medkit i_medkit = i as Item_Medkit;
        if (i_medkit)
        {
            SetItemToUse(i);
            battleInventoryControl.ShowCharacterGrid(0);
            return;
        }
        Item_ApplySyndrome i_applyWreckage = i as Item_ApplySyndrome;
        if (i_applyWreckage)
        {
            SetItemToUse(i);
            battleInventoryControl.ShowCharacterGrid(0);
            return;
        }
        Item_SyndromeCure i_curePlague = i as Item_SyndromeCure;
        if (i_curePlague)
        {
            SetItemToUse(i);
            battleInventoryControl.ShowCharacterGrid(0);
            return;
        }
        Item_Consumable_Combat_Attack i_ae = i as Item_Consumable_Combat_Attack;
        if (i_ae)
        {
            SetItemToUse(i);
            battleInventoryControl.ShowCharacterGrid(1);
            return;
        }
    }

    /// <summary>
    /// Arms the item ability with the caster and no target yet, and shows its time-unit cost on the
    /// combat manager's arrow as a preview.
    /// </summary>
    public virtual void SetItemToUse(InventoryItem i)
    {
        usingItem = i;
        IsUsingItem = true;
        ability_UseItem.SetItem(i);
        ability_UseItem.SetCasterAndTarget(usingCharacter, null);
        cms.CalculateTuPosition(ability_UseItem.GetTuCost());
    }

    /// <summary>
    /// Each release of the Wait input asks to end the turn. ET_EndTurn ignores the request outside
    /// a player turn or when the turn is already ending.
    /// </summary>
    public virtual void Update()
    {
        if (cInput.GetKeyUp("Wait"))
        {
            ET_EndTurn();
        }
    }

    /// <summary>
    /// Only an active player character may end the turn, and inspection mode is turned off first.
    /// The flag is set before the ability is sent, so input in later frames is ignored.
    /// </summary>
    public virtual void ET_EndTurn()
    {
        if(isSkippingTurn)
        {
            return;
        }
        if (!cms)
        {
            cms = CombatManager.GetInstance();
        }
        if (cms)
        {
            if (!cms.GetActiveCharacter())
            {
                return;
            }
            if (cms.GetActiveCharacter().GetIsPlayer() == false)
            {
                return;
            }
            if (cms)
            {
                cms.SetIsInspecting(false);
            }
        }
        isSkippingTurn = true;
        ability_EndTurn.SetCasterAndTarget(cms.GetActiveCharacter(), null);
        cms.DoAbilityUse(ability_EndTurn, cms.GetActiveCharacter(), null, ability_EndTurn.GetTuCost());
    }

    /// <summary>
    /// Previews the cost of waiting: it cancels any pending item use, then places the time-unit
    /// arrow at the end-turn ability's cost. ET_CancelEndTurnTu removes that preview.
    /// </summary>
    public virtual void ET_CalculateWaitTu()
    {
        BattleInventoryControl battleInventoryControl = this;
        if (!cms)
        {
            cms = CombatManager.GetInstance();
        }
        if (!cms)
        {
            return;
        }
        if (!cms.GetActiveCharacter().GetIsPlayer())
        {
            return;
        }
        battleInventoryControl.CancelItemUse();
        ability_EndTurn.SetCasterAndTarget(cms.GetActiveCharacter(), null);
        cms.CalculateTuPosition(ability_EndTurn.GetTuCost());
    }

    public virtual void ET_CancelEndTurnTu()
    {
        if (!cms)
        {
            cms = CombatManager.GetInstance();
        }
        cms.ResetTuArrow();
    }

    /// <summary>
    /// Builds clickable target icons for usingItem. Mode 0 gathers players and NPCs, mode 1 gathers
    /// mobs, and any other mode gathers nobody. The panels open even when no characters are found,
    /// but the tip text and the hiding of mob-targeting visuals happen only when at least one
    /// character was gathered.
    /// </summary>
    private void ShowCharacterGrid(int mode)
    {
        BattleInventoryControl battleInventoryControl = this;
        var enumerator = targetIcons.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var targetIcon = enumerator.Current;
            {
                if (targetIcon)
                {
                    Destroy(targetIcon.gameObject);
                }
            }
        }
        itemBlocker.SetActive(true);
        TargetPanel.SetActive(true);
        List<Character> characters = new List<Character>();
        if (mode == 0)
        {
            var playerAndNpcArray = cms.GetPlayerAndNpcArray();
            int i = 0;
            for (int iter_length = playerAndNpcArray.Length; i < iter_length; ++i)
            {
                var character = playerAndNpcArray[i];
                if (character)
                {
                    characters.Add(character);
                }
            }
        }
        else
        {
            if (mode == 1)
            {
                var mobArray = cms.GetMobArray();
                int i = 0;
                for (int iter_length = mobArray.Length; i < iter_length; ++i)
                {
                    var character = mobArray[i];
                    if (character)
                    {
                        characters.Add(character);
                    }
                }
            }
        }
        if (characters.Count > 0)
        {
            BattleIcon battleIcon = null;
            Item_ApplySyndrome item_ApplySyndrome = usingItem as Item_ApplySyndrome;
            Item_SyndromeCure item_SyndromeCure = usingItem as Item_SyndromeCure;
            Item_Medkit item_Medkit = usingItem as Item_Medkit;
            PlayerCharacter playerCharacter = null;
            // A new list replaces the old one, whose icons were destroyed above.
            targetIcons = new List<BattleIcon>();
            var iterator_enumerator_characters = characters.GetEnumerator();
            while (iterator_enumerator_characters.MoveNext())
            {
                var character = iterator_enumerator_characters.Current;
                if (character)
                {
                    playerCharacter = character as PlayerCharacter;
                    // Syndrome-applying items skip NPCs and, unless PrototypeCanUse is set,
                    // characters of the Prototype or Riggo class. Both class checks use the same
                    // flag.
                    if (playerCharacter && item_ApplySyndrome)
                    {
                        if (playerCharacter.isNPC || playerCharacter.isNpc)
                        {
                            continue;
                        }
                        if (!item_ApplySyndrome.PrototypeCanUse && playerCharacter.Class.InternalName == CharacterClass.ClassName.Prototype)
                        {
                            continue;
                        }
                        if (!item_ApplySyndrome.PrototypeCanUse && playerCharacter.Class.InternalName == CharacterClass.ClassName.Riggo)
                        {
                            continue;
                        }
                    }
                    
                    if (item_SyndromeCure && !item_SyndromeCure.CanBeUsedOn(character))
                    {
                        continue;
                    }
                    // Medkit targets come from the player-and-NPC list, so each one is cast to
                    // PlayerCharacter for this check.
                    if (item_Medkit && !item_Medkit.CanBeUsedOn((PlayerCharacter)character))
                    {
                        continue;
                    }
                    battleIcon = Instantiate<BattleIcon>(battleIconPrefab, transform.position, Quaternion.identity);
                    battleIcon.gameObject.name = character.DisplayName;
                    battleIcon.gameObject.transform.SetParent(targetIconGrid.transform);
                    battleIcon.BattleInventory = this;
                    // Icons are shown at three quarters size, and their local position is reset
                    // after parenting to the grid.
                    battleIcon.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
                    battleIcon.SetCharacter(character, false);
                    battleIcon.SetBattleSprite(character.GetBattleSprite());
                    battleIcon.SetHealthMax(character.hP_max);
                    battleIcon.SetHealthInstantly((int)character.GetHealth());
                    battleIcon.transform.localPosition = Vector3.zero;
                    targetIcons.Add(battleIcon);
                }
            }
            // The tip counts only characters that passed the filters, so a non-empty character
            // list can still report no valid targets.
            if (targetIcons.Count > 0)
            {
                targetSelectionTip.text = "Right-click a target to use " + usingItem.DisplayName + " on.";
            }
            else
            {
                targetSelectionTip.text = "No valid targets to use " + usingItem.DisplayName + " on.";
            }
            if (mode == 1)
            {
                battleInventoryControl.SetMobTargeting(false);
            }
        }
    }

    /// <summary>
    /// Works as a toggle: a second call closes the panel. Opening needs an active player character.
    /// It then turns off inspection, clears old target icons and the grid, and cancels any pending
    /// use. Only after that is the item panel activated, because CancelItemUse hides it.
    /// </summary>
    public virtual void OpenBattleInventory()
    {
        BattleInventoryControl battleInventoryControl = this;
        if (_isOpen)
        {
            DoClose();
        }
        else
        {
            if (!cms)
            {
                cms = CombatManager.GetInstance();
            }
            if (cms)
            {
                if (!cms.GetActiveCharacter())
                {
                    return;
                }
                if (cms.GetActiveCharacter().GetIsPlayer() == false)
                {
                    return;
                }
            }
            else
            {
                return;
            }
            cms.SetIsInspecting(false);
            _isOpen = true;
            StartCoroutine(battleInventoryControl.ResetTargeting());
            var enumerator = targetIcons.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var icon = enumerator.Current;
                {
                    if (icon)
                    {
                        Destroy(icon.gameObject);
                    }
                }
            }
            if (!playerInfo)
            {
                playerInfo = Game.GetPlayerInfo();
            }
            if (!_inventory)
            {
                _inventory = playerInfo.Inventory;
            }
            battleInventoryControl.ClearItemGrid();
            if (!ItemToolTip)
            {
                ItemToolTip = UIItem_Tooltip.GetInstance();
            }
            battleInventoryControl.CancelItemUse();
            cms.SetInCombatInventory(true);
            _item_panel.SetActive(true);
            if (cms.GetIsHacking())
            {
                _items = playerInfo.Inventory.DeckGetItems();
            }
            else
            {
                _items = playerInfo.Inventory.GetItems();
            }
            RefreshItemGrid();
            battleBlocker.SetActive(true);
        }
    }

    /// <summary>
    /// Ends the player's turn on the UI side: it closes the panel and locks both buttons until
    /// UnlockInventory.
    /// </summary>
    public virtual void TurnOver()
    {
        DoClose();
        LockInventory();
    }

    /// <summary>
    /// Restores the mob-targeting visuals hidden by ShowCharacterGrid before cancelling use and
    /// closing the panel.
    /// </summary>
    public virtual void DoClose()
    {
        BattleInventoryControl battleInventoryControl = this;
        battleInventoryControl.SetMobTargeting(true);
        battleInventoryControl.CancelItemUse();
        _item_panel.SetActive(false);
        _isOpen = false;
        StartCoroutine(battleInventoryControl.ResetTargeting());
    }

    /// <summary>
    /// Clears item targeting at once, then waits one frame before clearing ignoreMouseup. This
    /// keeps the flag set by BattleIconOver in force for the rest of the current frame.
    /// </summary>
    private IEnumerator ResetTargeting()
    {
        if (combatTargeting)
        {
            combatTargeting.CancelItemUse();
            combatTargeting.ClearElipseArray();
        }
        yield return null;
        if (combatTargeting)
        {
            combatTargeting.ignoreMouseup = false;
        }
    }

    public virtual void LockInventory()
    {
        _button_image.interactable = false;
        _etbutton.interactable = false;
    }

    public virtual void UnlockInventory()
    {
        isSkippingTurn = false;
        _button_image.interactable = true;
        _etbutton.interactable = true;
    }

    /// <summary>
    /// Ignores clicks unless an item is armed. Otherwise it runs the armed item on the clicked
    /// icon's character through the combat manager, at the ability's time-unit cost. It then lets
    /// the item update the inventory and disarms it.
    /// </summary>
    public virtual void BattleIconSelected(BattleIcon icon)
    {
        if (!IsUsingItem)
        {
            return;
        }
        if (combatTargeting)
        {
            combatTargeting.ResetActiveAbility(null);
        }
        targetCharacter = icon.character;
        ability_UseItem.SetCasterAndTarget(usingCharacter, targetCharacter);
        cms.DoAbilityUse(ability_UseItem, usingCharacter, targetCharacter, ability_UseItem.GetTuCost());
        usingItem.UsedInCombat(GetInventory());
        usingItem = null;
        IsUsingItem = false;
    }

    /// <summary>
    /// Shows the attack tooltip when a mob icon is hovered while an attack consumable is armed.
    /// Stats are refreshed for that target, the selection marker moves to the mob's hit effect
    /// projected to the screen through battleCam, and ignoreMouseup is set on CombatTargeting until
    /// ResetTargeting clears it.
    /// </summary>
    public virtual void BattleIconOver(BattleIcon icon)
    {
        if (icon && icon.GetCharacter() && icon.GetCharacter().GetIsMob() && ability_UseItem)
        {
            Item_Consumable_Combat_Attack item_Consumable_Combat_Attack = usingItem as Item_Consumable_Combat_Attack;
            if (item_Consumable_Combat_Attack && combatTargeting)
            {
                ability_UseItem.SetCasterAndTarget(usingCharacter, icon.GetCharacter());
                item_Consumable_Combat_Attack.SetStats();
                item_Consumable_Combat_Attack.GetAbility().SetCasterAndTarget(usingCharacter, icon.GetCharacter());
                combatTargeting.abilitySelect.transform.position = battleCam.WorldToScreenPoint(icon.GetCharacter().myHitFx.transform.position);
                combatTargeting.SetMobTarget(icon.GetCharacter());
                combatTargeting.GenerateTooltip(ability_UseItem, null);
                combatTargeting.ignoreMouseup = true;
            }
        }
    }

    public virtual bool GetIsUsingItem()
    {
        return IsUsingItem;
    }

    private void SetIsUsingItem(bool inUse)
    {
        IsUsingItem = inUse;
    }

    /// <summary>
    /// Fully resets an item choice. It clears the combat manager's tooltip message and time-unit
    /// arrow, then CancelUse destroys the target icons, hides all panels and blockers, leaves
    /// combat inventory mode and disarms the item.
    /// </summary>
    private void CancelItemUse()
    {
        BattleInventoryControl battleInventoryControl = this;
        battleInventoryControl.ClearUseMessage();
        cms.ResetTuArrow();
        battleInventoryControl.CancelUse();
    }

    private void CancelUse()
    {
        BattleInventoryControl battleInventoryControl = this;
        var enumerator = targetIcons.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var targetIcon = enumerator.Current;
            {
                if (targetIcon)
                {
                    Destroy(targetIcon.gameObject);
                }
            }
        }
        battleBlocker.SetActive(false);
        cms.SetInCombatInventory(false);
        itemBlocker.SetActive(false);
        TargetPanel.SetActive(false);
        _item_panel.SetActive(false);
        targetCharacter = null;
        battleInventoryControl.SetIsUsingItem(false);
        StartCoroutine(battleInventoryControl.ResetTargeting());
    }

    private void ShowUseMessage(string message)
    {
        cms.mobTooltipText.text = message;
        cms.mobTooltip.SetActive(true);
    }

    private void ClearUseMessage()
    {
        cms.mobTooltipText.text = string.Empty;
        cms.mobTooltip.SetActive(false);
    }

    /// <summary>
    /// Finds the scene's component on the first call and caches it. If none exists it logs an
    /// error, returns null and searches again on the next call.
    /// </summary>
    public static BattleInventoryControl GetInstance()
    {
        if (_instance == null)
        {
            _instance = (BattleInventoryControl)FindObjectOfType(typeof(BattleInventoryControl));
            if (_instance == null)
            {
                Debug.LogError("BattleInventoryControl.GetInstance(): No BattleInventoryControl component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
            }
        }
        return _instance;
    }
}
