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
    // argument set with it (a bool, an int, a string or an object, as argumentType names it).
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argumentType;
        public bool boolArgument;
        public int intArgument;
        public string stringArgument;
        public Object objectArgument;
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
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, argumentType = typeof(bool).AssemblyQualifiedName, boolArgument = argument });
        }

        // The editor's UnityEventTools.AddIntPersistentListener: the call with an int set in the inspector.
        public void AddIntPersistentListener(UnityAction<int> call, int argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, argumentType = typeof(int).AssemblyQualifiedName, intArgument = argument });
        }

        // The editor's UnityEventTools.AddStringPersistentListener: the call with a string set in the inspector.
        public void AddStringPersistentListener(UnityAction<string> call, string argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, argumentType = typeof(string).AssemblyQualifiedName, stringArgument = argument });
        }

        // The editor's UnityEventTools.AddObjectPersistentListener: the call with an object set in the inspector (a
        // reference inside the copied hierarchy pointing at its copy, as the target does).
        public void AddObjectPersistentListener<T>(UnityAction<T> call, T argument) where T : Object
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, argumentType = typeof(T).AssemblyQualifiedName, objectArgument = argument });
        }

        // The persistent calls first, as the engine runs them, each on a target still alive.
        internal void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (!Object.IsAlive(call.target)) continue;
                Type argumentType = call.argumentType == null ? null : Type.GetType(call.argumentType);
                Type[] types = argumentType == null ? Type.EmptyTypes : new[] { argumentType };
                MethodInfo m = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
                if (m == null) continue;
                object argument = argumentType == typeof(bool) ? call.boolArgument : argumentType == typeof(int) ? call.intArgument
                    : argumentType == typeof(string) ? call.stringArgument : (object)call.objectArgument;
                try
                {
                    m.Invoke(call.target, argumentType == null ? null : new[] { argument });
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
            InvokePersistent();
            foreach (Delegate d in Calls())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
