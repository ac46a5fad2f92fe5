using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using U = UnityEngine;


/// <summary>
/// Extension methods to make dealing with strings easier.
/// </summary>
[HasUnitTests]
public static class StringExtensions
{
  /// <summary>
  /// This method compares two nullable String objects in a case-sensitive manner.
  /// </summary>
  public static bool AreStringsEqual(string lhs, string rhs)
  {
    if (string.IsNullOrEmpty(lhs))
    {
      return string.IsNullOrEmpty(rhs);
    }


    return (lhs == rhs);
  }
 
  /// <summary>
  /// Just like format, but doesn't fail if there are no args.
  /// </summary>
  public static string Args(this string format, params object[] args)
  {
    return (args.Length == 0) ? format : string.Format(format, args);
  }

  public static int CharCount(this string haystack, char needle)
  {
    int yield = 0;

    int len = haystack.Length;

    for (int i = 0; i < len; i++)
    {
      if (haystack[i] == needle)
        ++yield;
    }

    return yield;
  }

  /// <summary>
  /// Compute the distance between the specified source string (the
  /// source object) and the target string.
  /// </summary>
  /// <param name="source">Source string.</param>
  /// <param name="target">Target string.</param>
  /// <returns>Distance between the two strings.
  ///  The larger the number, the bigger the difference.
  /// </returns>
  public static int Distance(this string source, string target)
  {
    int i; // iterates through source and target

    // Distance matrix:
    var size = new Dimensions<int, int>(source.Length + 1, target.Length + 1);
    var matrix = new int[size.Height, size.Width];

    // Init first row of matrix:

    for (i = 0; i < size.Height; ++i)
    {
      matrix[i, 0] = i;
    }

    // Init first column of matrix:

    for (i = 0; i < size.Width; ++i)
    {
      matrix[0, i] = i;
    }

    System.Char srcChar;
    System.Char tgtChar;

    // Work out the distance

    for (int u = 1; u < size.Height; ++u)
    {
      srcChar = source[u - 1];

      for (int v = 1; v < size.Width; ++v)
      {
        tgtChar = target[v - 1];

        int cost = (srcChar == tgtChar) ? 0 : 1;

        // Step into matrix:

        int m1 = matrix[u, v - 1] + 1;         // above
        int m2 = matrix[u - 1, v] + 1;         // left
        int m3 = matrix[u - 1, v - 1] + cost;  // diagonal

        var min = Math.Min(m1, Math.Min(m2, m3));

        if ((u > 1 && v > 1) && (source[u - 1] == target[v - 2]) && (source[u - 2] == target[v - 1]))
        {
          min = Math.Min(min, matrix[u - 2, v - 2] + cost);
        }

        matrix[u, v] = min;
      }
    }

    return matrix[size.Height - 1, size.Width - 1];
  }

  public static string Escape(this string original, bool forceAscii = false, bool escapeRichText = false)
  {
    var yield = new List<string>();

    var N = original.Length;

    var p = 0;

    for (int i = 0; i < N; ++i)
    {
      var ch = original[i];

      string replacement = null;

      if (escapeRichText && (ch == '<'))
        replacement = "<<b></b>";

      // Replace non-Latin-1 (i.e. > 255) chars with a 4-hex-digits Unicode escape sequence (\uXXXX)
      // and other non-ASCII chars with a 2-hex-digits one (\xXX) - as we can unescape them.
      if (forceAscii && (ch != '\uFFFD'))
      {
        if (ch > 255)
          replacement = string.Format("\\u{0:X4}", +((int)ch));
        else if (ch > '~')
          replacement = string.Format("\\x{0:X2}", +((int)ch));
      }

      // Escape non-printables.
      if (ch < ' ')
      {
        // Add escaped character.
        if (ch == '\n') replacement = "\\n";
        else if (ch == '\r') replacement = "\\r";
        else if (ch == '\t') replacement = "\\t";
        else replacement = string.Format("\\x{0:X2}", ((int)ch));
      }
      // \ -> \\ (backslash appears magically in string as \, but must be remembered to show itself).
      else if (ch == '\\')
      {
        replacement = "\\\\";
      }
      // " -> \"
      else if (ch == '"')
      {
        replacement = "\\\"";
      }

      if (replacement != null)
      {
        // Remember substring up to now.
        yield.Add(original.Substring(p, i - p));

        // Add escaped character.
        yield.Add(replacement);

        // Next substring should start after this char.
        p = i + 1;
      }
    }

    if (p > 0)
    {
      // Remaining substring - of the original string that was terminated by, but excludes, one of the terminator characters
      // - up to the end of original.
      yield.Add(original.Substring(p, N - p));

      // Recompose
      return yield.Join<string>(String.Empty);
    }

    // No escaped characters found in string.
    return original;
  }

