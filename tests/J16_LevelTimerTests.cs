/*
 * Checks the level timer through its panel and GetStarsCount. The countdown runs only after the
 * start click, and the medal lights go out as their thresholds pass. DayLeftEvent counts the days,
 * and PushLevelTimeCmd adds or removes seconds.
 */
using System.Linq;
using Game.Classes;
using Game.Services;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J16: level_1's countdown (180 s; gold kept for 60 s, silver for 120 s), its medals, stars and day timer.</summary>
    public class J16_LevelTimerTests
    {
        static int Stars()
        {
            return Service<LevelTimeService>().GetStarsCount();
        }

        [Fact]
        public void J16_Challenge_ClockStopsWithFrames_MedalsGoOut_DaysPass_PushTimeRelights()
        {
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE))
            {
                // Briefing and start panel are input frames: the clock stands.
                s.Run("wait 20", "press ui-briefing-panel/window/close", "wait 20");
                // 40 s spent behind the briefing and the start panel leave the fill at 1, with no
                // day passed.
                Assert.Contains("fill=1 ", s.Show("level-time-panel/fill"));
                Assert.Empty(s.Events("DayLeftEvent"));

                s.Run("click 640 360", "wait 45");
                // 45 s of the 180 are gone, so the fill is 0.75 with 135 s left, above gold's 120.
                Assert.Contains("fill=0.75 ", s.Show("level-time-panel/fill"));
                Assert.DoesNotContain("disabled", s.Show("level-time-panel/gold/lit"));
                Assert.Equal(3, Stars());
                Assert.Equal(4, s.Events("DayLeftEvent").Count());

                s.Run("wait 20");
                // 65 s are gone and 115 s are left, so gold goes out and two stars remain.
                Assert.Contains("disabled", s.Show("level-time-panel/gold/lit"));
                Assert.DoesNotContain("disabled", s.Show("level-time-panel/silver/lit"));
                Assert.Equal(2, Stars());

                s.Run("wait 60");
                // 125 s are gone and 55 s are left, so silver goes out and one star remains, with
                // twelve days by now.
                Assert.Contains("disabled", s.Show("level-time-panel/silver/lit"));
                Assert.DoesNotContain("disabled", s.Show("level-time-panel/bronze/lit"));
                Assert.Equal(1, Stars());
                Assert.Equal(12, s.Events("DayLeftEvent").Count());

                // 55 s left + 30 s: above silver's 60 again, not gold's 120.
                Publish(new PushLevelTimeCmd { time = 30 });
                Assert.DoesNotContain("disabled", s.Show("level-time-panel/silver/lit"));
                Assert.Contains("disabled", s.Show("level-time-panel/gold/lit"));
                Assert.Equal(2, Stars());
                Assert.Empty(UnityEngine.Host.Errors);
            }
        }

        [Fact]
        public void J16_Relax_PanelHidden_ThreeStars()
        {
            using (var s = LevelFlow.Open(eGameMode.RELAX).Begin())
            {
                s.Run("wait 185");
                // In relax mode the panel is inactive, and 185 s bring no loss and keep all three
                // stars.
                Assert.StartsWith("show level-time-panel: inactive", s.Show("level-time-panel"));
                Assert.Equal(3, Stars());
                Assert.Empty(s.Events("LevelGameLose"));
                Assert.Equal(18, s.Events("DayLeftEvent").Count());

                // The next level, played in challenge mode, shows its countdown again.
                UserProfileManager.GetInstance().GetCurrentProfile(false).SetGameMode(eGameMode.CHALLENGE);
                // The mode set on the profile takes effect when the next level loads.
                s.Run("load level1", "wait 1");
                Assert.StartsWith("show level-time-panel: active", s.Show("level-time-panel"));
            }
        }

        [Fact]
        public void J16_Stars_StrictlyAboveEachThreshold()
        {
            // Before the start the countdown stands at exactly 180 s.
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE))
            {
                var left = new[] { 120.5f, 120f, 60.5f, 60f, 0.5f, 0f };
                // The pushes inside the lambda run when ToArray enumerates, one value at a time
                // and in order.
                var stars = left.Select(t =>
                {
                    // Pushing t - 180, which is zero or negative, sets the 180 s countdown to t.
                    // The opposite push restores 180 before the next value.
                    Publish(new PushLevelTimeCmd { time = t - 180 });
                    var n = Stars();
                    Publish(new PushLevelTimeCmd { time = 180 - t });
                    return n;
                });
                // 120 s gives 2 stars and 60 s gives 1, so a medal needs strictly more than its
                // threshold. 0.5 s still keeps one star, and 0 s gives none.
                Assert.Equal(new[] { 3, 2, 2, 1, 1, 0 }, stars.ToArray());
            }
        }
    }
}
