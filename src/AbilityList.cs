/*
 * Keeps abilities in a list used as a stack: Push appends non-null abilities to the end and Pop
 * takes them back from that same end, so the last one pushed comes out first.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AbilityList
{
    private List<Ability> _queue;

    public AbilityList()
    {
        _queue = new List<Ability>();
    }

    public virtual void Push(Ability ability)
    {
        if (ability != null)
        {
            _queue.Add(ability);
        }
    }

    public virtual Ability Pop()
    {
        Ability result = null;
        // On an empty list Pop returns null instead of throwing.
        if (_queue.Count > 0)
        {
            result = _queue[_queue.Count - 1];
            _queue.RemoveAt(_queue.Count - 1);
        }
        return result;
    }

    public virtual bool Remove(Ability ability)
    {
        if (_queue.Contains(ability) == true)
        {
            _queue.Remove(ability);
            return true;
        }
        return false;
    }

    public virtual void Clear()
    {
        _queue.Clear();
    }
}
