/*
 * Shows one inventory item in Unity UI fields and builds a coloured list of stat differences
 * against the gear a character has equipped. SetItem stores the item and calls Refresh, which
 * writes either crate text or the item's name, type, stats, description, upgrades, sell value,
 * flavour text and a right-click prompt kept in tooltipTag. MakeTooltip clears and refreshes this
 * view, then passes item, character, crate and position to the shared UIItem_Tooltip and shows it.
 * CompareStats caches the target's gear and sends the item to per-type Compare_ methods, which
 * share the delta and amount fields and append lines through AddCompareItem.
 */
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// Every display reference is optional, and most blocks in Refresh and Clear test their own
/// reference before use, so a prefab can wire only the fields it shows; subclasses change behaviour
/// by overriding the virtual members.
/// </summary>
[Serializable]
public class UIItem : MonoBehaviour
{
	public ItemIcon IconImage;
	public Image PipImage;
	public Text NameText;
	/// <summary>
	/// When true, Refresh writes the upper-cased display name instead of passing the name through
	/// TextFormatter.AddRarityColorPrefix.
	/// </summary>
	public bool NameIsAllCaps;
	public Text TypeText;
	public Text ReqLevel;
	public Text PrimaryStatText;
	public Text SubStatText;
	public Text DescriptionText;
	public Text UpgradeHeaderText;
	public Text UpgradeDetailsText;
	public Text SellValueText;
	public Text SellValueAmount;
	public GameObject SellValueIcon;
	public Image SellValueImage;
	/// <summary>
	/// Shared tooltip panel; when unassigned, MakeTooltip, hideTooltip, Refresh, Clear,
	/// CompareStats and BuildUpgradeDescription fetch it lazily from UIItem_Tooltip.GetInstance, so
	/// it stays null if that returns no instance.
	/// </summary>
	public UIItem_Tooltip itemTooltip;
	public RectTransform iconRect;

	/// <summary>
	/// Item this view shows, written by SetItem; a null item makes Refresh fall back to Clear.
	/// </summary>
	protected InventoryItem _item;
	/// <summary>
	/// Character whose class decides equipability and whose gear CompareStats compares against; set
	/// by setCharacter and by MakeTooltip from the party's active character, and replaced by the
	/// hack program in CompareStats when the compared item carries the HACK_UTILITY tag.
	/// </summary>
	protected PlayerCharacter _activeCharacter;
	public Text FlavorText;
	public Text currentlyEquipped;
	public GameObject SpacerMiddle;
	public UI_CharacterStats statPanel;
	/// <summary>
	/// Number of lines already written to replace_content; AddCompareItem puts a newline before
	/// every line after the first, and CompareStats resets it to zero before each comparison.
	/// </summary>
	int compareItemCount;
	public Text RightMousePrompt;

	/// <summary>
	/// Right-click prompt text. Refresh only fills it while it equals string.Empty, so whatever
	/// wrote it first, including the cannot-equip message from CompareStats, stays; Clear does not
	/// reset it.
	/// </summary>
	public string tooltipTag = string.Empty;

	//--header and content of the stat comparison block
	public Text replace_header;
	public Text replace_content;

	/// <summary>
	/// Drag helper that receives DragDestroyed when this view is destroyed while the game is not
	/// quitting.
	/// </summary>
	public UIItemDraggable callback;

	public Button DisplayButton;
	public Image DisplayFrame;
	public Button DisplayOverlay;

	//--the character whose equipment the stat comparison is made against
	private PlayerCharacter targetCharacter;

	//--BY DEFAULT do display this item's stat comparisons 
	public bool DoStatCompare = true;

	public float extraOffsetX;
	public float extraOffsetY;

	/// <summary>
	/// Separator counter for DescriptionText, used by AddDescriptionItem the same way
	/// compareItemCount is used for the comparison block.
	/// </summary>
	int descriptionItemCount;
	/// <summary>
	/// delta and amount are scratch values shared by all Compare_ methods; each branch writes them
	/// before reading, so their values carry no meaning between calls.
	/// </summary>
	float delta;
	float amount;
	/// <summary>
	/// Target character's equipped shield and armor, cached by CompareStats before any Compare_
	/// call; Compare_ShieldBlock and Compare_ShieldCharges read shield and Compare_ArmorBlock reads
	/// armor, so those methods depend on CompareStats having run first.
	/// </summary>
	Item_Shield shield;
	Item_Weapon weapon;
	Item_Armor armor;

	/// <summary>
	/// Prefab instantiated by CrateThisItem when the item is crated; with no prefab the crate stays
	/// unset and DoCrateTooltip shows no cost or loot prompt.
	/// </summary>
	public GameObject cratePrefab;
	public UICrate crate;
	public UIBackpack uiBackpack;
	/// <summary>
	/// Cached in Awake so FadeIcon can change the alpha of the whole view at once.
	/// </summary>
	protected CanvasGroup canvasGroup;

	//--Sprite of our special currency type icon. Assigned in editor
	public Sprite specialCurrencySprite;
	//--SECOND PART of the special cash cost display, such as "FP" or "TBs" or "Argonite" depending on currency type.  Edit in editor if you want. Useless if above is null
	public string specialCurrencyText;
	//--BY DEFAULT is a GC image for NC. Stored in this script needed for Intel Group Vendor sales
	public Sprite defaultCredIcon;
	// Auction menu is needed if this object role is within the Auction, so that its "status impact" can happen
	[HideInInspector]
	public Menu_Auction auctionMenu;

	//--obsolete after MSHD
	public Transform posRightLocator;
	//--ditto
	public Transform posLeftLocator;
    //--for the UI Inspect button
    public GameObject inspect;
    /// <summary>
    /// Label for the charge count, written by ChargeDisplay as x followed by the number.
    /// </summary>
    public Text chargeText;
	/// <summary>
	/// True when the shown item carries HACK_UTILITY; MakeTooltip sets it, and Refresh and
	/// CompareStats then switch wording to loaded instead of equipped, skip the description and
	/// sub-stat text, and route comparisons through Compare_Utility.
	/// </summary>
	public bool isUtility;
	/// <summary>
	/// When true, SetItem registers this view on the item through SetUiItem, which is how
	/// CompareStats can later read the hovered item's own DoStatCompare flag through item.uiItem.
	/// </summary>
	public bool setUiItemControl = true;

    /// <summary>
    /// Writes the remaining charges, for example x3 for three charges; with zero or fewer charges,
    /// or no label, the label keeps its previous text, since nothing here or in Clear empties it.
    /// </summary>
    protected virtual void ChargeDisplay() {
        if (chargeText != null && GetItem() != null && GetItem().GetCharges() > 0)
        {
			chargeText.text = "x" + GetItem().GetCharges();
		}
    }

