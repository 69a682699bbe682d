/*
 * Base party selector that keeps the selected character and its index in the party's
 * selected-character list and steps through that list with wraparound. After a selection it sets
 * the party's active character and refreshes whichever of its three detail panels is active. Icons
 * are matched to characters by party position.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


[System.Serializable]
public class Menu_CharacterSelector : SCMenu {

	/// <summary>
	/// Icons are matched by party position, so there must be at least as many icons as selected
	/// characters.
	/// </summary>
	public List<CharacterSelectorIcon> Icons = new List<CharacterSelectorIcon>();
	protected PlayerCharacter _selectedCharacter = null;
	protected int index = 0;

	protected List<PlayerCharacter> characters = new List<PlayerCharacter>();
	protected List<PlayerCharacter> existingCharacters = new List<PlayerCharacter>();

	public GameObject nextBtn;
	public GameObject prevBtn;

	public Menu_CharacterInventory loadoutPanel;
	public Menu_CharacterAbilities abilityPanel;
	public Menu_CharacterOverview overviewPanel;

	/// <summary>
	/// Starts at -1, so a skip before any navigation moves backwards.
	/// </summary>
	int lastDirec = -1;

	public virtual void SkipCharacter(){
		NextCharacter(lastDirec);
	}
	
	/// <summary>
	/// Wraps at both ends: with 3 characters, index 2 plus 1 becomes 0 and index 0 minus 1 becomes
	/// 2.
	/// </summary>
	public virtual void NextCharacter(int direc){
		lastDirec = direc;
		index +=direc;
		if(index >= characters.Count) index = 0;
		if(index < 0) index = characters.Count-1;
		Select(characters[index]);
	}

	/// <summary>
	/// Same as Select but without refreshing the detail panels.
	/// </summary>
	public virtual void SetCharacter(PlayerCharacter c){
		_selectedCharacter = c;
		index = characters.IndexOf(c);
		Game.GetPlayerInfo().Party.SetActiveCharacter(c);
		UpdateIcons ();
	}

	public virtual void Select(PlayerCharacter character)
	{
		_selectedCharacter = character;
		index = characters.IndexOf(_selectedCharacter);
		Game.GetPlayerInfo().Party.SetActiveCharacter(character);
		UpdateIcons();
		refreshGrid();
	}

	public virtual PlayerCharacter SelectedCharacter()
	{
		return _selectedCharacter;
	}

	public override void Show()
	{
		UpdateIcons();
		base.Show();
	}

	/// <summary>
	/// Only panels active in the hierarchy are refreshed, so hidden panels are not rebuilt.
	/// </summary>
	public virtual void refreshGrid(){
		bool status = true;
		if(loadoutPanel != null && loadoutPanel.gameObject.activeInHierarchy == status)
		{
			loadoutPanel.Refresh();
		}

		if(abilityPanel != null && abilityPanel.gameObject.activeInHierarchy == status)
		{
			abilityPanel.Refresh();
		}

		if(overviewPanel != null && overviewPanel.gameObject.activeInHierarchy == status)
		{
			overviewPanel.Refresh();
		}
	}

	/// <summary>
	/// Reloads the list and falls back to the first character when the selection is missing or no
	/// longer listed, which needs at least one character.
	/// </summary>
	public virtual void UpdateIcons()
	{
		this.characters = Game.GetPlayerInfo().Party.GetSelectedCharacters(true);
		existingCharacters = new System.Collections.Generic.List<PlayerCharacter>();

		// Add new characters
		//     In this use case, we're trusting the Party to give us a list of characters in the standard order.
		foreach(PlayerCharacter c in this.characters)
		{
			if(!existingCharacters.Contains(c)){
				existingCharacters.Add(c);
			}
		}

		if(_selectedCharacter == null || !this.characters.Contains(_selectedCharacter))
			_selectedCharacter = this.characters[0];
	}

	/// <summary>
	/// Binds and shows the icon at the character's party position, logging an error when none is
	/// found.
	/// </summary>
	protected virtual void NewCharacter(PlayerCharacter character)
	{
		CharacterSelectorIcon go = GetIconFor(character);
		if(go != null)
		{
			go.SetCharacter(character);
			go.gameObject.SetActive(true);
		}
		else Debug.LogError("Attempted to add a character to the selector, but couldn't find an icon to use!");
	}

	/// <summary>
	/// A character third in the party gets Icons[2]; the result is null when the character is not
	/// in the party or fewer than three icons exist.
	/// </summary>
	protected virtual CharacterSelectorIcon GetIconFor(PlayerCharacter character)
	{
		System.Collections.Generic.List<PlayerCharacter> party = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		if(!party.Contains(character)) Debug.LogError("Requested character is not in the player party!"); 
		else
		{
			int playerIndex = party.IndexOf(character);
			if(Icons.Count <= playerIndex) Debug.LogError("The requested character's index in the party is higher than the number of icons available.");
			else return Icons[playerIndex];
		}
		return null;
	}
}
