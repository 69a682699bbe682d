using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class EventEffect_Conversation : EventEffect
{
    public List<ClassConversation> Conversations;
    public bool repeatable;
    public bool ShowFirstSpeaker;
    public bool speakerImageOverrides;
    public bool noFirstSpace;
    public bool notCacheCharacter;
    public bool forceCacheCharacter;
    bool showedSpeaker;
    public bool ShowSpeakerName;
    public string AppendText;
    bool activated;
    public bool conversationIsPermanent;
    string cachedOriginalText;
    public bool UseAllUnlockedClasses;
    /// <summary>
    /// An empty key is the default. Only a non-empty value names a story key to check against
    /// keyMustEqual.
    /// </summary>
    public string requireStoryKey;
    public int keyMustEqual;
    /// <summary>
    /// This holds the class of the last speaker, so consecutive lines from the same class can be
    /// told apart.
    /// </summary>
    CharacterClass.ClassName lastTalker;

    /// <summary>
    /// One entry of Conversations. It holds a list of per-class comments plus an insert string that
    /// defaults to empty.
    /// </summary>
    [Serializable]
    public class ClassConversation
    {
        public List<EventEffect_AppendClassText.ClassComment> Convos;
        public string insert;
        public ClassConversation()
        {
            Convos = new List<EventEffect_AppendClassText.ClassComment>();
            insert = string.Empty;
        }
    }

    public EventEffect_Conversation()
    {
        Conversations = new List<ClassConversation>();
        ShowFirstSpeaker = true;
        ShowSpeakerName = true;
        AppendText = string.Empty;
        conversationIsPermanent = true;
        cachedOriginalText = string.Empty;
        requireStoryKey = string.Empty;
    }

}
