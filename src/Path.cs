/*
 * Static wrappers over System.IO.Path and System.IO.File that keep '/' as the directory separator.
 * Methods returning whole paths pass the System.IO result through FixSlashes, while name,
 * extension and temp-path queries return it unchanged. AddPrefix and AddSuffix split a path into
 * directory, bare name and extension and rebuild it with the extra text inserted.
 */
using UnityEngine;

/// <summary>
/// Sort of acts as a wraparound to Unity's use of System.IO.Path - except this only uses '/' as the directory seperator!
/// </summary>
public static class Path {

	public static readonly char DirectorySeparatorChar = '/';
	public static readonly char PathSeparator = ':';

	public static string Combine(params string[] args)
	{
		return args.Join(DirectorySeparatorChar);
	}

	public static string GetFullPath(string path)
	{
		return System.IO.Path.GetFullPath(path).FixSlashes();
	}

	public static string ChangeExtension(string path, string extension)
	{
		return System.IO.Path.ChangeExtension(path, extension).FixSlashes();
	}
	
	public static string GetDirectoryName(string path)
	{
		return System.IO.Path.GetDirectoryName(path).FixSlashes();
	}
	
	public static string GetExtension(string path)
	{
		return System.IO.Path.GetExtension(path);
	}
	
	public static string GetFileName(string path)
	{
		return System.IO.Path.GetFileName(path);
	}
	
	public static string GetFileNameWithoutExtension(string path)
	{
		return System.IO.Path.GetFileNameWithoutExtension(path);
	}
	
	public static string GetTempFileName()
	{
		return System.IO.Path.GetTempFileName();
	}
	
	public static string GetRandomFileName()
	{
		return System.IO.Path.GetRandomFileName();
	}
	
	public static string GetTempPath()
	{
		return System.IO.Path.GetTempPath();
	}
	
	public static bool IsPathRooted(string path)
	{
		return System.IO.Path.IsPathRooted(path);
	}
	
	public static System.IO.FileAttributes? GetAttributes(string path)
	{
		try
		{
			// Only a missing file maps to null; other IO exceptions from GetAttributes reach the
			// caller.
			return System.IO.File.GetAttributes(path);
		}
		catch(System.IO.FileNotFoundException)
		{
			return null;
		}
	}

    /// <summary>
    /// Adds the prefix to the start of filename
    /// </summary>
    public static string AddPrefix(string path, string prefix)
    {
        string dir = GetDirectoryName(path);
        string name = GetFileNameWithoutExtension(path);
        string ext = GetExtension(path);
        // Example: "a/b.txt" with prefix "x_" gives "a/x_b.txt"; a '/' is always inserted after
        // the directory part.
        return "{0}/{1}{2}{3}".Args(dir, prefix, name, ext);
    }
    
    /// <summary>
    /// Adds the suffix to the end of filename
    /// </summary>
    public static string AddSuffix(string path, string suffix)
    {
        string dir = GetDirectoryName(path);
        string name = GetFileNameWithoutExtension(path);
        string ext = GetExtension(path);
        // The suffix goes between the bare name and the extension, so "a/b.txt" with "_2" becomes
        // "a/b_2.txt".
        return "{0}/{1}{2}{3}".Args(dir, name, suffix, ext);
    }
}
