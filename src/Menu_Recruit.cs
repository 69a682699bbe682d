using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class Menu_Recruit : SCMenu
{
	public Button			recruitButton;
	public Text 			recruitCostText;
	public Text 			recruitButtonText;
	public Text 			classTitle;
	public Image			recruitImageMale, recruitImageFemale;
	public Text 			recruitClassText;
	public Text				recruitDescText;
	public Text				skillDescText;			//shows the text of the candidate class's default skill
	public Toggle			maleToggle, femaleToggle;

	public int				recruitBaseCost	= 100;			//base for calculating cost of team member
	public int				recruitLvlCost	= 50;			//highestLvl * this for calculating cost of team member
	
	//VARIABLES
	public InputField		nameInputPanel;						//Input field for character's name.
	protected bool			named = false;						//if we've typed a custom name
	
	public List<CharacterClass>	playerClasses;						//list of all available player classes. CAREFUL WHEN SORTING this!
	
	private int 						_playerCredits;						//the amount of credits the player has
	private int 						_recruitCost;						//the amount the player needs to spend to recruit the member.
	public string						_gender;							//player chose gender
	protected CharacterClass			_activeClass;						//reference to the CC currently being viewed
	private List<PlayerCharacter>		_playerParty = new List<PlayerCharacter>();	//cached player party
	private UnityEngine.Sprite			_recruitPortrait;						
	private UnityEngine.Sprite			_recruitBattleSprite;
	protected int 						activeIndex;						//which class are we currently viewing?
	
	public string[] 					randomName_Prefix;						//Named prefix
	public string[]						randomName_Suffix;                      //Named suffix

	public bool							newCharacter				= false;

	public bool 						DEBUG_IgnoreClassCheck		=	true;
	public bool 						DEBUG_ReplacePartyMember	=	true;

	public GameObject proto;
	public int recruitCount = 0;
	public GameObject none;				//object toggled on and off depending on player unit count
	public GameObject inputs;			//object toggled on and off depending on player unit count
	public GameObject portraits;		//object toggled on and off depending on player unit count
	
	protected bool genderPref = false;
	protected string genderPrefIs = string.Empty;

	public bool isNewGame;
	public Animator anim;
	
	public virtual void EnteredCustomName(){
		named = true;
	}
	
	public override void Show(){
		named = false;
		
		base.Show();
	}
	
	public override void Hide(){
		named = false;
		base.Hide();
	}
	public List<Image> classImages = new List<Image> ();
	public List<Sprite> maleImages = new List<Sprite> ();
	public List<Sprite> femaleImages = new List<Sprite> ();
	public List<GameObject> characterButtons = new List<GameObject>();
	public Menu_CharacterAbilities		abilityMenu;
	public Button		previewButton;
	public UI_BankWidget bankWidget;
	public string buttonString = "HIRE";
	public override void Init(){
		if(bankWidget != null){
			bankWidget.Show();
		}

		setClass(0);

		// This Refresh hides buttons for taken classes first, so the loop below can pick the first
		// class still on offer.
		Refresh();


		if(characterButtons.Count >0){
			// Indexes characterButtons by playerClasses.Count, so characterButtons needs at least
			// as many entries as playerClasses and must be in the same order.
			for(int i = 0;i<playerClasses.Count;i++){
				if(characterButtons[i].activeInHierarchy){
					setClass(i);
					break;
				}
			}
		}

		Refresh();
	}
	public virtual void BUTTON_GenderPref(string s){
		genderPref = true;
		genderPrefIs = s;
		SetGenderImages();
	}
	public virtual void SetGenderImages(){
		int i = 0;
		// Any preference other than "Male", including none, shows the female images.
		if(genderPrefIs == "Male"){
			
			i = 0;
			while(i<classImages.Count){
				if(classImages[i]){
					// maleImages and femaleImages are indexed in step with classImages, so each
					// must be at least as long as it.
					if(maleImages[i]){
				       classImages[i].sprite = maleImages[i];     
					}
				}
				
				i ++;
			}
			if(anim){
				anim.Play("NewCharacter_Male");
			}
		}
		else{
			i = 0;
			while(i<classImages.Count){
				if(classImages[i]){
					if(femaleImages[i]){
						classImages[i].sprite = femaleImages[i];
						
					}
				}
				i ++;
			}
			if(anim){
				anim.Play("NewCharacter_Female");
			}
		}
	}
	
	//called when selecting a new character class
	public virtual void setClass(int classIndex)
	{

		_activeClass = playerClasses[classIndex];
		activeIndex = classIndex;
		
		//DEFAULT GENDERS
		string g = string.Empty;

		// A gender chosen through BUTTON_GenderPref overrides each class's default for the rest of
		// the screen.
		if(genderPref){
			g = genderPrefIs;
		}
		else{
			g = _activeClass.DefaultGender;
		}
		// If the gender is neither "Male" nor "Female", the toggles and _gender keep their
		// previous values.
		if(g == "Male"){
			maleToggle.isOn = true;
			_gender = "Male";
		}
		else if(g == "Female"){
			femaleToggle.isOn = true;
			_gender = "Female";
		}
		Refresh();
	}
	
	public override void Refresh()
	{
		bool Result = true;
		Menu_Recruit tmp_recruitMenu = this;
		//get updated PlayerReferences
		PlayerInfo myPlayerInfo = Game.GetPlayerInfo();
		
		if(none){
			none.SetActive(false);
		}
		if(inputs){
			inputs.SetActive(true);
		}
		if(portraits){
			portraits.SetActive (true);
		}
		if(proto){
			proto.SetActive (false);
			if(Game.GetPlayerInfo().HasKey("ProtoUnlocked")){
				proto.SetActive(true);
			}
		}
		
		_playerParty = myPlayerInfo.Party.AllCharacters;
		_playerCredits = myPlayerInfo.Inventory.Credits;

		//bring back the Hire button
		recruitButtonText.text = buttonString;

	
		//re-calculate recruit cost based on team.
		int xx = 1;
		xx = myPlayerInfo.Party.HighestLevel();	//get highest character level
		// The party's highest level is clamped to at least 1 and at most the level cap. With base
		// 100 and 50 per level, a highest level of 3 costs 100 + 3 * 50 = 250, and an empty or
		// level-0 party costs 150.
		xx = Mathf.Clamp(xx, 1, CharacterLeveling.GetLevelCap() );		//THE ABOVE FUNCTION DOES NOT CLAMP RESULT! THIS DOES.
		_recruitCost = recruitBaseCost + (xx * recruitLvlCost);

		//DISPLAY INFO		
		if(_activeClass != null){

			//change display text on the Hire button to match this class
			if(!isNewGame){
				recruitButtonText.text = buttonString + " " + _activeClass.DisplayName.ToUpper();
			}
			recruitButton.gameObject.SetActive(true);
			
			//class title text
			classTitle.text = "Level " + xx + " " + _activeClass.DisplayName;
			
			//input character name
			if(!named){
				// Once a name has been typed, switching class keeps it. Show and Hide reset this.
				nameInputPanel.text = _activeClass.DefaultCharacterName;
			}
			
			//class descriptions
			recruitDescText.text = _activeClass.ClassSelectionText.Replace("<BRK>","\n");
			
			if(skillDescText)
			{
				skillDescText.text = _activeClass.GetSkillText();
				skillDescText.gameObject.SetActive(true);
			}
			
			//activate the Hire button
			recruitButton.interactable = Result;
			if(previewButton){
				previewButton.gameObject.SetActive(true);
			}

			recruitImageFemale.sprite = _activeClass.DefaultFigureSpriteFemale;
			recruitImageMale.sprite = _activeClass.DefaultFigureSpriteMale;

			//if this is a new run, don't display the cost and don't check for duplicate player class in the party
			if(newCharacter == false){
				recruitCostText.gameObject.SetActive(true);		
				recruitCostText.text = _recruitCost.ToString();
			
				// Marks the class as HIRED only when the debug flag is off. With the default of
				// true, duplicates of a class can be hired.
				if(tmp_recruitMenu.partyCheck() == true && !DEBUG_IgnoreClassCheck){
					recruitButton.interactable = false;
					recruitButtonText.text = "HIRED";
				}
			}
			
			
			if(maleToggle.isOn == true && _activeClass.DefaultFigureSpriteMale != null){
				_gender = "Male";
				_recruitPortrait = recruitImageMale.sprite;
				_recruitBattleSprite = _activeClass.DefaultBattleSprite_male;
				recruitImageMale.color = Color.white;
				recruitImageMale.gameObject.transform.SetAsLastSibling();
				recruitImageFemale.color = new Color32(64, 64, 64, 255);
			}
			// Checked after the male branch, so if both toggles were on, female would win. A
			// gender is only applied when the class has a figure sprite for it.
			if(femaleToggle.isOn == true && _activeClass.DefaultFigureSpriteFemale != null){
				_gender = "Female";
				_recruitPortrait = recruitImageFemale.sprite;
				_recruitBattleSprite = _activeClass.DefaultBattleSprite_female;
				recruitImageFemale.color = Color.white;
				recruitImageFemale.gameObject.transform.SetAsLastSibling();
				recruitImageMale.color = new Color32(64, 64, 64, 255);
			}
			
			//disable if not enough credits.
			if(_playerCredits < _recruitCost && newCharacter == false){
				recruitButton.interactable = false;
				recruitCostText.text = "<color=#d03536>" + _recruitCost + "</color>";
			}

			ChromaControl.CreateEffect (_activeClass.ClassColor);
		}
		//if party has a character of this class already in it, disable the character class button
		int i = 0;
		int j;
		while(i < characterButtons.Count){
			if(characterButtons[i]){
				if(myPlayerInfo.PermadeathCheck(playerClasses[i].InternalName.ToString())){
					characterButtons[i].SetActive(false);
				}
				j = 0;
				while(j<_playerParty.Count){
					// Assumes characterButtons[i] matches playerClasses[i]. A class button is
					// hidden if that class is lost permanently or already in the party. The
					// permadeath test also runs before the party loop, so it applies with an
					// empty party.
					if(myPlayerInfo.PermadeathCheck(playerClasses[i].InternalName.ToString()) || _playerParty[j].Class == playerClasses[i]){
						characterButtons[i].SetActive(false);
						break;
					}
					j++;
				}
			}
			i ++;
		}
		
		// count how many are active. if it's zero, then show the none GO.
		bool anyButtonActive = false;
		// Checks activeInHierarchy, so a button whose parent is inactive also counts as hidden.
		foreach(GameObject go in characterButtons){
			if(go){
				if(go.activeInHierarchy == true){
					anyButtonActive = true;
					break;
				}
			}
		}
		// When every class is hidden, only the none object is shown.
		if(anyButtonActive == false){
			if(this.none){
				this.none.SetActive(true);
				//disable the inputs and portraits
			}
			
			if(inputs){
				inputs.SetActive(false);
			}
			if(portraits){
				portraits.SetActive(false);
			}
		}
	}
	
	public virtual void randomizeName()
	{
		if(nameInputPanel){
	        // Random.Range with ints excludes the upper bound, so every index is valid. Both
	        // arrays must be non-empty.
	        nameInputPanel.text = randomName_Prefix[UnityEngine.Random.Range(0, randomName_Prefix.Length)] + randomName_Suffix[UnityEngine.Random.Range(0, randomName_Suffix.Length)];
		}
	}
	
	public virtual void DoPreviewCharacter()
	{
		// The old preview is destroyed first, so only one preview character exists at a time.
		if(previewCharacter){
			GameObject.Destroy(previewCharacter.gameObject);
		}
		// The preview is generated at level 1 with the recruiting flag false.
		previewCharacter = Game.GetPlayerInfo().Party.GenerateNewCharacter(_activeClass,1,false);
		previewCharacter.gameObject.transform.SetParent(this.transform);
		if(abilityMenu){
			abilityMenu.PreviewCharacter(previewCharacter);
		}
		
	}
	
	//Called by the Hire button, won't reload exisiting characters.
	public virtual void RecruitNewTeamMember(){
		recruitCharacter(true, true);
	}
	
	private PlayerCharacter previewCharacter;
	public virtual PlayerCharacter recruitCharacter(bool recruiting, bool nullRefAfterRecruit)
	{
		// An empty name aborts the hire; no character is made and no credits are taken.
		if(this.nameInputPanel.text == string.Empty || this.nameInputPanel.text == null){
			recruitError("Invalid Name");
			Debug.LogWarning("Player character Must have a name");
		}
		else{
			int lvl = 1;
			if(recruiting){
				lvl = Game.GetPlayerInfo().Party.HighestLevel();					//get highest character level
				// Same clamp as the cost, so the recruit joins at the party's highest level (1 to
				// the cap). The preview and non-recruiting paths use level 1.
				lvl = Mathf.Clamp(lvl, 1, CharacterLeveling.GetLevelCap() );			//THE ABOVE FUNCTION DOES NOT CLAMP RESULT! THIS DOES.
			}
			PlayerCharacter newCharacter = Game.GetPlayerInfo().Party.GenerateNewCharacter(_activeClass, lvl, recruiting);
 
			newCharacter.name = _activeClass.InternalName.ToString();
			newCharacter.DisplayName = nameInputPanel.text;		//assign alphanumeric entry to charNameString
			
			// Parented under the party object so that it is destroyed along with the party.
			newCharacter.gameObject.transform.parent = Game.GetPlayerInfo().Party.gameObject.transform;			//make this a child to the master PC so it can be automatically destroyed
			
			newCharacter.FigureSprite = _recruitPortrait;
			newCharacter.BattleSprite = _recruitBattleSprite;
			
			// From level 2 up, one extra point is given. For example, level 3 with 2 starting AP
			// gives 3 + 2 + 1 = 6, while level 1 gives 1 + 2 = 3.
			if(newCharacter.GetLevel() >= 2){
				newCharacter.Abilities.SetUnspentPoints(newCharacter.GetLevel() + Game.GetStartingAp() + 1);
			}
			else{
				newCharacter.Abilities.SetUnspentPoints(newCharacter.GetLevel() + Game.GetStartingAp());
			}
			if(maleToggle.isOn){
			    newCharacter.Gender = "Male";                                       
			}
			if(femaleToggle.isOn){
			    newCharacter.Gender = "Female";                                      
			}
			
			//remove the cost only if this is not the new game and it's a fresh recruit
			if(this.newCharacter != true){
				// The cost is negated to deduct it. It uses the value from the last Refresh, which
				// matches what was displayed.
				Game.GetPlayerInfo().Inventory.AdjustCredits(_recruitCost * -1);
				if(bankWidget != null){
					bankWidget.updateWidget(_recruitCost * -1);
				}
			}
			//recruit the character
			_playerParty.Add(newCharacter);
			if(nullRefAfterRecruit){
				// With no active class, the Refresh below skips the whole display block, so the
				// hired class's details and Hire button stay hidden until another class is chosen.
				_activeClass = null;
			}
			
			recruitButton.gameObject.SetActive(false);
			
			named = false;
			
			
			// Runs after the add, so the new member's class button is hidden in the loop at the
			// end of Refresh.
			Refresh();
			
			if(previewButton){
				previewButton.gameObject.SetActive(false);
			}
			
			// Selected before NewRecruit, which only runs for real recruits.
			Game.GetPlayerInfo().Party.Select(newCharacter);
			
			if(recruiting){
				Game.GetPlayerInfo().Party.NewRecruit(newCharacter);
			}
			
			return newCharacter;
		}
		return null;
	}
	
	private bool partyCheck()
	{
		for (int i = 0; i < _playerParty.Count; i++) 
		{
			//don't allow two of the same characters of the same class unless DEBUG_IgnoreClassCheck is true
			if (_playerParty [i].Class == _activeClass) 
			{
				return true;
			}
		}
	
		return false;
	}
	
	//remove the party members of the same class as the new character
	private IEnumerator DEBUG_removePartyMembers(PlayerCharacter newCharacter){
		foreach(PlayerCharacter character in _playerParty){
			
			if(character.Class == newCharacter.Class){
				Game.GetPlayerInfo().Party.Deselect(character);
				Destroy(character.gameObject);
			}
		}
		
		//fix the gap in the selected list
		yield return null;				//required to wait for character objects to be Destroyed before rearranging the list.
		for(int i = 0; i < _playerParty.Count; i++){
			// A destroyed Unity object compares equal to null after the frame wait, so the first
			// such slot is reused for the new character.
			if(_playerParty[i] == null){
				_playerParty[i] = newCharacter;
				yield break;
			}
		}
	}
	
	protected virtual void recruitError(string message){
		ErrorPanel.ShowError(message);
	}
}
