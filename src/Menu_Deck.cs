/*
 * Drives the deck screen for the player's hacking character, which has a utilities tab and a
 * programs tab. Refresh is the central redraw. It reloads player info and the hacking controller,
 * writes the deck name, core count and stats, and then fills whichever tab is active. On the
 * utilities tab it binds the four gear slots and the backpack; on the programs tab it rebuilds the
 * program grid and the ability slots. Button handlers, drag/drop callbacks and equip actions
 * change player data, then call Refresh so the screen stays in step with that data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class Menu_Deck : SCMenu
{
	/// <summary>
	/// Player info shared by every instance and loaded lazily from Game when first needed;
	/// BTN_AddCore uses it without loading it, so it relies on an earlier Refresh or cost
	/// calculation having set it.
	/// </summary>
	[System.NonSerialized]
	public static PlayerInfo PI;

	/// <summary>
	/// Hacking controller, fetched lazily through HackingControl.GetInstance by each method that
	/// needs it.
	/// </summary>
	private HackingControl HC;

	public Text deckTitle;
	public InputField deckEdit;
	public Text coreTitle;

	public Text Stat_HP;
	public Text Stat_MP;
	public Text Stat_AP;
	public Text Stat_CR;
	public Text Stat_EV;
	public Text Stat_DR;

	public GameObject[] CoreImages;
	public GameObject[] CoreImagesX;

	public GameObject AddCoreButton;
	public Text coreTip;
	/// <summary>
	/// Price of the next core, recomputed by BTN_CalculateCoreCost; BTN_BuyCore recalculates it
	/// before comparing against credits.
	/// </summary>
	int coreCost = 0;

	public GameObject UtilityMenu;

	public GameObject UtilBtn;
	public GameObject UtilBtn_Active;
	
	public PlayerCharacter PC;

	public LoadoutSlotIcon WeaponUtil;
	public LoadoutSlotIcon ArmorUtil;
	public LoadoutSlotIcon ShieldUtil;
	public LoadoutSlotIcon AccessoryUtil;
	public PlayerInventory _playerInventory;
	public UIBackpack BackpackUI;


	public GameObject ProgramMenu;

	public GameObject ProgBtn;
	public GameObject ProgBtn_Active;

	public Button[] AllBtns;
	public Button SecurityBtn;
	public Button CorruptionBtn;
	public Button DeceptionBtn;
	public Button OtherBtn;

	public Transform progGrid;
	/// <summary>
	/// Program entries created by DisplayPrograms, kept so ClearProgramGrid can destroy them before
	/// the next category is drawn.
	/// </summary>
	private List<GameObject> progItems = new List<GameObject>();

	public UIItem_Prog progPrefab;

	public ActiveAbilitySlotIcon[] ActiveAbilitySlots = new ActiveAbilitySlotIcon[5];
	public GameObject dragContainer;

	/// <summary>
	/// Remembers the open program category so Refresh can reopen it through the matching button
	/// handler.
	/// </summary>
	string viewingProgs = string.Empty;

	[System.NonSerialized]
	private static Menu_Deck _instance;


	////////////////////////////////

	[System.NonSerialized]
	public static int lvl = -1;

	public override void OnEnable () {}

	public override void OnDropAbility (Ability ability, ActiveAbilitySlotIcon slot)
	{
		// If the slot is not among ActiveAbilitySlots, index stays 0 and the ability goes into the
		// first slot.
		int index = 0;
		for (int i=0; i<ActiveAbilitySlots.Length; i++) { if (ActiveAbilitySlots[i] == slot) { index = i; break; } }

		if (EquipAbility (ability, index))
			Refresh ();

		ClearDragGrid ();
	}

	/// <summary>
	/// Puts an ability into an equipped slot and reports success. It rejects out-of-range slots,
	/// null or Ability_Null abilities, abilities with no invested points, and passive abilities.
	/// </summary>
	bool EquipAbility (Ability ability, int slot)
	{
		if (slot < 0 || slot >= PC.Abilities.EquippedAbilities.Length || slot == null)
		{
			Debug.LogWarning ("Attempted to equip ability in invalid slot!  Ability: " + ability + "  Slot: " + slot);
			return false;
		}
		if (ability == null || ability is Ability_Null)
		{
			Debug.LogWarning ("Attempted to equip null ability!");
			return false;
		}
		if (ability.PointsInvested () <= 0)
		{
			Debug.Log ("Attempted to equip ability without enough points invested!");
			return false;
		}
		if (ability.IsPassive)
		{
			return false;
		}
		
		// If the ability is already equipped, the slot it is dropped onto swaps contents with its
		// old slot. Example: slots [A,B,C] and A dropped on slot 2 gives swap=C, then [C,B,A].
		int instanceOfAbility = -1;
		for (int i=0; i<PC.Abilities.EquippedAbilities.Length; i++) { if (ability == PC.Abilities.EquippedAbilities[i]) { instanceOfAbility = i; break; } }


		if (instanceOfAbility >= 0)
		{
			Ability swap = PC.Abilities.EquippedAbilities[slot];
			PC.Abilities.EquippedAbilities[instanceOfAbility] = swap;
		}


		PC.Abilities.EquippedAbilities[slot] = ability;
		// Pushes the new loadout to the hacking controller so it matches PC.Abilities.
		HC.UpdateEquippedPrograms (PC.Abilities);
		
		MusicPlayer.GetInstance().PlayUiSound("event:/ui/hud_ability_activate");
		return true;
	}

	void ClearProgramGrid ()
	{
		foreach (GameObject go in progItems)
		{
			if (go) {	
				Destroy(go);
			}
		}
		
		// Starts a fresh list rather than clearing it, after destroying every tracked entry that
		// still exists.
		progItems = new List<GameObject>();
	}

	/// <summary>
	/// Removes any leftover drag visuals parented under dragContainer; it runs after a drop and on
	/// each program-tab refresh.
	/// </summary>
	void ClearDragGrid ()
	{
		if (dragContainer != null) {
			foreach (Transform tr in dragContainer.transform) {
				Destroy (tr.gameObject);
			}
		}
	}

	void DisplayPrograms (string type)
	{
		if (!HC) HC = HackingControl.GetInstance ();
		viewingProgs = type;
		// Stats are refreshed before querying programs, so the list reflects current values.
		HC.RefreshStats ();

		ClearProgramGrid ();
		List<Program> progsToDisplay = HC.GetProgramsOfType (type);
		foreach (Program prog in progsToDisplay)
		{
			if (prog) {
				// Each program gets a prefab entry under progGrid, reset to unit scale and zero
				// local position after reparenting, and wired to dragContainer so it can be
				// dragged onto ability slots.
				var abilityUI = Instantiate(progPrefab);
				abilityUI.dragContainer = dragContainer;
				abilityUI.transform.SetParent (progGrid);
				abilityUI.transform.localScale = Vector3.one;
				abilityUI.transform.localPosition = Vector3.zero;
				progItems.Add (abilityUI.gameObject);

				abilityUI.icon.sprite = prog._iconSprite;
				abilityUI.title.text = prog.GetName();
				abilityUI.descrip.text = prog.GetMenuText();
				abilityUI.SetAbility(prog);
			}
		}
	}	

	/// <summary>
	/// Shows and enables every category button first, then hides each category button whose type
	/// has no programs. The calling handler then disables its own button to mark it as selected.
	/// </summary>
	void ResetAllBtns ()
	{
		foreach (Button b in AllBtns)
		{
			b.interactable = true;
			b.gameObject.SetActive(true);
		}

		if (!HC) HC = HackingControl.GetInstance ();
		if (HC.GetProgramsOfType("security").Count == 0) SecurityBtn.gameObject.SetActive(false);
		if (HC.GetProgramsOfType("corruption").Count == 0) CorruptionBtn.gameObject.SetActive(false);
		if (HC.GetProgramsOfType("deception").Count == 0) DeceptionBtn.gameObject.SetActive(false);
		if (HC.GetProgramsOfType("other").Count == 0) OtherBtn.gameObject.SetActive(false);		
	}

	public override	void BTN_Security ()	
	{
		ResetAllBtns();
		SecurityBtn.interactable = false;
		DisplayPrograms("security");
	}

	public override	void BTN_Corruption ()	
	{
		ResetAllBtns();
		CorruptionBtn.interactable = false;
		DisplayPrograms("corruption");
	}
	
	public override	void BTN_Deception ()
	{
		ResetAllBtns();
		DeceptionBtn.interactable = false;
		DisplayPrograms("deception");
	}

	public override	void BTN_Other ()	
	{
		ResetAllBtns();
		OtherBtn.interactable = false;
		DisplayPrograms("other");
	}

	/// <summary>
	/// Shows the utilities panel and the highlighted utilities tab, hides the program panel, and
	/// then redraws. Refresh checks activeInHierarchy, so the panels must be toggled before it
	/// runs.
	/// </summary>
	public virtual	void BTN_SwitchToUtils ()
	{
		UtilBtn.SetActive(false);
		ProgBtn.SetActive(true);
		
		UtilBtn_Active.SetActive(true);
		ProgBtn_Active.SetActive(false);
		
		UtilityMenu.SetActive(true);
		ProgramMenu.SetActive(false);

		Refresh();
	}

	public override	void BTN_SwitchToProgs ()
	{
		ProgBtn.SetActive(false);
		UtilBtn.SetActive(true);
		
		ProgBtn_Active.SetActive(true);
		UtilBtn_Active.SetActive(false);
		
		ProgramMenu.SetActive(true);
		UtilityMenu.SetActive(false);

		Refresh();
	}

	public override	void BTN_CalculateCoreCost()
	{
		if (!PI) PI = Game.GetPlayerInfo ();

		// Credits are formatted with commas; above 9,999,999 a "+" is appended.
		string credString = TextFormatter.AddCommas(
			PI.Inventory.GetCredits());
		if (PI.Inventory.GetCredits() > 9999999) credString += "+";

		// Cost is 200,000 per owned core minus 100,000. Example: 2 cores gives 400,000 − 100,000 =
		// 300,000.
		coreCost = (PI.GetKey ("HACK_CORES") * 200000) - 100000;
		coreTip.text = "<color=#72caee>CORE COST</color> :     " 
			+ TextFormatter.AddCommas(coreCost) 
			+ "\nYou have     " 
			+ credString;
	}

	public override	void BTN_BuyCore()
	{
		if (!PI) PI = Game.GetPlayerInfo ();
		BTN_CalculateCoreCost();
		
		// Only deducts credits and adds a core when the balance covers the current cost; otherwise
		// it shows an error and nothing changes.
		if (PI.Inventory.GetCredits() >= coreCost)
		{
			PI.Inventory.AdjustCredits(-coreCost);
			BTN_AddCore();
		}
		else
		{
			ErrorPanel.ShowError ("Insufficient credits");
		}
	}

	public override	void Show ()
	{
		// While the player control is in an event, the menu stays hidden and only a log line is
		// written.
		if (PlayerControl.GetInstance() && PlayerControl.GetInstance().GetInEvent()) Debug.Log (this + " : player control is in event - ignore showing this menu");
		else
		{
			base.Show ();
			viewingProgs = "security";
			BTN_SwitchToUtils();
		}
	}

	/// <summary>
	/// Opens the menu by itself instead of through base.Show: it activates the object, plays the
	/// open sound if set, clears the cursor, and resets to the security category on the utilities
	/// tab.
	/// </summary>
	public virtual	void HackShow ()
	{
		if (!tooltip) tooltip = UIItem_Tooltip.GetInstance();

		gameObject.SetActive(true);
		if (playOpenSound && openSoundEvent != string.Empty) MusicPlayer.GetInstance().PlayUiSound(openSoundEvent);
		CursorManager.SetCursor(null);
		Refresh ();
		viewingProgs = "security";
		BTN_SwitchToUtils();
	}
	
	public virtual	void HackHide ()
	{
		if (!tooltip) tooltip = UIItem_Tooltip.GetInstance();
		if (tooltip) tooltip.hideTooltip();
		gameObject.SetActive(false);
	}

	public virtual void BTN_InHackDeckClose ()
	{
		if (!HC) HC = HackingControl.GetInstance ();
		HC.InHackDeckClose();
	}

	/// <summary>
	/// Increments HACK_CORES by one with no cost check; BTN_BuyCore is the path that charges
	/// credits.
	/// </summary>
	public override void BTN_AddCore ()
	{
		PI.SetKey ("HACK_CORES", PI.GetKey ("HACK_CORES") + 1);
		Refresh ();
		BTN_CalculateCoreCost();
	}
	
	public override void BTN_ConfirmNewDeckName ()
	{
		PlayerPrefs.SetString ("HACK_DECKNAME", deckEdit.text);
		// The name field is locked after confirming; Refresh then applies the stored name to the
		// title and to PC.
		deckEdit.interactable = false;
		Refresh ();
		PlayerPrefs.Save ();
	}
	

	public override	void Refresh ()
	{
		if (!PI) PI = Game.GetPlayerInfo ();
		if (!HC) HC = HackingControl.GetInstance ();
		HC.RefreshStats ();

		lvl = HackingControl.GetLevel ();

		// Seeds a default deck name the first time, so the title and PC.SetName always have a
		// value.
		if (!PlayerPrefs.HasKey ("HACK_DECKNAME")) {
			PlayerPrefs.SetString ("HACK_DECKNAME", "Deck Core");
			PlayerPrefs.Save ();
		}

		deckTitle.text = PlayerPrefs.GetString("HACK_DECKNAME");


		int cores = PI.GetKey ("HACK_CORES");
		int i = 0;
		// Core images are shown for indices below the core count and the X images are the inverse.
		// Example: with 2 cores, images 0–1 are on and X images 0–1 are off.
		for (i = 0; i < CoreImages.Length; i++)
		{
			if (cores > i) CoreImages[i].SetActive(true);
			else CoreImages[i].SetActive(false);
		}
		for (i = 0; i < CoreImagesX.Length; i++)
		{
			if (cores > i) CoreImagesX[i].SetActive(false);
			else CoreImagesX[i].SetActive(true);
		}
		switch (cores)
		{
		case 1: 	coreTitle.text = "Solo"; 		break;
		case 2: 	coreTitle.text = "Dual"; 		break;
		case 3: 	coreTitle.text = "Triple"; 		break;
		case 4: 	coreTitle.text = "Quad"; 		break;
		}
		coreTitle.text += "-core Deck";

		Stat_HP.text = PI.GetKey ("HACK_HP").ToString() + " / " + PI.GetKey ("HACK_HP_MAX").ToString();
		Stat_MP.text = PI.GetKey ("HACK_MP").ToString() + " / " + PI.GetKey ("HACK_MP_MAX").ToString();
		Stat_AP.text = PI.GetKey ("HACK_AP").ToString();
		// Rating stats show the raw value plus the percentage HC.GetRating computes from that
		// value and the cached level.
		Stat_CR.text = PI.GetKey ("HACK_CR").ToString() + " ( " + HC.GetRating (PI.GetKey ("HACK_CR"), lvl) + "% )";
		Stat_EV.text = PI.GetKey ("HACK_EV").ToString() + " ( " + HC.GetRating (PI.GetKey ("HACK_EV"), lvl) + "% )";
		Stat_DR.text = PI.GetKey ("HACK_DR").ToString() + " ( " + HC.GetRating (PI.GetKey ("HACK_DR"), lvl) + "% )";

		PC = PI.GetHackProgram ();
		PC.SetName (PlayerPrefs.GetString ("HACK_DECKNAME"));

		if (UtilityMenu.activeInHierarchy)
		{
			_playerInventory = Game.GetPlayerInfo().Inventory;
			WeaponUtil .SetSlot (PC.Inventory, InventoryItem.ItemType.Weapon);
			ArmorUtil  .SetSlot (PC.Inventory, InventoryItem.ItemType.Armor );
			ShieldUtil .SetSlot (PC.Inventory, InventoryItem.ItemType.Shield );
			AccessoryUtil.SetSlot (PC.Inventory, InventoryItem.ItemType.Accessory );

			BackpackUI.SetInventory (_playerInventory);
			BackpackUI.Refresh ();
		}

		if (ProgramMenu.activeInHierarchy)
		{
			ClearDragGrid ();
			// Re-runs the current category handler, which rebuilds the program grid and resets the
			// category buttons.
			switch (viewingProgs)
			{
			case "security":		BTN_Security();		break;
			case "deception":		BTN_Deception();	break;
			case "corruption":		BTN_Corruption();	break;
			case "other":			BTN_Other();		break;
			}

			for (i=0; i<ActiveAbilitySlots.Length; i++)
			{
				// Ability slots beyond the character's equipped-ability array are cleared.
				if (i < PC.Abilities.EquippedAbilities.Length) ActiveAbilitySlots[i].SetAbility (PC.Abilities.EquippedAbilities[i]);
				else ActiveAbilitySlots[i].Clear();
			}
		} 
	}

	/// <summary>
	/// Moves an equipped item into the backpack and equips the class default for that slot, tagged
	/// FALLBACK_GEAR. Holding Shift, a locked inventory or an item that is already fallback gear
	/// makes it return early without a Refresh.
	/// </summary>
	public override void UnequipItem (LoadoutSlotIcon i)
	{
		if (Input.GetKey (KeyCode.RightShift) || Input.GetKey (KeyCode.LeftShift)) return;
		
		InventoryItem item = i.ItemUI.GetItem();

		if (item)
		{
			if (PC && PC.Inventory && PC.Inventory.isLocked) return;
			if (item.HasTag ("FALLBACK_GEAR")) return;

			// AddItem failing is treated as a full backpack and leaves the item equipped.
			if (BackpackUI.GetInventory().AddItem(item))
			{
				if (item) item.OnUnequip(PC);
				BackpackUI.Refresh();

				if (item)
				{
					InventoryItem fallback = null;
					LoadoutSlotIcon s = i;

					if (s == WeaponUtil)	 	fallback = Instantiate(PC.Class.DefaultWeapon);
					else if (s == ArmorUtil) 	fallback = Instantiate(PC.Class.DefaultArmor);
					else if (s == ShieldUtil) 	fallback = Instantiate(PC.Class.DefaultShield);
					else if (s == AccessoryUtil)fallback = Instantiate(PC.Class.DefaultAccessory);

					if (fallback){
						fallback.AddTag("FALLBACK_GEAR");
						PC.Inventory.Equip(fallback, false, false);
					}
				}
			}
			else
			{
				ErrorPanel.ShowError ("Hard Drive Full");
			}
		}

		Refresh();
	}

	/// <summary>
	/// While an item is dragged, the slot matching its type is highlighted; crated items and other
	/// types highlight nothing.
	/// </summary>
	public override void OnBeginDragItem (UIItem itemUI)
	{
		InventoryItem item = itemUI.GetItem();
		if (item != null && !item.GetIsCrated ())
		{
			InventoryItem.ItemType t = item.Type;
			switch (t)
			{
			case InventoryItem.ItemType.Weapon: 	WeaponUtil .Highlight (); break;
			case InventoryItem.ItemType.Armor:		ArmorUtil  .Highlight (); break;
			case InventoryItem.ItemType.Shield:		ShieldUtil .Highlight (); break;
			case InventoryItem.ItemType.Accessory:	AccessoryUtil .Highlight (); break;
			}
		}
	}

	public override void OnEndDragItem (UIItem itemUI)
	{
		WeaponUtil .Unhighlight();
		ArmorUtil  .Unhighlight();
		ShieldUtil .Unhighlight();
		AccessoryUtil .Unhighlight();
	}

	/// <summary>
	/// Right-click only. Gear types equip into their matching slot, and any other uncrated item is
	/// consumed by PC if one is set.
	/// </summary>
	public override void OnClickItem (PointerEventData data)
	{
		if (data.button == PointerEventData.InputButton.Right)
		{
			InventoryItem item = GetActionItem(data);

			if (item != null && !item.GetIsCrated ())
			{
				InventoryItem.ItemType t = item.Type;
				switch (t)
				{
				case InventoryItem.ItemType.Weapon: 	WeaponUtil .SetItem(item); break;
				case InventoryItem.ItemType.Armor:		ArmorUtil  .SetItem(item); break;
				case InventoryItem.ItemType.Shield:		ShieldUtil .SetItem(item); break;
				case InventoryItem.ItemType.Accessory:	AccessoryUtil .SetItem(item); break;
				default:
					if (PC) item.ItemEvent_OnConsume (PC);
					break;
				}
				Refresh();
			}
		}
	}

	protected override void useError (string message)
	{
		ErrorPanel.ShowError (message);
	}

	/// <summary>
	/// Reads the item from the event's pointerDrag object, returning null when there is no object
	/// or it has no UIItem.
	/// </summary>
	InventoryItem GetActionItem(PointerEventData data)
	{
		GameObject dragObj = data.pointerDrag;

		return (dragObj == null) ? null : (dragObj.GetComponent <UIItem>() == null) ? null : dragObj.GetComponent <UIItem>().GetItem();
	}

	/// <summary>
	/// Finds the scene's Menu_Deck on first call and caches it; it logs an error and returns null
	/// if none exists.
	/// </summary>
	public static Menu_Deck GetInstance()
	{
		if (_instance == null)
		{
			_instance = (Menu_Deck) FindObjectOfType(typeof(Menu_Deck));
			if (_instance == null) Debug.LogError( "No Menu_Deck component found!" );
		}
		return _instance;
	}
}