	// Use this for initialization
	public virtual void Awake()
	{
		// GetComponent returns null when the object has no CanvasGroup, and FadeIcon then does
		// nothing.
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// Sets the cached CanvasGroup's alpha, for example 0.5 to draw the view half transparent;
	/// without a CanvasGroup the call has no effect.
	/// </summary>
	public virtual void FadeIcon(float a)
	{
		if (canvasGroup) { canvasGroup.alpha = a; }
	}

	/// <summary>
	/// Crate accessors and the un-crate hook are virtual so subclasses can reroute them; UnCrated
	/// only rebuilds the backpack grid when a backpack is linked.
	/// </summary>
	public virtual UICrate GetCrate() { return crate; }
	public virtual void SetCrate(UICrate c) { crate = c; }
	public virtual void UnCrated() { if (uiBackpack) { uiBackpack.RefreshItemGrid(); } }

	/// <summary>
	/// This is called when the cursor moves over an item -- it brings up the tooltips
	/// </summary>
	public virtual void MakeTooltip()
	{
		// Items tagged NULL_ITEM never open a tooltip. For any other item isUtility is recomputed
		// from the HACK_UTILITY tag on every hover, so a view reused for different items picks up
		// the right mode; with no item the old flag is kept and an empty tooltip is still shown.
		if (_item) {
            if (_item.HasTag("NULL_ITEM")) { return; }
            isUtility = _item.HasTag("HACK_UTILITY");
        }

		if (!itemTooltip) {
			itemTooltip = UIItem_Tooltip.GetInstance();
		}

        // If item tooltip is active, set item and associated data
        if (itemTooltip != null)
        {
            // Marks the tooltip for compare if the targeted item is a utility being hovered in the chassis inspect
            itemTooltip.isUtility = isUtility;

            // The tooltip receives the item, then the character, and only then its Refresh, so its
            // layout is built from the current pair.
            itemTooltip.SetItem(_item);
            // The character is only updated when the party's AllCharacters is non-null; otherwise
            // _activeCharacter keeps whatever setCharacter last stored.
            if (Game.GetPlayerInfo().Party.AllCharacters != null)
            {
                itemTooltip.setCharacter(Game.GetPlayerInfo().Party.GetActiveCharacter());
                _activeCharacter = Game.GetPlayerInfo().Party.GetActiveCharacter();
            }

            // Clearing first matters because Refresh mostly just switches fields on when they have
            // content; without Clear, a field shown for the previous item would stay visible for
            // an item that has nothing for it.
            itemTooltip.Clear();
            this.Clear();
            this.Refresh();

            //--You should in most cases be able to ignore this, we don't use it anymore
            if (specialCurrencySprite)
            {
                // The special currency settings are copied to the shared tooltip only when a
                // sprite is assigned; otherwise the tooltip keeps whatever values it already held.
                itemTooltip.specialCurrencySprite = specialCurrencySprite;
                itemTooltip.specialCurrencyText = specialCurrencyText;
            };

            // Refresh the tooltip
            itemTooltip.SetCrate(crate);
            // SetCrate runs before the tooltip's Refresh so that refresh sees this view's crate,
            // which may be null.
            itemTooltip.Refresh();

            // Records this view's world position for the tooltip's placement; the two locators
            // below are passed through even when null.
            itemTooltip.icon_Pos = transform.position;

            //--custom locator positions if this tooltip originates from the Nomad
            itemTooltip.posRightLocator = posRightLocator;
            itemTooltip.posLeftLocator = posLeftLocator;

            itemTooltip.showTooltip();
        }
    }

	/// <summary>
	/// Hides and empties the shared tooltip; unlike MakeTooltip it leaves this view's own fields
	/// untouched.
	/// </summary>
	public virtual void hideTooltip() {
		// Revert item tooltip to default (active character) data
		if (!itemTooltip) { itemTooltip = UIItem_Tooltip.GetInstance(); }
		if (itemTooltip != null) { itemTooltip.hideTooltip(); itemTooltip.Clear(); }
	}


	/// <summary>
	/// Order matters: the item is stored and registered on the InventoryItem before Refresh runs,
	/// because Refresh reads _item. Passing null skips registration, and Refresh then clears the
	/// view.
	/// </summary>
	public virtual void SetItem(InventoryItem item) { _item = item; if (_item && setUiItemControl) _item.SetUiItem(this); Refresh(); }
	public virtual InventoryItem GetItem() { return _item; }

	/// <summary>
	/// Empties the comparison header and content without hiding them, whereas Clear hides both and
	/// empties only the content.
	/// </summary>
	public virtual void ResetStatCompare()
	{
		if (replace_header) { replace_header.text = string.Empty; }
		if (replace_content) { replace_content.text = string.Empty; }
	}

	/// <summary>
	/// Appends one comparison line, or drops it when DoStatCompare is false. It writes to
	/// replace_content directly, relying on CompareStats having checked that reference. Example:
	/// with one line already written, the next call adds a newline and then its text, and the count
	/// becomes 2.
	/// </summary>
	void AddCompareItem(string i)
	{
		if(DoStatCompare == false){ return; }
		//--set amount until resetcompare()
		if (compareItemCount > 0) { replace_content.text += "\n"; }
		replace_content.text += i;
		compareItemCount++;
	}

	/// <summary>
	/// Builds the stat comparison for item against the matching slot of the active character, or of
	/// the hack program for utilities. A series of early returns forbids the comparison; otherwise
	/// gear is cached, header and content reset, the slot-specific Compare_ methods append lines,
	/// and the block is shown only if a line was written.
	/// </summary>
	public virtual void CompareStats(InventoryItem item)
	{
		//-----------------------------------
		//--Conditions to FORBID a comparison:

		//--No comparisons while the active character is an NPC
		bool npcCanShowCompare = true;
		// npcCanShowCompare is true, so this returns whenever an active character is set and its
		// isNPC flag is true.
		if (_activeCharacter && _activeCharacter.isNPC == npcCanShowCompare) { return; }

		// With a null item these checks are skipped, and the compare block below does nothing
		// either because it also requires item.
		if (item){
			//--Statless
			if (item as Item_Consumable_Explore) { return; }

			// Utilities are compared against the hack program, which becomes the "active character"
			if (item.HasTag("HACK_UTILITY")) setCharacter(Game.GetPlayerInfo().GetHackProgram());

			//--You've gotta be able to equip it
			if (
				!item.GetIsCrated()
				&& _activeCharacter
				&& _activeCharacter.Class
				&& !_activeCharacter.Class.CanEquip(item)
			)
			{
				// The cannot-equip message goes into tooltipTag, and since Refresh only fills an
				// empty tooltipTag it keeps this text. The Requires suffix is added only when the
				// item names a required class that is set, not Null, and different from the
				// character's own class.
				if (!_activeCharacter.Class.CanEquip(item))
				{
					tooltipTag = _activeCharacter.GetName() + " cannot equip this item";
					if (item.RequiredClass != default(CharacterClass.ClassName) && item.RequiredClass != CharacterClass.ClassName.Null && item.RequiredClass != _activeCharacter.Class.InternalName) tooltipTag += "\nRequires " + item.RequiredClass;
				}
				return;
			}

			//--The hovered item's own UI may switch comparisons off
			if (item.uiItem && item.uiItem.DoStatCompare == false)
			{
				return;
			}

			//--No stats for enhancements
			if(item.GetItemTypeText().Contains("Enhancement")){return;}
		}

		//--Reset Tooltip
		if (!itemTooltip) { itemTooltip = UIItem_Tooltip.GetInstance(); }
		//--Compare logic
		if (
			replace_header
			&& replace_content
			&& item
			&& _activeCharacter
		)
		{
			//--Only one conditional alters the appearance of the tooltip at a time
			if (RightMousePrompt) {
				// The right-click prompt is hidden while a comparison is built, so only the
				// comparison changes the tooltip's look.
				RightMousePrompt.text = string.Empty;
				RightMousePrompt.gameObject.SetActive(false);
			}

			// targetCharacter is cleared for HACK_INSTALLER items and for junk while isUtility is
			// set; && binds tighter than ||, so the installer test applies whether or not
			// isUtility is set. With no target nothing below runs and the block keeps its previous
			// visibility.
			targetCharacter = _activeCharacter;
			//--Installers and junk utilities have nothing to be compared against
			if(item.HasTag("HACK_INSTALLER") || isUtility == true && item.Type == InventoryItem.ItemType.Junk)
				targetCharacter = null;

			if (targetCharacter != null)
			{
				// Resets the scratch values and caches the target's shield, armor and weapon
				// before any Compare_ call, because Compare_ArmorBlock, Compare_ShieldBlock and
				// Compare_ShieldCharges read these fields.
				delta = 0;
				amount = 0;
				shield = targetCharacter.Inventory.GetShield();
				armor = targetCharacter.Inventory.GetArmor();
				weapon = targetCharacter.Inventory.GetWeapon();

				// Both separator counters restart at zero so the first line written has no leading
				// newline.
				compareItemCount = 0;
				descriptionItemCount = 0;
				// The header names the target character for equipment and uses generic loaded
				// wording for utilities; its leading newline separates it from the text above.
				if (!isUtility) replace_header.text = "\nStat changes if <color=white>" + targetCharacter.GetName() + "</color> equips this item : ";
				else replace_header.text = "\nStat changes if loaded : ";
				replace_content.text = string.Empty;

				// equippedItem stays null for item types outside the four equipment slots, which
				// makes every compare below skip.
				InventoryItem equippedItem = null;

				InventoryItem.ItemType itemType = item.Type;
				// For equipment, health is compared once through Compare_Health and then the
				// type-specific method runs; an empty slot skips both, so an item for an empty
				// slot shows no comparison lines. Utilities skip this pair and are handled after
				// the switch.
				switch (itemType)
				{
					case InventoryItem.ItemType.Weapon:
						equippedItem = targetCharacter.Inventory.GetWeapon();
						if (!isUtility && equippedItem != null) {
							Compare_Health(item, equippedItem);
							// The as-casts give the type-specific methods typed access;
							// Compare_Weapon uses members such as Category, Accuracy and TUCost
							// that only Item_Weapon offers.
							Compare_Weapon(item as Item_Weapon, equippedItem as Item_Weapon);
						}
						break;
					case InventoryItem.ItemType.Shield:
						equippedItem = targetCharacter.Inventory.GetShield();
						if (!isUtility && equippedItem != null) {
							Compare_Health(item, equippedItem);
							Compare_Shield(item as Item_Shield, equippedItem as Item_Shield);
						}
						break;
					case InventoryItem.ItemType.Armor:
						equippedItem = targetCharacter.Inventory.GetArmor();
						if (!isUtility && equippedItem != null) {
							Compare_Health(item, equippedItem);
							Compare_Armor(item as Item_Armor, equippedItem as Item_Armor);
						}
						break;
					case InventoryItem.ItemType.Accessory:
						equippedItem = targetCharacter.Inventory.GetAccessory();
						if (!isUtility && equippedItem != null) {
							Compare_Health(item, equippedItem);
							Compare_Accessory(item as Item_Accessory, equippedItem as Item_Accessory);
						}
						break;
				}
				// Utilities are compared against whatever equipment slot matched above
				if (isUtility && equippedItem != null) {
					// Utilities compare six raw modifiers under hack labels against the item in
					// the slot matched by the switch.
					Compare_Utility(item, equippedItem);
				}

				//--Make visible if currently not visible due to changes
				if (replace_content.text.Length > 0)
				{
					// The block is only switched on when lines were added; with no differences it
					// stays as Clear left it.
					replace_header.gameObject.SetActive(true);
					replace_content.gameObject.SetActive(true);
				}
			}
		}
	}
	//-----------------------------COMPARE FUNCTIONS---------------------
	#region compare_Utility
	void Compare_Utility(InventoryItem item, InventoryItem equippedItem)
	{
		//--(Health)
		if (item.Mod_Health != equippedItem.Mod_Health)
		{
			// Each stat follows one pattern: when the values differ, the larger minus the smaller
			// is rounded and printed with + in the gain colour or - in the loss colour. Unlike
			// Compare_Health, Mod_Health is printed as raw points, not a percent. Example: 12.6
			// against 10 gives delta 2.6, rounded to 3, shown as +3 Hardening Points.
			if (item.Mod_Health > equippedItem.Mod_Health)
			{
				delta = item.Mod_Health - equippedItem.Mod_Health;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(delta) + " Hardening Points</color>");
			}
			else
			{
				delta = equippedItem.Mod_Health - item.Mod_Health;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(delta) + " Hardening Points</color>");
			}
		}
		//--(Threat)
		if (item.Mod_Threat != equippedItem.Mod_Threat)
		{
			// A higher Mod_Threat counts as a gain here and is shown under the Masking Points
			// label.
			if (item.Mod_Threat > equippedItem.Mod_Threat)
			{
				delta = item.Mod_Threat - equippedItem.Mod_Threat;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(delta) + " Masking Points</color>");
			}
			else
			{
				delta = equippedItem.Mod_Threat - item.Mod_Threat;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(delta) + " Masking Points</color>");
			}
		}
		//--(Damage)
		if (item.Mod_Damage != equippedItem.Mod_Damage)
		{
			if (item.Mod_Damage > equippedItem.Mod_Damage)
			{
				delta = item.Mod_Damage - equippedItem.Mod_Damage;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(delta) + " Power</color>");
			}
			else
			{
				delta = equippedItem.Mod_Damage - item.Mod_Damage;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(delta) + " Power</color>");
			}
		}
		//--(Crit)
		if (item.Mod_Crit != equippedItem.Mod_Crit)
		{
			if (item.Mod_Crit > equippedItem.Mod_Crit)
			{
				delta = item.Mod_Crit - equippedItem.Mod_Crit;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(delta) + " Crit Rating</color>");
			}
			else
			{
				delta = equippedItem.Mod_Crit - item.Mod_Crit;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(delta) + " Crit Rating</color>");
			}
		}
		//--(Dodge)
		if (item.Mod_Dodge != equippedItem.Mod_Dodge)
		{
			if (item.Mod_Dodge > equippedItem.Mod_Dodge)
			{
				delta = item.Mod_Dodge - equippedItem.Mod_Dodge;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(delta) + " Evade Rating</color>");
			}
			else
			{
				delta = equippedItem.Mod_Dodge - item.Mod_Dodge;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(delta) + " Evade Rating</color>");
			}
		}
		//--(Armor Block)
		if (item.Mod_ArmorBlock != equippedItem.Mod_ArmorBlock)
		{
			// ArmorBlock here shows only the rounded raw difference, without the damage estimate
			// that Compare_ArmorBlock adds from the cached armor.
			if (item.Mod_ArmorBlock > equippedItem.Mod_ArmorBlock)
			{
				delta = item.Mod_ArmorBlock - equippedItem.Mod_ArmorBlock;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(delta) + " Defense Rating</color>");
			}
			else
			{
				delta = equippedItem.Mod_ArmorBlock - item.Mod_ArmorBlock;
				delta = Mathf.Round(delta);
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(delta) + " Defense Rating</color>");
			}
		}
	}
	#endregion compare_Utility

	#region compare_Weapon
	/// <summary>
	/// Compares weapon-only stats first, then calls the shared COMPARE_SUBS methods for modifiers
	/// any item can carry. Average damage is printed unrounded, with the hovered item's value
	/// before vs. and the equipped value after. Example: 12.5 against 10 gives 12.5 Damage vs. 10
	/// Damage in the gain colour.
	/// </summary>
	void Compare_Weapon(Item_Weapon item, Item_Weapon equippedItem) {
		//---------Damage
		float itemAvgDmg = item.GetAverageDamage();
		float equippedAvgDmg = equippedItem.GetAverageDamage();

		if (itemAvgDmg != equippedAvgDmg)
		{
			if (itemAvgDmg > equippedAvgDmg)
			{
				AddCompareItem("<color=#76ed39>" + itemAvgDmg + " Damage</color> vs. <color=#BFBFBF>" + equippedAvgDmg + " Damage</color>");
			}
			else
			{
				AddCompareItem("<color=#d03536>" + itemAvgDmg + " Damage</color> vs. <color=#BFBFBF>" + equippedAvgDmg + " Damage</color>");
			}
		}

		//--ElementType
		if (item.elementType != equippedItem.elementType)
		{
			// Switching to Physical shows a loss, switching from Physical shows a gain, and
			// switching between two non-Physical types shows one combined gain-and-loss line; when
			// the types differ exactly one of the three tests passes.
			if (item.elementType == ElementType.Physical) AddCompareItem("<color=#d03536>Lose " + equippedItem.elementType + " Damage</color>");
			if (equippedItem.elementType == ElementType.Physical) AddCompareItem("<color=#76ed39>Gain " + item.elementType + " Damage</color>");
			if (item.elementType != ElementType.Physical && equippedItem.elementType != ElementType.Physical) AddCompareItem("<color=#76ed39>Gain " + item.elementType + " Damage</color> vs.<color=#d03536> Lose " + equippedItem.elementType + " Damage</color>");
		}
		//--SMG Armor Shred 0.xx 
		if (item.Category == Item_Weapon.WeaponCategory.SMG && item.Mod_ArmorDestroy != equippedItem.Mod_ArmorDestroy)
		{
			// Category lines check only the hovered weapon's Category. Fraction stats such as this
			// one are scaled by 100: 0.25 against 0.1 gives delta 0.15, shown as SMG : +15% Armor
			// Shredder.
			if (item.Mod_ArmorDestroy > equippedItem.Mod_ArmorDestroy)
			{
				delta = item.Mod_ArmorDestroy - equippedItem.Mod_ArmorDestroy;
				AddCompareItem("<color=#76ed39>SMG : +" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Armor Shredder</color>");
			}
			else
			{
				delta = equippedItem.Mod_ArmorDestroy - item.Mod_ArmorDestroy;
				AddCompareItem("<color=#d03536>SMG : -" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Armor Shredder</color>");
			}
		}
		//--Melee shield Pierce -0.xx
		if (item.Category == Item_Weapon.WeaponCategory.Melee && item.Mod_ShieldPierce != equippedItem.Mod_ShieldPierce)
		{
			if (item.Mod_ShieldPierce > equippedItem.Mod_ShieldPierce)
			{
				delta = item.Mod_ShieldPierce - equippedItem.Mod_ShieldPierce;
				AddCompareItem("<color=#76ed39>Melee Weapon : +" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Shield Pierce</color>");
			}
			else
			{
				delta = equippedItem.Mod_ShieldPierce - item.Mod_ShieldPierce;
				AddCompareItem("<color=#d03536>Melee Weapon : -" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Shield Pierce</color>");
			}
		}

		// pistol zero 0
		if (item.Category == Item_Weapon.WeaponCategory.Pistol && item.Mod_Zeroing != equippedItem.Mod_Zeroing)
		{
			// Pistol Zeroing is already in percent points and is printed without scaling; the
			// generic Compare_Zeroing near the end skips pistols so it is not listed twice.
			if (item.Mod_Zeroing > equippedItem.Mod_Zeroing)
			{
				delta = item.Mod_Zeroing - equippedItem.Mod_Zeroing;
				AddCompareItem("<color=#76ed39>Pistol : +" + Mathf.Round(Mathf.Abs(delta)) + "% Zeroing</color>");
			}
			else
			{
				delta = equippedItem.Mod_Zeroing - item.Mod_Zeroing;
				AddCompareItem("<color=#d03536>Pistol : -" + Mathf.Round(Mathf.Abs(delta)) + "% Zeroing</color>");
			}
		}
		//--Shotgun Critical Damage -0.xx
		if (item.Category == Item_Weapon.WeaponCategory.Shotgun && item.Mod_CritDamage != equippedItem.Mod_CritDamage)
		{
			if (item.Mod_CritDamage > equippedItem.Mod_CritDamage)
			{
				delta = item.Mod_CritDamage - equippedItem.Mod_CritDamage;
				AddCompareItem("<color=#76ed39>Shotgun : +" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Critical Damage</color>");
			}
			else
			{
				delta = equippedItem.Mod_CritDamage - item.Mod_CritDamage;
				AddCompareItem("<color=#d03536>Shotgun : -" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Critical Damage</color>");
			}
		}
		//--Rifle shield breaker 0.XX
		if (item.Category == Item_Weapon.WeaponCategory.Rifle && item.Mod_ShieldBreaker != equippedItem.Mod_ShieldBreaker)
		{
			if (item.Mod_ShieldBreaker > equippedItem.Mod_ShieldBreaker)
			{
				// Shield Breaker and Guidance print the raw difference without rounding, so a
				// difference of 0.5 appears as 0.5.
				delta = item.Mod_ShieldBreaker - equippedItem.Mod_ShieldBreaker;
				AddCompareItem("<color=#76ed39>Rifle : +" + delta + " Shield Breaker</color>");
			}
			else
			{
				delta = equippedItem.Mod_ShieldBreaker - item.Mod_ShieldBreaker;
				AddCompareItem("<color=#d03536>Rifle : -" + delta + " Shield Breaker</color>");
			}
		}
		//--Heavy Guidance 0 / - .XXX
		if (item.Category == Item_Weapon.WeaponCategory.Heavy && item.Mod_Hyperburst != equippedItem.Mod_Hyperburst)
		{
			if (item.Mod_Hyperburst > equippedItem.Mod_Hyperburst)
			{
				delta = item.Mod_Hyperburst - equippedItem.Mod_Hyperburst;
				AddCompareItem("<color=#76ed39>Heavy Weapon : +" + delta + "% Guidance</color>");
			}
			else
			{
				delta = equippedItem.Mod_Hyperburst - item.Mod_Hyperburst;
				AddCompareItem("<color=#d03536>Heavy Weapon : -" + delta + "% Guidance</color>");
			}
		}
		//---------------------------Accuracy
		if (item.Accuracy != equippedItem.Accuracy)
		{
			// Accuracy and CriticalChance are the weapon's own base values in percent points,
			// printed without scaling, unlike the Mod_Crit fraction that Compare_Crit scales by
			// 100.
			if (item.Accuracy > equippedItem.Accuracy)
			{
				delta = item.Accuracy - equippedItem.Accuracy;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(delta) + "% Accuracy" + "</color>");
			}
			else
			{
				delta = equippedItem.Accuracy - item.Accuracy;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(delta) + "% Accuracy" + "</color>");
			}
		}
		//--Crit
		if (item.CriticalChance != equippedItem.CriticalChance)
		{
			if (item.CriticalChance > equippedItem.CriticalChance)
			{
				delta = item.CriticalChance - equippedItem.CriticalChance;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta)) + "% Critical Hit" + "</color>");
			}
			else
			{
				delta = equippedItem.CriticalChance - item.CriticalChance;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta)) + "% Critical Hit" + "</color>");
			}
		}
		//--TU Cost: a higher cost is bad, so the larger item stat is shown red
		if (item.TUCost != equippedItem.TUCost)
		{
			if (item.TUCost > equippedItem.TUCost)
			{
				delta = item.TUCost - equippedItem.TUCost;
				AddCompareItem("<color=#d03536>+" + Mathf.Abs(delta) + " Time Units</color>");
			}
			else
			{
				delta = equippedItem.TUCost - item.TUCost;
				AddCompareItem("<color=#76ed39>-" + Mathf.Abs(delta) + " Time Units</color>");
			}
		}

		//--------------------------------
		Compare_DamageResist(item, equippedItem);
		// The shared checks run in this order, which is the order their lines appear; each adds a
		// line only when the two items differ on that modifier.
		Compare_Dodge(item, equippedItem);
		// Pistols skip the generic Zeroing line because the pistol block above already printed it
		// with a Pistol prefix.
		if (item.Category != Item_Weapon.WeaponCategory.Pistol)
			Compare_Zeroing(item, equippedItem);
		Compare_Initiative(item, equippedItem);
		Compare_ArmorBlock(item, equippedItem);
		Compare_ShieldBlock(item, equippedItem);
		Compare_ShieldCharges(item, equippedItem);
		Compare_Resistances(item, equippedItem);
		Compare_DamageResist(item, equippedItem);
		Compare_CritResist(item, equippedItem);
		Compare_StunResist(item, equippedItem);
		Compare_FearResist(item, equippedItem);
		Compare_Treasure(item, equippedItem);
		Compare_Exp(item, equippedItem);
		Compare_Threat(item, equippedItem);
		Compare_Evasion(item, equippedItem);
	}
	#endregion compare_weapon

	#region compare_Shield
	/// <summary>
	/// Compares shields: damage absorb, the shield-only modifiers, capacity, then the shared
	/// modifier checks. Category names are mapped to the display words used in the Empower, Regen
	/// and Safeguard lines; gain lines mostly use the hovered shield's word and loss lines the
	/// equipped shield's.
	/// </summary>
	void Compare_Shield(Item_Shield item, Item_Shield equippedItem)
	{
		//--custom header shortenings
		string headerShortenings = item.Category.ToString();
		// Only Lite, Medium and Heavy have display words; any other category yields an empty word,
		// leaving the category out of the line.
		switch (headerShortenings)
		{
			case "Lite": headerShortenings = "Light"; break;
			case "Medium": headerShortenings = "Tactical"; break;
			case "Heavy": headerShortenings = "Heavy"; break;
			default: headerShortenings = string.Empty; break;
		}
		string equipheaderShortenings = equippedItem.Category.ToString();
		switch (equipheaderShortenings)
		{
			case "Lite": equipheaderShortenings = "Light"; break;
			case "Medium": equipheaderShortenings = "Tactical"; break;
			case "Heavy": equipheaderShortenings = "Heavy"; break;
			default: equipheaderShortenings = string.Empty; break;
		}
		//-----------Damage Absorb--XX
		if (item.GetDamageAbsorb(targetCharacter) != equippedItem.GetDamageAbsorb(targetCharacter))
		{
			// GetDamageAbsorb takes targetCharacter, so both absorb values depend on that
			// character, which CompareStats sets before calling; rounding applies to the displayed
			// difference only.
			if (item.GetDamageAbsorb(targetCharacter) > equippedItem.GetDamageAbsorb(targetCharacter))
			{
				delta = item.GetDamageAbsorb(targetCharacter) - equippedItem.GetDamageAbsorb(targetCharacter);
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta)) + " Shield Damage Absorb</color>");
			}
			else
			{
				delta = equippedItem.GetDamageAbsorb(targetCharacter) - item.GetDamageAbsorb(targetCharacter);
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta)) + " Shield Damage Absorb</color>");
			}
		}
		//-----------Shield Power
		if (item.Mod_ShieldPower != equippedItem.Mod_ShieldPower)
		{
			if (item.Mod_ShieldPower > equippedItem.Mod_ShieldPower)
			{
				delta = item.Mod_ShieldPower - equippedItem.Mod_ShieldPower;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Empower from " + headerShortenings + " Shield</color>");
			}
			else
			{
				delta = equippedItem.Mod_ShieldPower - item.Mod_ShieldPower;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Empower from " + equipheaderShortenings + " Shield</color>");
			}
		}
		//Shield Recharge
		if (item.Mod_ShieldRegen != equippedItem.Mod_ShieldRegen)
		{
			// A zero regen on either side is treated as the stat being gained or lost outright,
			// and the nonzero side's value is shown. When both have regen, a higher value gets the
			// loss colour: Refresh describes this value as the Time Units needed to regenerate a
			// charge, so more is slower. Example: 4 against 3 shows +1 in the loss colour.
			if (equippedItem.Mod_ShieldRegen == 0)
			{
				AddCompareItem("<color=#76ed39>" + Mathf.Round(Mathf.Abs(item.Mod_ShieldRegen)) + " Time Unit Regen from " + headerShortenings + " Shield</color>");
			}
			else if (item.Mod_ShieldRegen == 0)
			{
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(equippedItem.Mod_ShieldRegen)) + " Time Unit Regen from " + equipheaderShortenings + " Shield</color>");
			}
			else
			{
				if (item.Mod_ShieldRegen > equippedItem.Mod_ShieldRegen)
				{
					delta = item.Mod_ShieldRegen - equippedItem.Mod_ShieldRegen;
					AddCompareItem("<color=#d03536>+" + Mathf.Round(Mathf.Abs(delta)) + " Time Unit Regen from " + equipheaderShortenings + " Shield</color>");
				}
				else
				{
					delta = equippedItem.Mod_ShieldRegen - item.Mod_ShieldRegen;
					AddCompareItem("<color=#76ed39>-" + Mathf.Round(Mathf.Abs(delta)) + " Time Unit Regen from " + headerShortenings + " Shield</color>");
				}
			}
		}
		//Shield Guard
		if (item.Mod_ShieldGuard != equippedItem.Mod_ShieldGuard)
		{
			if (item.Mod_ShieldGuard > equippedItem.Mod_ShieldGuard)
			{
				delta = item.Mod_ShieldGuard - equippedItem.Mod_ShieldGuard;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Safeguard from " + headerShortenings + " Shield</color>");
			}
			else
			{
				delta = equippedItem.Mod_ShieldGuard - item.Mod_ShieldGuard;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Safeguard from " + equipheaderShortenings + " Shield</color>");
			}
		}
		//Max Capacity
		if (item.MaxCapacity != equippedItem.MaxCapacity)
		{
			if (item.MaxCapacity > equippedItem.MaxCapacity)
			{
				delta = item.MaxCapacity - equippedItem.MaxCapacity;
				// MaxCapacity is a base shield stat, compared as raw charges without rounding.
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(delta) + " Shield Charges</color>");
			}
			else
			{
				delta = equippedItem.MaxCapacity - item.MaxCapacity;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(delta) + " Shield Charges</color>");
			}
		}
		//------------------
		Compare_Accuracy(item, equippedItem);
		// Health was already compared by CompareStats through Compare_Health, so the shared checks
		// here cover only the other Mod_ fields.
		Compare_Crit(item, equippedItem);
		Compare_Resistances(item, equippedItem);
		Compare_DamageResist(item, equippedItem);
		Compare_Damage(item, equippedItem);
		Compare_Dodge(item, equippedItem);
		Compare_Initiative(item, equippedItem);
		Compare_Zeroing(item, equippedItem);
		Compare_ArmorBlock(item, equippedItem);
		Compare_CritResist(item, equippedItem);
		Compare_StunResist(item, equippedItem);
		Compare_FearResist(item, equippedItem);
		Compare_Treasure(item, equippedItem);
		Compare_Exp(item, equippedItem);
		Compare_Threat(item, equippedItem);
		Compare_ArmorPierce(item, equippedItem);
		Compare_ArmorDestroy(item, equippedItem);
		Compare_ShieldPierce(item, equippedItem);
		Compare_CritDamage(item, equippedItem);
		Compare_ShieldBreaker(item, equippedItem);
		Compare_Hyperburst(item, equippedItem);
		Compare_Aggression(item, equippedItem);
		Compare_Evasion(item, equippedItem);
	}
	#endregion compare_Shield

	#region compare_Armor
	/// <summary>
	/// Compares armor: the character-dependent damage reduction, resistances, base dodge, then the
	/// category stats that Refresh also labels per category, the TU penalty and the shared checks.
	/// </summary>
	void Compare_Armor(Item_Armor item, Item_Armor equippedItem)
	{
		//--Damage Reduction
		if (item.GetDamageReduction(targetCharacter) != equippedItem.GetDamageReduction(targetCharacter))
		{
			// Each GetDamageReduction call passes the same targetCharacter, and the difference is
			// rounded for display only.
			if (item.GetDamageReduction(targetCharacter) > equippedItem.GetDamageReduction(targetCharacter))
			{
				delta = item.GetDamageReduction(targetCharacter) - equippedItem.GetDamageReduction(targetCharacter);
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta)) + " Damage Block</color>");
			}
			else
			{
				delta = equippedItem.GetDamageReduction(targetCharacter) - item.GetDamageReduction(targetCharacter);
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta)) + " Damage Block</color>");
			}
		}
		Compare_Resistances(item, equippedItem);

		//--Dodge
		if (item.DodgeChance != equippedItem.DodgeChance)
		{
			// DodgeChance is the armor's base value, printed in percent points without rounding,
			// so 7.5 against 5 shows +2.5% Dodge.
			if (item.DodgeChance > equippedItem.DodgeChance)
			{
				delta = item.DodgeChance - equippedItem.DodgeChance;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(delta) + "% Dodge</color>");
			}
			else
			{
				delta = equippedItem.DodgeChance - item.DodgeChance;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(delta) + "% Dodge</color>");
			}
		}

		//--crit Resist for Heavy
		if (item.Mod_CritResist != equippedItem.Mod_CritResist)
		{
			// Mod_CritResist, Mod_Maneuver and Mod_Damage are compared for every armor, each with
			// the armor category label Refresh ties it to; the call list below leaves out
			// Compare_CritResist, Compare_Evasion and Compare_Damage, so the generic versions are
			// not listed as well.
			if (item.Mod_CritResist > equippedItem.Mod_CritResist)
			{
				delta = item.Mod_CritResist - equippedItem.Mod_CritResist;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Crit Resist from Heavy Armor</color>");
			}
			else
			{
				delta = equippedItem.Mod_CritResist - item.Mod_CritResist;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Crit Resist from Heavy Armor</color>");
			}
		}
		// Maneuver for Medium
		if (item.Mod_Maneuver != equippedItem.Mod_Maneuver)
		{
			if (item.Mod_Maneuver > equippedItem.Mod_Maneuver)
			{
				delta = item.Mod_Maneuver - equippedItem.Mod_Maneuver;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta)) + " Maneuver from Tactical Armor</color>");
			}
			else
			{
				delta = equippedItem.Mod_Maneuver - item.Mod_Maneuver;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta)) + " Maneuver from Tactical Armor</color>");
			}
		}
		//--damage for Light
		if (item.Mod_Damage != equippedItem.Mod_Damage)
		{
			if (item.Mod_Damage > equippedItem.Mod_Damage)
			{
				delta = item.Mod_Damage - equippedItem.Mod_Damage;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Damage Caused from Light Armor</color>");
			}
			else
			{
				delta = equippedItem.Mod_Damage - item.Mod_Damage;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Damage Caused from Light Armor</color>");
			}
		}
		//Heavy TU Modifier
		if (item.TUModifier != equippedItem.TUModifier)
		{
			// A larger TUModifier shows as a bigger Time Unit Penalty in the loss colour, a
			// smaller one as a gain.
			if (item.TUModifier > equippedItem.TUModifier)
			{
				delta = item.TUModifier - equippedItem.TUModifier;
				AddCompareItem("<color=#d03536>+" + Mathf.Round(Mathf.Abs(delta)) + " Time Unit Penalty</color>");
			}
			else
			{
				delta = equippedItem.TUModifier - item.TUModifier;
				AddCompareItem("<color=#76ed39>-" + Mathf.Round(Mathf.Abs(delta)) + " Time Unit Penalty</color>");
			}
		}
		//------------------

		Compare_Accuracy(item, equippedItem);
		Compare_Crit(item, equippedItem);
		Compare_DamageResist(item, equippedItem);
		Compare_Initiative(item, equippedItem);
		Compare_Zeroing(item, equippedItem);
		Compare_StunResist(item, equippedItem);
		Compare_FearResist(item, equippedItem);
		Compare_ShieldBlock(item, equippedItem);
		Compare_ShieldCharges(item, equippedItem);
		Compare_Treasure(item, equippedItem);
		Compare_Exp(item, equippedItem);
		Compare_Threat(item, equippedItem);
		Compare_ArmorPierce(item, equippedItem);
		Compare_ArmorDestroy(item, equippedItem);
		Compare_ShieldPierce(item, equippedItem);
		Compare_CritDamage(item, equippedItem);
		Compare_ShieldBreaker(item, equippedItem);
		Compare_Hyperburst(item, equippedItem);
		Compare_Aggression(item, equippedItem);
	}
	#endregion compare_Armor

	#region compare_Accessory
	/// <summary>
	/// Accessories have no slot-specific base stats, so only the shared checks run and any Mod_
	/// field that differs between the two accessories can appear. Compare_TU is called only from
	/// here; weapons compare their own TUCost instead.
	/// </summary>
	void Compare_Accessory(InventoryItem item, InventoryItem equippedItem)
	{
		//---------------------------Accuracy
		Compare_Accuracy(item, equippedItem);
		//Armor Block
		Compare_ArmorBlock(item, equippedItem);
		//--Crit
		Compare_Crit(item, equippedItem);
		//--Crit Resist
		Compare_CritResist(item, equippedItem);
		//--Damage Bonus
		Compare_Damage(item, equippedItem);
		//---------------------------Dodge
		Compare_Dodge(item, equippedItem);
		//--TU Cost
		Compare_TU(item, equippedItem);
		//------Initiative
		Compare_Initiative(item, equippedItem);
		//Zeroing
		Compare_Zeroing(item, equippedItem);
		//Armor Block
		Compare_ArmorBlock(item, equippedItem);
		//Shield Block
		Compare_ShieldBlock(item, equippedItem);
		//----------Shield
		Compare_ShieldCharges(item, equippedItem);
		//----------RESISTANCES
		Compare_Resistances(item, equippedItem);
		Compare_DamageResist(item, equippedItem);
		//----------StunRes
		Compare_StunResist(item, equippedItem);
		//-----------FearRes
		Compare_FearResist(item, equippedItem);
		//-----------Lootbonus
		Compare_Treasure(item, equippedItem);
		//-----------EXP
		Compare_Exp(item, equippedItem);
		//----------Threat
		Compare_Threat(item, equippedItem);
		Compare_ArmorPierce(item, equippedItem);
		Compare_ArmorDestroy(item, equippedItem);
		Compare_ShieldPierce(item, equippedItem);
		Compare_CritDamage(item, equippedItem);
		Compare_ShieldBreaker(item, equippedItem);
		Compare_Hyperburst(item, equippedItem);
		Compare_Aggression(item, equippedItem);
		Compare_Evasion(item, equippedItem);
	}
	#endregion compare_Accessory
	#region COMPARE_SUBS
	/// <summary>
	/// Resistances are fractions: each difference is first rounded to two decimals, then scaled to
	/// a whole percent. Example: 0.254 against 0.1 gives 0.154, rounded to 0.15, shown as +15%
	/// Energy Resistance.
	/// </summary>
	void Compare_Resistances(InventoryItem item, InventoryItem equippedItem)
	{
		//--Energy
		if (item.Resist_Energy != equippedItem.Resist_Energy)
		{
			if (item.Resist_Energy > equippedItem.Resist_Energy)
			{
				delta = item.Resist_Energy - equippedItem.Resist_Energy;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Energy Resistance</color>");
			}
			else
			{
				delta = equippedItem.Resist_Energy - item.Resist_Energy;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Energy Resistance</color>");
			}
		}
		//Fire
		if (item.Resist_Fire != equippedItem.Resist_Fire)
		{
			if (item.Resist_Fire > equippedItem.Resist_Fire)
			{
				delta = item.Resist_Fire - equippedItem.Resist_Fire;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Fire Resistance</color>");
			}
			else
			{
				delta = equippedItem.Resist_Fire - item.Resist_Fire;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Fire Resistance</color>");
			}
		}
		//Chemical
		if (item.Resist_Chemical != equippedItem.Resist_Chemical)
		{
			if (item.Resist_Chemical > equippedItem.Resist_Chemical)
			{
				delta = item.Resist_Chemical - equippedItem.Resist_Chemical;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Chemical Resistance</color>");
			}
			else
			{
				delta = equippedItem.Resist_Chemical - item.Resist_Chemical;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Chemical Resistance</color>");
			}
		}
		//--Nanites
		if (item.Resist_Nanite != equippedItem.Resist_Nanite)
		{
			if (item.Resist_Nanite > equippedItem.Resist_Nanite)
			{
				delta = item.Resist_Nanite - equippedItem.Resist_Nanite;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Nanite Resistance</color>");
			}
			else
			{
				delta = equippedItem.Resist_Nanite - item.Resist_Nanite;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Nanite Resistance</color>");
			}
		}
		//--Void
		if (item.Resist_Void != equippedItem.Resist_Void)
		{
			if (item.Resist_Void > equippedItem.Resist_Void)
			{
				delta = item.Resist_Void - equippedItem.Resist_Void;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Void Resistance</color>");
			}
			else
			{
				delta = equippedItem.Resist_Void - item.Resist_Void;
				delta = Mathf.Round(delta * 100) / 100.0f;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Void Resistance</color>");
			}
		}
	}
	/// <summary>
	/// Mod_Crit is a fraction, so 0.05 against 0.02 shows +3% Critical Hit.
	/// </summary>
	void Compare_Crit(InventoryItem item, InventoryItem equippedItem)
	{
		//--Crit
		if (item.Mod_Crit != equippedItem.Mod_Crit)
		{
			if (item.Mod_Crit > equippedItem.Mod_Crit)
			{
				delta = item.Mod_Crit - equippedItem.Mod_Crit;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Critical Hit</color>");
			}
			else
			{
				delta = equippedItem.Mod_Crit - item.Mod_Crit;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Critical Hit</color>");
			}
		}
	}
	/// <summary>
	/// Time unit modifiers are costs, so a higher Mod_TU is shown with + in the loss colour and a
	/// lower one with - in the gain colour.
	/// </summary>
	void Compare_TU(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_TU != equippedItem.Mod_TU)
		{
			if (item.Mod_TU > equippedItem.Mod_TU)
			{
				delta = item.Mod_TU - equippedItem.Mod_TU;
				AddCompareItem("<color=#d03536>+" + Mathf.Abs(delta) + " Time Units</color>");
			}
			else
			{
				delta = equippedItem.Mod_TU - item.Mod_TU;
				AddCompareItem("<color=#76ed39>-" + Mathf.Abs(delta) + " Time Units</color>");
			}
		}
	}
	/// <summary>
	/// Shows the health modifier difference both as a percent and as hitpoints taken from
	/// targetCharacter's unmodified max health. Example: max health 200, item 0.15 against 0.05
	/// gives delta 0.1, shown as +10% Health ( 20 Hitpoints ).
	/// </summary>
	void Compare_Health(InventoryItem item, InventoryItem equippedItem)
	{
		//--Health is compared once here, not again in the weapon, shield or armor subfunctions
		if (item.Mod_Health != equippedItem.Mod_Health)
		{
			// amount is loaded only when the values differ and then multiplied by delta in either
			// branch; targetCharacter is non-null here because CompareStats tests it before
			// calling.
			amount = targetCharacter.GetMaxHealth_NoMod();
			if (item.Mod_Health > equippedItem.Mod_Health)
			{
				delta = item.Mod_Health - equippedItem.Mod_Health;
				amount *= delta;
				amount = Mathf.Round(amount);
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Health ( " + Mathf.Abs(amount) + " Hitpoints )" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_Health - item.Mod_Health;
				amount *= delta;
				amount = Mathf.Round(amount);
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta * 100)) + "% Health ( " + Mathf.Abs(amount) + " Hitpoints )" + "</color>");
			}
		}
	}
	/// <summary>
	/// Mod_Damage is a fraction scaled to percent: 0.1 against 0 shows +10% Damage Caused.
	/// </summary>
	void Compare_Damage(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_Damage != equippedItem.Mod_Damage)
		{
			if (item.Mod_Damage > equippedItem.Mod_Damage)
			{
				delta = item.Mod_Damage - equippedItem.Mod_Damage;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Damage Caused" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_Damage - item.Mod_Damage;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Damage Caused" + "</color>");
			}
		}
	}
	/// <summary>
	/// Higher damage resistance means less damage taken, so the gain case prints a minus and the
	/// loss case a plus. Example: 0.2 against 0.1 shows -10% Damage Taken in the gain colour.
	/// </summary>
	void Compare_DamageResist(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_DamageResist != equippedItem.Mod_DamageResist)
		{
			if (item.Mod_DamageResist > equippedItem.Mod_DamageResist)
			{
				delta = item.Mod_DamageResist - equippedItem.Mod_DamageResist;
				AddCompareItem("<color=#76ed39>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Damage Taken" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_DamageResist - item.Mod_DamageResist;
				AddCompareItem("<color=#d03536>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Damage Taken" + "</color>");
			}
		}
	}
	/// <summary>
	/// Mod_Dodge is in percent points, rounded but not scaled.
	/// </summary>
	void Compare_Dodge(InventoryItem item, InventoryItem equippedItem)
	{
		//--Dodge
		if (item.Mod_Dodge != equippedItem.Mod_Dodge)
		{
			if (item.Mod_Dodge > equippedItem.Mod_Dodge)
			{
				delta = item.Mod_Dodge - equippedItem.Mod_Dodge;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta)) + "% Dodge" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_Dodge - item.Mod_Dodge;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta)) + "% Dodge" + "</color>");
			}
		}
	}
	//---------------
	void Compare_Accuracy(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_Accuracy != equippedItem.Mod_Accuracy)
		{
			if (item.Mod_Accuracy > equippedItem.Mod_Accuracy)
			{
				delta = item.Mod_Accuracy - equippedItem.Mod_Accuracy;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta)) + "% Accuracy" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_Accuracy - item.Mod_Accuracy;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta)) + "% Accuracy" + "</color>");
			}
		}
	}
	/// <summary>
	/// Zeroing is in percent points as well, so 15 against 10 shows +5% Zeroing.
	/// </summary>
	void Compare_Zeroing(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_Zeroing != equippedItem.Mod_Zeroing)
		{
			if (item.Mod_Zeroing > equippedItem.Mod_Zeroing)
			{
				delta = item.Mod_Zeroing - equippedItem.Mod_Zeroing;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta)) + "% Zeroing</color>");
			}
			else
			{
				delta = equippedItem.Mod_Zeroing - item.Mod_Zeroing;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta)) + "% Zeroing</color>");
			}
		}
	}
	/// <summary>
	/// Initiative is a fraction: 0.05 against 0 shows +5% Combat Initiative.
	/// </summary>
	void Compare_Initiative(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_Initiative != equippedItem.Mod_Initiative)
		{
			if (item.Mod_Initiative > equippedItem.Mod_Initiative)
			{
				delta = item.Mod_Initiative - equippedItem.Mod_Initiative;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Combat Initiative" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_Initiative - item.Mod_Initiative;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Combat Initiative" + "</color>");
			}
		}
	}
	/// <summary>
	/// Adds a damage estimate from the target's cached armor: amount is the difference times
	/// armor.DamageReduction, rounded. Values under 1, and NaN, which fails the &gt;= test, are
	/// zeroed and the suffix is dropped. Example: delta 4 with DamageReduction 0.3 gives 1.2,
	/// rounded to 1, shown as +4 Armor Block ( 1 Damage ); delta 1 gives 0.3, so only +1 Armor
	/// Block.
	/// </summary>
	void Compare_ArmorBlock(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_ArmorBlock != equippedItem.Mod_ArmorBlock)
		{
			if (item.Mod_ArmorBlock > equippedItem.Mod_ArmorBlock)
			{
				delta = item.Mod_ArmorBlock - equippedItem.Mod_ArmorBlock;
				amount = armor != null ? Mathf.Round(delta * armor.DamageReduction) : 0;
				if (!(amount >= 1)) { amount = 0; }
				if (amount > 0) { AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta)) + " Armor Block ( " + amount + " Damage )" + "</color>"); }
				else AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta)) + " Armor Block" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_ArmorBlock - item.Mod_ArmorBlock;
				amount = armor != null ? Mathf.Round(delta * armor.DamageReduction) : 0;
				if (!(amount >= 1)) { amount = 0; }
				if (amount > 0) { AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta)) + " Armor Block ( " + amount + " Damage )" + "</color>"); }
				else AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta)) + " Armor Block" + "</color>");
			}
		}
	}
	/// <summary>
	/// Only compared when the target has a shield cached; the estimate works like
	/// Compare_ArmorBlock but uses shield.DamageReduction, so delta 2 with DamageReduction 3 gives
	/// an estimate of 6 Damage.
	/// </summary>
	void Compare_ShieldBlock(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_ShieldBlock != equippedItem.Mod_ShieldBlock)
		{
			if (shield) //--dont compare things that dont exist
			{
				if (item.Mod_ShieldBlock > equippedItem.Mod_ShieldBlock)
				{
					delta = item.Mod_ShieldBlock - equippedItem.Mod_ShieldBlock;
					amount = Mathf.Round(delta * shield.DamageReduction);
					if (!(amount >= 1)) { amount = 0; }
					if (amount > 0) { AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + " Shield Absorb ( " + amount + " Damage )" + "</color>"); }
					else AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + " Shield Absorb");
				}
				else
				{
					delta = equippedItem.Mod_ShieldBlock - item.Mod_ShieldBlock;
					amount = Mathf.Round(delta * shield.DamageReduction);
					if (!(amount >= 1)) { amount = 0; }
					if (amount > 0) { AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta)) + " Shield Absorb ( " + amount + " Damage )" + "</color>"); }
					else AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta)) + " Shield Absorb");
				}
			}
		}
	}
	/// <summary>
	/// Also needs a cached shield. The bracketed total adds delta to the shield's MaxCapacity, so
	/// in the gain case 2 extra charges on a 5-charge shield shows +2 Shield Charges ( 7 Charges ).
	/// </summary>
	void Compare_ShieldCharges(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_ShieldCharge != equippedItem.Mod_ShieldCharge)
		{
			if (shield) //--the character may have no shield
			{

				if (item.Mod_ShieldCharge > equippedItem.Mod_ShieldCharge)
				{
					delta = item.Mod_ShieldCharge - equippedItem.Mod_ShieldCharge;
					amount = delta + shield.MaxCapacity;
					AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta)) + " Shield Charges ( " + amount + " Charges )" + "</color>");
				}
				else
				{
					delta = equippedItem.Mod_ShieldCharge - item.Mod_ShieldCharge;
					amount = delta + shield.MaxCapacity;
					AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta)) + " Shield Charges ( " + amount + " Charges )" + "</color>");
				}
			}
		}
	}
	/// <summary>
	/// Crit resist is a fraction scaled to percent; Compare_Armor prints this stat under its own
	/// Heavy Armor label and does not call this method.
	/// </summary>
	void Compare_CritResist(InventoryItem item, InventoryItem equippedItem)
	{
		//Crital Resist
		if (item.Mod_CritResist != equippedItem.Mod_CritResist)
		{
			if (item.Mod_CritResist > equippedItem.Mod_CritResist)
			{
				delta = item.Mod_CritResist - equippedItem.Mod_CritResist;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Crit Resist" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_CritResist - item.Mod_CritResist;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Crit Resist" + "</color>");
			}
		}
	}
	/// <summary>
	/// Stun and fear resistances are in percent points and only rounded, so 12.4 against 10 shows
	/// +2% Stun Resistance.
	/// </summary>
	void Compare_StunResist(InventoryItem item, InventoryItem equippedItem)
	{
		if (item.Mod_StunResist != equippedItem.Mod_StunResist)
		{
			if (item.Mod_StunResist > equippedItem.Mod_StunResist)
			{
				delta = item.Mod_StunResist - equippedItem.Mod_StunResist;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta)) + "% Stun Resistance</color>");
			}
			else
			{
				delta = equippedItem.Mod_StunResist - item.Mod_StunResist;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta)) + "% Stun Resistance</color>");
			}
		}
	}
	void Compare_FearResist(InventoryItem item, InventoryItem equippedItem)
	{
		//fear resist
		if (item.Mod_FearResist != equippedItem.Mod_FearResist)
		{
			if (item.Mod_FearResist > equippedItem.Mod_FearResist)
			{
				delta = item.Mod_FearResist - equippedItem.Mod_FearResist;
				AddCompareItem("<color=#76ed39>+" + Mathf.Abs(Mathf.Round(delta)) + "% Fear Resistance</color>");
			}
			else
			{
				delta = equippedItem.Mod_FearResist - item.Mod_FearResist;
				AddCompareItem("<color=#d03536>-" + Mathf.Abs(Mathf.Round(delta)) + "% Fear Resistance</color>");
			}
		}
	}
	/// <summary>
	/// Loot, experience and threat modifiers are fractions scaled by 100. Example: 0.1 against 0.05
	/// shows +5% Loot Hunter.
	/// </summary>
	void Compare_Treasure(InventoryItem item, InventoryItem equippedItem)
	{
		//--TreasureFind
		if (item.Mod_TreasureFind != equippedItem.Mod_TreasureFind)
		{
			if (item.Mod_TreasureFind > equippedItem.Mod_TreasureFind)
			{
				delta = item.Mod_TreasureFind - equippedItem.Mod_TreasureFind;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Loot Hunter</color>");
			}
			else
			{
				delta = equippedItem.Mod_TreasureFind - item.Mod_TreasureFind;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Loot Hunter</color>");
			}
		}
	}
	void Compare_Exp(InventoryItem item, InventoryItem equippedItem)
	{
		//EXP	
		if (item.Mod_Exp != equippedItem.Mod_Exp)
		{
			if (item.Mod_Exp > equippedItem.Mod_Exp)
			{
				delta = item.Mod_Exp - equippedItem.Mod_Exp;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Experience Gained</color>");
			}
			else
			{
				delta = equippedItem.Mod_Exp - item.Mod_Exp;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Experience Gained</color>");
			}
		}
	}
	/// <summary>
	/// Unlike Compare_Utility, a higher Mod_Threat is labelled Increased Threat here, still in the
	/// gain colour.
	/// </summary>
	void Compare_Threat(InventoryItem item, InventoryItem equippedItem)
	{
		//THREAT
		if (item.Mod_Threat != equippedItem.Mod_Threat)
		{
			if (item.Mod_Threat > equippedItem.Mod_Threat)
			{
				delta = item.Mod_Threat - equippedItem.Mod_Threat;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Increased Threat" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_Threat - item.Mod_Threat;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Increased Threat" + "</color>");
			}
		}
	}
	//--------------------------------------------
	void Compare_ArmorDestroy(InventoryItem item, InventoryItem equippedItem)
	{
		//Armor Shredder
		if (item.Mod_ArmorDestroy != equippedItem.Mod_ArmorDestroy)
		{
			if (item.Mod_ArmorDestroy > equippedItem.Mod_ArmorDestroy)
			{
				delta = item.Mod_ArmorDestroy - equippedItem.Mod_ArmorDestroy;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Armor Shredder" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_ArmorDestroy - item.Mod_ArmorDestroy;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Armor Shredder" + "</color>");
			}
		}
	}
	void Compare_ArmorPierce(InventoryItem item, InventoryItem equippedItem)
	{
		//Armor Pierce
		if (item.Mod_ArmorPierce != equippedItem.Mod_ArmorPierce)
		{
			if (item.Mod_ArmorPierce > equippedItem.Mod_ArmorPierce)
			{
				delta = item.Mod_ArmorPierce - equippedItem.Mod_ArmorPierce;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Armor Pierce" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_ArmorPierce - item.Mod_ArmorPierce;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Armor Pierce" + "</color>");
			}
		}
	}
	void Compare_ShieldPierce(InventoryItem item, InventoryItem equippedItem)
	{
		//Shield Pierce
		if (item.Mod_ShieldPierce != equippedItem.Mod_ShieldPierce)
		{
			if (item.Mod_ShieldPierce > equippedItem.Mod_ShieldPierce)
			{
				delta = item.Mod_ShieldPierce - equippedItem.Mod_ShieldPierce;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Shield Pierce" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_ShieldPierce - item.Mod_ShieldPierce;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Shield Pierce" + "</color>");
			}
		}
	}
	void Compare_CritDamage(InventoryItem item, InventoryItem equippedItem)
	{
		//Critical Damage
		if (item.Mod_CritDamage != equippedItem.Mod_CritDamage)
		{
			if (item.Mod_CritDamage > equippedItem.Mod_CritDamage)
			{
				delta = item.Mod_CritDamage - equippedItem.Mod_CritDamage;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Critical Damage" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_CritDamage - item.Mod_CritDamage;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Critical Damage" + "</color>");
			}
		}
	}
	/// <summary>
	/// Shield Breaker and Guidance are compared in whole units; each branch subtracts the smaller
	/// value from the larger, so delta is never negative and needs no Abs.
	/// </summary>
	void Compare_ShieldBreaker(InventoryItem item, InventoryItem equippedItem)
	{
		//Shield Breaker
		if (item.Mod_ShieldBreaker != equippedItem.Mod_ShieldBreaker)
		{
			if (item.Mod_ShieldBreaker > equippedItem.Mod_ShieldBreaker)
			{
				delta = item.Mod_ShieldBreaker - equippedItem.Mod_ShieldBreaker;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(delta) + " Shield Breaker</color>");
			}
			else
			{
				delta = equippedItem.Mod_ShieldBreaker - item.Mod_ShieldBreaker;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(delta) + " Shield Breaker</color>");
			}
		}
	}
	void Compare_Hyperburst(InventoryItem item, InventoryItem equippedItem)
	{
		//Hyperburst
		if (item.Mod_Hyperburst != equippedItem.Mod_Hyperburst)
		{
			if (item.Mod_Hyperburst > equippedItem.Mod_Hyperburst)
			{
				delta = item.Mod_Hyperburst - equippedItem.Mod_Hyperburst;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(delta) + "% Guidance</color>");
			}
			else
			{
				delta = equippedItem.Mod_Hyperburst - item.Mod_Hyperburst;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(delta) + "% Guidance</color>");
			}
		}
	}
	/// <summary>
	/// Aggression is a fraction scaled to percent, the same way as threat.
	/// </summary>
	void Compare_Aggression(InventoryItem item, InventoryItem equippedItem)
	{
		//AGGRESION
		if (item.Mod_Aggression != equippedItem.Mod_Aggression)
		{
			if (item.Mod_Aggression > equippedItem.Mod_Aggression)
			{
				delta = item.Mod_Aggression - equippedItem.Mod_Aggression;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Aggression" + "</color>");
			}
			else
			{
				delta = equippedItem.Mod_Aggression - item.Mod_Aggression;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta * 100)) + "% Aggression" + "</color>");
			}
		}
	}
	//--plain Maneuver comparison, without the Tactical Armor wording of the armor compare
	void Compare_Evasion(InventoryItem item, InventoryItem equippedItem)
	{
		//EVASION
		if (item.Mod_Maneuver != equippedItem.Mod_Maneuver)
		{
			if (item.Mod_Maneuver > equippedItem.Mod_Maneuver)
			{
				delta = item.Mod_Maneuver - equippedItem.Mod_Maneuver;
				AddCompareItem("<color=#76ed39>+" + Mathf.Round(Mathf.Abs(delta)) + " Maneuver</color>");
			}
			else
			{
				delta = equippedItem.Mod_Maneuver - item.Mod_Maneuver;
				AddCompareItem("<color=#d03536>-" + Mathf.Round(Mathf.Abs(delta)) + " Maneuver</color>");
			}
		}
	}
	#endregion COMPARE_SUBS

	/// <summary>
	/// Nothing is notified while Game.IsQuitting is set; otherwise the linked draggable receives
	/// DragDestroyed.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (Game.IsQuitting) { return; }
		if (callback != null) { callback.DragDestroyed(); }

	}

	/// <summary>
	/// The one-argument form marks the line as an on-equip modifier.
	/// </summary>
	void AddDescriptionItem(string i)
	{
		AddDescriptionItem(i, true);      //by default this stat alter is for ON EQUIP.
	}

	/// <summary>
	/// Appends one description line unless the active character cannot equip the item, the item is
	/// an explore consumable, or it is an enhancement; in those cases nothing is written. Unowned
	/// items count as in a shop and get an On Equip label on on-equip lines, while owned items show
	/// the bare text.
	/// </summary>
	void AddDescriptionItem(string i, bool isOnEquip)
	{
		//--Check for an inventory item and if it is for ONEQUIP
		if (_item)
		{
			//--If an active char exists, and if they cannot equip it, we don't show stat modifiers.:::::::::
			if (_activeCharacter && _activeCharacter.Class && !_activeCharacter.Class.CanEquip(_item)) { return; }
			//--No boosting a consumable's stats (we'll probably add an explicit exception if there's a case we need this
			if (_item as Item_Consumable_Explore){ return; }
			//--Enhancement items add no lines to their own description
			if (_item.GetItemTypeText().Contains("Enhancement"))
			{
				if (isOnEquip)
				{
					return;
				}
				return;
			}
		}

		// The newline goes before every line after the first, so the block has no trailing blank
		// line.
		if (descriptionItemCount > 0) {DescriptionText.text+= "\n"; }
		bool isInShop = true;
		// isInShop depends only on ownership: an item without an owner, or no _item at all, counts
		// as in a shop.
		if (_item && _item.GetOwner()) {isInShop = false;}
		if (isOnEquip){
			if (isInShop) {DescriptionText.text += "<color=#72caee>On Equip</color> : " + i;} else {DescriptionText.text += i;}
		} else {
			DescriptionText.text += i;
		}
		descriptionItemCount++;
	}

	/// <summary>
	/// Replaces any existing crate with a fresh instance of cratePrefab under this view, links the
	/// crate back to this view and gives it the item. Without a prefab nothing happens and crate
	/// keeps its old value.
	/// </summary>
	protected virtual void CrateThisItem()
	{
		//--------------------------------------------------------------
		if (cratePrefab)
		{
			//--HARD CRATE: Makes a crate prefab to show a Crate's hovering "tooltip"
			if (crate) { Destroy(crate.gameObject); }
			GameObject c = Instantiate(cratePrefab);
			// SetParent keeps the world position by default, which is why local scale and position
			// are reset right after.
			c.transform.SetParent(this.transform);//--set whatever the UI's parent is
			c.transform.localScale = Vector3.one;
			c.transform.localPosition = Vector3.zero;

			crate = c.GetComponent<UICrate>();
			//--give the UI across to the tooltip for use in informing its inventory.
			crate.uiItem = this;
			crate.SetItem(_item);
		}
	}

	/// <summary>
	/// Writes the item's data into every wired field and switches on each field that received
	/// content; most fields are only ever switched on here, so callers clear first. Crated items
	/// show crate text only; others go through name, type, stats, description, upgrades, sell
	/// value, flavour text and the tooltipTag rules. A null item clears the view.
	/// </summary>
	public virtual void Refresh()
	{
		if (!itemTooltip) {
			itemTooltip = UIItem_Tooltip.GetInstance();
		}
		if (_item != null)
		{
			//--If This item view is active
			if (currentlyEquipped != null) {
				// The equipped label is shown only when the item has an owner; utilities say
				// loaded instead of equipped.
				currentlyEquipped.text = "Currently equipped";
				if (isUtility) currentlyEquipped.text = "Currently loaded";
				if (_item._owner) {
					currentlyEquipped.gameObject.SetActive(true);
				}
				else {
					currentlyEquipped.gameObject.SetActive(false);
				}
			}
			//--Set the UI Frame with the rarity  
			if (DisplayFrame) {
				// Frame and pip both take the item's rarity colour.
				DisplayFrame.color = _item.GetRarityColor();
			}

			if (IconImage != null) {
				//--Icon label
				IconImage.item = _item;
				IconImage.SetSprites();
			}
			if (PipImage != null) {
				PipImage.color = _item.GetRarityColor();
				PipImage.enabled = true;
			}

			// A crated item gets a crate instance if it lacks one and then crate text only;
			// charges, stats, description and prompts are skipped.
			if (_item.GetIsCrated()) {
				//--is this a create
				if (!crate) { CrateThisItem(); }
				DoCrateTooltip();
			}
			 else {
                ChargeDisplay(); // Update the charges left display (if visible) for All Purpose Cocktail utility
				//--Name, type and Damage/Armor blocked.
				if (NameText != null)
				{
					if (NameIsAllCaps) {NameText.text = _item.DisplayName.ToUpper(); } 
					else { NameText.text = TextFormatter.AddRarityColorPrefix(_item, _item.DisplayName); }
					NameText.gameObject.SetActive(true);
				}
				// Displays the type of inventory item for the tooltip
				if (TypeText != null) {
                    if (!isUtility) TypeText.text = _item.GetItemTypeText();
                    else TypeText.text = _item.GetUtilityTypeText(); // Displays as "Single-use" for items exclusive to the CMUI
                    TypeText.gameObject.SetActive(true);
				}
				//--Text descriptions like "Pistol : -15% Zeroing"
				if (PrimaryStatText != null && _item.GetMainStatText(_activeCharacter) != string.Empty) {
                    // The presence test uses GetMainStatText even for utilities, whose shown text
                    // then comes from GetHackStatText, so a utility with empty main stat text
                    // shows no primary stat.
                    if (!isUtility) PrimaryStatText.text = _item.GetMainStatText(_activeCharacter);
                    else PrimaryStatText.text = _item.GetHackStatText(_activeCharacter); // Substitutes for CMUI utility stats behind the scene
                    if (PrimaryStatText.text.Length > 0) { PrimaryStatText.gameObject.SetActive(true); }
				}
                // Sub-stat text is never shown for utilities.
                if (SubStatText != null && !isUtility) {
					SubStatText.text = _item.GetSubStatText();
					if (SubStatText.text.Length > 0) { SubStatText.gameObject.SetActive(true); }
                }
                // We don't need any description or upgrade text for utility items
                if (!isUtility) {
                    //--Description text i.e. the +10% damage of an A-PG-# Projectile
                    if (DescriptionText != null) {
                        // DescriptionText is rebuilt from empty, and the order of the
                        // AddDescriptionItem calls below is the order of the lines; each call is
                        // skipped when its modifier is zero, so no +0 lines appear.
                        DescriptionText.text = string.Empty;

                        // Fractions such as Mod_ShieldPower are shown as whole percents, 0.2
                        // giving 20% Empower, while Mod_ShieldRegen is shown as rounded time
                        // units.
                        if (_item.Mod_ShieldPower != 0) AddDescriptionItem(Mathf.Abs(Mathf.Round(_item.Mod_ShieldPower * 100)) + "% Empower");
                        if (_item.Mod_ShieldRegen != 0) AddDescriptionItem(Mathf.Abs(Mathf.Round(_item.Mod_ShieldRegen)) + " Time Units to regenerate a charge");
                        if (_item.Mod_ShieldGuard != 0) AddDescriptionItem(Mathf.Abs(Mathf.Round(_item.Mod_ShieldGuard * 100)) + "% Safeguard");



                        //--Only describe a weapon type's other attributes if there ARE actually attributes. Do not state "+0"
                        Item_Weapon itemType = _item as Item_Weapon;
                        // Weapons show only the one line for their own category; every other item
                        // type shows a Mod_Crit line instead, so a weapon's Mod_Crit never appears
                        // in its description.
                        if (_item.Type == InventoryItem.ItemType.Weapon) {
                            if (itemType) {
                                if (itemType.Category == Item_Weapon.WeaponCategory.Pistol) { if (itemType.Mod_Zeroing != 0) AddDescriptionItem("<color=#72caee>Pistol</color> : " + TextFormatter.SignOf(_item.Mod_Zeroing) + Mathf.Abs(Mathf.Round(_item.Mod_Zeroing)) + "% Zeroing"); }
                                if (itemType.Category == Item_Weapon.WeaponCategory.SMG) { if (itemType.Mod_ArmorDestroy != 0) AddDescriptionItem("<color=#72caee>SMG</color> : " + TextFormatter.SignOf(_item.Mod_ArmorDestroy) + Mathf.Abs(Mathf.Round(_item.Mod_ArmorDestroy * 100)) + "% Armor Shredder"); }
                                if (itemType.Category == Item_Weapon.WeaponCategory.Melee) { if (itemType.Mod_ShieldPierce != 0) AddDescriptionItem("<color=#72caee>Melee Weapon</color> : " + TextFormatter.SignOf(_item.Mod_ShieldPierce) + Mathf.Abs(Mathf.Round(_item.Mod_ShieldPierce * 100)) + "% Shield Pierce"); }
                                if (itemType.Category == Item_Weapon.WeaponCategory.Rifle) { if (itemType.Mod_ShieldBreaker != 0) AddDescriptionItem("<color=#72caee>Rifle</color> : " + TextFormatter.SignOf(_item.Mod_ShieldBreaker) + Mathf.Abs(Mathf.Round(_item.Mod_ShieldBreaker)) + " Shield Breaker"); }
                                if (itemType.Category == Item_Weapon.WeaponCategory.Shotgun) { if (itemType.Mod_CritDamage != 0) AddDescriptionItem("<color=#72caee>Shotgun</color> : " + TextFormatter.SignOf(_item.Mod_CritDamage) + Mathf.Abs(Mathf.Round(_item.Mod_CritDamage * 100)) + "% Critical Damage"); }
                                if (itemType.Category == Item_Weapon.WeaponCategory.Heavy) { if (itemType.Mod_Hyperburst != 0) AddDescriptionItem("<color=#72caee>Heavy Weapon</color> : " + TextFormatter.SignOf(_item.Mod_Hyperburst) + Mathf.Abs(Mathf.Round(_item.Mod_Hyperburst)) + "% Guidance"); }
                            }
                        }
                        else { if (_item.Mod_Crit != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Crit) + Mathf.Abs(Mathf.Round(_item.Mod_Crit * 100)) + "% Critical Hit"); }

                        Item_Armor armorType = _item as Item_Armor; // These items have category-specific stats
                        // Armor shows its category's line with an armor label, and the matching
                        // generic lines further down skip that category, so each stat appears
                        // once. Example: Medium armor with a nonzero Mod_Maneuver gets the
                        // Maneuver from Tactical Armor line and no plain Maneuver line.
                        if (_item.Type == InventoryItem.ItemType.Armor && armorType) {
                            if (armorType.Category == Item_Armor.ArmorCategory.Medium) {if (armorType.Mod_Maneuver != 0) AddDescriptionItem(TextFormatter.SignOf(armorType.Mod_Maneuver) + armorType.Mod_Maneuver + " Maneuver from Tactical Armor");}
                            if (armorType.Category == Item_Armor.ArmorCategory.Lite) { if (armorType.Mod_Damage != 0) AddDescriptionItem(TextFormatter.SignOf(armorType.Mod_Damage) + Mathf.Abs(Mathf.Round(armorType.Mod_Damage * 100)) + "% Damage Caused from Light Armor"); }
                            if (armorType.Category == Item_Armor.ArmorCategory.Heavy) { if (armorType.Mod_CritResist != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_CritResist) + Mathf.Abs(Mathf.Round(armorType.Mod_CritResist * 100)) + "% Crit Resist from Heavy Armor"); }
                        }

                            // Health is a fraction shown as a percent, so Mod_Health 0.15 appears
                            // as 15% Health after the sign from TextFormatter.SignOf; accuracy is
                            // printed as stored, without rounding.
                            if (_item.Mod_Health != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Health) + Mathf.Abs(Mathf.Round(_item.Mod_Health * 100)) + "% Health");
                        if (_item.Mod_Accuracy != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Accuracy) + Mathf.Abs(_item.Mod_Accuracy) + "% Accuracy");


                        if (_item.Mod_ArmorBlock != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ArmorBlock) + Mathf.Abs(Mathf.Round(_item.Mod_ArmorBlock * 100)) + "% Armor Block");
                        // Only add Crit Resist desc text if the Armor is NOT Heavy class
                        if (armorType) {
                            if (armorType.Category != Item_Armor.ArmorCategory.Heavy && _item.Mod_CritResist != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_CritResist) + Mathf.Abs(Mathf.Round(_item.Mod_CritResist * 100)) + "% Crit Resist");
                        }
                        else if (_item.Mod_CritResist != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_CritResist) + Mathf.Abs(Mathf.Round(_item.Mod_CritResist * 100)) + "% Crit Resist");
                        // Only add Maneuver desc text if the Armor is NOT Medium class
                        if (armorType) {
                            if (armorType.Category != Item_Armor.ArmorCategory.Medium && _item.Mod_Maneuver != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Maneuver) + Mathf.Abs(_item.Mod_Maneuver) + " Maneuver");
                        }
                        else if (_item.Mod_Maneuver != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Maneuver) + Mathf.Abs(_item.Mod_Maneuver) + " Maneuver");
                        // Only add Damage Caused desc text if the Armor is NOT Lite class
                        if (armorType) {
                            if (armorType.Category != Item_Armor.ArmorCategory.Lite && _item.Mod_Damage != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Damage) + Mathf.Abs(Mathf.Round(_item.Mod_Damage * 100)) + "% Damage Caused");
                        }
                        else if (_item.Mod_Damage != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Damage) + Mathf.Abs(Mathf.Round(_item.Mod_Damage * 100)) + "% Damage Caused");

                        if (_item.Mod_Initiative != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Initiative) + Mathf.Abs(Mathf.Round(_item.Mod_Initiative * 100)) + "% Combat Initiative");

                        // The same Mod_DamageResist field is worded as Damage Resistance here but
                        // as Damage Taken in the comparison block.
                        if (_item.Mod_DamageResist != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_DamageResist) + Mathf.Abs(Mathf.Round(_item.Mod_DamageResist * 100)) + "% Damage Resistance");
                        // Dodge, shield charges, recharge, stun, fear and time unit modifiers are
                        // printed as stored, without rounding or scaling.
                        if (_item.Mod_Dodge != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Dodge) + Mathf.Abs(_item.Mod_Dodge) + "% Dodge");

                        if (_item.Mod_ShieldBlock != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ShieldBlock) + Mathf.Abs(Mathf.Round(_item.Mod_ShieldBlock)) + " Shield Absorb");
                        if (_item.Mod_ShieldCharge != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ShieldCharge) + Mathf.Abs(_item.Mod_ShieldCharge) + " Shield Charges");
                        if (_item.Mod_ShieldRecharge != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ShieldRecharge) + Mathf.Abs(_item.Mod_ShieldRecharge) + " Shield Recharge Rate");
                        if (_item.Mod_StunResist != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_StunResist) + Mathf.Abs(_item.Mod_StunResist) + "% Stun Resistance");
                        if (_item.Mod_FearResist != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_FearResist) + Mathf.Abs(_item.Mod_FearResist) + "% Fear Resistance");

                        if (_item.Mod_TU != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_TU) + Mathf.Abs(_item.Mod_TU) + " Time Unit Costs");
                        if (_item.Mod_TreasureFind != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_TreasureFind) + Mathf.Abs(Mathf.Round(_item.Mod_TreasureFind * 100)) + "% Loot Hunter");
                        if (_item.Mod_Exp != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Exp) + Mathf.Abs(Mathf.Round(_item.Mod_Exp * 100)) + "% Experience Gain");
                        if (_item.Mod_Threat != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Threat) + Mathf.Abs(Mathf.Round(_item.Mod_Threat * 100)) + "% Threat");

                        // Only add Zeroing desc text if the Item is NOT a pistol
                        if (itemType) {
                            // Each weapon category skips the generic line for the stat its
                            // category line already showed; non-weapons, where itemType is null,
                            // always take the else branch.
                            if (itemType.Category != Item_Weapon.WeaponCategory.Pistol && _item.Mod_Zeroing != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Zeroing) + Mathf.Abs(Mathf.Round(_item.Mod_Zeroing)) + "% Zeroing");
                        }
                        else if (_item.Mod_Zeroing != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Zeroing) + Mathf.Abs(Mathf.Round(_item.Mod_Zeroing)) + "% Zeroing");
                        // Only add Armor Shredder desc text if the Item is NOT an SMG
                        if (itemType) {
                            if (itemType.Category != Item_Weapon.WeaponCategory.SMG && _item.Mod_ArmorDestroy != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ArmorDestroy) + Mathf.Abs(Mathf.Round(_item.Mod_ArmorDestroy * 100)) + "% Armor Shredder");
                        }
                        else if (_item.Mod_ArmorDestroy != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ArmorDestroy) + Mathf.Abs(Mathf.Round(_item.Mod_ArmorDestroy * 100)) + "% Armor Shredder");
                        // Only add Shield Pierce desc text if the Item is NOT a Melee weapon
                        if (itemType) {
                            if (itemType.Category != Item_Weapon.WeaponCategory.Melee && _item.Mod_ShieldPierce != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ShieldPierce) + Mathf.Abs(Mathf.Round(_item.Mod_ShieldPierce * 100)) + "% Shield Pierce");
                        }
                        else if (_item.Mod_ShieldPierce != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ShieldPierce) + Mathf.Abs(Mathf.Round(_item.Mod_ShieldPierce * 100)) + "% Shield Pierce");
                        // Only add Critical Damage desc text if the Item is NOT a Shotgun
                        if (itemType) {
                            if (itemType.Category != Item_Weapon.WeaponCategory.Shotgun && _item.Mod_CritDamage != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_CritDamage) + Mathf.Abs(Mathf.Round(_item.Mod_CritDamage * 100)) + "% Critical Damage");
                        }
                        else if (_item.Mod_CritDamage != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_CritDamage) + Mathf.Abs(Mathf.Round(_item.Mod_CritDamage * 100)) + "% Critical Damage");
                        // Only add Shield Breaker desc text if the Item is NOT a Rifle
                        if (itemType) {
                            if (itemType.Category != Item_Weapon.WeaponCategory.Rifle && _item.Mod_ShieldBreaker != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ShieldBreaker) + Mathf.Abs(Mathf.Round(_item.Mod_ShieldBreaker)) + " Shield Breaker");
                        }
                        else if (_item.Mod_ShieldBreaker != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_ShieldBreaker) + Mathf.Abs(Mathf.Round(_item.Mod_ShieldBreaker)) + " Shield Breaker");
                        // Only add Guidance desc text if the Item is NOT a Heavy weapon
                        if (itemType) {
                            if (itemType.Category != Item_Weapon.WeaponCategory.Heavy && _item.Mod_Hyperburst != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Hyperburst) + Mathf.Abs(Mathf.Round(_item.Mod_Hyperburst)) + "% Guidance");
                        }
                        else if (_item.Mod_Hyperburst != 0) AddDescriptionItem(TextFormatter.SignOf(_item.Mod_Hyperburst) + Mathf.Abs(Mathf.Round(_item.Mod_Hyperburst)) + "% Guidance");

                        // The enhancement text is added as a non-equip line, so it never gets the
                        // On Equip label, even in a shop.
                        if (_item.Enhancement != string.Empty) AddDescriptionItem("<color=#76ed39>" + _item.Enhancement + "</color>", false);

                        // The block is only shown when at least one line was written.
                        if (DescriptionText.text.Length > 0) { DescriptionText.gameObject.SetActive(true); }
                    }

                    //--Upgrade Description
                    if (UpgradeHeaderText != null) {
                        UpgradeHeaderText.text = string.Empty;
                        // The header appears only for items with upgrade slots, reading for
                        // example Upgrades 1 / 3, and also switches SpacerMiddle on.
                        if (_item.MaxUpgradeLevel() > 0) {
                            UpgradeHeaderText.text = "Upgrades " + _item.GetUpgradeLevel() + " / " + _item.MaxUpgradeLevel();
                            UpgradeHeaderText.gameObject.SetActive(true);
                            if (SpacerMiddle) SpacerMiddle.SetActive(true);
                        }
                    }

                    if (UpgradeDetailsText != null) {
                        // BuildUpgradeDescription lists every upgrade slot, and the result is
                        // shown when it has characters.
                        UpgradeDetailsText.text = BuildUpgradeDescription(_item);
                        if (UpgradeDetailsText.text.Length > 0) { UpgradeDetailsText.gameObject.SetActive(true); }
                    }

                    if (SellValueText) {
                        // Sell value is shown when SellValue is above -2 and the item can be sold.
                        // The label comes from specialCurrencyText when that differs from
                        // string.Empty, otherwise Cost when VendorMarkup is positive, otherwise
                        // Sell Value; a SellValue of exactly -1 then replaces label and amount
                        // with Value : ???.
                        if (_item.SellValue > -2 && _item.canBeSold) {
                            SellValueAmount.gameObject.SetActive(true);
                            if (specialCurrencyText != string.Empty) SellValueText.text = specialCurrencyText;
                            else if (_item.VendorMarkup > 0) SellValueText.text = "Cost : ";
                            else SellValueText.text = "Sell Value : ";

                            if (SellValueAmount) SellValueAmount.text = " " + TextFormatter.AddCommas(_item.SellValue);
                            if (SellValueIcon) {
                                // The default credit icon is applied first, and the special
                                // currency sprite, when set, overrides it.
                                if (SellValueImage && defaultCredIcon) SellValueImage.sprite = defaultCredIcon;
                                if (specialCurrencySprite && SellValueImage) SellValueImage.sprite = specialCurrencySprite;
                                SellValueIcon.SetActive(true);
                            }
                            if (_item.SellValue == -1) {
                                SellValueText.text = "Value : ";
                                SellValueAmount.text = "???";
                                SellValueIcon.SetActive(true);
                            }
                            SellValueText.gameObject.SetActive(true);
                        }
                        else SellValueText.gameObject.SetActive(false);
                    }
                }
                else if (SellValueText) {
                    // Utilities skip the description and upgrade text but follow the same sell
                    // value rules as other items.
                    if (_item.SellValue > -2 && _item.canBeSold) {
                        SellValueAmount.gameObject.SetActive(true);
                        if (specialCurrencyText != string.Empty) SellValueText.text = specialCurrencyText;
                        else if (_item.VendorMarkup > 0) SellValueText.text = "Cost : ";
                        else SellValueText.text = "Sell Value : ";

                        if (SellValueAmount) SellValueAmount.text = " " + TextFormatter.AddCommas(_item.SellValue);
                        if (SellValueIcon) {
                            if (SellValueImage && defaultCredIcon) SellValueImage.sprite = defaultCredIcon;
                            if (specialCurrencySprite && SellValueImage) SellValueImage.sprite = specialCurrencySprite;
                            SellValueIcon.SetActive(true);
                        }
                        if (_item.SellValue == -1) {
                            SellValueText.text = "Value : ";
                            SellValueAmount.text = "???";
                            SellValueIcon.SetActive(true);
                        }
                        SellValueText.gameObject.SetActive(true);
                    }
                    else SellValueText.gameObject.SetActive(false);
                }

                //-----------------

                ///Flavortext if exists. 
                if (FlavorText)
                {
                    // Flavour text is written only when non-empty; with a speaker it is wrapped in
                    // quotes with the speaker on a new line. When the item has none, FlavorText
                    // keeps its earlier text, which the Clear in MakeTooltip empties.
                    string flavorText = _item.GetFlavorText();
                    if (flavorText != string.Empty) FlavorText.text = flavorText;

                    string flavorSpeaker = _item.GetFlavorSpeaker();
                    if (flavorSpeaker != string.Empty) FlavorText.text = "‟" + flavorText + "”\n - " + flavorSpeaker;

                    if (FlavorText.text.Length > 0) { FlavorText.gameObject.SetActive(true); }
                }



                //-------Current tooltip actions for item in these menus:
                if (RightMousePrompt)
                {
                    // The prompt label is hidden here; the prompt itself is collected in
                    // tooltipTag by the rules below.
                    RightMousePrompt.text = string.Empty;
                    RightMousePrompt.gameObject.SetActive(false);
                }
                //--Item can be consumed
                if (_item.Type == InventoryItem.ItemType.Consumable && _item.GetItemTypeText() == "Consumable" && tooltipTag == string.Empty) {
                    // Plain consumables get install or consume wording depending on the
                    // HACK_UTILITY tag; like every rule below, it only applies while tooltipTag is
                    // still empty.
                    if (_item.HasTag("HACK_UTILITY")) {
                        tooltipTag = "Right-click to install";
                    }
                    else {tooltipTag = "Right-click to consume"; }
                }
                //--Item is a medkit
                if (_item.Type == InventoryItem.ItemType.Medkit && tooltipTag == string.Empty) { tooltipTag = "Right-click to heal this character"; }
                //--Item is an enhancement that applies to a certain equipment type
                Item_Enhancement iE = _item as Item_Enhancement;
                // Enhancements name the equipment they apply to in lower case, with the required
                // armor category in front when Use_ArmorCategory is set.
                if (iE && tooltipTag == string.Empty) {
                    // Use only for an armor category item
                    if (iE.Use_ArmorCategory) { tooltipTag = "Right-click to enhance equipped " + iE.Req_ArmorCategory.ToString().ToLower() + " " + iE.AppliesTo.ToString().ToLower(); }
                    // Universal
                    else { tooltipTag = "Right-click to enhance equipped " + iE.AppliesTo.ToString().ToLower(); }
                }
                // Combat and explore consumables set their use restriction and show the required
                // level when it is above zero, for example Level 5 Item.
                if (_item.Type == InventoryItem.ItemType.Consumable && _item.GetItemTypeText() == "Combat Consumable") {
                    if (tooltipTag == string.Empty) { tooltipTag = "Combat use only"; }
                    if (ReqLevel && _item.RequiredLevel > 0)
                    {
                        ReqLevel.gameObject.SetActive(true);
                        ReqLevel.text = "Level " + _item.RequiredLevel + " Item";
                    }
                }
                if (_item.Type == InventoryItem.ItemType.Consumable && _item.GetItemTypeText() == "Explore Consumable")
                {
                    if (tooltipTag == string.Empty) { tooltipTag = "Explore use only"; }
                    if (ReqLevel && _item.RequiredLevel > 0)
                    {
                        ReqLevel.gameObject.SetActive(true);
                        ReqLevel.text = "Level " + _item.RequiredLevel + " Item";
                    }
                }

                //--------current tooltip actions of stuff on a character.
                if (inspect) { inspect.SetActive(false); }
                // For equipment, the inspect button hidden just above is shown again only for
                // upgradeable items when an ItemInspect instance exists.
                if (_item.Type == InventoryItem.ItemType.Weapon
                    || _item.Type == InventoryItem.ItemType.Armor
                    || _item.Type == InventoryItem.ItemType.Shield
                    || _item.Type == InventoryItem.ItemType.Accessory)
                {   //--If the item can be upgraded, probably a tier 2 or tier 3 item, we'll give it the inspect button
                    if (_item.IsUpgradeable() && inspect && ItemInspect.GetInstance())
                    {
                        if (inspect) { inspect.SetActive(true); }
                    }
                    if (ReqLevel)
                    {
                        if (_item.RequiredLevel > 0)
                        {
                            ReqLevel.gameObject.SetActive(true);
                            // Utilities word the level as Program for installers and Utility
                            // otherwise.
                            if (!isUtility) ReqLevel.text = "Level " + _item.RequiredLevel + " Item";
                            else if (_item.HasTag("HACK_INSTALLER")) ReqLevel.text = "Level " + _item.RequiredLevel + " Program";
                            else ReqLevel.text = "Level " + _item.RequiredLevel + " Utility";
                        }
                    }

                    // The default prompt is equip for gear and load for unowned utilities. A
                    // character that cannot equip the item overrides it with the cannot-equip
                    // message, and fallback gear or an item in a locked owner inventory gets no
                    // prompt at all.
                    if (tooltipTag == string.Empty) {
                        if (!isUtility) tooltipTag = "Right-click to equip";
                        // Assumes it is for the utility selection in the chassis inspect and not a widget in the HRH
                        else if (_item.GetOwner() == null) tooltipTag = "Right-click to load";
                        else tooltipTag = string.Empty;

                        //--Check to see if our active character can actually equip the item at all
                        if (!_item.GetIsCrated() && _activeCharacter && _activeCharacter.Class && !_activeCharacter.Class.CanEquip(_item)) {
                            tooltipTag = _activeCharacter.GetName() + " cannot equip this item";
                            if (_item.RequiredClass != default(CharacterClass.ClassName) && _item.RequiredClass != CharacterClass.ClassName.Null && _item.RequiredClass != _activeCharacter.Class.InternalName) tooltipTag += "\nRequires " + _item.RequiredClass; ;
                        }
                        //--If it has the tag fallbackGear then there's no tooltip prompt. 
                        //--Second line check if it's part of an inventory and it's been set as locked already.
                        if (_item.HasTag("FALLBACK_GEAR")) { tooltipTag = string.Empty; }
                        else if (_item.GetOwner() && _item.GetOwner().Inventory.isLocked) { tooltipTag = string.Empty; }
                    }

                }

                //NEW! Crates explicitly take tooltip dominion over everything that may have been set from a shop.
                if (_item.GetIsCrated()) { DoCrateTooltip(); }

                //--Disable sell items notification if in an active vendor menu and it does not buy.
                if(tooltipTag == "Right-click to sell" || tooltipTag == "Ctrl-click to sell"){
					// Sell prompts already in tooltipTag are corrected here: an unsellable item
					// gets Item cannot be sold, and when a mission vendor is showing whose last
					// vendor does not buy, the prompt is removed.
					if(!_item.canBeSold && tooltipTag == "Right-click to sell") { tooltipTag = "Item cannot be sold"; }

					//--mission vendors?
					if (MissionVendorMenu.GetInstance())
					{
						MissionVendorMenu missionVendor = MissionVendorMenu.GetInstance();
						if (missionVendor && missionVendor.VendorIsShowing() && missionVendor.lastVendor && !missionVendor.lastVendor.vendorBuys) { tooltipTag = string.Empty; }
					}
				}

            } //END if is a crate or normal item
		}
		else
		{
			//--No item sets this thing back to baseline.
			Clear();
		}
	}

	/// <summary>
	/// Shows crate text in place of item details: a name and unlock line with defaults when the
	/// item's texts are empty, the crate cost when positive, and a loot prompt only when a crate
	/// instance exists.
	/// </summary>
	protected virtual void DoCrateTooltip()
	{
		//NOTE: doesnt have a thumbnail yet.

		//--Crate name text
		if (NameText != null)
		{
			if (_item.crateText == string.Empty) { NameText.text = "Item Crate"; } else { NameText.text = _item.crateText; }
			NameText.gameObject.SetActive(true);
		}

		if (TypeText != null) {
			if (_item.unlockText == string.Empty) { TypeText.text = "\nThis crate contains a random mystery item."; } else { TypeText.text = "\n" + _item.unlockText; }
			TypeText.gameObject.SetActive(true);
		}

		//--Cost
		if (crate && crate.crateCost > 0 && SellValueText != null) {
			// The cost line is only written when a crate exists with a cost above zero; crates
			// have no Sell Value variant.
			SellValueAmount.gameObject.SetActive(true);
			SellValueText.text = "Cost : ";
			if (SellValueAmount) { SellValueAmount.text = TextFormatter.AddCommas(crate.crateCost); }
			if (SellValueIcon) { SellValueIcon.SetActive(true); }
			SellValueText.gameObject.SetActive(true);
		}

		if (RightMousePrompt)
		{
			//--if the crate can be looted..
			if (crate)
			{
				RightMousePrompt.text = "Right-click to loot";
				RightMousePrompt.gameObject.SetActive(true);
			}
			else
			{
				RightMousePrompt.text = string.Empty;
				RightMousePrompt.gameObject.SetActive(false);
			}
		}
	}

	//It's nice to have a wipe-clean option
	public virtual void Clear()
	{
		// Resets the view: every wired text is emptied and hidden, icon and pip cleared, and the
		// comparison block hidden. tooltipTag and the replace_header text are left as they are;
		// ResetStatCompare empties the header.
		if (inspect) { inspect.SetActive(false); }
		if (!itemTooltip) { itemTooltip = UIItem_Tooltip.GetInstance(); }
		//--NEWEST CLEAR
		if (IconImage != null) { IconImage.Clear(); }
		if (PipImage != null) { PipImage.enabled = false; }

		if (NameText != null)
		{
			NameText.text = string.Empty;
			NameText.gameObject.SetActive(false);
		}
		if (TypeText != null) {
			TypeText.text = string.Empty;
			TypeText.gameObject.SetActive(false);
		}
		if (PrimaryStatText != null)
		{
			PrimaryStatText.text = string.Empty;
			PrimaryStatText.gameObject.SetActive(false);
		}
		//--sub
		if (SubStatText) {
			SubStatText.text = string.Empty;
			SubStatText.gameObject.SetActive(false);
		}
		if (DescriptionText != null)
		{
			DescriptionText.text = string.Empty;
			DescriptionText.gameObject.SetActive(false);
		}
		if (UpgradeHeaderText != null)
		{
			UpgradeHeaderText.text = string.Empty;
			UpgradeHeaderText.gameObject.SetActive(false);
		}
		if (UpgradeDetailsText != null)
		{
			UpgradeDetailsText.text = string.Empty;
			UpgradeDetailsText.gameObject.SetActive(false);
		}

		if (SellValueText != null)
		{
			SellValueText.text = string.Empty;
			SellValueText.gameObject.SetActive(false);
		}
		if (SellValueAmount != null) {
			SellValueAmount.text = string.Empty;
			SellValueAmount.gameObject.SetActive(false);
		}
		if (SellValueIcon != null){SellValueIcon.gameObject.SetActive(false); }

		//--Flavor text
		if (FlavorText) {
			FlavorText.text = string.Empty;
			FlavorText.gameObject.SetActive(false);
		}

		if (ReqLevel) {
			ReqLevel.text = string.Empty;
			ReqLevel.gameObject.SetActive(false);
		}

		if (SpacerMiddle) { SpacerMiddle.SetActive(false); }

		if (replace_header) { replace_header.gameObject.SetActive(false); }
		//--reset
		if (replace_content) {
			replace_content.text = string.Empty;
			replace_content.gameObject.SetActive(false);
		}

		//--This is the absolute wipe clean extra tooltip that says RightClick Sell without knowing if it can be correct.
		if (RightMousePrompt)
		{
			RightMousePrompt.text = string.Empty;
			RightMousePrompt.gameObject.SetActive(false);
		}
	}



	/// <summary>
	/// Changing the character does not refresh the view; the next Refresh or CompareStats call uses
	/// it.
	/// </summary>
	public virtual void setCharacter(PlayerCharacter character)
	{
		_activeCharacter = character;
	}

	/// <summary>
	/// These pointer and drag handlers, and the hook after them, are empty in this class and exist
	/// for subclasses to override.
	/// </summary>
	public virtual void OnBeginDrag(PointerEventData eventData) {}
	public virtual void OnDrag(PointerEventData eventData) {}
	public virtual void OnEndDrag(PointerEventData eventData) {}
	public virtual void OnPointerClick(PointerEventData data) {}
	public virtual void SetTheGoddamTagTextForFucksSake() {}

	//--NEW upgrade description method. Used by both MakeTooltip and CompareStats for inventory items.
	string BuildUpgradeDescription(InventoryItem item)
	{
		// Builds one line per upgrade slot: slots below the current upgrade level get a filled
		// marker in the On Equip label's colour, the rest a hollow marker in another colour, with
		// newlines only between lines. Example: max 3, level 1 gives one filled line and two
		// hollow ones. lineItem starts as null, which C# concatenation treats as empty; with no
		// slots the loop never runs and null is returned.
		if (!itemTooltip) { itemTooltip = UIItem_Tooltip.GetInstance(); }
		string lineItem = null;
		//--Regardless of comparing an equipped item or not, we have to build our upgrade tooltip differently
		//--January 5th rules: Can have NO upgrades. It should not show that upgrades are possible once you have 2 of 2
		for (int i = 0; i < item.MaxUpgradeLevel(); i++)
		{
			if (i < item.MaxUpgradeLevel()) {
				if (i >= item.GetUpgradeLevel()) { lineItem += "<color=#A6A6A6>"; }
				if (i >= item.GetUpgradeLevel()) { lineItem += " □    " + item.GetUpgradeDescription(i) + ""; } else { lineItem += "<color=#72caee>▣   " + item.GetUpgradeDescription(i) + "</color>"; }
				if (i >= item.GetUpgradeLevel()) { lineItem += "</color>"; }
				if (i < item.MaxUpgradeLevel() - 1) { lineItem += "\n"; }
			}
		}

		return lineItem;
	}
}
