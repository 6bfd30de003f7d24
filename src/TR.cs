/// <summary>
/// Passes the key to TranslationsDataBase.Translate, which returns the key itself when
/// untranslated.
/// </summary>
public static class TR
{
    public static string _(string key)
    {
        return TranslationsDataBase.Translate(key);
    }
}
