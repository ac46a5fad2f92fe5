/*
 * Formats bytes as a hex dump or as sizes in binary units from KiB to EiB.
 */
using UnityEngine;
using System.Text;

public static class ByteUtils
{
  public struct SizeUnit
  {
    public long Bytes;
    public string Name;
    public SizeUnit(long bytes, string name)
    {
      Bytes = bytes;
      Name = name;
    }
  }

  // https://en.wikipedia.org/wiki/Kilobyte
  public static readonly SizeUnit KiB = new SizeUnit(1024, "KiB");
  public static readonly SizeUnit MiB = new SizeUnit(1024 * 1024, "MiB");
  public static readonly SizeUnit GiB = new SizeUnit(1024 * 1024 * 1024, "GiB");
  /// <summary>
  /// From TiB upward the product needs 1024L, because it would overflow int.
  /// </summary>
  public static readonly SizeUnit TiB = new SizeUnit(1024L * 1024 * 1024 * 1024, "TiB");
  public static readonly SizeUnit PiB = new SizeUnit(1024L * 1024 * 1024 * 1024 * 1024, "PiB");
  public static readonly SizeUnit EiB = new SizeUnit(1024L * 1024 * 1024 * 1024 * 1024 * 1024, "EiB");

  /// <summary>
  /// Prints rows of 32 bytes, each starting with its offset as four hex digits. Extra spaces split
  /// each row into groups of 8. The text column shows bytes 33–126 as characters and every other
  /// byte as a dot. A count of 0 or less dumps the whole buffer. The row count rounds up: a count
  /// of 40 gives 2 rows, and positions 40–63 are padded so the columns line up.
  /// </summary>
  public static string HexDump(byte[] buffer, int count = 0)
  {
    string output = string.Empty;

    // If we haven't set the amount just dump the entire buffer...
    if (count <= 0)
      count = buffer.Length;

    int width = 32;
    int addressCount = (count + width - 1) / width;

    string address = string.Empty;
    string hex = string.Empty;
    string ascii = string.Empty;
    for (int i = 0; i < width * addressCount; i++)
    {
      if ((i % width) == 0)
      {
        address = i.ToString("x4");
      }

      if (i < count)
      {
        byte b = buffer[i];
        hex += b.ToString("x2");
        if (b > 32 && b < 127)
        {
          ascii += Encoding.ASCII.GetString(buffer, i, 1);
        }
        else
        {
          ascii += ".";
        }
      }
      else
      {
        hex += "  ";
        ascii += " ";
      }

      if (((i + 1) % width) == 0)
      {
        output += string.Format("{0}: {1}     {2}\n", address, hex, ascii);
        hex = string.Empty;
        ascii = string.Empty;
      }
      else if (((i + 1) % 8) == 0)
      {
        hex += "   ";
        ascii += " ";
      }
      else
      {
        hex += " ";
      }
    }
    return output;
  }

  public static string SizeString(long bytes)
  {
    return SizeString(bytes, false);
  }

  /// <summary>
  /// Picks the largest unit that is not more than bytes, so 1536 gives "1.50 KiB". Negative values
  /// are formatted by their size with a "-" in front. Below 1024, the plain byte count is used.
  /// </summary>
  public static string SizeString(long bytes, bool showPlus)
  {
    if (bytes < 0)
      return string.Format("-{0}", SizeString(-bytes));
    else if (bytes >= EiB.Bytes)
      return SizeString(bytes, EiB, showPlus);
    else if (bytes >= PiB.Bytes)
      return SizeString(bytes, PiB, showPlus);
    else if (bytes >= TiB.Bytes)
      return SizeString(bytes, TiB, showPlus);
    else if (bytes >= GiB.Bytes)
      return SizeString(bytes, GiB, showPlus);
    else if (bytes >= MiB.Bytes)
      return SizeString(bytes, MiB, showPlus);
    else if (bytes >= KiB.Bytes)
      return SizeString(bytes, KiB, showPlus);
    else
    {
      string plus = bytes < 0 || !showPlus ? string.Empty : "+";
      return plus + bytes.Item("byte");
    }
  }

  /// <summary>
  /// Picks the unit by comparing the absolute value with factor times successive powers of 1024.
  /// KiB is used from 1000 bytes, so 1000 gives "0.98 KiB". The signed value is what gets
  /// formatted.
  /// </summary>
  public static string SizeStringCompact(long bytes)
  {
    long absBytes = System.Math.Abs(bytes);
    const long factor = 1023488L;
    if (absBytes >= factor * 1099511627776L)
    {
      return SizeString(bytes, EiB);
    }
    else if (absBytes >= factor * 1073741824L)
    {
      return SizeString(bytes, PiB);
    }
    else if (absBytes >= factor * 1048576L)
    {
      return SizeString(bytes, TiB);
    }
    else if (absBytes >= factor * 1024L)
    {
      return SizeString(bytes, GiB);
    }
    else if (absBytes >= factor)
    {
      return SizeString(bytes, MiB);
    }
    else if (absBytes >= 1000)
    {
      return SizeString(bytes, KiB);
    }
    return bytes.Item("byte");
  }

  public static string SizeString(long bytes, SizeUnit unit)
  {
    return SizeString(bytes, unit, false);
  }

  /// <summary>
  /// N2 gives two decimals with group separators. With showPlus, the custom format always writes
  /// the sign, so 1536 in KiB gives "+1.50 KiB". The division is done in float.
  /// </summary>
  public static string SizeString(long bytes, SizeUnit unit, bool showPlus)
  {
    string format = !showPlus ? "N2" : "+#,0.00;-#,0.00";
    return string.Format("{0:" + format + "} {1}", (float)bytes / (float)unit.Bytes, unit.Name);
  }
}
