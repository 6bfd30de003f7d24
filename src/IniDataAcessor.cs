/*
 * Parses an INI file in one pass into sections of key-value pairs and serves lookups with
 * fallbacks. Load fills the instance through AddSection, which merges repeated section headers
 * into one section. GetString and GetInt go through GetSection, so a missing file or section reads
 * as empty.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One INI file: "[section]" lines open a section, "key = value" lines fill it (split at the first
/// '='), lines starting with ';' or '#' are comments. Keys before the first section go to the
/// section named "". Section and key names are case-insensitive.
/// </summary>
public class IniDataAcessor
{
    /// <summary>
    /// Non-empty section names in first-seen order, without repeats; the unnamed leading section is
    /// left out.
    /// </summary>
    private readonly List<string> sectionNames = new List<string>();
    private readonly Dictionary<string, IniSectionAccessor> sections = new Dictionary<string, IniSectionAccessor>(StringComparer.OrdinalIgnoreCase);

    public static IniDataAcessor Load(string path)
    {
        IniDataAcessor data = new IniDataAcessor();
        if (!File.Exists(path))
        {
            // A missing file gives an empty accessor rather than an error.
            return data;
        }

        IniSectionAccessor current = data.AddSection(string.Empty);
        foreach (string rawLine in File.ReadAllLines(path, System.Text.Encoding.UTF8))
        {
            string line = rawLine.Trim();
            if (line.Length == 0 || line[0] == ';' || line[0] == '#')
            {
                continue;
            }

            // A header needs brackets at both ends of the trimmed line, so a line like "[a" with
            // no '=' is skipped.
            if (line[0] == '[' && line[line.Length - 1] == ']')
            {
                current = data.AddSection(line.Substring(1, line.Length - 2).Trim());
                continue;
            }

            int eq = line.IndexOf('=');
            // eq > 0 skips lines with an empty key, such as "= x", and a repeated key keeps its
            // last value.
            if (eq > 0)
            {
                current.values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        return data;
    }

    private IniSectionAccessor AddSection(string name)
    {
        IniSectionAccessor section;
        if (!sections.TryGetValue(name, out section))
        {
            section = new IniSectionAccessor();
            sections.Add(name, section);
            if (name.Length > 0)
            {
                sectionNames.Add(name);
            }
        }

        return section;
    }

    public IniSectionAccessor GetSection(string section)
    {
        IniSectionAccessor result;
        // An unknown section yields a fresh empty accessor that is not stored.
        return sections.TryGetValue(section, out result) ? result : new IniSectionAccessor();
    }

    public string[] GetSectionNames()
    {
        return sectionNames.ToArray();
    }

    public string GetString(string section, string key, string defaultValue = "")
    {
        return GetSection(section).GetString(key, defaultValue);
    }

    public int GetInt(string section, string key, int defaultValue = 0)
    {
        return GetSection(section).GetInt(key, defaultValue);
    }
}
