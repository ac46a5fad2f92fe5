// Stand-in for UnityEngine.Events.UnityEvent and UnityAction (Unity engine, not rebuilt): runtime
// listeners called in the order they were added; they are not serialized, so a copy made by
// Object.Instantiate starts without them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        readonly List<Delegate> m_listeners = new List<Delegate>();

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                m_listeners.Add(call);
            }
        }

        // Takes away every registration of an equal delegate (same target and method).
        protected void RemoveDelegate(Delegate call)
        {
            m_listeners.RemoveAll(d => d.Equals(call));
        }

        public void RemoveAllListeners() { m_listeners.Clear(); }

        // The listeners at the time of the call: listeners added or removed while it runs count from
        // the next Invoke.
        protected Delegate[] Listeners() { return m_listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            foreach (Delegate d in Listeners())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Listeners())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Listeners())
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }
}
