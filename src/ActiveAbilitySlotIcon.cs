/*
 * Shows an ability in a slot, tints a tab by the ability's element, and accepts abilities dragged
 * onto the slot. A drop goes to the first assigned of the character abilities menu, the deck menu
 * and the hotswap menu, checked in that order. The hotswap menu refuses a drop while the slot is
 * cooling down. Hovering shows a simple tooltip near the slot, shifted by tooltipOffset, and
 * leaving hides it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class ActiveAbilitySlotIcon : MonoBehaviour
{
    public Menu_CharacterAbilities CharacterAbilitiesMenu;

    public Menu_Deck DeckMenu;

    public Menu_Hotswap DeckHotswap;

    public UIAbility AbilityUI;

    public Vector3 tooltipOffset;

    public UnityEngine.UI.Image colorTab;

    /// <summary>
    /// s_color, d_color, c_color and o_color tint the tab for the Security, Deception, Corruption
    /// and Null elements respectively.
    /// </summary>
    public Color s_color;

    public Color d_color;

    public Color c_color;

    public Color o_color;

    public bool isHotswap;

    /// <summary>
    /// SetAbility sets this from the ability's cooldown when isHotswap is on; while true, hotswap
    /// drops are blocked.
    /// </summary>
    public bool isCooling;

    public GameObject cooling;

    public SimpleTooltip simpleTooltipOverride;

    public ActiveAbilitySlotIcon()
    {
        tooltipOffset = new Vector3(0, 0, 0);
    }

    public virtual void SetAbility(Ability ability)
    {
        bool status = true;
        AbilityUI.SetAbility(ability);
        // When no colour tab is assigned, everything below is skipped, the cooldown overlay
        // included. A null ability only hides the tab.
        if ((bool)colorTab)
        {
            if (ability == null)
            {
                colorTab.enabled = false;
                return;
            }
            colorTab.enabled = true;
            ElementType elementType = ability.GetElement();
            if (elementType == ElementType.Security)
            {
                colorTab.color = s_color;
            }
            else if (elementType == ElementType.Deception)
            {
                colorTab.color = d_color;
            }
            else if (elementType == ElementType.Corruption)
            {
                colorTab.color = c_color;
            }
            else
            {
                // Any other element leaves the tab with the colour it had before.
                if (elementType == ElementType.Null)
                {
                    colorTab.color = o_color;
                }
            }
            if (isHotswap == status)
            {
                // A positive remaining cooldown shows the cooling overlay and marks the slot as
                // cooling.
                if (ability.CooldownRemaining() > 0)
                {
                    cooling.SetActive(true);
                    isCooling = true;
                }
                else
                {
                    cooling.SetActive(false);
                    isCooling = false;
                }
            }
        }
    }

    public virtual Ability GetAbility()
    {
        return AbilityUI.GetAbility();
    }

    public virtual void Clear()
    {
        AbilityUI.Clear();
    }

    public virtual void Button_Over()
    {
        // An empty slot shows no tooltip. With an override assigned, the tooltip is shown without
        // checking SimpleTooltip's instance.
        if ((bool)GetAbility())
        {
            if (simpleTooltipOverride != null)
            {
                SimpleTooltip.Show(GetAbility().GetName(), GetAbility().GetSimpleText(), this.transform.position + tooltipOffset);
            }
            else
            {
                if ((bool)SimpleTooltip.GetInstance())
                {
                    SimpleTooltip.Show(GetAbility().GetName(), GetAbility().GetSimpleText(), this.transform.position + tooltipOffset);
                }
            }
        }
    }

    public virtual void Button_Out()
    {
        if (simpleTooltipOverride != null)
        {
            SimpleTooltip.Hide();
        }
        else
        {
            if ((bool)SimpleTooltip.GetInstance())
            {
                SimpleTooltip.Hide();
            }
        }
    }

    public virtual void AcceptDroppedAbility(BaseEventData data)
    {
        // The cast throws for event data that is not a PointerEventData.
        Ability ability = this.GetDroppedAbility((PointerEventData)(object)data);
        if (ability != null)
        {
            if ((bool)CharacterAbilitiesMenu)
            {
                CharacterAbilitiesMenu.OnDropAbility(ability, this);
            }
            else
            {
                if ((bool)DeckMenu)
                {
                    DeckMenu.OnDropAbility(ability, this);
                }
                else
                {
                    if ((bool)DeckHotswap)
                    {
                        if (!isCooling)
                        {
                            DeckHotswap.OnDropAbility(ability, this);
                        }
                    }
                }
            }
        }
    }

    private Ability GetDroppedAbility(PointerEventData data)
    {
        // The dragged object may carry a UIAbility or a prog item, and the UIAbility is checked
        // first. Anything else yields null, so the drop is ignored.
        GameObject dragged = data.pointerDrag;
        if (dragged == null)
        {
            return null;
        }
        UIAbility uiAbility = dragged.GetComponent<UIAbility>();
        if (uiAbility != null)
        {
            return uiAbility.GetAbility();
        }
        else
        {
            UIItem_Prog uiProg = dragged.GetComponent<UIItem_Prog>();
            if (uiProg != null)
            {
                Debug.Log("Prog");
                return uiProg.GetAbility();
            }
            else
            {
                return null;
            }
        }
    }
}
