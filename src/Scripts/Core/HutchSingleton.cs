using UnityEngine;

/// <summary>
/// A MonoBehaviour of which the game holds one: Get finds it, Create makes it on its own object
/// that lives across scenes.
/// </summary>
public class HutchSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    public static T Get
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
            }
            return s_instance;
        }
    }

    public static bool Exists
    {
        get { return Get != null; }
    }

    public static T Create()
    {
        if (Get == null)
        {
            GameObject singletonObject = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(singletonObject);
            s_instance = singletonObject.AddComponent<T>();
        }
        return s_instance;
    }
}
