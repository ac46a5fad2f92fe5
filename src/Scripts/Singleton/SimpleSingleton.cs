/// <summary>
/// A plain class of which the game holds one, made on first use.
/// </summary>
public class SimpleSingleton<T> where T : class, new()
{
    private static T s_instance;

    public static T Instance
    {
        get { return s_instance ?? (s_instance = new T()); }
    }
}
