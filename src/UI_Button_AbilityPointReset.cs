/*
 * Keeps a stack of abilities and a de-duplicated list of listeners. A click forwards a reset
 * message to every listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UI_Button_AbilityPointReset : MonoBehaviour
{
    public UI_Button_AbilityPointReset()
    {
        _queue = new List<Ability>();
        _listeners = new List<UnityEngine.GameObject>();
    }

    /// <summary>
    /// Used last-in, first-out: Pop returns the most recently pushed ability.
    /// </summary>
    private List<Ability> _queue;

    private List<UnityEngine.GameObject> _listeners;

    public virtual void Push(Ability ability)
    {
        // Null abilities are ignored, so Pop never returns a null that was pushed.
        if (ability != null)
        {
            _queue.Add(ability);
        }
    }

    /// <summary>
    /// Returns null when the stack is empty.
    /// </summary>
    public virtual Ability Pop()
    {
        Ability result = null;
        if (_queue.Count > 0)
        {
            result = _queue[_queue.Count - 1];
            _queue.RemoveAt(_queue.Count - 1);
        }
        if (_queue.Count <= 0)
        {
        }
        return result;
    }

    public virtual void Clear()
    {
        _queue.Clear();
    }

    public virtual void AddListener(UnityEngine.GameObject listener)
    {
        if (!_listeners.Contains(listener))
        {
            _listeners.Add(listener);
        }
    }

    /// <summary>
    /// The click does not touch the stack; listeners receive SM_ResetOnClick and handle the reset
    /// themselves.
    /// </summary>
    public virtual void OnClick()
    {
        foreach (UnityEngine.GameObject item in _listeners)
        {
            UnityEngine.GameObject listener = item;
            listener.SendMessage("SM_ResetOnClick", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }
}
