using System.Linq;
using Game.Services;
using uFrame.Kernel;
using Xunit;

namespace Tests
{
    /// <summary>J10: loading level1 (its scene root loads the kernel) and the level settings it reads.</summary>
    public class J10_LevelLoadTests
    {
        [Fact]
        public void J10_LoadLevel1_InstantiatedThenLoaded_SettingsOfLevel1()
        {
            using (var s = new Session("level1"))
            {
                s.Run("wait 1");
                Assert.Equal(new[]
                {
                    "event SceneLoaderEvent SceneRoot=level1 State=Instantiated",
                    "event SceneLoaderEvent SceneRoot=level1 State=Loaded"
                }, s.Events("SceneLoaderEvent"));
                var settings = uFrameKernel.Container.Resolve<LevelSettingsService>();
                Assert.Equal(1, settings.currentLevel);
                Assert.Equal(180f, settings.levelConfig.GetFloat("time", 0));
                // The spell slots come from level_1's baffs, read through the level settings.
                Assert.Contains("event UISpellSlotPositionChange index=0 points=30 type=RUN_FAST", s.Lines);
            }
        }
    }
}
