/*
 * Declares the menu scene, which runs on the same "gameKernel" kernel scene as the game scene.
 * Settings returns the attached MenuSceneSettings, or a new default one on each read when none is
 * attached, so any writes to that default are lost.
 */
using uFrame.Kernel;

namespace Game
{
    public class MenuScene : Scene
    {
        public MenuSceneSettings Settings
        {
            get
            {
                if (!(_SettingsObject is MenuSceneSettings))
                    return new MenuSceneSettings();

                return (MenuSceneSettings)_SettingsObject;
            }
        }

        public override string DefaultKernelScene
        {
            get { return "gameKernel"; }
            set { base.DefaultKernelScene = value; }
        }
    }

    public class MenuSceneSettings : SceneSettings<GameScene>
    {
        public int gameMode = 0;
        public int levelNumber = 0;
    }
}
