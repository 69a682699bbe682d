// Stand-in for the engine's Animator (UnityEngine): holds its parameters and the state last played; plays its controller's default clip only for the clip's events, so no state has a tag or a length and nothing animates.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // The state of a layer; with no controller data a state has no tag, no length and no progress.
    public struct AnimatorStateInfo
    {
        public bool IsTag(string tag)
        {
            return false;
        }

        public float length
        {
            get { return 0f; }
        }

        public float normalizedTime
        {
            get { return 0f; }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController;

        [NonSerialized]
        private Dictionary<string, bool> m_Bools;

        [NonSerialized]
        private Dictionary<string, int> m_Ints;

        [NonSerialized]
        private HashSet<string> m_Triggers;

        [NonSerialized]
        private string m_State;

        private Dictionary<string, bool> Bools
        {
            get { return m_Bools ?? (m_Bools = new Dictionary<string, bool>()); }
        }

        private Dictionary<string, int> Ints
        {
            get { return m_Ints ?? (m_Ints = new Dictionary<string, int>()); }
        }

        private HashSet<string> Triggers
        {
            get { return m_Triggers ?? (m_Triggers = new HashSet<string>()); }
        }

        // Ready while it is enabled on an active object.
        public bool isInitialized
        {
            get { return isActiveAndEnabled; }
        }

        public void Play(string stateName)
        {
            m_State = stateName;
        }

        // Back to the start: parameters cleared, no state played.
        public void Rebind()
        {
            Bools.Clear();
            Ints.Clear();
            Triggers.Clear();
            m_State = null;
        }

        public void SetBool(string name, bool value)
        {
            Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool b;
            return Bools.TryGetValue(name, out b) && b;
        }

        public void SetInteger(string name, int value)
        {
            Ints[name] = value;
        }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            Triggers.Remove(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        [NonSerialized]
        private int m_PlayedFrame = -2;

        [NonSerialized]
        private float m_ClipTime;

        // Each frame after Update: every animator enabled on an active object plays its controller's default clip,
        // from the start when it was not playing the frame before (just enabled or activated), once through; each of
        // the clip's events is sent to the animator's object, as SendMessage sends, when the clip's time reaches it.
        internal static void Step()
        {
            foreach (Object o in EngineHost.FindLive(typeof(Animator), false))
            {
                Animator a = (Animator)o;
                RuntimeAnimatorController c = a.runtimeAnimatorController;
                if (!a.enabled || c == null || c.animationClips.Length == 0) continue;
                AnimationClip clip = c.animationClips[0];
                float from = a.m_PlayedFrame == Time.frameCount - 1 ? a.m_ClipTime : -1f;
                a.m_PlayedFrame = Time.frameCount;
                a.m_ClipTime = Mathf.Min(Mathf.Max(from, 0f) + Time.deltaTime * a.speed, clip.length);
                foreach (AnimationEvent e in clip.events)
                    if (e.time > from && e.time <= a.m_ClipTime)
                        Messages.Send(a.gameObject, e.functionName, null, false, SendMessageOptions.RequireReceiver);
            }
        }
    }
}
