/*
 * Checks level_1's 180 s challenge countdown. Running it out fires one LevelGameLose, shows the
 * lose panel, unlights the bronze medal and empties the bar. A click closes the panel, and the
 * next level starts its countdown again. After a win and Exit, 200 s pass with no lose, day or
 * storm events.
 */
using Game.Classes;
using Game.Services;
using Xunit;

namespace Tests
{
    /// <summary>J20: level_1's 180 s countdown running out.</summary>
    public class J20_LoseTests
    {
        [Fact]
        public void J20_CountdownRunsOut_LosePanel_ClickCloses()
        {
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE).Begin())
            {
                // At 178 s two seconds remain, so nothing has been lost yet.
                s.Run("wait 178");
                Assert.StartsWith("show ui-lose-panel: inactive", s.Show("ui-lose-panel"));
                Assert.Empty(s.Events("LevelGameLose"));

                // This moves past the 180 s limit, to 181 s.
                s.Run("wait 3");
                Assert.Single(s.Events("LevelGameLose"));
                Assert.Equal("show ui-lose-panel: active alpha=1", s.Show("ui-lose-panel"));
                Assert.Contains("disabled", s.Show("level-time-panel/bronze/lit"));
                Assert.Contains("fill=0 ", s.Show("level-time-panel/fill"));

                s.Run("click 640 360", "wait 1");
                Assert.StartsWith("show ui-lose-panel: inactive", s.Show("ui-lose-panel"));
                // Closing the panel does not fire the lose event a second time.
                Assert.Single(s.Events("LevelGameLose"));

                // The next level's countdown starts with every medal lit.
                s.Run("load level1", "wait 1");
                Assert.DoesNotContain("disabled", s.Show("level-time-panel/bronze/lit"));
                Assert.Empty(UnityEngine.Host.Errors);
            }
        }

        [Fact]
        public void J20_WonWithTimeLeft_ExitToMap_NoLoseNoDaysNoStorms()
        {
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE).Begin())
            {
                s.Run("wait 5");
                LevelRuleController.Win(null);
                s.Run("wait 12", "press ui-win-panel/window/exit", "wait 1");
                var mark = s.Mark();
                s.Run("wait 200");
                // The 200 s is longer than the whole countdown, so any timer still running would
                // have fired within it.
                Assert.DoesNotContain(s.Since(mark), l => l.StartsWith("event LevelGameLose") || l.StartsWith("event DayLeftEvent") || l.Contains("Storm"));
                Assert.StartsWith("show ui-lose-panel: inactive", s.Show("ui-lose-panel"));
            }
        }
    }
}
