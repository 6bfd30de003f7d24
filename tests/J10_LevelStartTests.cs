using Game.Classes;
using Xunit;

namespace Tests
{
    /// <summary>Opening level1 from the start of the program (the preloader up, so Exit and Restart load scenes).</summary>
    static class LevelFlow
    {
        /// <summary>A new player's first run: a profile made in the menu in the given mode, then `load level1`: the briefing is up.</summary>
        public static Session Open(eGameMode mode, string saveDir = null)
        {
            return Menu.Start(saveDir).CreateProfile("Ann", mode == eGameMode.CHALLENGE).Run("load level1", "wait 1");
        }

        /// <summary>Close the briefing, click the start panel away: the level runs.</summary>
        public static Session Begin(this Session s)
        {
            return s.Run("press ui-briefing-panel/window/close", "wait 0.5", "click 640 360");
        }
    }

    /// <summary>J10: the briefing of level_1, its Close, the start panel and the click that starts the level.</summary>
    public class J10_LevelStartTests
    {
        [Fact]
        public void J10_Briefing_Close_StartPanel_Click_LevelGameStart()
        {
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE))
            {
                Assert.Equal("show header_text: active text=\"" + TR._("level_1.header") + "\"", s.Show("header_text"));
                Assert.Equal("show discription: active text=\"" + TR._("level_1.description") + "\"", s.Show("discription"));
                Assert.EndsWith(": 5 of 9\"", s.Show("goals/goal0"));
                Assert.Equal("show goals/goal1: active text=\"" + TR._("goal.level_1.sword") + "\"", s.Show("goals/goal1"));
                Assert.StartsWith("show goals/goal2: inactive", s.Show("goals/goal2"));
                Assert.StartsWith("show ui-start-panel: inactive", s.Show("ui-start-panel"));

                s.Run("click 640 360", "press ui-briefing-panel/window/close", "wait 0.5");
                Assert.Contains("alpha=0", s.Show("ui-briefing-panel"));
                Assert.StartsWith("show ui-start-panel: active", s.Show("ui-start-panel"));
                Assert.Empty(s.Events("LevelGameStart"));

                s.Run("click 640 360", "wait 0.5");
                Assert.Single(s.Events("LevelGameStart"));
                Assert.Equal("show ui-start-panel: active alpha=0", s.Show("ui-start-panel"));
                var profile = UserProfileManager.GetInstance().GetCurrentProfile(false);
                Assert.Equal(1, profile.storage["challenge_latest_level"]);
                Assert.Null(profile.storage["relax_latest_level"]);
            }
        }

        [Fact]
        public void ABriefingAfterOneWithFewerGoals_ShowsEachOfItsGoals()
        {
            using (var s = Menu.Start().CreateProfile("Ann").Run("load level0", "wait 1", "press ui-briefing-panel/window/close", "load level1", "wait 1"))
            {
                Assert.Equal("show goals/goal1: active text=\"" + TR._("goal.level_1.sword") + "\"", s.Show("goals/goal1"));
                s.Begin();
                Assert.Single(s.Events("LevelGameStart"));
                s.Run("load level0", "wait 1");
                Assert.StartsWith("show goals/goal1: inactive", s.Show("goals/goal1"));
            }
        }
    }
}
