/*
 * Reads the game scene's level number and that level's config sections, so other services such as
 * LevelTimeService can read its balance values.
 */
namespace Game.Services
{
    using global::Game.Services;
    using System;
    using System.Linq;
    using uFrame.Kernel;
    using UniRx;
    using UnityEngine;

    public class LevelSettingsService : SystemServiceMonoBehavior
    {
        public IniSectionAccessor maxLevelConfig;
        public IniSectionAccessor levelConfig;
        public int currentLevel = 0;
        public override void Setup()
        {
            base.Setup();

            OnEvent<SceneLoaderEvent>().Where(evt => evt.State == SceneState.Instantiated && evt.SceneRoot is GameScene).Subscribe(evt =>
            {
                GameSceneSettings settings = (evt.SceneRoot as GameScene).Settings;
                // A scene without settings falls back to level 0; level 7 reads section level_7 of
                // both maxlevels and levelbalance.
                maxLevelConfig = ConfigDatabase.instance.GetSection("maxlevels", "level_" + (settings != null ? settings.levelNumber : 0));
                levelConfig = ConfigDatabase.instance.GetSection("levelbalance", "level_" + (settings != null ? settings.levelNumber : 0));
                currentLevel = settings != null ? settings.levelNumber : 0;
            });
        }
    }
}
