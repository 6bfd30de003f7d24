using System.Collections.Generic;

/// <summary>
/// Config tables read lazily from data/config/&lt;table&gt;.ini and kept once read. A missing
/// table or section gives an empty accessor, so the callers' defaults apply.
/// </summary>
public class ConfigDatabase
{
    public static ConfigDatabase instance = new ConfigDatabase();

    private readonly Dictionary<string, IniDataAcessor> tables = new Dictionary<string, IniDataAcessor>();

    public static ConfigDatabase GetProjectInstance()
    {
        if (instance == null)
        {
            instance = new ConfigDatabase();
        }

        return instance;
    }

    public IniDataAcessor GetTable(string table)
    {
        IniDataAcessor data;
        if (!tables.TryGetValue(table, out data))
        {
            data = IniDataAcessor.Load(PathUtils.GetPath("data/config/" + table + ".ini"));
            tables.Add(table, data);
        }

        return data;
    }

    public IniSectionAccessor GetSection(string table, string section)
    {
        return GetTable(table).GetSection(section);
    }
}
