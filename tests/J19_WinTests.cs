/*
 * Plays level1 in challenge mode to a win, either through its goals (the sword task, then two oak
 * harvests for wood) or by calling LevelRuleController.Win directly, and checks the win panel, the
 * saved ScoreData, the profile's best-of keys, the achievement counter lines and the Exit and
 * Restart buttons. The helpers are shared: Profile reads the current profile anew from the
 * manager, Text pulls a quoted value out of a Show line, and WinAfter wins after a set time and
 * then waits for the panel to finish. Tests that reopen the menu first create their own save
 * directory, so a later Menu.Start reads what the runs stored.
 */
using System.Linq;
using Assets.Game.Services;
using Game;
using Game.Classes;
using Game.Services;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J19: winning level1 (its goals, or the `win` command), the win panel, the saved result, Exit and Restart.</summary>
    public class J19_WinTests
    {
        static UserProfile Profile()
        {
            return UserProfileManager.GetInstance().GetCurrentProfile(false);
        }

        /// <summary>
        /// Returns the first double-quoted value of the Show line, so a line such as show
        /// all-points: active text="750" gives 750.
        /// </summary>
        static string Text(Session s, string path)
        {
            return s.Show(path).Split('"')[1];
        }

        /// <summary>The `win` command after `seconds` of play, then the win panel's waits and count-up.</summary>
        static Session WinAfter(Session s, float seconds)
        {
            s.Run("wait " + seconds);
            // The win is forced whatever the goals stand at, so the elapsed seconds alone decide
            // the time, stars and points.
            LevelRuleController.Win(null);
            // The panel is still hidden 1.5 s after a win and shown by 6.5 s, so 12 s leaves room
            // for it to appear and for its numbers to finish counting up.
            return s.Run("wait 12");
        }

        [Fact]
        public void J19_AllGoals_WinPanel_Saved_MapUnlocked_Exit_NextLevelRuns()
        {
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE).Begin())
            {
                // The sword task plus one oak harvest takes wood from its starting 5 to 7.
                s.Run("click sword", "click oak");
                s.Until(() => Count(Resource.eType.WOOD) == 7, 25, "wood 7");
                // The second harvest waits for the oak to be READY again, and it brings wood up to
                // the goal of 9.
                s.Until(() => Get<ResourceRestoreable>("oak").state == ResourceRestoreable.eState.READY, 10, "the oak regrown");
                s.Run("click oak");
                s.Until(() => s.Events("LevelGameWin").Any(), 25, "the win");
                // Even after the goals are met, the panel must stay hidden for at least 1.5 s.
                s.Run("wait 1.5");
                Assert.StartsWith("show ui-win-panel: inactive", s.Show("ui-win-panel"));
                s.Run("wait 11");

                // Single means one win writes exactly one record under challenge_level_1.
                var score = Profile().GetStorageObject<ScoreData[]>("challenge_level_1").Single();
                // The expected values are level 1, record number 1 (the first record) and 3 stars
                // for a quick win.
                Assert.Equal(new[] { 1, 1, 3 }, new[] { score.levelNum, score.record, score.starsCount });
                // The seconds are padded to two digits after a zero minutes field, so this holds
                // only for a win inside the first minute.
                Assert.Equal("Time: 00:" + score.time.ToString("00"), Text(s, "current-time"));
                Assert.All(new[] { "star0", "star1", "star2" }, n => Assert.StartsWith("show " + n + ": active", s.Show(n)));
                Assert.Equal(score.pointsCount.ToString(), Text(s, "all-points"));
                Assert.Equal(score.pointsCount, Profile().storage["challenge_level_1_best_points"]);
                Assert.Equal(3, Profile().storage["challenge_level_1_best_stars"]);
                // Each counter appears once with count=1, and NO_SPELL is among them because
                // nothing in this run cast a spell.
                foreach (var ev in new[] { "LEVEL_1_COMPLETE", "LEVEL_GOLD_COMPLETE", "LEVEL_COMPLETE_NO_SPELL" })
                    Assert.Contains("event AchievementCounterEvent ev=\"" + ev + "\" count=1", s.Lines);
                Assert.Single(s.Events("LevelGameWin"));

                s.Run("hover ui-win-panel/window/exit", "press ui-win-panel/window/exit", "wait 1");
                // Exit unlocks the next level under the key exactly as it is spelt in storage.
                Assert.True((bool)Profile().storage["challenge_level_2_avalible"]);
                Assert.DoesNotContain("disabled", s.Show("level1/star3"));
                Assert.StartsWith("show ui-win-panel: inactive", s.Show("ui-win-panel"));

                // A second level in the same run: no input frame left from the win, the clock runs.
                s.Run("load level1", "wait 1").Begin().Run("wait 18");
                // After 18 s of the 180 s countdown the fill is (180 - 18) / 180 = 0.9. The
                // trailing space keeps a value like 0.91 from matching.
                Assert.Contains("fill=0.9 ", s.Show("level-time-panel/fill"));
                Assert.Empty(UnityEngine.Host.Errors);
            }
        }

        [Fact]
        public void J19_WinCommand_AfterWaits_OneStarBronze_Restart()
        {
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE).Begin())
            {
                // Winning only after 130 of the 180 seconds earns a single star and the bronze
                // counter, not the gold one.
                s.Run("wait 130");
                LevelRuleController.Win(null);
                s.Run("wait 1.5");
                Assert.StartsWith("show ui-win-panel: inactive", s.Show("ui-win-panel"));
                s.Run("wait 5");
                Assert.StartsWith("show ui-win-panel: active", s.Show("ui-win-panel"));
                Assert.StartsWith("show star0: active", s.Show("star0"));
                Assert.StartsWith("show star1: inactive", s.Show("star1"));
                Assert.Contains("event AchievementCounterEvent ev=\"LEVEL_BRONZE_COMPLETE\" count=1", s.Lines);
                Assert.DoesNotContain("event AchievementCounterEvent ev=\"LEVEL_GOLD_COMPLETE\" count=1", s.Lines);

                s.Run("press ui-win-panel/window/restart", "wait 1");
                // Two Instantiated loads of level1 are expected: the first open and the restart.
                Assert.Equal(2, s.Events("SceneLoaderEvent").Count(l => l.Contains("=level1 State=Instantiated")));
                Assert.StartsWith("show ui-win-panel: inactive", s.Show("ui-win-panel"));
                Assert.StartsWith("show header_text: active", s.Show("header_text"));
            }
        }

        [Fact]
        public void J19_Points_ResourcesAndSecondsLeft_TimesMultiplier_SavedAsShown()
        {
            // Forces the win after 30 s, so the elapsed time sits near 30.
            using (var s = WinAfter(LevelFlow.Open(eGameMode.CHALLENGE).Begin(), 30))
            {
                var score = Profile().GetStorageObject<ScoreData[]>("challenge_level_1").Single();
                // Food 5 and wood 5, multiplier 5; seconds left (180 less the elapsed, partly counted) times 5.
                Assert.Equal("50", Text(s, "resource-points"));
                var timePoints = int.Parse(Text(s, "time-points"));
                // The elapsed time is partly counted, so the seconds left may round either way:
                // with time 30 the time points are 750 or 745.
                Assert.Contains(timePoints, new[] { (180 - score.time) * 5, (179 - score.time) * 5 });
                Assert.Equal((50 + timePoints).ToString(), Text(s, "all-points"));
                Assert.Equal(50 + timePoints, score.pointsCount);
            }
        }

        [Fact]
        public void J19_BestOfRecords_KeptPerMode()
        {
            // A fresh save directory, so the Menu.Start below reads only these runs and the
            // directory can be deleted afterwards.
            var dir = Menu.NewSaveDir();
            using (var s = WinAfter(LevelFlow.Open(eGameMode.CHALLENGE, dir).Begin(), 5))
            {
                // A restart and a 70 s win add a second record after the first 5 s win.
                WinAfter(s.Run("press ui-win-panel/window/restart", "wait 1").Begin(), 70);
                var scores = Profile().GetStorageObject<ScoreData[]>("challenge_level_1");
                // Records are numbered in the order they were stored. The fast run earns 3 stars
                // and the 70 s run earns 2.
                Assert.Equal(new[] { 1, 2 }, scores.Select(x => x.record));
                Assert.Equal(new[] { 3, 2 }, scores.Select(x => x.starsCount));
                Assert.True(scores[0].time < scores[1].time && scores[0].pointsCount > scores[1].pointsCount);

                // As the Difficulty window stores it.
                Profile().SetGameMode(eGameMode.RELAX);
                WinAfter(s.Run("load level1", "wait 1").Begin(), 100);
            }
            // A new menu session on the same directory reads the saved profile back from disk.
            using (Menu.Start(dir))
            {
                var p = Profile();
                var challenge = p.GetStorageObject<ScoreData[]>("challenge_level_1");
                // The challenge best-of keys keep the first, better run (3 stars, with its time
                // and points), not the later 2-star run.
                Assert.Equal(new object[] { 3, challenge[0].time, challenge[0].pointsCount }, new[] { "stars", "time", "points" }.Select(k => p.storage["challenge_level_1_best_" + k]));
                var relax = p.GetStorageObject<ScoreData[]>("relax_level_1").Single();
                Assert.Equal(new object[] { 3, relax.time, relax.pointsCount }, new[] { "stars", "time", "points" }.Select(k => p.storage["relax_level_1_best_" + k]));
                // The relax win came after 100 s, which is longer than the 70 s challenge run.
                Assert.True(relax.time > challenge[1].time);
            }
            System.IO.Directory.Delete(dir, true);
        }

        [Fact]
        public void J19_Win_WaitsForOpenDialogue()
        {
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE).Begin())
            {
                s.Run("wait 1");
                // A dialogue is opened just before the win, so the win panel has to wait for it.
                Publish(new ShowDialogueCmd { name = "intro" });
                LevelRuleController.Win(null);
                // Six seconds on, which is past the panel's usual delay, the panel is still hidden
                // because the dialogue is open.
                s.Run("wait 6");
                Assert.StartsWith("show ui-win-panel: inactive", s.Show("ui-win-panel"));
                // The click dismisses the dialogue, and the panel then appears within 3 s.
                s.Run("click 640 360", "wait 3");
                Assert.StartsWith("show ui-win-panel: active", s.Show("ui-win-panel"));
            }
        }
    }
}
