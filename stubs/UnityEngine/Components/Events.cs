// Stand-in for the engine's UnityEngine.Events (UnityEvent and UnityAction): events that call the listeners added at run time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // Holds the listeners; the list is not copied by Instantiate, as with listeners added at run time in the engine.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> listeners;

        internal void AddCall(Delegate call)
        {
            if (call == null)
                return;
            if (listeners == null)
                listeners = new List<Delegate>();
            listeners.Add(call);
        }

        internal void RemoveCall(Delegate call)
        {
            if (listeners == null || call == null)
                return;
            int i = listeners.IndexOf(call);
            if (i >= 0)
                listeners.RemoveAt(i);
        }

        public void RemoveAllListeners()
        {
            if (listeners != null)
                listeners.Clear();
        }

        // A copy, so a listener may add or remove listeners while the event runs.
        internal Delegate[] Calls()
        {
            return listeners == null ? Array.Empty<Delegate>() : listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Calls())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
