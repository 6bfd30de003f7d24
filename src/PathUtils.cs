using System;
using System.IO;

public static class PathUtils
{
    /// <summary>
    /// Data files ship next to the running program, so relative paths start at its folder.
    /// </summary>
    public static string GetPath(string relative)
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative);
    }
}
