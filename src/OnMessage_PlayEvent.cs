/*
 * On a PlayEvent message, plays the configured ambient event through the MusicPlayer on this
 * GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class OnMessage_PlayEvent : MonoBehaviour
{
    public string myTag;
    public string @event;
    public OnMessage_PlayEvent()
    {
        myTag = string.Empty;
    }

    public virtual void PlayEvent(string tag)
    {
        // An empty myTag, the default, matches every tag.
        if (tag == myTag || myTag == string.Empty)
            if (@event != string.Empty && MusicPlayer.GetInstance())
                MusicPlayer.GetInstance().PlayAmbientEffect(@event, gameObject);
    }

    public virtual void Main()
    {
    }
}
