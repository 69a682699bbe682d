/*
 * Drives the character detail screen by taking the selected character from the linked selector and
 * loading it into the portrait, four gear slots, ability set, shared player backpack,
 * status-effect summary and three faction reputation bars. The button handlers change that
 * character by renaming it, setting custom images, unequipping gear or dismissing it. Each one
 * then either calls Refresh or asks the selector to redraw its icons and grid, so the selector
 * must be assigned before this menu is shown. The private character field is the shared state;
 * Refresh and Button_SyndromeCheck reload it from the selector, and the other handlers act on
 * whatever was loaded last. Show does nothing while the player is in an event.
 */
using UnityEngine;
using UnityEngine.UI;
using Corale.Colore.Razer.Keypad;

[System.Serializable]
public class Menu_CharacterOverview : SCMenu {

	public Menu_CharacterSelector CharacterSelector;

	public UICharacter CharacterPanel;
	
	public LoadoutSlotIcon WeaponSlot;
	public LoadoutSlotIcon ArmorSlot;
	public LoadoutSlotIcon ShieldSlot;
	public LoadoutSlotIcon AccessorySlot;
	public UIAbilitySet Abilities;

	public UIBackpack Backpack;

	public UIFactionReputation UFPReputation;
	public UIFactionReputation OtherReputation;
	public UIFactionReputation AnarchistsReputation;
	
	public GameObject syndromePanel;
	public Text syndromeText;
	public GameObject syndrome_none;
	public Text syndrome_some;

	public HubControl hub;

	/// <summary>
	/// Set by Refresh and Button_SyndromeCheck and cleared after a dismissal, so the handlers check
	/// it before use.
	/// </summary>
	private PlayerCharacter character;


	//customization
	public GameObject imagePanel;
	public Text imagePathText;
	public Text img_failText;
	public InputField img_characterInput;
	public Image img_characterImg;
	public InputField img_eventInput;
	public Image img_eventImg;
	public InputField img_combatInput;
	public Image img_combatImg;

	public InputField renameInput;
	public Text renamePlaceholder;
	public GameObject editCharacterBtn;
	public GameObject fireCharacterBtn;
	public GameObject fireCharacterPanel;
	public Text fireCharacterText;
	

	/// <summary>
	/// Clears the three override paths, the cached override sprites and the input boxes. It then
	/// asks GetSpriteFor for each of the three kinds so the previews match the cleared state. It
	/// does nothing when no character is loaded.
	/// </summary>
	public virtual void BTN_ResetCustomImages(){
		if(character){
			img_characterInput.text = string.Empty;
			img_eventInput.text = string.Empty;
			img_combatInput.text = string.Empty;
			character.o_fig = null;
			character.o_bat = null;
			character.o_eve = null;
			character.override_figureSprite = string.Empty;
			character.override_battleSprite = string.Empty;
			character.override_eventSprite = string.Empty;

			img_characterImg.sprite = character.GetSpriteFor("character",character.GetIsFemale());
			img_combatImg.sprite = character.GetSpriteFor("combat",character.GetIsFemale());
			img_eventImg.sprite = character.GetSpriteFor("event",character.GetIsFemale());
		}
	}

	/// <summary>
	/// The confirmation opens only while no mission is active, which matches Refresh hiding the
	/// button then. The message uses the name as it is at the time of opening.
	/// </summary>
	public virtual void FireCharacterShow(){
		if(character && fireCharacterPanel && Game.GetMission() == null){
			fireCharacterText.text = "Dismiss "+character.GetName()+" from the team?\nYou will lose their equipped gear.\n\nThis cannot be undone.";
			fireCharacterPanel.SetActive(true);
		}
	}

	/// <summary>
	/// Order matters: the party dismisses first, the field is nulled so no handler keeps acting on
	/// the removed character, and then the selector steps in its last navigation direction. Refresh
	/// then loads whatever the selector now holds.
	/// </summary>
	public virtual void BTN_ConfirmFireCharacter(){
		if(character){
			Game.GetPlayerInfo().Party.ConfirmFireCharacter(character);
			character = null;
			CharacterSelector.SkipCharacter();
			Refresh();
		}
	}

	/// <summary>
	/// Turning the panel on also reloads its previews and fields for the current character; hiding
	/// it skips that work.
	/// </summary>
	public virtual void BTN_ShowImagePanel(bool b){
		imagePanel.SetActive(b);
		if(b) IMG_RefreshImages();
	}

	/// <summary>
	/// After the panel fields update, the selector's icons and grid are redrawn so the new images
	/// show there too; the selector's grid refresh also refreshes this menu when it is active.
	/// </summary>
	void IMG_RefreshImages(){
		if(character){
			IMG_Update();
			
			if(CharacterSelector){
				CharacterSelector.UpdateIcons();
				CharacterSelector.refreshGrid();
			}
		}
	}

