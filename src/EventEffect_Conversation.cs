/*
 * Builds an exchange between party members in an event's text from lists of per-class comments, so
 * only classes present in the party speak. It can be gated by a story key value and by a one-shot
 * flag. It keeps a copy of the event's first text so that runs which are not permanent rebuild
 * from it. It hands the first speaker to the event, to the Storyteller's character cache slot 0
 * and, if set, to the event's portrait.
 */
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
    public string requireStoryKey;
    public int keyMustEqual;
    CharacterClass.ClassName lastTalker;

    [Serializable]
    public class ClassConversation
    {
        /// <summary>
        /// Candidate lines for one step of the exchange; at most one of them is shown per trigger.
        /// </summary>
        public List<EventEffect_AppendClassText.ClassComment> Convos;
        /// <summary>
        /// Extra text appended right after whichever line is picked for this step, unless it is
        /// empty.
        /// </summary>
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

    /// <summary>
    /// Appends one line to the event's text for each conversation that has a comment from a class in
    /// the party (the selected living members, or every living member with UseAllUnlockedClasses),
    /// picked at random and, where another class can answer, not from the class that spoke last.
    /// The first speaker becomes the event's first speaker.
    /// </summary>
    public override void TriggerEffect(EventClass caller)
    {
        if (!caller || (activated && !repeatable))
        {
            return;
        }
        PlayerInfo pInfo = Game.GetPlayerInfo();
        // Example: with requireStoryKey set and keyMustEqual 2, a progression value of 1 stops the
        // effect before it marks itself activated, so it can still run later once the key reaches
        // 2.
        if (requireStoryKey != string.Empty && pInfo.Progression.GetKey(requireStoryKey) != keyMustEqual)
        {
            return;
        }
        activated = true;
        // A conversation that is not permanent starts again from the event's own text each time.
        if (cachedOriginalText == string.Empty)
        {
            cachedOriginalText = caller.mainText;
        }
        if (!conversationIsPermanent)
        {
            caller.mainText = cachedOriginalText;
        }
        List<PlayerCharacter> party = UseAllUnlockedClasses ? pInfo.Party.GetAllCharacters_Living() : pInfo.Party.GetSelectedCharacters_Living();
        // Reset on each trigger, so a repeated run picks a new first speaker and does not avoid
        // the last class from the previous run.
        showedSpeaker = false;
        lastTalker = CharacterClass.ClassName.Null;
        foreach (ClassConversation convo in Conversations)
        {
            if (convo == null)
            {
                continue;
            }
            List<EventEffect_AppendClassText.ClassComment> lines = new List<EventEffect_AppendClassText.ClassComment>();
            foreach (EventEffect_AppendClassText.ClassComment c in convo.Convos)
            {
                if (c != null && party.Exists(p => p && p.Class.InternalName == c.Class))
                {
                    lines.Add(c);
                }
            }
            if (lines.Count > 1)
            {
                // Drops the previous speaker's lines only while some other class has a line; if
                // every candidate belongs to the last talker, they all stay and the step is not
                // skipped.
                lines.RemoveAll(c => c.Class == lastTalker && lines.Exists(o => o.Class != lastTalker));
            }
            if (lines.Count == 0)
            {
                continue;
            }
            EventEffect_AppendClassText.ClassComment line = lines[UnityEngine.Random.Range(0, lines.Count)];
            // Finds the first party member of the picked class, so with two members of one class
            // the first one always supplies the name and portrait.
            PlayerCharacter speaker = party.Find(p => p && p.Class.InternalName == line.Class);
            string text = line.Comment;
            if (ShowSpeakerName)
            {
                text = speaker.GetName() + " : " + text;
            }
            if (!showedSpeaker)
            {
                showedSpeaker = true;
                caller.SetFirstSpeaker(line.Class);
                // forceCacheCharacter overrides notCacheCharacter; with both false the speaker is
                // still cached.
                if (forceCacheCharacter || !notCacheCharacter)
                {
                    Storyteller.GetInstance().Set_CacheCharacter(speaker, 0);
                }
                // The portrait is replaced only when the event has no image of its own, unless
                // speakerImageOverrides is set.
                if (ShowFirstSpeaker && (speakerImageOverrides || !caller.comImage))
                {
                    caller.SetComImageOverride(speaker.GetSpriteFor("event"));
                }
                // noFirstSpace joins the first line directly onto the existing text instead of
                // starting a new line.
                caller.mainText += noFirstSpace ? text : "\n" + text;
            }
            else
            {
                caller.mainText += "\n" + text;
            }
            if (convo.insert != string.Empty)
            {
                caller.mainText += "\n" + convo.insert;
            }
            lastTalker = line.Class;
        }
        if (AppendText != string.Empty)
        {
            caller.mainText += "\n" + AppendText;
        }
    }
}
