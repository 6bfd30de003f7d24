// Stand-in for the Unity engine (Application, SystemLanguage): scenes come from the builders the host registers.
using System;

namespace UnityEngine
{
    public sealed class Application
    {
        public static string loadedLevelName { get; internal set; }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>The host may set it (the player's system language).</summary>
        public static SystemLanguage systemLanguage { get; set; }

        public static string dataPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            Engine.RequestLoad(name, true);
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 42
    }
}
