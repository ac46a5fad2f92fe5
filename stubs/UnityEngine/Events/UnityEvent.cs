// Stand-in for UnityEngine.Events.UnityEvent and UnityAction (Unity engine, not rebuilt): the calls
// saved with the object (persistent calls, as a prefab's settings give them: a target object and a
// method name, with an argument) and then the runtime listeners, in the order they were added; runtime
// listeners are not serialized, so a copy made by Object.Instantiate starts without them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public Object m_ObjectArgument;
        public string m_StringArgument;
        public int m_IntArgument;
        public float m_FloatArgument;
        public bool m_BoolArgument;

        // Calls the target's method with the event's own argument where the method takes it, else with
        // the saved argument of the method's parameter type. A GameObject target offers its components'
        // methods too, as the inspector lists them under the object.
        internal void Invoke(object[] eventArgs)
        {
            if (m_Target == null || string.IsNullOrEmpty(m_MethodName))
            {
                return;
            }
            List<Object> targets = new List<Object> { m_Target };
            if (m_Target is GameObject go)
            {
                targets.AddRange(go.GetComponents<Component>());
            }
            foreach (Object target in targets)
            {
                foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (method.Name != m_MethodName || parameters.Length > 1)
                    {
                        continue;
                    }
                    object[] args = parameters.Length == 0 ? null : new[] { Argument(parameters[0].ParameterType, eventArgs) };
                    try
                    {
                        method.Invoke(target, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
            Debug.LogError("Method " + m_MethodName + " not found on " + m_Target);
        }

        object Argument(Type type, object[] eventArgs)
        {
            if (eventArgs.Length == 1 && type.IsInstanceOfType(eventArgs[0]))
            {
                return eventArgs[0];
            }
            if (type == typeof(string))
            {
                return m_StringArgument;
            }
            if (type == typeof(int))
            {
                return m_IntArgument;
            }
            if (type == typeof(float))
            {
                return m_FloatArgument;
            }
            if (type == typeof(bool))
            {
                return m_BoolArgument;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, m_StringArgument);
            }
            return type.IsInstanceOfType(m_ObjectArgument) ? m_ObjectArgument : null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [NonSerialized]
        readonly List<Delegate> m_listeners = new List<Delegate>();

        protected void InvokePersistent(params object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.Invoke(args);
            }
        }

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

        public void Invoke()
        {
            InvokePersistent();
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
            InvokePersistent(arg0);
            foreach (Delegate d in Listeners())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