  /// <summary>
  /// Unescapes the string.
  /// </summary>
  public static string Unescape(this string original, ref int index, char delimiter)
  {
    var buffer = new List<char>();

    var length = original.Length;

    // Scan for delimiter.

    while (index < length)
    {
      var ch = original[index];
      if (ch == delimiter) break; // Yield point.

      if (ch == '\\')
      {
        // Advance to next character and handle likely escape code:

        ch = original[++index];

        switch (ch)
        {
          case 'u': ch = (char)original.ParseHexDigits(ref index, 4); break; // Unicode escape code.
          case 'x': ch = (char)original.ParseHexDigits(ref index, 2); break; // hex escape code.
          case 'r': ch = '\r'; break;
          case 'n': ch = '\n'; break;
          case 't': ch = '\t'; break;
          case '\\': ch = '\\'; break;
          case '"': ch = '"'; break;
          default: throw new Exception("Unknown escape character {0}".Args(ch));
        }
      }

      buffer.Add(ch);

      ++index;
    }

    if (index == length)
      throw new Exception("Delimiter '" + delimiter + "' not found");

    return new string(buffer.ToArray());
  }

  public static string Unquote(this string original)
  {
    var N = original.Length;

    Debug.AssertEqual(original[0], '\"', "value");
    Debug.AssertEqual(original[N - 1], '\"', "value");

    int q = 1;

    return Unescape(original, ref q, '\"');
  }

  /// <summary>
  /// Parses hex digits from the string incrementing the index by the count.
  /// </summary>
  public static int ParseHexDigits(this string text, ref int index, int count)
  {
    Debug.Assert(text.Length >= index + count, "oops!");

    int yield = 0;

    while (count > 0)
    {
      char ch = text[++index];

      int i = 0;

      if (ch >= 'a' && ch <= 'f')
      {
        i = ch - 'a' + 10;
      }
      else if (ch >= 'A' && ch <= 'F')
      {
        i = ch - 'A' + 10;
      }
      else
      {
        i = ch.ToDigit();

        Debug.Assert(i >= 0, "oops!");
      }

      yield <<= 4;

      yield += i;

      --count;
    }

    return yield;
  }

  public static string FixSlashes(this string original)
  {
    return (original != null) ? original.Replace('\\', '/') : null;
  }

  public static string LogRichText(this string original, bool bold = false, bool italics = false, int size = 0)
  {
    return original;
  }

  public static string LogRichText(this string original, Color colour)
  {
    return original;
  }

  public static string LogRichText(this string original, string colour)
  {
    return original;
  }

  public static string Pluralise(this string singular)
  {
    if (singular.EndsWith("y"))
    {
      var N = singular.Length;
      if (N > 1 && Array.IndexOf<char>(Vowels, singular[N - 2]) >= 0)
      {
        return singular + "s";
      }
      else
      {
        return singular.Substring(0, N - 1) + "ies";
      }
    }
    else if (singular.EndsWith("sh") || singular.EndsWith("x"))
    {
      return singular + "es";
    }
    else
    {
      return singular + "s";
    }
  }

  public static string Quote(this string original, bool forceAscii = false, bool escapeRichText = false)
  {
    return "\"{0}\"".Args(original.Escape(forceAscii, escapeRichText));
  }

  /// <summary>
  /// Repeats a string a number of times.
  /// </summary>
  public static string Repeat(this string original, int count)
  {
    var builder = new StringBuilder(original.Length * count);

    for (int n = 0; n < count; n++)
    {
      builder.Append(original);
    }

    return builder.ToString();
  }

