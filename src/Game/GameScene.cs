/*
 * Declares the game-level scene for the uFrame kernel, its settings type and its loader. When no
 * GameSceneSettings object is attached, Settings builds a fallback from the loaded scene's name
 * and the current profile's game mode. The loader's load and unload steps only report starting
 * progress.
 */
using System;
using System.Collections;
using uFrame.Kernel;
using UnityEngine;
using Game.Classes;

namespace Game
{
    public class GameScene : Scene
    {
        public static int overrideLevelNumber = -1;
        
        public GameSceneSettings Settings
        {
            get
            {
                if (!(_SettingsObject is GameSceneSettings))
                {
                    var levelNumber = 0;
                    // A scene named "level12" gives 12. A name that is not a number once "level"
                    // is removed leaves 0, because TryParse sets its out value to 0 on failure.
                    int.TryParse(Application.loadedLevelName.Replace("level", string.Empty), out levelNumber);

                    // Any value of 0 or more replaces the number parsed from the name; -1 leaves
                    // the parsed number in use.
                    if (overrideLevelNumber > -1)
                        levelNumber = overrideLevelNumber;

                    // A new object is built on every read while none is attached, so any changes
                    // made to it are not kept.
                    return new GameSceneSettings()
                    {
                        levelNumber = levelNumber,
                        gameMode = UserProfileManager.GetInstance().GetCurrentProfile(true).GetGameMode()
                    };
                }
                return (GameSceneSettings) _SettingsObject;
            }
        }

        public override string DefaultKernelScene
        {
            get { return "gameKernel"; }
            set { base.DefaultKernelScene = value; }
        }
    }

    public class GameSceneSettings : SceneSettings<GameScene>
    {
        public int levelNumber = 0;
        public eGameMode gameMode = eGameMode.RELAX;
    }

    public class GameSceneLoader : SceneLoader<GameScene>
    {
        protected override IEnumerator LoadScene(GameScene scene, Action<float, string> progressDelegate)
        {
            progressDelegate(0, "DebugLoading");
            yield break;
        }

        protected override IEnumerator UnloadScene(GameScene scene, Action<float, string> progressDelegate)
        {
            yield break;
        }
    }
}
