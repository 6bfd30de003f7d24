// Stand-in for the Unity engine (Application, SystemLanguage): scenes come from the builders the host registers.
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
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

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
        English = 10, French = 14, German = 15, Italian = 21, Russian = 30, Spanish = 34, Swedish = 35
    }
}
