/*
 * Party roster button for one character. Hovering asks the owning UI_PartySelect to preview that
 * character and leaving clears the preview; clicking resets the button sprite to buttonBG and
 * selects the character in that panel. UI_SOUND plays a named UI preset through MusicPlayer.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


[System.Serializable]
public class UI_PartyMember : UICharacter
{
    public Button button;
    public Image buttonImage;
    public UI_PartySelect partyPanel;//not animation obj
    public Sprite buttonBG;
    public Sprite buttonAltBG;
    public bool isDemo;


    public virtual void Roll()
    {
        if (partyPanel)
            partyPanel.Roll(Character);
    }

    public virtual void Roll_Off()
    {
        if (partyPanel)
            partyPanel.RollClear();
    }

    public virtual void buttonClick()
    {
        buttonImage.sprite = buttonBG;
        partyPanel.selectPartyMember(Character);
    }

    public virtual void UI_SOUND(string s)
    {
        MusicPlayer.GetInstance().PlayUiPreset(s);
    }
}