  /// <summary>
  /// Returns the original string with the requested rich-text styling.
  /// </summary>
  public static string RichText(this string original, Color colour, bool bold = false, bool italics = false, int size = 0)
  {
    return original.RichText(colour.ToHex(), bold, italics, size);
  }

  /// <summary>
  /// Returns the original string with the requested rich-text styling.
  /// </summary>
  public static string RichText(this string original, string colour = null, bool bold = false, bool italics = false, int size = 0)
  {
    var yield = original;

    if (!string.IsNullOrEmpty(colour))
    {
      yield = "<color={0}>{1}</color>".Args(colour, original);
    }

    if (bold)
    {
      yield = "<b>{0}</b>".Args(yield);
    }

    if (italics)
    {
      yield = "<i>{0}</i>".Args(yield);
    }

    if (size > 0)
    {
      yield = "<size={0}>{1}</size>".Args(size, yield);
    }

    return yield;
  }

  /// <summary>
  /// Splits the original string by the given character.
  /// </summary>
  public static string[] Split(this string original, char separator, StringSplitOptions options = StringSplitOptions.None)
  {
    return original.Split(new char[] { separator }, options);
  }

  /// <summary>
  /// Splits the original string by the given character a number of times.
  /// </summary>
  public static string[] Split(this string original, char separator, int count = 0, StringSplitOptions options = StringSplitOptions.None)
  {
    return original.Split(new char[] { separator }, count, options);
  }

  /// <summary>
  /// Splits the string by the separator.
  /// </summary>
  public static string[] Split(this string original, string separator, int count = 0)
  {
    var yield = (count != 0)
    ? new List<string>(count)
    : new List<string>();

    int i0 = 0;
    var n = original.Length;
    var zero = true;

    if (count == 0)
    {
      count = int.MaxValue;
      zero = false;
    }

    while (count > 1)
    {
      int i1 = original.IndexOf(separator, i0);

      if (i1 < 0) break;

      string sub = original.Substring(i0, i1 - i0);
      yield.Add(sub);

      i0 = i1 + separator.Length;
      --count;
    }

    if (i0 < n)
    {
      string sub = original.Substring(i0);
      yield.Add(sub);
      --count;
    }

    if (zero)
    {
      for (; count > 0; --count)
      {
        yield.Add(null);
      }
    }

    return yield.ToArray();
  }

  public static string[] SplitLines(this string original)
  {
    return System.Text.RegularExpressions.Regex.Split(original, @"\r\n|\r|\n");
  }

  public static string ToTitleCase(this string original)
  {
    return System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(original.ToLower());
  }

  /// <summary>
  /// How many bytes would this string occupy if encoded in UTF8?
  /// </summary>
  public static int Utf8Length(this string original)
  {
    return Encoding.UTF8.GetBytes(original).Length;
  }

