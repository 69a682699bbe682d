/*
 * Shows the first character in the player's party roster in the attached UICharacter; setCharacter
 * needs at least one character in that roster.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(UICharacter))]
public class UI_SetDefaultCharacter : MonoBehaviour
{
    public UICharacter characterPanel;
    private PlayerCharacter _defaultCharacter;

    public void setCharacter()
    {
        _defaultCharacter = Game.GetPlayerInfo().Party.AllCharacters[0];
        characterPanel.SetCharacter(_defaultCharacter);
    }

	// Use this for initialization
	public void Main () {
	
	}
}
