/*
 * Shows the selected character's four equipment slots beside the shared player backpack, with a
 * summary of the character's status effects. Refresh rebinds every slot and the backpack on each
 * call and recounts the character's Syndrome components. Right-clicks route an item by type to the
 * matching slot's SetItem, to medkit use, or to generic consumption, while dragging highlights the
 * slot that accepts the item. Unequipping sends the item to the backpack and equips a fresh copy
 * of the class default for that slot, tagged so it cannot itself be unequipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class Menu_CharacterInventory : SCMenu
{
	public Menu_CharacterSelector	CharacterSelector;
	public UICharacter				CharacterUI;
	public UIBackpack				BackpackUI;
	public LoadoutSlotIcon			Weapon;
	public LoadoutSlotIcon			Armor;
	public LoadoutSlotIcon			Shield;
	public LoadoutSlotIcon			Accessory;
	
	
	
	private PlayerCharacter		_character;
	private PlayerInventory		_playerInventory;
	
	// Syndrome Panel
	public GameObject syndromePanel;
	public Text syndromeText;

	public GameObject syndrome_none;
	public Text syndrome_some;

	public Button exitButton;

	public HubControl hub;
	
	public override void OnEnable()
	{
	}
	
	public override void Show()
	{
		if (PlayerControl.GetInstance() && PlayerControl.GetInstance().GetInEvent())
		{
			Debug.Log(this + " : player control is in event - ignore showing this menu");
			return;
		}
			
		
		base.Show();
	}
	
	public override void UnequipItem(LoadoutSlotIcon i)
	{
		// A held Shift cancels unequipping entirely, without even a Refresh.
		if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
		{
			return;
		}
		InventoryItem item = i.ItemUI.GetItem();
		if (item)
		{
			if (_character && _character.Inventory && _character.Inventory.isLocked)
				return;
			
			if (item.HasTag("FALLBACK_GEAR"))
				return;
			
			// When the backpack refuses the item, nothing is moved and the player sees an error.
			if (BackpackUI.GetInventory().AddItem(item))
			{
				if (item)
					item.OnUnequip(_character);
				
				BackpackUI.Refresh();
				
				if (item)
				{
					InventoryItem fallback = null;
					// Each fallback is a new instance of the class default, so every unequip
					// creates its own copy.
					if (i == Weapon)
						fallback = Instantiate(_character.Class.DefaultWeapon);
					else if (i == Armor)
						fallback = Instantiate(_character.Class.DefaultArmor);
					else if (i == Shield)
						fallback = Instantiate(_character.Class.DefaultShield);
					else if (i == Accessory)
						fallback = Instantiate(_character.Class.DefaultAccessory);
			
					if (fallback)
					{
						// This tag is what the FALLBACK_GEAR check above uses to block unequipping
						// the placeholder.
						fallback.AddTag("FALLBACK_GEAR");
						_character.Inventory.Equip(fallback, false, false);
					}
				}
			}
			else
			{
				ErrorPanel.ShowError("Backpack is Full");
			}
		}
		
		Refresh();
	}
	
	public override void Hide()
	{
		if (hub)
			hub.SetUnavailable(false);
		
		base.Hide();
	}
	
	
	public override void Refresh()
	{
		_character = CharacterSelector.SelectedCharacter();

		// While the character cannot act, the hub is marked unavailable with the character's own
		// title and reason.
		if (hub)
		{
			if (!_character.GetAvailable())
			{
				hub.SetUnavailable(true, _character.GetUnavailableTitle(), _character.GetUnavailableReason());
			}
			else
			{
				hub.SetUnavailable(false);
			}
		}
		
		
		_playerInventory = Game.GetPlayerInfo().Inventory;
		
		CharacterUI.SetCharacter(_character);
		BackpackUI.SetInventory(_playerInventory);
		Weapon.SetSlot(_character.Inventory, InventoryItem.ItemType.Weapon);
		Armor.SetSlot(_character.Inventory, InventoryItem.ItemType.Armor);
		Shield.SetSlot(_character.Inventory, InventoryItem.ItemType.Shield);
		Accessory.SetSlot(_character.Inventory, InventoryItem.ItemType.Accessory);
		

		// refresh syndrome list

		syndrome_none.SetActive(false);
		syndrome_some.gameObject.SetActive(false);

		syndrome_some.text = "";

		Syndrome[] syndromes = _character.gameObject.GetComponents<Syndrome>();
		List<Syndrome> shownSyndromes=new List<Syndrome>();
		// Purged syndromes are left out of the count; two active ones read as 2 status effects,
		// and one reads as 1 status effect.
		foreach (Syndrome ui in syndromes)
			if (ui && !ui.isPurged)
				shownSyndromes.Add(ui);

		if (shownSyndromes.Count <= 0)
		{
			if (syndrome_none) syndrome_none.SetActive(true);
			if (syndrome_some) syndrome_some.gameObject.SetActive(false);	
		}
		else
		{
			if (syndrome_none) syndrome_none.SetActive(false);
			if (syndrome_some)
			{
				syndrome_some.gameObject.SetActive(true);
				syndrome_some.text = "<size=16>"+shownSyndromes.Count + " status effect";

				if (shownSyndromes.Count > 1)
					syndrome_some.text+="s";

				syndrome_some.text+="</size><color=grey>\n"+">>> click for details</color>";
			}
		}
	}
	
	public virtual void Button_SyndromeCheck()
	{
		_character = CharacterSelector.SelectedCharacter();
		
		// Lists every Syndrome component, purged ones included, each as a name line followed by
		// its description. Nothing opens when the character has none.
		Syndrome[] syndromes = _character.gameObject.GetComponents<Syndrome>();
		if (syndromes.Length > 0)
		{
			if (syndromePanel)
				syndromePanel.SetActive(true);
			
			
			if (syndromeText)
			{
				syndromeText.text = "";
				
				foreach (Syndrome ui in syndromes)
				{
					if (ui)
					{
						syndromeText.text+="<size=18>"+ui.GetDisplayName()+"</size>\n";
						syndromeText.text+=ui.GetDisplayDescription()+"\n\n";
					}
				}
			}
		}
	}
	
	public override void OnBeginDragItem(UIItem itemUI)
	{
		InventoryItem i = itemUI.GetItem();
		if (i != null && i.GetIsCrated() == false)
		{
			switch (i.Type)
			{
				case InventoryItem.ItemType.Weapon:
					Weapon.Highlight();
					break;
				case InventoryItem.ItemType.Armor:
					Armor.Highlight();
					break;
				case InventoryItem.ItemType.Shield:
					Shield.Highlight();
					break;
				case InventoryItem.ItemType.Accessory:
					Accessory.Highlight();
					break;
			}
		}
	}
	public override void OnEndDragItem(UIItem itemUI)
	{
		Weapon.Unhighlight();
		Armor.Unhighlight();
		Shield.Unhighlight();
		Accessory.Unhighlight();
	}
	
	public override void OnClickItem(PointerEventData data)
	{
		Weapon.Unhighlight();
		Armor.Unhighlight();
		Shield.Unhighlight();
		Accessory.Unhighlight();
		
		// Only right-clicks act, and crated items are ignored. Equipment goes through the slot's
		// SetItem, which applies the class, availability and level rules.
		if (data.button == PointerEventData.InputButton.Right)
		{
			InventoryItem item = GetActionItem(data);
			if (item != null && item.GetIsCrated() == false)
			{
				switch (item.Type)
				{
					case InventoryItem.ItemType.Weapon:
						Weapon.SetItem(item);
						break;
					case InventoryItem.ItemType.Armor:
						Armor.SetItem(item);
						break;
					case InventoryItem.ItemType.Shield:
						Shield.SetItem(item);
						break;
					case InventoryItem.ItemType.Accessory:
						Accessory.SetItem(item);
						break;
					case InventoryItem.ItemType.Medkit:
						consumeMedkit((Item_Medkit)item);
						break;
					default:
						if (_character)
							item.ItemEvent_OnConsume(_character);
						break;
				}
				
				Refresh();
			}
		}
	}
	
	private void consumeMedkit(Item_Medkit medkit)
	{
		// The heal is a fraction of max health: a heal amount of 0.25 on 120 max health restores
		// 30.
		float healPercent = medkit.GetHealAmount();
		float healTotal = _character.GetMaxHealth();
		float calc = Mathf.Round(healTotal * healPercent);

		if (!medkit.CanBeUsedOn(_character))
		{
			useError("Target cannot use this item");
		}
		else if (!_character.GetIsAlive())
		{
			useError("Target is dead");
		}
		else if (_character.GetHealthPercent() == 1)
		{
			useError("Health is full");
		}
		else if (_character.GetHealthPercent() < 1)
		{
			medkit.UsedOn(_character);
			_character.RestoreHealth(calc);
			medkit.AdjustCharges(-1);

			// A medkit is removed from the player inventory only when its last charge is spent.
			if (medkit.GetCharges() <= 0)
				_playerInventory.RemoveItem(medkit);

			Refresh();
			CharacterSelector.Show();
		}
	}
	
	protected override void useError(string message)
	{
		ErrorPanel.ShowError(message);
	}
	
	private InventoryItem GetActionItem(PointerEventData data)
	{
		GameObject go = data.pointerDrag;
		if (go == null)
			return null;
		UIItem itemUI = go.GetComponent<UIItem>();
		return ((itemUI == null) ? null : itemUI.GetItem());
	}
	
#region Static Components
	
	[System.NonSerialized]
	private static Menu_CharacterInventory _instance = null;
	
	public static Menu_CharacterInventory GetInstance()
	{
		// Found once with FindObjectOfType and then cached; an error is logged while no such
		// component exists.
		if (_instance == null)
		{
			_instance = (Menu_CharacterInventory) FindObjectOfType(typeof(Menu_CharacterInventory));
			if (_instance == null) Debug.LogError("No Menu_CharacterInventory component found!");
		}
		
		return _instance;
	}
	
#endregion
}
