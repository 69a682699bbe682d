/*
 * Connects a character icon to the character selector: the icon displays a character through its
 * UICharacter, and Select passes that same character to the selector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class CharacterSelectorIcon : MonoBehaviour
{
    public Menu_CharacterSelector CharacterSelector;

    public UICharacter CharacterUI;

    public Button selectorButton;

    public CharacterSelectorIcon()
    {
    }

    public virtual void Select()
    {
        CharacterSelector.Select(GetCharacter());
    }

    public virtual void SetCharacter(PlayerCharacter character)
    {
        CharacterUI.SetCharacter(character);
    }

    public virtual void RefreshIcon()
    {
        CharacterUI.Refresh();
    }

    public virtual PlayerCharacter GetCharacter()
    {
        // Returns whatever the UICharacter holds, which is what Select passes on.
        return CharacterUI.Character;
    }

    public virtual void Main()
    {
    }
}
