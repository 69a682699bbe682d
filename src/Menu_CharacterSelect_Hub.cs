/*
 * Hub version of the selector, which cycles through every party member and rebuilds a grid of
 * freshly made icons on each refresh. It also passes its selection on to any linked selectors.
 * Show loads the full party, builds a debug party when it is empty, makes sure something is
 * selected, and handles a one-time tip flag in PlayerPrefs. Select sets the party's active
 * character, updates the fixed icon set and then rebuilds the grid.
 */
using UnityEngine.UI;
using UnityEngine;
using Corale.Colore.Razer.Keypad;
using System.Collections.Generic;

[System.Serializable]
public class Menu_CharacterSelect_Hub : Menu_CharacterSelector {

	public CharacterSelectorIcon selectPrefab;
	public GameObject characterGrid;

	public UICharacter activePortrait;
	public GameObject TIP_clickMe;

	/// <summary>
	/// Full party, loaded in Show; NextCharacter and the grid use it, while the inherited
	/// characters list holds only the selected subset.
	/// </summary>
	List<PlayerCharacter> _fullParty = new List<PlayerCharacter>();
	public List<Menu_CharacterSelector> synchSelectors = new List<Menu_CharacterSelector>();

	/// <summary>
	/// Wraps at both ends: with 4 members, index 3 plus 1 becomes 0 and index 0 minus 1 becomes 3.
	/// It does not update lastDirec.
	/// </summary>
	public override void NextCharacter(int direc)
	{
		index += direc;
		if (index >= _fullParty.Count) index = 0;
		if (index < 0) index = _fullParty.Count - 1;
		Select(_fullParty[index]);
	}

	/// <summary>
	/// Only fills in the tooltip reference when none is assigned.
	/// </summary>
	public override void Start() {
		if(!tooltip) tooltip = UIItem_Tooltip.GetInstance();
	}

	/// <summary>
	/// Linked selectors reach this when they pass on a selection; it updates the selection and
	/// icons without rebuilding the grid and sends the class colour to ChromaControl.
	/// </summary>
	public override void SetCharacter(PlayerCharacter c)
	{
		_selectedCharacter = c;
		if (c) ChromaControl.CreateEffect(c.Class.ClassColor);
		index = _fullParty.IndexOf(c);
		Game.GetPlayerInfo().Party.SetActiveCharacter(c);
		UpdateIcons();
	}

	public override void Select(PlayerCharacter character)
	{
		_selectedCharacter = character;
		index = _fullParty.IndexOf(_selectedCharacter);
		Game.GetPlayerInfo().Party.SetActiveCharacter(character);
		UpdateIcons();
		refreshGrid();
	}

	/// <summary>
	/// Icons stay active only while their character is still selected, and newly selected
	/// characters are bound to the icon at their party index. The selected character's icon is then
	/// hidden and made non-interactive. Nothing happens when Icons is empty.
	/// </summary>
	public override void UpdateIcons()
	{

		this.characters = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		existingCharacters = new System.Collections.Generic.List<PlayerCharacter>();

		if(Icons.Count > 0){
			foreach(CharacterSelectorIcon i in Icons)
			{
				if(i.GetCharacter() == null)
				{
					i.gameObject.SetActive(false);
					continue;
				}
				if(!this.characters.Contains(i.GetCharacter()))
				{
					i.gameObject.SetActive(false);
					continue;
				}
				existingCharacters.Add(i.GetCharacter());
				i.gameObject.SetActive(true);
			}

			// Add new characters
			//     In this use case, we're trusting the Party to give us a list of characters in the standard order.
			foreach(PlayerCharacter c in this.characters)
			{
				if(!existingCharacters.Contains(c)){
					NewCharacter(c);
					existingCharacters.Add(c);
				}
			}

			if(_selectedCharacter == null || !this.characters.Contains(_selectedCharacter))
				_selectedCharacter = this.characters[0];
				
			GetIconFor(_selectedCharacter).gameObject.SetActive(false);
			GetIconFor(_selectedCharacter).selectorButton.interactable = false;

			for(int i = 0; i < Icons.Count; i++) // purely oh Jesus forgive me for GUI stupidity.
				Icons[i].RefreshIcon();

			// Toggling the GridLayoutGroup makes it lay out the changed set of active icons again.
			GridLayoutGroup gl = GetComponent<GridLayoutGroup>();
			gl.enabled = false;
			gl.enabled = true;
		}
	}

	/// <summary>
	/// The tip key stays 0 until the tip is clicked and is then set to 1; any value above 0 hides
	/// the tip.
	/// </summary>
	public override void Show(){
		if(PlayerPrefs.HasKey("TIP_CharacterOverview")){
			if(PlayerPrefs.GetInt("TIP_CharacterOverview") > 0 && TIP_clickMe) TIP_clickMe.SetActive(false);
		}
		else PlayerPrefs.SetInt("TIP_CharacterOverview",0);

		_fullParty = Game.GetPlayerInfo().Party.AllCharacters;
		if(_fullParty.Count == 0){
			Game.GetPlayerInfo().Party.GenerateDebugParty();
			_fullParty = Game.GetPlayerInfo().Party.AllCharacters;
		}
		if(SelectedCharacter() == null){
			Select(_fullParty[0]);
		}
		refreshGrid();
		
		base.Show();
	}

	public virtual void ClickedTheButton(){
		PlayerPrefs.SetInt("TIP_CharacterOverview",1);
		if(TIP_clickMe) TIP_clickMe.SetActive(false);
	}

	/// <summary>
	/// Destroys and rebuilds one icon per party member, tinting dead members dark red. Linked
	/// selectors then receive the current selection, and the base call refreshes whichever detail
	/// panel is active.
	/// </summary>
	public override void refreshGrid(){
		activePortrait.SetCharacter(SelectedCharacter());

		clearGrid();
		foreach(PlayerCharacter c in _fullParty)
		{
			CharacterSelectorIcon go = Object.Instantiate(selectPrefab);
			go.CharacterSelector = this;
			go.CharacterUI.doTpNotification = true;
			go.SetCharacter(c);
			go.transform.SetParent(characterGrid.transform, false);
			go.CharacterUI.BattleImage.color = new Color32(255,255,255,255);
			if(!c.GetIsAlive()){
				go.CharacterUI.BattleImage.color = new Color32(128,0,0,255);
			}
		}

		foreach(Menu_CharacterSelector synchSelector in synchSelectors){
			if(synchSelector){
				synchSelector.SetCharacter(_selectedCharacter);
			}
		}

		base.refreshGrid(); // refresh our other stuff too.
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the child count and GetChild indexes stay
	/// valid during this loop.
	/// </summary>
	public virtual void clearGrid() {
		int childCount = characterGrid.transform.childCount;
		if (childCount == 0)
			return;

		for (int i = 0; i < childCount; i++) {
			Transform child = characterGrid.transform.GetChild(i);
			Destroy (child.gameObject);
		}
	}

}
