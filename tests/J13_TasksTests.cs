/*
 * Drives task creation in level1 through clicks and task cancelling through right clicks. It reads
 * refusal messages, events, wood counts and the TaskService's task list. The tests share the
 * level's start: five wood, two workers, and an unbuilt bridge that blocks the way to the stones,
 * the wolf and the farm. Costs are traced by comparing the wood count before and after a cancel,
 * and refusals by the message each click leaves. One test runs on a separate profile directory so
 * that a game mode set in one session reaches the next.
 */
using System.IO;
using System.Linq;
using Example;
using Game;
using Game.Classes;
using UnityEngine;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J13: clicks push tasks; workers take them, walk, work and bring the produce home; refusals, cancels.</summary>
    public class J13_TasksTests
    {
        const Resource.eType Wood = Resource.eType.WOOD;

        [Fact]
        public void J13_Tree_Bridge_Cancel_NoPath()
        {
            using (var s = Start())
            {
                var oak = Get<ResourceRestoreable>("oak");
                var bridge = Get<ResourceRepairable>("bridge");
                // Behind the unbuilt bridge: refused, the bridge pointed at.
                s.Run("click stones");
                Assert.Equal(TR._("game.message.nopath"), s.LastRefusal());
                Assert.Contains("event ShowArrowCmd target=bridge", s.Lines);
                // Too little wood (6 needed): the hint, nothing taken.
                s.Run("click bridge");
                Assert.Contains("text=\"" + TR._("game.message.noresources") + "\"", s.Show("hint-panel/header"));
                Assert.Empty(s.Events("PopResourcesCmd"));

                s.Run("click oak", "wait 1");
                var worker = Service<Game.Services.WorkerManager>().GetWorkersForTaskTarget(oak).Single();
                // The worker's sprite shows while it walks out and is hidden once the wood is
                // home.
                Assert.True(worker.GetComponent<SpriteRenderer>().enabled);
                s.Until(() => Vector2.Distance(worker.transform.position, oak.transform.position) < 0.1f, 5, "the worker at the oak");
                s.Until(() => Count(Wood) == 7, 10, "the wood brought home");
                Assert.Contains("event EventResourcesChanged Type=WOOD Count=7", s.Lines);
                Assert.False(worker.GetComponent<SpriteRenderer>().enabled);
                Assert.Equal(ResourceRestoreable.eState.RESTORE, oak.state);
                s.Until(() => oak.state == ResourceRestoreable.eState.READY, 8, "the oak regrown");

                s.Run("click bridge");
                // Starting the bridge takes its 6 wood at once, so 7 leaves 1. Cancelling before
                // the work starts returns all 6.
                Assert.Equal(1, Count(Wood));
                s.Run("rclick bridge", "wait 0.2");
                Assert.Equal(7, Count(Wood));

                s.Run("click bridge");
                s.Until(() => bridge.level == 1, 15, "the first stage");
                // After the first stage the bridge asks for 2 wood. The 1 left plus the oak's 2
                // makes the 3 waited for below.
                Assert.Equal(2, bridge.GetRequire().Single().Count);
                s.Run("click oak");
                s.Until(() => Count(Wood) == 3, 12, "wood for the second stage");
                s.Run("click bridge");
                s.Until(() => bridge.level == 2, 15, "the bridge built");
                Assert.Contains("event PathRemoveObjectLinkCmd target=bridge", s.Lines);
                s.Run("click stones");
                // Six tasks were created: oak, bridge (cancelled but still counted), bridge, oak,
                // bridge and stones. The two refused clicks created none.
                Assert.Equal(6, s.Events("AchievementCounterEvent").Count(l => l.Contains("TASK_CREATED")));
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void RefusalOrder_Sword_Resources_Path_WorkerCount()
        {
            using (var s = Start())
            {
                // The wolf lacks all three: sword first.
                Publish(new Game.Services.PopResourcesCmd { resources = new[] { new Resource(Resource.eType.FOOD, 5) } });
                // The mark is taken after the food is gone, so only tasks created by the clicks
                // below are counted.
                var mark = s.Mark();
                s.Run("click wolf");
                Assert.Equal(TR._("game.message.nosword"), s.LastRefusal());
                // The sword's FSM graph arms the workers (PlayMaker's part).
                foreach (var home in Object.FindObjectsOfType<LivingBuilding>())
                    home.SetSkin(1);
                s.Run("click wolf");
                Assert.Equal(TR._("game.message.noresources"), s.LastRefusal());
                Publish(new Game.Services.PushResourcesCmd { resources = new[] { new Resource(Resource.eType.FOOD, 5) } });
                s.Run("click wolf");
                Assert.Equal(TR._("game.message.nopath"), s.LastRefusal());
                // The tutorial FSM sets the bridge built: the farm (three workers) now lacks only workers.
                Player.Resolve("bridge").SendMessage("SendMessageSetState", 2);
                s.Run("click farm");
                Assert.Equal(TR._("game.message.needmoreworkers"), s.LastRefusal());
                s.Run("click wolf");
                // Only the last wolf click, with sword, food and path all in place, creates a
                // task. None of the refusals above created one.
                Assert.Single(s.Since(mark), l => l.StartsWith("event AchievementCounterEvent") && l.Contains("TASK_CREATED"));
            }
        }

        [Fact]
        public void SuperHard_NoFreeWorker_RefusedSilently()
        {
            // The profile directory is new for each run and is deleted in finally, so the mode set
            // below stays with these two sessions.
            var dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
            try
            {
                using (new Session("level1", dir).Run("wait 1"))
                    UserProfileManager.GetInstance().GetCurrentProfile(true).SetGameMode(eGameMode.SUPERHARD);
                using (var s = Start(dir))
                {
                    s.Run("click oak", "click sword", "wait 0.5", "click well");
                    // The oak and the sword take both workers. The well click finds no free
                    // worker, adds no task, and leaves no refusal message.
                    Assert.Equal(2, Service<TaskService>().taskList.Count);
                    Assert.Null(s.LastRefusal());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void OneTaskPerTarget()
        {
            using (var s = Start())
            {
                // The repeated clicks, one at once and one after half a second, add no second task
                // for the oak.
                s.Run("click oak", "click oak", "wait 0.5", "click oak");
                Assert.Single(s.Events("AchievementCounterEvent"), l => l.Contains("TASK_CREATED"));
                Assert.Single(Service<TaskService>().taskList);
            }
        }

        [Fact]
        public void Cancel_RefundsOnlyTasksNotRunning()
        {
            using (var s = Start())
            {
                var house = Get<LivingBuilding>("house");
                s.Run("click house", "rclick house");
                // Cancelled before its work starts, the upgrade returns its 2 wood, bringing the
                // count back to 5.
                Assert.Equal(5, Count(Wood));
                s.Run("click house");
                s.Until(() => Service<TaskService>().GetTaskForTarget(house).status == Task.eTaskStatus.RUNNING, 5, "the work begun");
                s.Run("rclick house");
                // Once the task is RUNNING the cancel refunds nothing, so 5 - 2 = 3, and the work
                // still finishes.
                Assert.Equal(3, Count(Wood));
                s.Until(() => house.level == 2, 5, "the upgrade done all the same");
            }
        }

        [Fact]
        public void TwoWorkerJob_ResourcesBackOnce_OwnSlots_WaitForEachOther()
        {
            using (var s = Start())
            {
                s.Run("click oak");
                s.Until(() => Count(Wood) == 7, 15, "wood for the bridge");
                s.Run("click bridge", "wait 0.5");
                var tasks = Service<TaskService>().taskList;
                // The bridge needs two workers, so one click gives two tasks, one for each slot.
                Assert.Equal(new[] { 0, 1 }, tasks.Select(t => t.slotIndex));
                Assert.All(tasks, t => Assert.Equal(Task.eTaskStatus.PREPARING, t.status));
                // Both slots cancelled: what the job took comes back once.
                s.Run("rclick bridge", "wait 0.2");
                // The job's 6 wood is refunded once for both slots: 1 + 6 = 7, not 13.
                Assert.Equal(7, Count(Wood));

                s.Run("click bridge", "wait 0.1");
                var bridge = Player.Resolve("bridge");
                var workers = tasks.Select(t => Service<Game.Services.WorkerManager>().GetWorkersForTask(t).Single()).ToArray();
                // Each slot's worker goes to its own entry point; the first there waits for the other.
                s.Until(() => tasks.Any(t => t.status == Task.eTaskStatus.WAITING_OTHERS), 6, "one waiting");
                // While one task waits for its partner, neither task has started work.
                Assert.DoesNotContain(tasks, t => t.status == Task.eTaskStatus.RUNNING);
                s.Until(() => tasks.All(t => t.status == Task.eTaskStatus.RUNNING), 3, "both working");
                for (int i = 0; i < 2; i++)
                    Assert.InRange(Vector2.Distance(workers[i].transform.position, bridge.GetEntryPoint(i)), 0, 0.15f);
                // The job's 6 wood is taken again once both work: 7 - 6 = 1.
                Assert.Equal(1, Count(Wood));
            }
        }
    }
}
