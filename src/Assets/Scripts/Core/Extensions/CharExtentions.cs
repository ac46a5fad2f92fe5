/// <summary>
/// System.Char extensions.
/// </summary>
public static class CharExtentions
{
  /// <summary>
  /// The value of a decimal digit, or -1 if the char isn't one.
  /// </summary>
  public static int ToDigit(this char ch)
  {
    return (ch >= '0' && ch <= '9') ? ch - '0' : -1;
  }
}
