/*
 * Wraps a 16-byte GUID in a byte array that Unity can serialize, with value equality, ordering and
 * hashing over those bytes. Constructors and Set copy or parse their input, and a null array or
 * empty string gives all zero bytes. Equals, CompareTo and GetHashCode read bytes through
 * ValidBytes, so a null or wrong-length array behaves like the all-zero GUID and default(GUID)
 * equals Invalid.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Serializable GUID for Unity.
/// </summary>
[Serializable]
public struct GUID : IComparable, IComparable<GUID>, IEquatable<GUID>
{
    /// <summary>
    /// All sixteen bytes are zero, so IsValid is false for it.
    /// </summary>
    public static readonly GUID Invalid = New();

    /// <summary>
    /// Private but serialized by Unity; it is null in default(GUID).
    /// </summary>
    [SerializeField]
    private byte[] m_bytes;

    // number of bytes in a GUID
    private const int N = 16;

    private static readonly byte[] k_invalidBytes = new byte[N];

    public GUID(GUID g)
    {
        m_bytes = g.m_bytes != null ? (byte[])g.m_bytes.Clone() : new Guid().ToByteArray();
    }

    public GUID(byte[] bytes)
    {
        m_bytes = bytes != null ? (byte[])bytes.Clone() : new Guid().ToByteArray();
    }

    public GUID(string s)
    {
        // Guid's string constructor throws FormatException for text it can't parse.
        m_bytes = !string.IsNullOrEmpty(s) ? new Guid(s).ToByteArray() : new Guid().ToByteArray();
    }

    /// <summary>
    /// Creates a Guid that contains an invalid guid.
    /// </summary>
    /// 
    /// <returns>
    /// The GUID.
    /// </returns>
    public static GUID New()
    {
        return new GUID(new Guid().ToByteArray());
    }

    /// <summary>
    /// Generates a new random Guid.
    /// </summary>
    /// 
    /// <returns>
    /// The GUID.
    /// </returns>
    public static GUID Generate()
    {
        return new GUID(System.Guid.NewGuid().ToByteArray());
    }

    public void Set(string s)
    {
        m_bytes = !string.IsNullOrEmpty(s) ? new Guid(s).ToByteArray() : new Guid().ToByteArray();
    }

    public void Set(byte[] bytes)
    {
        m_bytes = (byte[])bytes.Clone();
    }

    /// <summary>
    /// Hands out the stored array itself, so writes to it change this GUID; it may be null or not
    /// sixteen bytes long.
    /// </summary>
    public byte[] ToByteArray()
    {
        return m_bytes;
    }

    public override string ToString()
    {
        return m_bytes == null || m_bytes.Length != N ? new Guid().ToString() : new Guid(m_bytes).ToString("D");
    }

    // The bytes compared and hashed: any that are not a whole GUID count as the invalid one.
    private static byte[] ValidBytes(byte[] bytes)
    {
        return bytes == null || bytes.Length != N ? k_invalidBytes : bytes;
    }

    public int CompareTo(object o)
    {
        return CompareTo((GUID)o);
    }

    /// <summary>
    /// Compares byte by byte in ToByteArray order and returns the first difference, e.g. first
    /// bytes 0x10 and 0x03 give 13; System.Guid stores its first three groups low byte first, so
    /// this order differs from the text order.
    /// </summary>
    public int CompareTo(GUID g)
    {
        var bytes1 = ValidBytes(m_bytes);
        var bytes2 = ValidBytes(g.m_bytes);
        for (var i = 0; i < N; i++)
        {
            if (bytes1[i] != bytes2[i])
                return bytes1[i] - bytes2[i];
        }
        return 0;
    }

    public static bool operator ==(GUID g1, GUID g2)
    {
        return g1.Equals(g2);
    }

    public static bool operator !=(GUID g1, GUID g2)
    {
        return !g1.Equals(g2);
    }

    public override bool Equals(object o)
    {
        return Equals((GUID)o);
    }

    public bool Equals(GUID g)
    {
        var bytes1 = ValidBytes(m_bytes);
        var bytes2 = ValidBytes(g.m_bytes);
        for (var i = 0; i < N; i++)
        {
            if (bytes1[i] != bytes2[i])
                return false;
        }
        return true;
    }

    public override int GetHashCode()
    {
        var bytes = ValidBytes(m_bytes);

        // Each byte is xor-ed in and the hash multiplied by p, then the shifts spread the bits;
        // malformed arrays hash as all zeros, matching Equals.
        const int p = 16777619;
        int hash = unchecked((int)2166136261);

        for (int i = 0; i < bytes.Length; i++)
            hash = (hash ^ bytes[i]) * p;

        hash += hash << 13;
        hash ^= hash >> 7;
        hash += hash << 3;
        hash ^= hash >> 17;
        hash += hash << 5;
        return hash;
    }

    public bool IsValid
    {
        get
        {
            // Length is not checked here: any non-zero byte in an array of any size counts as
            // valid.
            if (m_bytes != null)
            {
                for (int i = 0; i < m_bytes.Length; i++)
                {
                    if (m_bytes[i] != 0)
                        return true;
                }
            }
            return false;
        }
    }
}
