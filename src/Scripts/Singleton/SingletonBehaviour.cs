using UnityEngine;

/// <summary>
/// A destroyable singleton component: the instance registers itself when it loads (first enabled).
/// </summary>
public class SingletonBehaviour<T> : DestroyableSingleton where T : DestroyableSingleton
{
    public static T Instance { get; private set; }

    protected static void Create(GameObject gameObject)
    {
        if (Instance == null && gameObject.GetComponent<T>() == null)
        {
            gameObject.AddComponent<T>();
        }
    }

    protected override void OnLoad()
    {
        Instance = this as T;
        DestroyableSingletons.Add(this);
    }
}
