/*
 * Shows one ability in an ability tree and turns clicks on it into spending or refunding points.
 * SetTree must run before SetAbility or any click, because both read the tree and the abilities
 * menu that SetTree stores. SetAbility picks the passive or active sprite set, and SetBackground
 * chooses the disabled, enabled or purchased look from the point counts.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class AbilityTreeIcon : MonoBehaviour, IPointerClickHandler
{
    private UIAbilityTree _abilityTreeUI;

    private Menu_CharacterAbilities _abilityMenu;

    public UIAbility AbilityUI;

    public UnityEngine.UI.Image BackgroundImage;

    public Sprite DisabledIconBG;

    public Sprite EnabledIconBG;

    public Sprite PurchasedIconBG;

    public Sprite PassiveDisabledBG;

    public Sprite PassiveEnabledBG;

    public Sprite PassivePurchasedBG;

    public AbilityTreeIcon()
    {
    }

    public virtual void SetTree(UIAbilityTree tree)
    {
        _abilityTreeUI = tree;
        _abilityMenu = _abilityTreeUI.AbilityMenu;
    }

    public virtual void SetAbility(Ability ability)
    {
        AbilityUI.SetAbility(ability);
        // Points the tree needs invested before this ability unlocks, compared below with the
        // tree's total invested points.
        int pointsRequired = _abilityTreeUI.GetTree().PointsRequiredFor(ability);
        int pointsInvested = _abilityTreeUI.GetTree().PointsInvested();
        int abilityPointsInvested = ability.PointsInvested();
        if (ability.IsPassive)
        {
            this.SetBackground(pointsRequired, pointsInvested, abilityPointsInvested, PassiveDisabledBG, PassiveEnabledBG, PassivePurchasedBG);
        }
        else
        {
            this.SetBackground(pointsRequired, pointsInvested, abilityPointsInvested, DisabledIconBG, EnabledIconBG, PurchasedIconBG);
        }
    }

    private void SetBackground(int pointsRequired, int pointsInvested, int abilityPointsInvested, Sprite disabledIcon, Sprite enabledIcon, Sprite purchasedIcon)
    {
        // For a locked ability, any points already in it are refunded. The loop calls RefundPoint
        // once per point first invested, so 2 invested gives two calls.
        if (pointsRequired > pointsInvested)
        {
            if (AbilityUI.GetAbility().PointsInvested() > 0)
            {
                for (int i = AbilityUI.GetAbility().PointsInvested(); i > 0; _abilityMenu.RefundPoint(AbilityUI.GetAbility()))
                {
                    --i;
                }
            }
            this.SetBackground(disabledIcon);
        }
        else
        {
            // Once unlocked, the icon keeps the enabled look until at least one point is in this
            // ability, then switches to the purchased look.
            if (abilityPointsInvested <= 0)
            {
                this.SetBackground(enabledIcon);
            }
            else
            {
                this.SetBackground(purchasedIcon);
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

    public virtual void SetBackground(Sprite sprite)
    {
        BackgroundImage.sprite = sprite;
    }

    public virtual void OnPointerClick(PointerEventData data)
    {
        PointerEventData.InputButton button = data.button;
        // Left click adds a point, and Ctrl plus left click or a right click refunds one; other
        // buttons do nothing.
        if (button == PointerEventData.InputButton.Left)
        {
            if (Input.GetKey(KeyCode.LeftControl) == true)
            {
                _abilityMenu.RefundPoint(GetAbility());
            }
            else
            {
                _abilityMenu.AddPoint(GetAbility());
            }
        }
        else
        {
            if (button == PointerEventData.InputButton.Right)
            {
                _abilityMenu.RefundPoint(GetAbility());
            }
        }
    }
}
