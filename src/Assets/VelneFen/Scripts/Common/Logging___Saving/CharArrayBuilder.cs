using System;

/// <summary>
/// Builds text in a reusable char array without allocating, for text redrawn every frame: numbers are formatted
/// straight into the array (as ToString(format) would format them), and the text stays '\0'-terminated so that
/// the array itself can be handed on as a char[].
/// </summary>
public class CharArrayBuilder
{
    private const int k_maxNumberChars = 128;

    private char[] m_chars;
    private int m_length;

    public CharArrayBuilder(int capacity)
    {
        m_chars = new char[Math.Max(capacity, 0) + 1];
    }

    public int Length
    {
        get { return m_length; }
    }

    public char this[int index]
    {
        get
        {
            if (index < 0 || index >= m_length)
            {
                throw new IndexOutOfRangeException();
            }
            return m_chars[index];
        }
    }

    public static implicit operator char[](CharArrayBuilder builder)
    {
        return builder != null ? builder.m_chars : null;
    }

    /// <summary>
    /// The length of the text in a char array: up to its first '\0', or all of it.
    /// </summary>
    public static int GetLength(char[] chars)
    {
        if (chars == null)
        {
            return 0;
        }

        int index = Array.IndexOf(chars, '\0');
        return index < 0 ? chars.Length : index;
    }

    public void Clear()
    {
        m_length = 0;
        m_chars[0] = '\0';
    }

    public void Append(char ch)
    {
        Reserve(1);
        m_chars[m_length++] = ch;
        m_chars[m_length] = '\0';
    }

    /// <summary>
    /// Appends the text, right-aligned in at least width chars.
    /// </summary>
    public void Append(string text, int width = 0)
    {
        Append((text ?? string.Empty).AsSpan(), width);
    }

    /// <summary>
    /// Appends the other builder's text, right-aligned in at least width chars.
    /// </summary>
    public void Append(CharArrayBuilder other, int width)
    {
        Append(new ReadOnlySpan<char>(other.m_chars, 0, other.m_length), width);
    }

    public void Append(int value, string format)
    {
        AppendNumber(value, format);
    }

    public void Append(float value, string format)
    {
        AppendNumber(value, format);
    }

    private void AppendNumber<T>(T value, string format) where T : ISpanFormattable
    {
        Span<char> number = stackalloc char[k_maxNumberChars];
        int written;
        if (value.TryFormat(number, out written, format, null))
        {
            Append(number.Slice(0, written), 0);
        }
        else
        {
            Append(value.ToString(format, null), 0);
        }
    }

    public int IndexOf(char ch)
    {
        return Array.IndexOf(m_chars, ch, 0, m_length);
    }

    public override string ToString()
    {
        return new string(m_chars, 0, m_length);
    }

    private void Append(ReadOnlySpan<char> text, int width)
    {
        int padding = Math.Max(width - text.Length, 0);
        Reserve(padding + text.Length);

        for (int i = 0; i < padding; i++)
        {
            m_chars[m_length++] = ' ';
        }

        text.CopyTo(new Span<char>(m_chars, m_length, text.Length));
        m_length += text.Length;
        m_chars[m_length] = '\0';
    }

    // Keeps room for count more chars and the terminating '\0', growing the array only when the text outgrows it.
    private void Reserve(int count)
    {
        int needed = m_length + count + 1;
        if (needed > m_chars.Length)
        {
            Array.Resize(ref m_chars, Math.Max(needed, m_chars.Length * 2));
        }
    }
}