	/// <summary>
	/// Empty input is rejected with a message and the placeholder is reset; otherwise the text goes
	/// to SetName as typed. The old name is captured first so the success message can show both
	/// names.
	/// </summary>
	public virtual void BTN_CheckName(){
		img_failText.text = string.Empty;
		if(character){
			if(renameInput.text == string.Empty || renameInput.text == null){
				img_failText.text = "Could not rename "+ character.GetName()+" - please enter a valid name.";
				if(renamePlaceholder) renamePlaceholder.text = "Edit Name : "+character.GetName();
				return;
			}
			string oldName = character.GetName();
			character.SetName(renameInput.text);

			// The success text and the clearing of the input happen only when a placeholder is
			// assigned.
			if(renamePlaceholder){
				renamePlaceholder.text = "Edit Name : "+character.GetName();
				img_failText.text = "<color=#72caee>"+oldName+" changed their name to "+character.GetName()+"!</color>";
				renameInput.text = string.Empty;
			}

			// Redraw the selector so its icons and grid pick up the rename.
			if(CharacterSelector){
				CharacterSelector.UpdateIcons();
				CharacterSelector.refreshGrid();
			}
		}
	}


	/// <summary>
	/// Fills the image panel with a path hint (the app's persistent data folder plus /Images/), a
	/// preview from GetSpriteFor for each kind, and each input box holding the override path or
	/// empty text when none is set.
	/// </summary>
	void IMG_Update(){
		if(renamePlaceholder) renamePlaceholder.text = "Edit Name : "+character.GetName();

		imagePathText.text = Application.persistentDataPath+"/Images/";
		if(character){
			img_characterImg.sprite = character.GetSpriteFor("character",character.GetIsFemale());
			if(character.override_figureSprite != string.Empty)
				img_characterInput.text = character.override_figureSprite;
			else img_characterInput.text = string.Empty;

			img_combatImg.sprite = character.GetSpriteFor("combat",character.GetIsFemale());
			if(character.override_battleSprite != string.Empty)
				img_combatInput.text = character.override_battleSprite;
			else img_combatInput.text = string.Empty;

			img_eventImg.sprite = character.GetSpriteFor("event",character.GetIsFemale());
			if(character.override_eventSprite != string.Empty)
				img_eventInput.text = character.override_eventSprite;
			else img_eventInput.text = string.Empty;
		}
	}

	/// <summary>
	/// field chooses which input box supplies the path and is also passed to SetCustomImage as the
	/// image kind; an unknown field leaves the path empty. On failure the character supplies the
	/// reason text; on success the panel and the selector are refreshed.
	/// </summary>
	public virtual void IMG_Check(string field){
		string path = string.Empty;
		img_failText.text = string.Empty;
		switch(field){
		case "character":
			path = img_characterInput.text;
			break;
		case "combat":
			path = img_combatInput.text;
			break;
		case "event":
			path = img_eventInput.text;
			break;
		}

		if(character){
			if(character.SetCustomImage(path,field)){
				IMG_RefreshImages();
			}
			else{
				img_failText.text = character.GetImgFailReason();
			}
		}
	}


