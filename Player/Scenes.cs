// The host's part of the scenes: Unity scenes are not written as files, so this table says which
// root objects each scene that the code loads holds, in build order.
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string k_boot = "Boot";
    public const string k_frontend = "Frontend";

    public static void AddToBuild()
    {
        SceneManager.AddToBuild(k_boot, Boot);
        SceneManager.AddToBuild(k_frontend, null);
    }

    // The first scene: the boot loader, once it is in the build.
    static void Boot()
    {
    }
}
