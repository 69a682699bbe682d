/*
 * Fills a character portrait widget from a PlayerCharacter. SetCharacter stores the character,
 * chooses the player or NPC frame and calls Refresh. Refresh writes each assigned image, bar and
 * text from the character's current state. Every UI reference is checked before use, so one
 * component serves layouts that wire only some of them, and Refresh can be called again to redraw
 * from the stored Character.
 */
using Boo.Lang.Runtime;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using UnityScript.Lang;
using System;
using Object = UnityEngine.Object;
public class UICharacter : MonoBehaviour
{
    public PlayerCharacter Character;
    public Image FigureImage;
    public Image BattleImage;
    public Image BattleImageMask;
    public Text NameText;
    public Scrollbar HealthBar;
    public Image HealthImage;
    public PipBar ShieldBar;
    public Text ClassText;
    public Text ClassText_Short;
    public Text HealthText;
    public Text MiniHealthText;
    public Scrollbar XpBar;
    public Text XpText;
    public Text XpTextAlt;
    public UI_CharacterStats statPanel;
    public bool doTpNotification;
    public GameObject tp;
    public GameObject syndromeIcon;
    public BaseMeshEffect gradient;
    public BaseMeshEffect npcgradient;
    public GameObject playerBase;
    public GameObject npcFrame;
    public Image npcImage;

    /// <summary>
    /// The player frame is switched on first and then swapped for the NPC frame for NPCs, so
    /// reusing the widget for another character leaves the right frame showing.
    /// </summary>
    public virtual void SetCharacter(PlayerCharacter character)
    {
        bool boo = true;

        this.Character = character;

        if (playerBase)
            playerBase.SetActive(true);
        if (npcFrame)
            npcFrame.SetActive(false);

        if (character.isNPC == boo)
        {
            if (playerBase)
                playerBase.SetActive(false);
            if (npcFrame)
                npcFrame.SetActive(true);
        }


        Refresh();

        // The stat panel is filled only when it is active in the hierarchy; its updateStats
        // coroutine runs on this component, so it stops if this object is disabled.
        if ((bool)statPanel && statPanel.gameObject.activeInHierarchy)
        {
            statPanel.SetCharacter(character);
            StartCoroutine(statPanel.updateStats());
        }
    }

    public virtual void Refresh()
    {
        // The gradient starts disabled and is turned back on only for a dead character, so a
        // living character shown after a dead one loses the effect.
        if (gradient)
            gradient.enabled = false;

        if (Character != null)
        {
            if (syndromeIcon)
            {
                syndromeIcon.SetActive(false);
                // The icon shows whenever the character's object carries at least one Syndrome
                // component.
                Syndrome[] tempSyndromes = Character.gameObject.GetComponents<Syndrome>();
                if (tempSyndromes.Length > 0)
                    syndromeIcon.SetActive(true);
            }

            if (FigureImage != null)
                if (!Character.isNPC)
                {
                    FigureImage.enabled = true;
                    FigureImage.sprite = Character.GetSpriteFor("character", Character.GetIsFemale());
                    FigureImage.color = Color.white;

                    // The else belongs to the inner if: a dead player is shown through the
                    // gradient effect when one is assigned, and tinted red only when it is not.
                    if (!Character.GetIsAlive())
                        if (gradient)
                            gradient.enabled = true;
                        else
                            FigureImage.color = Color.red;
                }
                else
                {
                    FigureImage.enabled = false;

                    // NPCs hide the figure and show their event sprite in npcImage, following the
                    // same dead-state rule with npcgradient.
                    if (npcImage)
                    {
                        npcImage.sprite = Character.EventSprite;
                        npcImage.color = Color.white;

                        if (!Character.GetIsAlive())
                            if (npcgradient)
                                npcgradient.enabled = true;
                            else
                                npcImage.color = Color.red;
                    }
                }



            if (BattleImage != null)
            {
                BattleImage.sprite = Character.GetSpriteFor("combat", Character.GetIsFemale());
                BattleImage.color = Color.white;
                if (!Character.GetIsAlive())
                    BattleImage.color = Color.red;

                // The mask copies the battle image's sprite and tint so the two stay identical,
                // red tint included.
                if (BattleImageMask)
                {
                    BattleImageMask.sprite = BattleImage.sprite;
                    BattleImageMask.color = BattleImage.color;
                }
            }

            if (NameText != null)
                NameText.text = Character.DisplayName;
            // Health is a 0 to 1 fraction computed in floats; for example, 30 of 120 hit points
            // gives 0.25.
            if (HealthBar != null)
                HealthBar.size = 1.0f * Character.hP_current / (1.0f * Character.hP_max);
            if (HealthImage)
                HealthImage.fillAmount = 1.0f * Character.hP_current / (1.0f * Character.hP_max);
            if (ShieldBar != null)
            {
                // Without a shield, the pip bar is set to zero of zero.
                Item_Shield shield = Character.Inventory.GetShield();
                if (shield != null)
                    ShieldBar.SetValue(shield.CurrentCapacity, shield.MaxCapacity);
                else
                    ShieldBar.SetValue(0, 0);
            }
            if (ClassText != null && Character.Class)
                this.ClassText.text = "Level " + Character.GetLevel() + " " + Character.Class.DisplayName;
            // Like ClassText, this checks that Class is set.
            if (ClassText_Short && Character.Class)
                ClassText_Short.text = "Lvl. " + Character.GetLevel() + "  " + Character.Class.DisplayName;
            if (HealthText != null)
                HealthText.text = Character.hP_current + " / " + Character.hP_max;
            if (MiniHealthText != null)
                MiniHealthText.text = Character.hP_current.ToString();
            if (XpText != null)
                XpText.text = "<color=white>Experience </color>" + Character.GetCurrentXp() + " / " + Character.GetNextLevelXp(Character.GetLevel());
            if(XpTextAlt)
                XpTextAlt.text =  Character.GetCurrentXp() + " / " + Character.GetNextLevelXp(Character.GetLevel());
            // XP progress is current XP over the XP needed for the next level; 150 of 600 gives a
            // bar size of 0.25.
            if (XpBar != null)
                XpBar.size = 1.0f * Character.GetCurrentXp() / (1.0f * Character.GetNextLevelXp(Character.GetLevel()));

            // The notification appears only when it is enabled on this widget and the character
            // has unspent ability points.
            if (tp)
            {
                tp.SetActive(false);
                if ((doTpNotification) && (Character.Abilities._unspentPoints > 0))
                    tp.SetActive(true);
            }
        }
    }

    public virtual void Main()
    {
    }
}
