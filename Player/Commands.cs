// The Player's commands, standing for the phone's screen and touch (see Program).
using System;
using System.IO;
using UnityEngine;

public static class Commands
{
    // Runs one command line; false when the program should end.
    public static bool Execute(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        string argument = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "frames":
                int count;
                if (!int.TryParse(argument, out count) || count < 0)
                {
                    output.WriteLine("frames: give a number of frames");
                    return true;
                }
                PlayerLoop.RunFrames(count);
                output.WriteLine("frame " + Time.frameCount);
                return true;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(argument, true, out key))
                {
                    output.WriteLine("key: unknown key " + argument);
                    return true;
                }
                Input.PressKey(key);
                PlayerLoop.RunFrames(1);
                Input.ReleaseKey(key);
                PlayerLoop.RunFrames(1);
                return true;
            case "show":
                PhoneScreen.Show(output);
                return true;
            case "tap":
                if (!PhoneScreen.Tap(argument))
                {
                    output.WriteLine("tap: nothing to tap at " + argument);
                    return true;
                }
                PlayerLoop.RunFrames(1);
                return true;
            case "quit":
                // The player leaves the app: it goes to the background, as the phone's home button sends it.
                PlayerLoop.SetFocus(false);
                PlayerLoop.SetPaused(true);
                PlayerLoop.Quit();
                return false;
            default:
                output.WriteLine("unknown command: " + parts[0] + " (frames N, show, tap PATH, key NAME, quit)");
                return true;
        }
    }
}
