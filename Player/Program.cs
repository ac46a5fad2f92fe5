// The start: a console program that does what the Unity player does for this game. It fills the scene
// table, loads the first scene (or the scene named as its argument, as the editor plays the scene open in
// it) and runs frames on command; what the game logs goes to the console.
// Commands, one a line on standard input, stand for the phone's screen and touch:
//   frames N    run N frames
//   show        print the open screen, popups and overlays with their visible texts and buttons
//   tap PATH    click the button at that hierarchy path
//   key NAME [FRAMES]            hold a key (Escape is the back button)
//   hold PATH FRAMES             hold a finger on the object at that path
//   drag PATH DX DY [FRAMES]     move a finger from the object's centre
//   pinch PATH FROM TO [FRAMES]  move two fingers apart or together about the object's centre
//   quit        leave the app (it goes to the background first, then quits; so does the end of the input)
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : null);
        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Execute(line, Console.Out))
            {
                break;
            }
        }
        if (!PlayerLoop.QuitRequested)
        {
            Commands.Execute("quit", Console.Out);
        }
        return 0;
    }

    // Applies the scripts' execution order (the project settings), fills the scene table and loads the
    // first scene, as the player does when the app opens, or the scene named. As on a phone, the app gets
    // the focus once its first scene has started and shown its first frame: after the second frame, when a
    // scene that it loads at once (the boot loader's Frontend) has started too.
    public static void Start(string sceneName = null)
    {
        // The split install's settings, from the environment as the data folder is (UNITY_PERSISTENT_DATA_PATH).
        string mainObbVersion = Environment.GetEnvironmentVariable("MAIN_OBB_VERSION");
        if (mainObbVersion != null)
        {
            GooglePlayDownloader.MainOBBVersion = int.Parse(mainObbVersion);
        }
        GooglePlayDownloader.DownloadURL = Environment.GetEnvironmentVariable("OBB_DOWNLOAD_URL") ?? GooglePlayDownloader.DownloadURL;
        foreach (Type type in typeof(ScriptOrderAttribute).Assembly.GetTypes())
        {
            ScriptOrderAttribute order = (ScriptOrderAttribute)Attribute.GetCustomAttribute(type, typeof(ScriptOrderAttribute));
            if (order != null)
            {
                PlayerLoop.SetExecutionOrder(type, order.Order);
            }
        }
        Scenes.AddToBuild();
        if (sceneName == null)
        {
            SceneManager.LoadScene(0);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
        PlayerLoop.RunFrames(2);
        PlayerLoop.SetFocus(true);
    }
}
