// The Player's commands, standing for the phone's screen and touch (see Program).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Commands
{
    // The frames a drag or a pinch takes unless it is given.
    const int k_moveFrames = 10;

    // Runs one command line; false when the program should end.
    public static bool Execute(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        string argument = parts.Length > 1 ? parts[1].Trim() : "";
        string name;
        float[] numbers;
        Vector2 centre;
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
                if (!Numbers(argument, 0, 1, out name, out numbers) || !Enum.TryParse(name, true, out key))
                {
                    output.WriteLine("key: unknown key " + argument);
                    return true;
                }
                Input.PressKey(key);
                PlayerLoop.RunFrames(numbers.Length > 0 ? (int)numbers[0] : 1);
                Input.ReleaseKey(key);
                PlayerLoop.RunFrames(1);
                return true;
            case "hold":
                if (!Numbers(argument, 1, 1, out name, out numbers) || !PhoneScreen.CentreOf(name, out centre))
                {
                    output.WriteLine("hold: give PATH FRAMES of something on the screen");
                    return true;
                }
                PhoneScreen.Fingers((int)numbers[0], frame => new[] { centre });
                return true;
            case "drag":
            case "pinch":
                if (!Numbers(argument, 2, 3, out name, out numbers) || !PhoneScreen.CentreOf(name, out centre))
                {
                    output.WriteLine(parts[0] + ": give PATH " + (parts[0] == "drag" ? "DX DY" : "FROM TO") + " [FRAMES] of something on the screen");
                    return true;
                }
                int moves = numbers.Length > 2 ? (int)numbers[2] : k_moveFrames;
                if (parts[0] == "drag")
                {
                    // One finger from the centre, moved by DX, DY over the frames.
                    PhoneScreen.Fingers(moves + 1, frame => new[] { centre + new Vector2(numbers[0], numbers[1]) * frame / moves });
                    return true;
                }
                // Two fingers about the centre, their distance going from FROM to TO.
                PhoneScreen.Fingers(moves + 1, frame =>
                {
                    Vector2 half = new Vector2(Mathf.Lerp(numbers[0], numbers[1], (float)frame / moves) / 2f, 0f);
                    return new[] { centre - half, centre + half };
                });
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
                output.WriteLine("unknown command: " + parts[0] + " (frames N, show, tap PATH, key NAME [FRAMES], hold PATH FRAMES, drag PATH DX DY [FRAMES], pinch PATH FROM TO [FRAMES], quit)");
                return true;
        }
    }

    // The argument's leading name (a PATH may hold spaces) and the min to max numbers after it; the last
    // of max numbers counts frames, at least one.
    static bool Numbers(string argument, int min, int max, out string name, out float[] numbers)
    {
        List<string> words = new List<string>(argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        List<float> found = new List<float>();
        float number;
        while (found.Count < max && words.Count > 1 && float.TryParse(words[words.Count - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            found.Insert(0, number);
            words.RemoveAt(words.Count - 1);
        }
        name = string.Join(" ", words);
        numbers = found.ToArray();
        return found.Count >= min && (found.Count < max || found[max - 1] >= 1f);
    }
}
