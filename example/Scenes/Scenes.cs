/*
 * Register maps eight scene names to the static Build method that constructs each scene in code,
 * passing each pair to Host.RegisterScene so the scene can later be loaded by that name.
 */
using UnityEngine;

namespace Example
{
    /// <summary>Registers every scene the code loads by name with the engine stand-in.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene("gameKernel", KernelScene.Build);
            Host.RegisterScene("init", InitScene.Build);
            Host.RegisterScene("mainmenu", MainMenuScene.Build);
            Host.RegisterScene("map", MapScene.Build);
            Host.RegisterScene("titles", TitlesScene.Build);
            Host.RegisterScene("comics1", ComicsScene.Build);
            Host.RegisterScene("level0", Level0Scene.Build);
            Host.RegisterScene("level1", Level1Scene.Build);
        }
    }
}
