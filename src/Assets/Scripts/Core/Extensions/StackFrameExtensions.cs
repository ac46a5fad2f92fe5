/*
 * Shortens a stack frame's source path to start at its Assets folder.
 */
using System.Diagnostics;


public static class StackFrameExtensions
{
  public static string UnityRelativeFileName(this StackFrame frame)
  {
    var name = frame.GetFileName();

    if (string.IsNullOrEmpty(name))
    {
      return "?";
    }

    name = name.FixSlashes();

    // Without "/Assets/" in the path, i is 0 and the full path is kept.
    var i = name.IndexOf("/Assets/") + 1;

    return name.Substring(i);
  }
}
