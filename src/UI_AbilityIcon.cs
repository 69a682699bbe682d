/*
 * Base for ability icons: it holds an Ability, passes refresh requests to it, and shows a tooltip
 * once the pointer has hovered for TooltipDelay seconds. OnHover sets the hover state, and Update
 * counts time while the pointer is over the icon. Refresh with null clears the icon through the
 * overridable Clear, so subclasses hook their own reset there.
 */
using System;
using UnityEngine;

[Serializable]
public partial class UI_AbilityIcon : MonoBehaviour
{
    public UI_AbilityIcon()
    {
        // Hex sprite names are used for active abilities and circle names for passive ones, each
        // with a normal, hover, hit, disabled and available variant.
        BGSpriteName = "Hex_Blue";
        HoverBGSpriteName = "Hex_Hover";
        HitBGSpriteName = "Hex_Orange";
        DisabledBGSpriteName = "Hex_Grey";
        AvailableBGSpriteName = "Hex_White";
        PassiveBGSpriteName = "Circle_Blue";
        PassiveHoverBGSpriteName = "Circle_Hover";
        PassiveHitBGSpriteName = "Circle_Orange";
        PassiveDisabledBGSpriteName = "Circle_Grey";
        PassiveAvailableBGSpriteName = "Circle_White";
        ShowTooltip = true;
        TooltipDelay = 0.25f;
        _mode = global::UI_AbilityIcon.Mode.Disabled;
    }

    public string BGSpriteName;

    public string HoverBGSpriteName;

    public string HitBGSpriteName;

    public string DisabledBGSpriteName;

    public string AvailableBGSpriteName;

    public string PassiveBGSpriteName;

    public string PassiveHoverBGSpriteName;

    public string PassiveHitBGSpriteName;

    public string PassiveDisabledBGSpriteName;

    public string PassiveAvailableBGSpriteName;

    public bool ShowTooltip;

    protected Ability _ability;

    public float TooltipDelay;

    private bool _mouseIsOver;

    private float _hoverTimer;

    public bool InUse;

    [Serializable]
    private enum Mode
    {
        Normal,
        Disabled,
        Hover,
        Hit
    }

    private Mode _mode;

    public virtual void SetAbility(Ability ability)
    {
        _ability = ability;
    }

    public virtual Ability GetAbility()
    {
        return _ability;
    }

    public virtual void Clear()
    {
    }

    public virtual void Refresh()
    {
        Refresh(_ability);
    }

    /// <summary>
    /// A non-null ability redraws itself. Null marks the icon unused and runs the subclass's Clear.
    /// </summary>
    public virtual void Refresh(Ability ability)
    {
        _ability = ability;
        if (ability != null)
        {
            ability.RefreshDisplay();
            return;
        }
        InUse = false;
        Clear();
    }

    public virtual void Show()
    {
    }

    public virtual void Hide()
    {
    }

    public virtual void Enable()
    {
    }

    public virtual void Disable()
    {
    }

    public virtual void OnHover(bool isOver)
    {
        if (isOver)
        {
            _mouseIsOver = true;
        }
        else
        {
            // Leaving hides the tooltip and resets the timer, so the next hover waits the full
            // delay again.
            _mouseIsOver = false;
            Tooltip(false);
            _hoverTimer = 0;
        }
    }

    public virtual void Update()
    {
        if (_mouseIsOver)
        {
            _hoverTimer += Time.deltaTime;
            // Once the delay has passed, Tooltip(true) is called on every frame while the pointer
            // stays over the icon. At 0.25 s and 60 fps that begins on about the 15th frame.
            if (!(_hoverTimer < TooltipDelay))
            {
                Tooltip(true);
            }
        }
    }

    public virtual void Tooltip(bool show)
    {
        if (show)
        {
        }
    }

    protected virtual void SetBGSprite(string spriteName)
    {
        if (_ability != null && _ability.IsPassive)
        {
        }
    }
}
