/*
 * Drives a vendor screen that binds the player's inventory to the backpack panel and fills a grid
 * with gear panels for each character. It also runs deck repair for hack shops and passcode entry.
 * OnEnable shows the greeting, plays a one-second transition and, for a hack shop, prices the
 * repair. DoDeckRepair then charges the hack_repairCost stored by that pricing, so
 * CalculateRepairCost must run first. CheckInput hands typed text to the player info's passcode
 * parser and chooses its reply from flags left on this menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class Menu_Vendor : SCMenu {

	public string vendorName  = "Name";
	public Image vendorImage;
	
	public UIVendor vendorPanel;
	public UIBackpack BackpackUI;
	public UIUpgrade_CharacterGear gearPanel;
	public GameObject characterGrid;
	
	public UIItem_Tooltip itemTooltip;
	public UIUpgradeSlot upgradePanel;
	public Text eventText;
	
	public string greetingText = string.Empty;
	public string alternateText = string.Empty;
	public Menu_CharacterSelector characterSelector;
	public bool variedLootLevel;
	
	protected PlayerInventory _playerInventory;
	protected int _partyLevel;
	public GameObject transImage;

	//backers
	public InputField input;
	public GameObject inputButton;
	public Text chatText;
	/// <summary>
	/// CheckInput resets these before parsing and reads them after. codeFound means the text
	/// matched a passcode, and codeUsed means the code was already spent.
	/// </summary>
	public bool codeFound;
	public bool codeUsed;
	/// <summary>
	/// The repair and passcode methods look up the player info on first use.
	/// </summary>
	private PlayerInfo pi;
	public bool isHackshop;
	//hackshop vendors
	public Text hack_repairOptionText;
	public string[] hack_repairStrings;
	public string hack_repairStringNone = string.Empty;
	public string hack_repairNotEnough = string.Empty;
	/// <summary>
	/// Holds the last price from CalculateRepairCost; zero means no repair is needed.
	/// </summary>
	public int hack_repairCost;
	public float hack_repairMarkup = 1.0f;
	public GameObject hack_debriefButton;
	public UI_PartySelect hack_launch;
	
	public bool isBackerCode;

	virtual public int CalculateRepairCost(){
		if(!pi){ pi = Game.GetPlayerInfo(); }
		
		hack_repairCost = 0;
		float deckHealth = pi.GetKey("HACK_HP");
		float deckMaxHealth = pi.GetKey("HACK_HP_MAX");
		float repairPercent = 1.0f;
		
		// Health 30 of 120 gives a damage fraction of 1 - 0.25 = 0.75. A health of zero or below
		// counts as fully broken, which is 1.0.
		if(deckHealth > 0){
			repairPercent = 1-(deckHealth / deckMaxHealth);
		}
		else{
			repairPercent = 1.0f;
		}
		
		if (repairPercent > 0) {
			// The base retail price for the current hacking level is scaled by markup and damage,
			// truncated to an int and floored at 5. For example, a base of 200 at markup 1.0 and
			// 0.75 damage gives 150.
			hack_repairCost = ItemGenerator.GetInstance().GetRetailCostForItem(HackingControl.GetLevel());
			hack_repairCost = (int)(hack_repairCost * hack_repairMarkup * repairPercent);
			if(hack_repairCost < 5){ hack_repairCost = 5; }
		}
		else{ hack_repairCost = 0; }
		
		if(hack_repairCost > 0){
			// Balances of 99999 or more show a capped figure instead of the exact amount.
			if(pi.Inventory.GetCredits() >= 99999){
				hack_repairOptionText.text = "2. I need to repair my deck.\n<i><color=#72caee>[ Pay : "+ hack_repairCost +" credits (99999+ available) ]</color></i>";
			}
			else{
				hack_repairOptionText.text = "2. I need to repair my deck.\n<i><color=#72caee>[ Pay : "+ hack_repairCost +" credits ("+ pi.Inventory.GetCredits() +" available) ]</color></i>";
			}
		}
		else{
			// At full health the cost stays zero and the option reads as a question.
			hack_repairOptionText.text = "2. I need to repair my deck?";
		}
		
		return hack_repairCost;
	}
	
	virtual public void DoDeckRepair(){
		bool doRun = true;
		if(!pi){ pi = Game.GetPlayerInfo(); }
		
		// Uses the stored hack_repairCost from the last pricing instead of re-reading deck health.
		if(hack_repairCost > 0){
			int amount = pi.Inventory.GetCredits();
			if(amount >= hack_repairCost){
				
				pi.Inventory.AdjustCredits(-hack_repairCost);
				BackpackUI.Refresh();
				// Integer Random.Range excludes its upper bound, so the index stays within
				// hack_repairStrings.
				eventText.text = "<color=#72caee>Du Bei</color> : "+ hack_repairStrings[UnityEngine.Random.Range(0,hack_repairStrings.Length)];
				
				HackingControl.GetInstance().RefreshStats();
				pi.SetKey("HACK_HP", pi.GetKey("HACK_HP_MAX"));
				hack_repairOptionText.text = "2. I need to repair my deck.";
				
				UI_SOUND("event:/abilities/engineer/bolty_heal");
				
				if(hack_debriefButton != null){ hack_debriefButton.SetActive(false); }
			}
			else{
				eventText.text = "<color=#72caee>Du Bei</color> : "+ hack_repairNotEnough;
				UI_SOUND("event:/ui/hud_invalidclick");
				ErrorPanel.ShowError("Not enough credits");
			}
		}
		else{
			eventText.text = "<color=#72caee>Du Bei</color> : "+ hack_repairStringNone;
		}
		
		// doRun is true, so the launch panel refreshes only while it is active in the hierarchy.
		if(hack_launch != null && hack_launch.gameObject.activeInHierarchy == doRun){
			hack_launch.Refresh();
		}
	}
	
	virtual public void CheckInput(){
		if(!pi){ pi = Game.GetPlayerInfo(); }
		
		string inputNow = input.text;
		
		if(input.text == string.Empty)
		{
			chatText.text = "<color=#72caee>Draal</color> : Mmm... You didn't tell me a code... Is this a test? Who sent you? Was it Regemey?! I won't tell you anything!";
			input.text = string.Empty;
		}
		else{
			codeFound = false;
			codeUsed = false;
			isBackerCode = false;
			
			// The submit button is hidden while the code is parsed and shown again after any
			// reply.
			inputButton.SetActive(false);
			chatText.text = string.Empty;
			
			pi.ParsePasscode(inputNow, this);
			
			if(codeFound){
				if(codeUsed){ //codes that can't be reused will return codeUsed
					chatText.text = "<color=#72caee>Draal</color> : My apologies, it seems you've already used <color=#feaf35>"+ inputNow +"</color> to collect a package... How awkward...";
					input.text = string.Empty;
				}
				else{ //codeFound will then reward the player
					if(isBackerCode){
						isBackerCode = false;
						chatText.text = "<color=#72caee>Draal</color> : A friend of Bak-Ur, are you? He left these for you... Thank you for your support!";
					}
					else{
						chatText.text = "<color=#72caee>Draal</color> : Ah, yes! Here you go... Was there anything else?";
					}
					input.text = string.Empty;
					BackpackUI.Refresh();
				}
			}
			else{
				chatText.text = "<color=#72caee>Draal</color> : My apologies, but <color=#feaf35>"+ inputNow +"</color> doesn't seem to be a passcode I recognize... Are you sure you've spelled it correctly?";
				
				// One specific word, typed in all capitals or all lower case, replaces the
				// not-recognized reply with a hint.
				if(inputNow == "OUROBOROS" || inputNow == "ouroboros"){
					chatText.text = 
					"Draal inclines his head and watches you keenly.\n\n<color=#72caee>Draal</color> : Ah, quite an interesting word, isn't it? Perhaps someone familiar with the fate of the gods would know more... I cannot say more, lest I swallow my own tail.";
				
					input.text = string.Empty;
				}
			}
			
			inputButton.SetActive(true);
		}
	}
	
	override public void OnEnable () {
		vendorPanel.vendorText.text = vendorName;
		
		_playerInventory = Game.GetPlayerInfo().Inventory;
		BackpackUI.SetInventory(_playerInventory);
		if(eventText!=null) eventText.text = greetingText;
		// If set, the transition image shows for one second and then hides; otherwise the
		// coroutine ends at once.
		StartCoroutine(DoTrans());

		if (isHackshop)
			CalculateRepairCost();
	}

	IEnumerator DoTrans()
	{
		if(transImage) {
			transImage.SetActive(true);
			yield return new WaitForSeconds(1f);
			transImage.SetActive(false);
		}
	}	

	virtual public void altText(){
		if (eventText!=null) eventText.text = alternateText;
	}
	
	virtual public void updateCharacterGrid(){
		List<PlayerCharacter> allCharacters = Game.GetPlayerInfo().Party.AllCharacters;
		
		foreach(PlayerCharacter curr in allCharacters){
			// Each call adds one panel per party member on top of any existing children, and
			// clearCharaterGrid removes them.
			UIUpgrade_CharacterGear currGear = Instantiate(gearPanel);
			currGear.setCharacter(curr);
			currGear.transform.SetParent(characterGrid.transform, false);
			currGear.itemTooltip = itemTooltip;
			currGear.weaponSlot.setVendorMenu(this);
			currGear.armorSlot.setVendorMenu(this);
			currGear.shieldSlot.setVendorMenu(this);
			currGear.Refresh();
		}
	}
	
	virtual public void clearCharaterGrid(){
		if(characterGrid){
			int children = characterGrid.transform.childCount;
			if(children != 0){
				// Destroy takes effect at the end of the frame, so child indexes stay valid during
				// the loop.
				for(int i = 0; i < children; i++){
					Transform currChild = characterGrid.transform.GetChild(i);
					UnityEngine.Object.Destroy(currChild.gameObject);
				}
			}
		}
	}
}
