// Stand-in for UnityEngine.Object (Unity engine, not rebuilt): names, ids, the null of a destroyed
// object, Instantiate (a copy of the serialized fields, as Unity makes it), Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        static int s_nextId;

        internal int m_instanceId = ++s_nextId;
        internal bool m_destroyed;
        string m_name;

        public string name { get { return GetName(); } set { SetName(value); } }
        public HideFlags hideFlags { get; set; }

        internal virtual string GetName() { return m_name ?? ""; }
        internal virtual void SetName(string value) { m_name = value; }

        public int GetInstanceID() { return m_instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull(this);
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return m_instanceId; }

        #region Destroy

        public static void Destroy(Object obj) { PlayerLoop.Destroy(obj); }
        public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
            }
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in PlayerLoop.LiveObjects(type, false))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in PlayerLoop.LiveObjects(typeof(T), false))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        // An array of the type asked for, as Unity gives it (callers cast it to that type's array).
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>(PlayerLoop.LiveObjects(type, false));
            Object[] objects = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(objects);
            return objects;
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null, null); }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                GameObject copy = source.CopyHierarchy(map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Value is Component c && !(c is Transform))
                    {
                        CopySerializedFields(pair.Key, c, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                if (parent != null)
                {
                    copy.transform.SetParent(parent, worldPositionStays);
                }
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
                bool asset = parent != null && parent.gameObject.m_isAsset;
                copy.MarkAsset(asset);
                if (!asset)
                {
                    PlayerLoop.Register(copy);
                }
                return original is GameObject ? copy : map[original];
            }
            Object clone = (Object)Activator.CreateInstance(original.GetType(), true);
            CopySerializedFields(original, clone, new Dictionary<Object, Object>());
            clone.name = original.name + "(Clone)";
            if (clone is ScriptableObject so)
            {
                so.RunOnEnable();
            }
            return clone;
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_serializedFields = new Dictionary<Type, List<FieldInfo>>();

        // The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> fields;
            if (s_serializedFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                    {
                        continue;
                    }
                    if (IsSerializableType(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            s_serializedFields[type] = fields;
            return fields;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || (t.Namespace ?? "").StartsWith("System"))
            {
                return false;
            }
            return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        internal static void CopySerializedFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine")
            {
                return value;
            }
            object clone = Activator.CreateInstance(t, true);
            CopySerializedFields(value, clone, map);
            return clone;
        }

        #endregion

        // Unity never leaves a serialized array, string or plain class null in an object it makes.
        internal static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo f in Object.SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object current = f.GetValue(target);
                if (current is Array items && Boxed(t.GetElementType()) && depth < 7)
                {
                    // Unity keeps no null element in an array of serializable classes.
                    for (int i = 0; i < items.Length; i++)
                    {
                        if (items.GetValue(i) == null)
                        {
                            object item = Activator.CreateInstance(t.GetElementType(), true);
                            FillDefaults(item, depth + 1);
                            items.SetValue(item, i);
                        }
                    }
                }
                if (current != null)
                {
                    continue;
                }
                if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (Boxed(t) && depth < 7)
                {
                    object value = Activator.CreateInstance(t, true);
                    FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        // A serializable class that Unity serializes by value inside its owner.
        static bool Boxed(Type t) { return t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsValueType; }
    }
}
