/*
 * Checks the worker registry during level1 play. Workers are counted through WorkerManager, each
 * registration shows up as a RegisterWorkerCmd event, and clicks are used to see which worker each
 * task takes. The first test follows the worker count from the two starting workers, through a
 * house upgrade, to the homeless villager's walk home. The second test checks which worker the oak
 * and sword tasks take and what stays free.
 */
using System.Linq;
using Example;
using Game;
using Game.Classes;
using Game.Services;
using UnityEngine;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J12: workers made by the houses, the homeless villager, the worker registry.</summary>
    public class J12_WorkersTests
    {
        const WorkerEntity.eWorkerType Worker = WorkerEntity.eWorkerType.WORKER;

        [Fact]
        public void J12_OneWorkerPerHouseLevel_VillagerWalksHome_UpgradeAddsOne()
        {
            using (var s = Start())
            {
                var workers = Service<WorkerManager>();
                // There are two registrations at the start, so exactly two workers count and
                // asking for three fails.
                Assert.Equal(2, s.Events("RegisterWorkerCmd").Count());
                Assert.True(workers.IsHaveWorkers(Worker, 2));
                Assert.False(workers.IsHaveWorkers(Worker, 3));

                s.Run("click house");
                // The upgrade to level 2 gives the house one more worker, the third in all.
                s.Until(() => workers.IsHaveWorkers(Worker, 3), 12, "the worker of the new house level");
                Assert.Equal(2, Get<LivingBuilding>("house").level);

                // The villager has no home: once the way is open (the tutorial FSM sets the bridge built)
                // it walks to the main building, and only there it is registered.
                var villager = Get<WorkerEntity>("villager");
                Assert.Equal(WorkerEntity.eWorkerStatus.BUSY, villager.workerStatus);
                Player.Resolve("bridge").SendMessage("SendMessageSetState", 2);
                s.Until(() => workers.IsHaveWorkers(Worker, 4), 15, "the villager registered");
                // The villager has stopped within 0.15 of the main building's first entry point.
                Assert.InRange(Vector2.Distance(villager.transform.position, Player.Resolve("MainBuilding").GetEntryPoint(0)), 0, 0.15f);
                Assert.Equal("event RegisterWorkerCmd worker=villager", s.Events("RegisterWorkerCmd").Last());
                s.Run("wait 0.1");
                Assert.True(villager.IsFree());
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void WorkerManager_FreeWorkersAndWorkersOfATask()
        {
            using (var s = Start())
            {
                var workers = Service<WorkerManager>();
                var first = workers.GetFreeWorker(Worker);
                Assert.Same(first, workers.GetWorker(Worker));
                s.Run("click oak");
                var task = Service<TaskService>().GetTaskForTarget(Get<ResourceRestoreable>("oak"));
                // The oak click assigns the worker that GetFreeWorker returned first, so both the
                // task and its target list only that worker.
                Assert.Equal(new[] { first }, workers.GetWorkersForTask(task));
                Assert.Equal(new[] { first }, workers.GetWorkersForTaskTarget(task.target));
                Assert.NotSame(first, workers.GetFreeWorker(Worker));
                s.Run("click sword");
                // The oak and the sword each hold one of the two workers, so none is free, though
                // workers still exist.
                Assert.False(workers.IsHaveFreeWorker(Worker));
                Assert.True(workers.IsHaveWorker(Worker));
            }
        }
    }
}
