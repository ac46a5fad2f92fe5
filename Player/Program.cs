// The start: a console program that does what the Unity player does for this game. It fills the scene
// table, loads the first scene and runs frames on command; what the game logs goes to the console.
// Commands, one a line on standard input, stand for the phone's screen and touch:
//   frames N    run N frames
//   show        print the open screen, popups and overlays with their visible texts and buttons
//   tap PATH    click the button at that hierarchy path
//   key NAME    press a key (Escape is the back button)
//   quit
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        Start();
        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Execute(line, Console.Out))
            {
                break;
            }
        }
        return 0;
    }

    // Applies the scripts' execution order (the project settings), fills the scene table and loads the
    // first scene, as the player does when the app opens.
    public static void Start()
    {
        foreach (Type type in typeof(ScriptOrderAttribute).Assembly.GetTypes())
        {
            ScriptOrderAttribute order = (ScriptOrderAttribute)Attribute.GetCustomAttribute(type, typeof(ScriptOrderAttribute));
            if (order != null)
            {
                PlayerLoop.SetExecutionOrder(type, order.Order);
            }
        }
        Scenes.AddToBuild();
        SceneManager.LoadScene(0);
        PlayerLoop.RunFrames(1);
    }
}
