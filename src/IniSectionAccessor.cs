using System;
using System.Collections.Generic;
using System.Globalization;
using Game;

/// <summary>
/// The keys of one INI section. Every getter returns its default when the key is missing or its
/// value does not parse; numbers use the invariant culture ("1.5").
/// </summary>
public class IniSectionAccessor
{
    internal readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public string GetString(string key, string defaultValue)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public int GetInt(string key, int defaultValue)
    {
        int result;
        return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    public float GetFloat(string key, float defaultValue)
    {
        float result;
        return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    public bool GetBool(string key, bool defaultValue)
    {
        bool result;
        return bool.TryParse(GetString(key, null), out result) ? result : defaultValue;
    }

    /// <summary>
    /// Comma-separated, trimmed, empty entries dropped; a missing key gives an empty array.
    /// </summary>
    public string[] GetStringArray(string key)
    {
        string[] parts = GetString(key, string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        List<string> result = new List<string>();
        foreach (string part in parts)
        {
            if (part.Trim().Length > 0)
            {
                result.Add(part.Trim());
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// "wood:3, stone:2" -> WOOD 3, STONE 2 (type names case-insensitive). A malformed entry throws,
    /// naming the key, so a config error does not pass silently.
    /// </summary>
    public Resource[] GetResources(string key)
    {
        string[] entries = GetStringArray(key);
        Resource[] result = new Resource[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            string[] pair = entries[i].Split(':');
            Resource.eType type;
            int count;
            if (pair.Length != 2
                || !Enum.TryParse(pair[0].Trim(), true, out type)
                || !Enum.IsDefined(typeof(Resource.eType), type)
                || !int.TryParse(pair[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out count))
            {
                throw new FormatException(string.Format("Config key '{0}': bad resource '{1}'", key, entries[i]));
            }

            result[i] = new Resource(type, count);
        }

        return result;
    }
}
