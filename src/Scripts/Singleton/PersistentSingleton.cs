/*
 * Places singleton components under a persistent root object named Persist, building any missing
 * objects on the path and keeping the root across scene loads. The path comes from PersistSubPath
 * attributes or the type name, and the object found there goes to the base Create. The
 * two-parameter variant then reads one PersistentResource name and loads that ScriptableObject
 * from Resources, or makes an empty one.
 */
using System;
using System.Linq;
using UnityEngine;



public class PersistentSingleton<T> : SingletonBehaviour<T> where T : DestroyableSingleton
{
    public const string RootObjectName = "Persist";


    public PersistentSingleton()
    {
    }


    public static void Create()
    {
        // Skipping when an instance exists avoids walking or building the hierarchy again.
        if (Instance == null)
        {
            Create(GetGameObject(HierarchyPath()));
        }
    }


    /// <summary>
    /// Each PersistSubPath attribute adds one segment, in the order returned; with none, the type
    /// name is the only segment, giving for example /Persist/Audio.
    /// </summary>
    private static string HierarchyPath()
    {
        var path = $"/{RootObjectName}";
        var attributes = typeof(T).GetCustomAttributes(typeof(PersistSubPath), true) as PersistSubPath[];

        if (attributes.Length == 0)
            path += $"/{TypeUtils.Name<T>()}";

        else
            foreach (var subPath in attributes)
                path += $"/{subPath.Value}";

        return path;
    }


    private static void DontDestroyOnLoad(GameObject gameObject)
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }


    /// <summary>
    /// Looks up each prefix in turn, for example /Persist then /Persist/Audio. Any missing object
    /// is created under the previous one, and the last object is returned.
    /// </summary>
    private static GameObject GetGameObject(string fullpath)
    {
        var top = 0;
        GameObject parent = null;

        while (true)
        {
            var i = fullpath.IndexOf('/', top + 1);
            var length = i < 0 ? fullpath.Length : i;
            var path = fullpath.Substring(0, length);
            var gameObject = GameObject.Find(path);

            // Only a missing object is built; a top-level object that already exists is still
            // passed to DontDestroyOnLoad.
            if (gameObject == null)
            {
                // The name is the text between two slashes: for /Persist/Audio, top 8 and length
                // 14 give Substring(9, 5).
                var name = fullpath.Substring(top + 1, length - (top + 1));
                gameObject = CreateObject(name, parent);
            }

            else if (parent == null)
                DontDestroyOnLoad(gameObject);

            parent = gameObject;

            if (i < 0)
                break;

            top = i;
        }

        return parent;
    }


    private static GameObject CreateObject(string name, GameObject parent)
    {
        var gameObject = new GameObject(name);
        Debug.Log(Topic.Singleton, $"CreateObject: {name}:{gameObject.GetHashCode()}");

        // Only the top-level object needs DontDestroyOnLoad, because children persist along with
        // their root.
        if (parent == null) DontDestroyOnLoad(gameObject);
        else gameObject.transform.SetParent(parent.transform);

        return gameObject;
    }
}



[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class PersistentResource : Attribute
{
    public readonly string Name;



    public PersistentResource(string name)
    {
        Name = name;
    }
}



public class PersistentSingleton<TClass, TData> : PersistentSingleton<TClass>
    where TClass : DestroyableSingleton
    where TData : ScriptableObject
{
    [SerializeField] protected bool Initialised;
    [SerializeField] protected string ResourceName;
    [SerializeField] protected bool ResourceExists;
    [SerializeField] protected TData Data;
    [SerializeField] protected bool Loaded;

    private static PersistentSingleton<TClass, TData> Myself => Instance as PersistentSingleton<TClass, TData>;



    public PersistentSingleton()
    {
    }


    /// <summary>
    /// Returns true only for the call that performs the load. Initialise must run before Load,
    /// because Load reads ResourceName.
    /// </summary>
    public static bool Create()
    {
        PersistentSingleton<TClass>.Create();
        var self = Myself;

        if (self == null)
        {
            Debug.LogError(Topic.Singleton, $"Failed to create PersistentSingleton<{TypeUtils.Name<TClass>()}>");
            return false;
        }

        self.Initialise();

        var wasLoaded = self.Loaded;
        self.Load();

        return !wasLoaded;
    }


    private void Initialise()
    {
        if (Initialised)
            return;

        var type = typeof(TClass);

        var found = type.GetCustomAttributes(typeof(PersistentResource), true) as PersistentResource[];
        var attributes = (PersistentResource[]) found;

        var count = attributes.Length;

        // Zero or several attributes throw, leaving Initialised false.
        if (count != 1)
        {
            var typeName = TypeUtils.Name(type);
            throw new Exception("Wrong number of \"PersistentResource\" attributes on {0} - should be 1 not {1}".Args(typeName.Quote(), count));
        }

        ResourceName = attributes[0].Name;
        Initialised = true;
    }


    private void Load()
    {
        if (Loaded)
            return;

        Data = (TData) Resources.Load(ResourceName);

        if (Data == null)
        {
            Debug.Log(Topic.Singleton, $"Using new {TypeUtils.Name<TClass>()} data as resource {ResourceName.Quote()} doesn't exist");
            Data = ScriptableObject.CreateInstance<TData>();
        }

        else
        {
            Debug.Log(Topic.Singleton, $"Loaded {TypeUtils.Name<TClass>()} data from resource {ResourceName.Quote()}");
            // ResourceExists stays false when an empty instance replaces a missing asset.
            ResourceExists = true;
        }
        
        Loaded = true;
    }
}
