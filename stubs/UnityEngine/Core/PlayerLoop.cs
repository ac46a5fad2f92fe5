// The frame driver of the Unity engine stand-in (Unity engine, not rebuilt): the Player and the tests
// call RunFrames. It keeps the scene's objects and calls the lifecycle methods as Unity calls them
// (Awake, OnEnable, Start, FixedUpdate and the physics step, Update, coroutines, Invoke, LateUpdate,
// camera callbacks, OnGUI, end of frame, OnDisable, OnDestroy) in the script execution order the host
// sets, with a fixed time step so that runs repeat.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        public const float k_frameTime = 1f / 60f;

        class Invocation
        {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_time;
            public float m_repeatRate;
        }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invocations = new List<Invocation>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<Type, int> s_executionOrder = new Dictionary<Type, int>();
        static float s_fixedAccumulator;

        public static bool QuitRequested { get; internal set; }

        // Counts the objects and components made or destroyed, so that a part may keep what it found in the
        // scene until this changes.
        internal static int ObjectsVersion { get; private set; }

        static partial void BeginGUI();
        static partial void EndGUI();
        static partial void UpdateUI();
        static partial void UpdateAnimation();
        static partial void StepPhysics();
        static partial void ResetParts();

        #region Host

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                RunFrame();
            }
        }

        // Where the save and the prefs are written (Application.persistentDataPath).
        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set
            {
                Application.s_persistentDataPath = value;
                PlayerPrefs.Forget();
            }
        }

        // The script execution order of a behaviour class, as Unity's project settings hold it: in each
        // phase lower orders are called first, equal orders in the order they were made.
        public static void SetExecutionOrder(Type type, int order) { s_executionOrder[type] = order; }

        public static void SetPaused(bool paused) { CallAll("OnApplicationPause", paused); }
        public static void SetFocus(bool focus) { CallAll("OnApplicationFocus", focus); }

        // The app quits as Unity's player quits: OnApplicationQuit, then every live object is disabled and
        // destroyed (OnDisable, OnDestroy), and the prefs are written.
        public static void Quit()
        {
            CallAll("OnApplicationQuit", null);
            DestroyAll();
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        static void DestroyAll()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
        }

        // Ends every object and starts the clock again: each test begins on an empty engine.
        public static void Reset()
        {
            DestroyAll();
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invocations.Clear();
            s_pendingDestroy.Clear();
            s_fixedAccumulator = 0f;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            ResetParts();
        }

        #endregion

        #region Frame

        static void RunFrame()
        {
            Time.BeginFrame(k_frameTime);
            SceneManagement.SceneManager.LoadPending();
            RunStarts();

            s_fixedAccumulator += Time.deltaTime;
            while (s_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                CallActive("FixedUpdate");
                StepPhysics();
                ResumeCoroutines(c => c.m_wait is WaitForFixedUpdate);
                Time.EndFixedStep();
            }

            CallActive("Update");
            RunInvocations();
            ResumeCoroutines(c => !(c.m_wait is WaitForFixedUpdate) && !(c.m_wait is WaitForEndOfFrame) && Ready(c));
            UpdateAnimation();
            CallActive("LateUpdate");
            UpdateUI();

            foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
            {
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (Live(mb) && mb.isActiveAndEnabled && mb.gameObject.GetComponent<Camera>() != null)
                    {
                        Call(mb, message);
                    }
                }
            }
            Camera.RaiseFrameCallbacks();

            BeginGUI();
            CallActive("OnGUI");
            EndGUI();

            ResumeCoroutines(c => c.m_wait is WaitForEndOfFrame);
            DestroyDue();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (Live(mb) && !mb.m_started && mb.isActiveAndEnabled)
                    {
                        mb.m_started = true;
                        any = true;
                        MethodInfo start = FindLifecycle(mb.GetType(), "Start");
                        if (start != null)
                        {
                            object result = Invoke(mb, start, null);
                            if (result is IEnumerator routine)
                            {
                                StartCoroutine(mb, routine);
                            }
                        }
                    }
                }
            }
        }

        static void CallActive(string method)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Live(mb) && mb.m_started && mb.isActiveAndEnabled)
                {
                    Call(mb, method);
                }
            }
        }

        static void CallAll(string method, object arg)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Live(mb) && mb.isActiveAndEnabled)
                {
                    MethodInfo m = FindLifecycle(mb.GetType(), method);
                    if (m != null)
                    {
                        Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
                    }
                }
            }
        }

        static bool Live(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

        #endregion

        #region Lifecycle

        internal static void Register(GameObject root)
        {
            ObjectsVersion++;
            List<GameObject> tree = new List<GameObject>();
            root.CollectTree(tree);
            foreach (GameObject go in tree)
            {
                s_objects.Add(go);
                foreach (Component c in go.m_components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        AddBehaviour(mb);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                if (go.activeInHierarchy)
                {
                    ActivationChanged(go, true);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            ObjectsVersion++;
            if (c is MonoBehaviour mb)
            {
                AddBehaviour(mb);
                if (mb.gameObject.activeInHierarchy)
                {
                    Awake(mb);
                    if (mb.m_enabled && !mb.m_destroyed && !mb.m_onEnableCalled && mb.gameObject.activeInHierarchy)
                    {
                        mb.m_onEnableCalled = true;
                        Call(mb, "OnEnable");
                    }
                }
            }
        }

        static void AddBehaviour(MonoBehaviour mb)
        {
            int order = OrderOf(mb);
            int index = s_behaviours.FindIndex(b => OrderOf(b) > order);
            s_behaviours.Insert(index < 0 ? s_behaviours.Count : index, mb);
        }

        static int OrderOf(MonoBehaviour mb)
        {
            int order;
            return s_executionOrder.TryGetValue(mb.GetType(), out order) ? order : 0;
        }

        static void Awake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, "Awake");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed)
                {
                    continue;
                }
                if (active)
                {
                    if (!go.activeInHierarchy)
                    {
                        return;
                    }
                    Awake(mb);
                    if (mb.m_enabled && !mb.m_onEnableCalled && go.activeInHierarchy)
                    {
                        mb.m_onEnableCalled = true;
                        Call(mb, "OnEnable");
                    }
                }
                else
                {
                    StopCoroutines(mb, co => true);
                    if (mb.m_onEnableCalled)
                    {
                        mb.m_onEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.m_awoken || mb.m_destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.m_enabled && !mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.m_enabled && mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void ParentChanged(Transform t, bool wasActive)
        {
            GameObject go = t.gameObject;
            if (go.m_isAsset || wasActive == go.activeInHierarchy)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            go.CollectTree(tree);
            foreach (GameObject g in tree)
            {
                bool before = wasActive;
                for (Transform p = g.transform; p != t && p != null; p = p.parent)
                {
                    before &= p.gameObject.m_activeSelf;
                }
                if (before != g.activeInHierarchy)
                {
                    ActivationChanged(g, g.activeInHierarchy);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !s_pendingDestroy.Contains(obj))
            {
                s_pendingDestroy.Add(obj);
            }
        }

        static void DestroyDue()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object obj = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            ObjectsVersion++;
            if (!Live(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null || obj is Transform)
            {
                go = go ?? ((Transform)obj).gameObject;
                if (go.m_isAsset)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                List<GameObject> tree = new List<GameObject>();
                go.CollectTree(tree);
                foreach (GameObject g in tree)
                {
                    if (g.activeInHierarchy)
                    {
                        ActivationChanged(g, false);
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        EndComponent(c);
                    }
                    g.m_destroyed = true;
                    s_objects.Remove(g);
                }
                if (go.transform.m_parent != null)
                {
                    go.transform.m_parent.m_children.Remove(go.transform);
                }
                return;
            }
            if (obj is Component component)
            {
                if (component is MonoBehaviour mb && mb.m_onEnableCalled)
                {
                    mb.m_onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
                EndComponent(component);
                component.gameObject?.m_components.Remove(component);
                return;
            }
            if (obj is ScriptableObject)
            {
                Call(obj, "OnDisable");
                Call(obj, "OnDestroy");
            }
            obj.m_destroyed = true;
        }

        static void EndComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
                if (mb.m_awoken)
                {
                    Call(mb, "OnDestroy");
                }
                s_behaviours.Remove(mb);
            }
            c.m_destroyed = true;
        }

        internal static IEnumerable<Object> LiveObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        static readonly Dictionary<Type, KeyValuePair<int, List<Component>>> s_componentsOfType = new Dictionary<Type, KeyValuePair<int, List<Component>>>();

        // The scene's components of a type, on active objects or not, found again only when objects or
        // components were made or destroyed since.
        internal static List<Component> ComponentsOfType(Type type)
        {
            KeyValuePair<int, List<Component>> found;
            if (!s_componentsOfType.TryGetValue(type, out found) || found.Key != ObjectsVersion)
            {
                found = new KeyValuePair<int, List<Component>>(ObjectsVersion, new List<Component>());
                foreach (Object o in LiveObjects(type, true))
                {
                    found.Value.Add((Component)o);
                }
                s_componentsOfType[type] = found;
            }
            return found.Value;
        }

        internal static List<GameObject> SceneObjects() { return new List<GameObject>(s_objects); }

        #endregion

        #region Reflection calls

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo method;
            if (!s_methods.TryGetValue(key, out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                s_methods[key] = method;
            }
            return method;
        }

        static MethodInfo FindLifecycle(Type type, string name) { return FindMethod(type, name); }

        static void Call(Object target, string method)
        {
            MethodInfo m = FindLifecycle(target.GetType(), method);
            if (m != null && m.GetParameters().Length == 0)
            {
                Invoke(target, m, null);
            }
        }

        internal static void CallMessageOnObject(Object target, string method) { Call(target, method); }

        internal static bool CallMessage(MonoBehaviour target, string method, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), method);
            if (m == null)
            {
                return false;
            }
            Invoke(target, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_owner == (object)owner && match(c))
                {
                    c.m_done = true;
                    s_coroutines.Remove(c);
                }
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                IEnumerator top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_done)
                {
                    return;
                }
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                c.m_wait = current;
                c.m_waitStart = Time.time;
                c.m_yieldFrame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            object wait = c.m_wait;
            if (wait is WaitForSeconds seconds)
            {
                return Time.time >= c.m_waitStart + seconds.m_Seconds;
            }
            if (wait is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }
            if (wait is Coroutine other)
            {
                return other.m_done;
            }
            if (wait is AsyncOperation operation)
            {
                return operation.isDone;
            }
            return c.m_yieldFrame < Time.frameCount;
        }

        static void ResumeCoroutines(Predicate<Coroutine> ready)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (!c.m_done && Live(c.m_owner) && ready(c))
                {
                    Step(c);
                }
            }
        }

        #endregion

        #region Invoke

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            s_invocations.Add(new Invocation { m_owner = owner, m_method = method, m_time = Time.time + time, m_repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invocations.RemoveAll(i => i.m_owner == (object)owner && (method == null || i.m_method == method));
        }

        static void RunInvocations()
        {
            foreach (Invocation i in s_invocations.ToArray())
            {
                if (!s_invocations.Contains(i) || Time.time < i.m_time)
                {
                    continue;
                }
                if (i.m_repeatRate > 0f)
                {
                    i.m_time += i.m_repeatRate;
                }
                else
                {
                    s_invocations.Remove(i);
                }
                if (Live(i.m_owner))
                {
                    CallMessage(i.m_owner, i.m_method, null);
                }
            }
        }

        #endregion
    }
}
