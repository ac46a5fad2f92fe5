// Stand-in for UnityEngine.Resources and TextAsset (Unity engine, not rebuilt). Assets are files under
// Resources/ beside the program: a ScriptableObject is Resources/<path>.json filled into a new instance
// (asked for by an abstract type, of the class its "m_Script" names); a TextAsset is <path>.txt, .bytes
// or .json; a prefab (asked for as a GameObject or a component) is a GameObject carrying the
// MonoBehaviour named by the last part of the path (or, where that names no class, only what
// <path>.json adds), its serialized fields filled from <path>.json where that exists, and its null
// Component or GameObject fields (but those the settings give as null) filled with blank placeholder
// children (missing scene wiring). A Texture2D, or an asset asked for with no type, is <path>.png where
// that exists; other art is a blank placeholder of its type, its serialized fields filled from
// <path>.json where that exists. No path (null) finds nothing, as the engine takes it for an empty one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text); }

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        const int k_placeholderDepth = 3;

        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> s_typesByName;

        public static string Folder { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Reset() { s_cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (s_cache.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            asset = path == null ? null : LoadUncached(path, systemTypeInstance);
            if (asset != null)
            {
                s_cache[key] = asset;
            }
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.m_asset = Load(path, type);
            request.Complete();
            return request;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string folder = System.IO.Path.Combine(Folder, path);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    T asset = Load<T>(path.TrimEnd('/') + "/" + System.IO.Path.GetFileNameWithoutExtension(file));
                    if (asset != null && !list.Contains(asset))
                    {
                        list.Add(asset);
                    }
                }
            }
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> list = new List<Object>(PlayerLoop.LiveObjects(type, true));
            foreach (Object asset in s_cache.Values)
            {
                if (asset && type.IsInstanceOfType(asset) && !list.Contains(asset))
                {
                    list.Add(asset);
                }
            }
            return list.ToArray();
        }

        static string FileFor(string path, params string[] extensions)
        {
            foreach (string extension in extensions)
            {
                string file = System.IO.Path.Combine(Folder, path + extension);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }

        internal static Type TypeNamed(string name)
        {
            if (s_typesByName == null)
            {
                s_typesByName = new Dictionary<string, Type>();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t != null && typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !s_typesByName.ContainsKey(t.Name))
                        {
                            s_typesByName[t.Name] = t;
                        }
                    }
                }
            }
            Type type;
            return s_typesByName.TryGetValue(name, out type) ? type : null;
        }

        static Object LoadUncached(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            Type named = TypeNamed(last);
            if (named != null && !type.IsAssignableFrom(named) && !(typeof(GameObject) == type && typeof(MonoBehaviour).IsAssignableFrom(named)))
            {
                named = null;
            }
            if (typeof(TextAsset) == type || (type == typeof(Object) && named == null && FileFor(path, ".txt", ".bytes") != null))
            {
                string file = FileFor(path, ".txt", ".bytes", ".json");
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = last };
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || (named != null && typeof(ScriptableObject).IsAssignableFrom(named)))
            {
                string file = FileFor(path, ".json");
                Type soType = named ?? type;
                if (file != null && soType.IsAbstract)
                {
                    soType = TypeNamed((string)JObject.Parse(File.ReadAllText(file))["m_Script"] ?? "") ?? soType;
                }
                if (file == null || soType.IsAbstract || !type.IsAssignableFrom(soType))
                {
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateUnloaded(soType);
                so.name = last;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                Object.FillDefaults(so, 0);
                so.RunOnEnable();
                return so;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || (named != null && typeof(MonoBehaviour).IsAssignableFrom(named)))
            {
                Type componentType = named ?? (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? type : null);
                if (componentType == null && type == typeof(GameObject) && FileFor(path, ".json") != null)
                {
                    componentType = typeof(Transform);
                }
                if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
                {
                    return null;
                }
                GameObject prefab = MakePrefab(path, last, componentType);
                return type == typeof(GameObject) || type == typeof(Object) ? prefab : (Object)prefab.GetComponent(type);
            }
            string png = typeof(Texture2D) == type || typeof(Object) == type ? FileFor(path, ".png") : null;
            if (png != null)
            {
                Texture2D texture = new Texture2D(2, 2) { name = last };
                texture.LoadImage(File.ReadAllBytes(png));
                return texture;
            }
            if (type.IsAbstract || type == typeof(Object) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            Object art = (Object)Activator.CreateInstance(type, true);
            art.name = last;
            string settings = FileFor(path, ".json");
            if (settings != null)
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(settings), art);
            }
            return art;
        }

        static GameObject s_loadingPrefab;

        // A prefab's root is a RectTransform (a UI prefab) unless its settings give it a plain "Transform".
        static GameObject MakePrefab(string path, string name, Type componentType)
        {
            string file = FileFor(path, ".json");
            JObject settings = file == null ? null : JObject.Parse(File.ReadAllText(file));
            GameObject prefab = new GameObject(name, settings?["m_Components"]?["Transform"] == null);
            prefab.m_isAsset = true;
            Component component = componentType == typeof(Transform) ? prefab.transform : prefab.AddComponent(componentType);
            GameObject outer = s_loadingPrefab;
            s_loadingPrefab = prefab;
            try
            {
                Fill(component, settings, 0);
            }
            finally
            {
                s_loadingPrefab = outer;
            }
            return prefab;
        }

        // Fills a prefab's component from its settings, then its null Component or GameObject fields with
        // blank placeholder children. A placeholder's own settings may be given as the field's value: an
        // object (for a GameObject: m_IsActive; for any, the parts below), or an array of objects for an
        // array field; a field given null is a part the prefab does not have, and stays null.
        static void Fill(Component component, JObject settings, int depth)
        {
            AddParts(component.gameObject, settings, depth);
            if (settings != null)
            {
                JsonUtility.FromJsonOverwrite(settings.ToString(), component);
            }
            foreach (FieldInfo f in Object.SerializedFields(component.GetType()))
            {
                Type t = f.FieldType;
                JToken value = settings?[f.Name];
                if (t.IsArray && Placeable(t.GetElementType()) && value is JArray items)
                {
                    Array array = (Array)f.GetValue(component);
                    for (int i = 0; i < array.Length && i < items.Count; i++)
                    {
                        if (array.GetValue(i) as Object == null && items[i] is JObject item)
                        {
                            array.SetValue(Placeholder(component, f.Name + i, t.GetElementType(), item, depth), i);
                        }
                    }
                }
                else if (Placeable(t) && f.GetValue(component) as Object == null && (depth < k_placeholderDepth || value is JObject) && value?.Type != JTokenType.Null)
                {
                    f.SetValue(component, Placeholder(component, f.Name, t, value as JObject, depth));
                }
            }
        }

        // The parts of a prefab that no field holds (a canvas, a button wired only by its click), made
        // before the fields are filled so that "#Name" finds them: the settings' "m_Components" adds
        // components by class name, each with its settings, to the object; "m_Children" adds child objects,
        // each {"m_Name", "m_IsActive", "m_Layer" (a layer's name), "m_Components", "m_Children"}.
        static void AddParts(GameObject go, JObject settings, int depth)
        {
            if (settings?["m_Components"] is JObject components)
            {
                foreach (JProperty part in components.Properties())
                {
                    Type t = TypeNamed(part.Name);
                    if (t != null && typeof(Component).IsAssignableFrom(t))
                    {
                        Fill(go.GetComponent(t) ?? go.AddComponent(t), part.Value as JObject, depth + 1);
                    }
                }
            }
            if (settings?["m_Children"] is JArray children)
            {
                foreach (JObject description in children)
                {
                    GameObject child = new GameObject((string)description["m_Name"] ?? "GameObject", go.transform is RectTransform);
                    child.m_isAsset = true;
                    child.transform.SetParent(go.transform, false);
                    child.m_activeSelf = description["m_IsActive"]?.Value<bool>() ?? true;
                    child.layer = LayerMask.NameToLayer((string)description["m_Layer"] ?? "Default");
                    AddParts(child, description, depth + 1);
                }
            }
        }

        static bool Placeable(Type t)
        {
            return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        static Object Placeholder(Component owner, string fieldName, Type t, JObject settings, int depth)
        {
            GameObject child = new GameObject(fieldName.StartsWith("m_") ? fieldName.Substring(2) : fieldName, owner.transform is RectTransform);
            child.m_isAsset = true;
            child.transform.SetParent(owner.transform, false);
            if (t == typeof(GameObject))
            {
                child.m_activeSelf = settings?["m_IsActive"]?.Value<bool>() ?? true;
                AddParts(child, settings, depth + 1);
                return child;
            }
            if (typeof(Transform).IsAssignableFrom(t))
            {
                AddParts(child, settings, depth + 1);
                return t == typeof(RectTransform) ? child.AddComponent(t) : child.transform;
            }
            Component placeholder = child.AddComponent(t);
            Fill(placeholder, settings, depth + 1);
            return placeholder;
        }

        // A reference written "#Name" in a prefab's settings: the component of that class, or the object of
        // that name (or its component of the asked type), in the prefab being loaded.
        internal static Object FindInLoadingPrefab(string name, Type type)
        {
            if (s_loadingPrefab == null)
            {
                return null;
            }
            List<GameObject> tree = new List<GameObject>();
            s_loadingPrefab.CollectTree(tree);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_components)
                {
                    if (c.GetType().Name == name && type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
                if (go.name == name)
                {
                    return type.IsInstanceOfType(go) ? go : (Object)go.GetComponent(type);
                }
            }
            return null;
        }
    }
}
