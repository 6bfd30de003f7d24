/*
 * Counter events raise per-profile counts, and crossing a threshold publishes
 * AchievementUnlockedEvent. The kernel's achievement panel then slides each notice in, holds it
 * and slides it out, one at a time in the order they were unlocked. Counts are written to the
 * profile's storage, so a later Menu.Start on the same save directory reads them back and lists
 * unlocked rows first. Further tests cover a profile switch, sAchievement.Increase on its own, and
 * events that arrive before any profile exists or have no configured counter.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using Game.Classes;
using Game.Services;
using uFrame.Kernel;
using UniRx;
using UnityEngine;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J21: counted events unlock achievements; the kernel's notice shows each in turn; the menu window lists them.</summary>
    public class J21_AchievementsTests
    {
        /// <summary>
        /// The notice's anchored y is 0 while shown in full and -300 at rest, so any value in
        /// between means it is sliding.
        /// </summary>
        static float NoticeY()
        {
            return ((RectTransform)Player.Resolve("Kernel/UICanvas/achievement-panel").transform).anchoredPosition.y;
        }

        static UserProfile Profile()
        {
            return UserProfileManager.GetInstance().GetCurrentProfile(false);
        }

        [Fact]
        public void J21_TasksUnlock_NoticeSlidesInTurn_CountersKept_WindowListsDoneFirst()
        {
            var saveDir = Menu.NewSaveDir();
            using (var s = LevelFlow.Open(eGameMode.RELAX, saveDir).Begin().Run("wait 0.5"))
            {
                var unlocked = new List<string>();
                // Records unlocked names in the order they were published, to compare against the
                // expected sequence.
                uFrameKernel.Instance.OnEvent<AchievementUnlockedEvent>().Subscribe(e => unlocked.Add(e.achievement.name));
                // Thresholds 1 and 3 are crossed once each; the fourth task unlocks nothing.
                s.Run("click oak", "click house", "click well", "click sword");
                Assert.Equal(4, Profile().GetCounter("TASK_CREATED"));
                Assert.Equal(new[] { "achievement.first_order", "achievement.busy_village" }, unlocked);

                // First order: about 1 s in, 3 s held, about 1 s out.
                s.Run("wait 0.5");
                // Half a second in, the notice is still sliding in.
                Assert.InRange(NoticeY(), -299, -1);
                Assert.Equal("show achievement-panel/Text: active text=\"First order\"", s.Show("achievement-panel/Text"));
                Assert.Contains("image=Icons/Achievements/first_order", s.Show("achievement-panel/Image"));
                s.Run("wait 1");
                Assert.Equal(0, NoticeY());
                s.Run("wait 2");
                Assert.Equal(0, NoticeY());
                s.Run("wait 0.9");
                Assert.InRange(NoticeY(), -299, -1);
                // Then the second, which waited its turn.
                s.Run("wait 0.7");
                Assert.Contains("text=\"Busy village\"", s.Show("achievement-panel/Text"));
                // The panel turns inactive once the queue is empty, and it rests at -300.
                s.Until(() => !Player.Resolve("achievement-panel").activeSelf, 40, "every notice shown");
                Assert.Equal(-300, NoticeY());
                Assert.Empty(Host.Errors);
            }
            // The count of 4 survives the reload from the save directory.
            using (var s = Menu.Start(saveDir))
            {
                Assert.Equal(4, Profile().GetCounter("TASK_CREATED"));
                s.Run("press menu/achievements", "wait 0.3");
                // Unlocked rows (white) first, in table order; the rest greyed.
                var names = Enumerable.Range(0, 25).Select(i => s.Show("content/row" + i + "/name").Split('"')[1]).ToList();
                var white = Enumerable.Range(0, 25).Select(i => s.Show("content/row" + i).EndsWith("color=1,1,1,1")).ToList();
                // The number of leading white rows, which is where the greyed rows begin.
                int done = white.TakeWhile(w => w).Count();
                Assert.Equal(new[] { "First order", "Busy village" }, names.Take(2));
                Assert.DoesNotContain(true, white.Skip(done));
                Assert.Contains("color=0.5,0.5,0.5,1", s.Show("content/row" + done + "/icon"));
                Assert.Contains("Great chief", names.Skip(done));
                Assert.Empty(Host.Errors);
                Directory.Delete(saveDir, true);
            }
        }

        [Fact]
        public void AfterAProfileSwitchTasksCountForTheNewProfileFromItsOwnCounts()
        {
            using (var s = LevelFlow.Open(eGameMode.RELAX).Begin().Run("wait 0.5", "click oak", "load mainmenu", "wait 1"))
            {
                // Bob starts at his own zero count, so his one oak task counts 1 for him.
                s.CreateProfile("Bob").Run("load level1", "wait 1").Begin().Run("wait 0.5", "click oak");
                Assert.Equal(1, Profile().GetCounter("TASK_CREATED"));
                // The first profile keeps its own single task.
                Assert.Equal(1, UserProfileManager.GetInstance().GetProfile("Ann").GetCounter("TASK_CREATED"));
                // Each profile crosses its own first threshold, which gives two unlock events in
                // total.
                Assert.Equal(2, s.Events("AchievementUnlockedEvent").Count());
            }
        }

        [Fact]
        public void Increase_TrueOnlyOnTheCrossingCall()
        {
            var a = new AchievementCounterService.sAchievement { maxCount = 3 };
            // Increase returns true only on the call that reaches maxCount: counts 1 and 2 are
            // false, 3 is true and 4 is false.
            Assert.Equal(new[] { false, false, true, false }, new[] { a.Increase(), a.Increase(), a.Increase(), a.Increase() });
            var b = new AchievementCounterService.sAchievement { maxCount = 3, currentCount = 1 };
            // Adding 5 to 1 jumps past 3 to 6, and that one call returns true.
            Assert.True(b.Increase(5));
            Assert.Equal(6, b.currentCount);
        }

        [Fact]
        public void CountersKeptPerEvent_OnlyConfiguredOnes_NoneBeforeAProfile()
        {
            using (var s = Menu.Start())
            {
                // With no profile yet this event is not counted; SLEEP later reads 0.
                Publish(new AchievementCounterEvent { ev = "SLEEP" });
                Assert.Empty(UserProfileManager.GetInstance().profiles);
                s.CreateProfile("Bo");
                Publish(new AchievementCounterEvent { ev = "TASK_CANCEL" });
                // A count of 2 followed by a default count of 1 gives 3.
                Publish(new AchievementCounterEvent { ev = "SPELL_STARTED", count = 2 });
                Publish(new AchievementCounterEvent { ev = "SPELL_STARTED" });
                // An event with no configured achievement is neither stored nor counted.
                Publish(new AchievementCounterEvent { ev = "NOT_AN_ACHIEVEMENT" });
                Assert.Equal(new[] { 1, 3, 0, 0 }, new[] { "TASK_CANCEL", "SPELL_STARTED", "TASK_CREATED", "SLEEP" }.Select(Profile().GetCounter));
                Assert.False(Profile().storage.ContainsKey("counter_NOT_AN_ACHIEVEMENT"));
                Assert.Single(s.Events("AchievementUnlockedEvent"));
            }
        }
    }
}