    /// <summary>
    /// Moves the slot's item into the shared player backpack, then equips a fresh copy of the class
    /// default for that slot, tagged FALLBACK_GEAR. Tagged items return at once, so default gear
    /// never moves into the backpack. When AddItem returns false nothing is unequipped and a
    /// full-backpack error shows instead. Refresh runs on every path except that early return.
    /// </summary>
    public override void UnequipItem(LoadoutSlotIcon i)
    {
        InventoryItem item = i.ItemUI.GetItem();
        if (item)
        {
			if(item.HasTag("FALLBACK_GEAR")){ 
				return;
			}

			if (Backpack.GetInventory().AddItem(item) == true)
            {
                if (item) item.OnUnequip(character);
                Backpack.Refresh();

				if(item){
					InventoryItem replacement = null;
					if(i == WeaponSlot){
						// Instantiate makes a separate copy, so the class's default asset itself
						// is never the equipped object.
						replacement = Object.Instantiate(character.Class.DefaultWeapon);
					}
					else if(i == ArmorSlot){
						replacement = Object.Instantiate(character.Class.DefaultArmor);
					}
					else if(i == ShieldSlot){
						replacement = Object.Instantiate(character.Class.DefaultShield);
					}
					else if(i == AccessorySlot){
						replacement = Object.Instantiate(character.Class.DefaultAccessory);
					}

					// A slot matching none of the four fields gets no replacement.
					if(replacement){
						replacement.AddTag("FALLBACK_GEAR");
						character.Inventory.Equip(replacement,false,false);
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

    /// <summary>
    /// While player control reports an event, the menu is neither refreshed nor shown, only logged.
    /// </summary>
    public override void Show()
    {
		if(PlayerControl.GetInstance() && PlayerControl.GetInstance().GetInEvent()){
			Debug.Log(this + " : player control is in event - ignore showing this menu");
		}
		else{
	        Refresh();
	        base.Show();
		}
    }
	
    /// <summary>
    /// Clears any unavailable banner that Refresh set on the hub before hiding.
    /// </summary>
    public override void Hide(){
		if(hub) hub.SetUnavailable(false);
    	base.Hide();
    }

    /// <summary>
    /// The edit and dismiss buttons show only when GetIsPlayer is true. Dismiss is also hidden
    /// during a mission, for the party hero, and when the party has one member or fewer, so the
    /// last member can never be dismissed.
    /// </summary>
    public override void Refresh()
    {
        character = CharacterSelector.SelectedCharacter();
        if (character != null)
        {
            CharacterPanel.SetCharacter(character);

			if(editCharacterBtn && character){
				editCharacterBtn.SetActive(true);
				if(!character.GetIsPlayer()){
					editCharacterBtn.SetActive(false);
				}
			}

			if(fireCharacterBtn && character){
				fireCharacterBtn.SetActive(true);
				if(!character.GetIsPlayer()){
					fireCharacterBtn.SetActive(false);
				}
				if(Game.GetMission() || character == Game.GetPlayerInfo().Party.GetHero() || Game.GetPlayerInfo().Party.AllCharacters.Count <= 1){
					fireCharacterBtn.SetActive(false);
				}
			}

            WeaponSlot.SetSlot(character.Inventory, InventoryItem.ItemType.Weapon);
            ArmorSlot.SetSlot(character.Inventory, InventoryItem.ItemType.Armor) ;
            ShieldSlot.SetSlot(character.Inventory, InventoryItem.ItemType.Shield);
            AccessorySlot.SetSlot(character.Inventory, InventoryItem.ItemType.Accessory);
            Abilities.SetAbilitySet(character.Abilities);

			if(hub){
				if (!character.GetAvailable())
				{
					hub.SetUnavailable(true, character.GetUnavailableTitle(), character.GetUnavailableReason());
				}
				else hub.SetUnavailable(false);
			}

			// The image panel fields are rebuilt only while that panel is visible.
			if(imagePanel.activeInHierarchy)
				IMG_Update();
        }

        // The backpack and the reputations are set even when no character is selected.
        Backpack.SetInventory(Game.GetPlayerInfo().Inventory);
		if(character){
			// Status effects are the Syndrome components on the character's GameObject. For
			// example, 2 components give "2 status effects" and 1 gives "1 status effect".
			Syndrome[] s = character.gameObject.GetComponents<Syndrome>();
			if(s.Length <= 0){
				if(syndrome_none) syndrome_none.SetActive(true);
				if(syndrome_some) syndrome_some.gameObject.SetActive(false);
			}
			else{
				if(syndrome_none) syndrome_none.SetActive(false);
				if(syndrome_some){
					syndrome_some.gameObject.SetActive(true);
					syndrome_some.text = "<size=16>" + s.Length+" status effect";
					if(s.Length > 1) syndrome_some.text += "s";
					syndrome_some.text += "</size><color=grey>\n>>> click for details</color>";
				}
			}
		}


        // Reputation bars are bound by faction name; OtherReputation shows the faction named The
        // Accord.
        UFPReputation.SetReputation(FactionManager.GetInstance().GetFactionReputation(Faction.GetFaction("UFP")));
        OtherReputation.SetReputation(FactionManager.GetInstance().GetFactionReputation(Faction.GetFaction("The Accord")));
        AnarchistsReputation.SetReputation(FactionManager.GetInstance().GetFactionReputation(Faction.GetFaction("Anarchists")));
    }

	/// <summary>
	/// Reads the selection again instead of using the cached field, then lists each effect's name
	/// and description; with no effects the panel is left as it was.
	/// </summary>
	public virtual void Button_SyndromeCheck(){
		character = CharacterSelector.SelectedCharacter();
		Syndrome[] s = character.gameObject.GetComponents<Syndrome>();
		if(s.Length > 0){
			if(syndromePanel) syndromePanel.SetActive(true);
			if(syndromeText) {
				syndromeText.text = string.Empty;
				foreach(Syndrome s2 in s){
					syndromeText.text += "<size=18>"+s2.GetDisplayName()+"</size>\n";
					syndromeText.text += s2.GetDisplayDescription() + "\n\n";
				}
			}
		}
	}
}