  /// <summary>
  /// Takes a string and truncates it to fit within a given number of bytes when encoded in UTF8.
  /// This is a little tricky because different glyphs take up different sizes in UTF8. Additionally,
  /// string.Length returns the number of two-byte words, which include surrogate character pairs.
  /// </summary>
  public static string Utf8Truncate(this string original, int byteLimit)
  {
    // Shortcut the easy case
    var byteBuffer = Encoding.UTF8.GetBytes(original);
    int byteLength = byteBuffer.Length;
    if (byteLength <= byteLimit) return original;

    // For the quick estimations: 1 UTF16 word = 2 bytes, 1 UTF32 word = 4 bytes.
    // These are not guaranteed though! Some languages will use 3+ bytes per character.
    int charLength = original.Length;
    if (charLength == byteLength) return original.Substring(0, byteLimit);

    float bytesPerChar = (float)charLength / (float)byteLength;
    int byteIndex;

    // If the string likely encoded as UTF16, start at the end since UTF16 is 'sorted' by design.
    if (byteLimit * bytesPerChar > (byteLength - byteLimit))
    {
      byteIndex = byteLength - 1;

      while (true)
      {
        // Check that the highest bits are set correctly for what we expect is a UTF8-encoded start byte.
        for (; (byteBuffer[byteIndex] & 0b11000000) == 0b10000000; --byteIndex)
          ;

        // Remove an associated glyph, since we can't use this byte int he string
        charLength -= ((byteBuffer[byteIndex] & 0b11111000) == 0b11110000) ? 2 : 1;

        // Point to the last byte before this glyph, so we have a correct count of available bytes.
        --byteIndex;
        if (byteIndex < byteLimit) break;
      }

      return original.Substring(0, charLength);
    }

    // ... otherwise start at the front, since UTF8 is shown to be sorted front-to-back.
    byteIndex = 0;
    charLength = 0;

    while (true)
    {
      var charDelta = 0;
      var byteVal = byteBuffer[byteIndex];

      if ((byteVal & 0b10000000) == 0)
      {
        charDelta = 1;
      }
      else if ((byteVal & 0b11100000) == 0b11000000)
      {
        charDelta = 2;
      }
      else if ((byteVal & 0b11110000) == 0b11100000)
      {
        charDelta = 3;
      }
      else if ((byteVal & 0b11111000) == 0b11110000)
      {
        charDelta = 4;
      }

      if(charDelta == 0)
      {
        Debug.LogError("Wtf, charBytes is 0!");
      }

      byteIndex += charDelta;

      if (byteIndex > byteLimit) break;

      charLength += (charDelta == 4) ? 2 : 1;
    }

    return original.Substring(0, charLength);
  }

  public static string Replace(this string original, string[] oldValues, string newValue)
  {
    var yield = original;

    var parts = original.Split(oldValues, StringSplitOptions.None);

    yield = string.Join(newValue, parts);

    return yield;
  }

  public static string UnescapeXML(this string s)
  {
    if (string.IsNullOrEmpty(s))
    {
      return s;
    }

    string returnString = s;

    returnString = returnString.Replace("&apos;", "'");
    returnString = returnString.Replace("&quot;", "\"");
    returnString = returnString.Replace("&gt;", ">");
    returnString = returnString.Replace("&lt;", "<");
    returnString = returnString.Replace("&amp;", "&");
    returnString = returnString.Replace("\\n", "\n");

    return returnString;
  }


  private static void RunUnitTests()
  {
    UnitTest.Run(
      "split",
      () =>
      {
        var yield = "a b c".Split(" ");


        Debug.AssertEqual((int)yield.Length, 3, "value");


        Debug.AssertEqual(yield[0], "a", "value");
        Debug.AssertEqual(yield[1], "b", "value");
        Debug.AssertEqual(yield[2], "c", "value");
      }
    );

    UnitTest.Run(
      "split 2",
      () =>
      {
        var yield = "a b c".Split(" ", 2);


        Debug.AssertEqual((int)yield.Length, 2, "value");


        Debug.AssertEqual(yield[0], "a", "value");
        Debug.AssertEqual(yield[1], "b c", "value");
      }
    );

    UnitTest.Run(
      "split 4",
      () =>
      {
        var yield = "a b c".Split(" ", 4);


        Debug.AssertEqual((int)yield.Length, 4, "value");


        Debug.AssertEqual(yield[0], "a", "value");
        Debug.AssertEqual(yield[1], "b", "value");
        Debug.AssertEqual(yield[2], "c", "value");
        Debug.AssertEqual(yield[3], (string)null, "value");
      }
    );

    UnitTest.Run(
      "utf8 truncate 1",
      () =>
      {
        var word = "•••••";      // NOTE: 5 x 3-byte encoded points - 15 bytes

        var output = word.Utf8Truncate(byteLimit: 10);

        Debug.AssertEqual(output, "•••", "value");
      }
    );

    UnitTest.Run(
      "utf8 truncate 2",
      () =>
      {
        var word = "••••••••";   // NOTE: 8 x 3-byte encoded points - 24 bytes

        var output = word.Utf8Truncate(byteLimit: 10);

        Debug.AssertEqual(output, "•••", "value");
      }
    );
  }


  private static readonly char[] Vowels = new[] { 'a', 'e', 'i', 'o', 'u' };
}
