/*
 * Checks translated menu labels, the fallback to English for a system language without
 * translations, TR._ returning an unknown key unchanged, and Template._ filling named placeholders
 * from a dictionary.
 */
using System.Collections.Generic;
using Game.Utils;
using Xunit;

namespace Tests
{
    /// <summary>J9: texts in the selected language (English), the key itself when missing, template placeholders.</summary>
    public class J09_TranslationsTests
    {
        [Fact]
        public void J09_MenuTextsAreTranslatedAndAMissingKeyShowsTheKey()
        {
            using (var s = Menu.Start())
            {
                Assert.Equal("show menu/play/label: active text=\"Play\"", s.Show("menu/play/label"));
                Assert.Contains("text=\"Enter your name\"", s.Show("placeholder"));
                // Swedish has no translations, so CheckIfLangAvailable falls back to "en".
                Assert.Equal("en", TranslationsDataBase.CheckIfLangAvailable(UnityEngine.SystemLanguage.Swedish));
                Assert.Equal("ui.no.such.key", TR._("ui.no.such.key"));
                Assert.Equal("Time: 01:20", Template._(TR._("ui.winpanel.currenttimetext"), new Dictionary<string, string> { { "time", "01:20" } }));
            }
        }
    }
}
