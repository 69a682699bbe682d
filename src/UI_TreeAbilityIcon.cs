/*
 * Icon in the ability tree that tells registered listeners about clicks. Refresh and Clear both
 * end by updating the drag component state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UI_TreeAbilityIcon : UI_AbilityIcon
{
    public UI_TreeAbilityIcon()
    {
        // Default placeholder icon name for a slot with no ability.
        NoAbilityPlaceholderIcon = "Lock_Icon";
        _listeners = new List<UnityEngine.GameObject>();
    }

    public string NoAbilityPlaceholderIcon;

    private List<UnityEngine.GameObject> _listeners;

    private UnityEngine.GameObject _placeHolder;

    /// <summary>
    /// Each listener is added once, so it gets each click message once.
    /// </summary>
    public virtual void AddListener(UnityEngine.GameObject listener)
    {
        if (!_listeners.Contains(listener))
        {
            _listeners.Add(listener);
        }
    }

    public override void Refresh(Ability ability)
    {
        // The base refresh runs first, so the drag state is set from the newly stored ability.
        base.Refresh(ability);
        SetDragComponentState();
    }

    public override void Clear()
    {
        SetDragComponentState();
    }

    private void SetDragComponentState()
    {
    }

    public override void OnHover(bool isOver)
    {
        base.OnHover(isOver);
    }

    public virtual void OnPress(bool isDown)
    {
    }

    public virtual void OnClick()
    {
        foreach (UnityEngine.GameObject item in _listeners)
        {
            UnityEngine.GameObject listener = item;
            // The icon itself is sent, so receivers can call GetAbility on it.
            listener.SendMessage("SM_AbilityIconOnClick", this, UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void OnDrag(Vector2 delta)
    {
        if (_placeHolder == null && _ability != null && _ability.PointsInvested() > 0 && !_ability.IsPassive)
        {
            _placeHolder.transform.localPosition = Vector3.zero;
            _placeHolder.transform.parent = transform.parent;
            GetComponent<Collider>().enabled = false;
            foreach (UnityEngine.GameObject item in _listeners)
            {
                UnityEngine.GameObject listener = item;
                listener.SendMessage("SM_AbilityIconPickedUp", _ability, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
