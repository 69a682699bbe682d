// Stand-in for the engine's UnityEngine.Events (UnityEvent and UnityAction): events that call the listeners added at run time
// and the persistent calls a scene or prefab holds (a target object's method by name, copied by Instantiate).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // A call the inspector set on an event: the target object's method of that name, parameterless or given the
    // bool argument set with it.
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasBoolArgument;
        public bool boolArgument;
    }

    // Holds the listeners; the list is not copied by Instantiate, as with listeners added at run time in the engine.
    // The persistent calls are serialized with the event: Instantiate copies them, a target inside the copied
    // hierarchy pointing at its copy.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> listeners;

        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // What the editor's UnityEventTools.AddPersistentListener does for a scene or prefab: the call, a method of a
        // scene object or asset, is kept as its target and method name.
        public void AddPersistentListener(UnityAction call)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });
        }

        // The editor's UnityEventTools.AddBoolPersistentListener: the call with a bool set in the inspector.
        public void AddBoolPersistentListener(UnityAction<bool> call, bool argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, hasBoolArgument = true, boolArgument = argument });
        }

        // The persistent calls first, as the engine runs them, each on a target still alive.
        internal void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (!Object.IsAlive(call.target)) continue;
                Type[] types = call.hasBoolArgument ? new[] { typeof(bool) } : Type.EmptyTypes;
                MethodInfo m = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
                if (m == null) continue;
                try
                {
                    m.Invoke(call.target, call.hasBoolArgument ? new object[] { call.boolArgument } : null);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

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
            InvokePersistent();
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
