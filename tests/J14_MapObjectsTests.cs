/*
 * Exercises one map object of each kind in level1 by clicks or direct calls. It then checks the
 * object's state, the events recorded and which sprites are shown. Shown reads the names of the
 * active sprite renderers under an object, which tells one stage's art from another. Several tests
 * set the bridge as built by message, so the objects behind it can be reached without harvesting
 * wood first.
 */
using System.Linq;
using Example;
using Game;
using Game.Classes;
using Game.Services;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J14: one map object of every kind in level1, each doing what its class says.</summary>
    public class J14_MapObjectsTests
    {
        static string Shown(string name)
        {
            // GetComponentsInChildren without includeInactive skips inactive objects, so only the
            // art in view is listed, joined by commas.
            return string.Join(",", Player.Resolve(name).GetComponentsInChildren<SpriteRenderer>().Select(r => r.name));
        }

        [Fact]
        public void J14_WellFirst_ThenFire()
        {
            using (var s = Start())
            {
                s.Run("click fire");
                Assert.Equal(TR._("hint.default.requirewell"), s.LastRefusal());
                // The fire is refused before any task exists, so no TASK_CREATED is counted.
                Assert.DoesNotContain(s.Events("AchievementCounterEvent"), l => l.Contains("TASK_CREATED"));
                s.Run("click well");
                s.Until(() => Get<ResourceRepairable>("well").level == 1, 10, "the well built");
                s.Run("click fire");
                s.Until(() => Get<FireEntity>("fire").level == 1, 10, "the fire lit");
                // Once the fire is lit, only its level1 sprite is active.
                Assert.Equal("level1", Shown("fire"));
                Assert.Contains("event AchievementCounterEvent ev=\"TASK_COMPLETE_FIRE\" count=1", s.Lines);
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J14_SwordFetched_ArmedWorkerDrivesTheWolfAway()
        {
            using (var s = Start())
            {
                s.Run("click wolf");
                Assert.Equal(TR._("game.message.nosword"), s.LastRefusal());
                s.Run("click sword");
                var fsm = Get<PlayMakerFSM>("sword");
                // The FSM's ON_RESOURCE_TASK_FINISHED event marks the fetch as done, and the sword
                // object is inactive after it.
                s.Until(() => fsm.SentEvents.Contains("ON_RESOURCE_TASK_FINISHED"), 8, "the sword fetched");
                Assert.False(Player.Resolve("sword").activeSelf);
                // The sword's graph has armed the workers; the bridge set built (J13 builds it by clicks).
                Player.Resolve("bridge").SendMessage("SendMessageSetState", 2);
                s.Run("click wolf");
                // The wolf task takes 3 of the level's 5 food when it starts.
                Assert.Equal(2, Count(Resource.eType.FOOD));
                s.Until(() => !Player.Resolve("wolf").activeSelf, 12, "the wolf gone");
                Assert.Single(s.Events("AchievementUnlockedEvent"), l => l.Contains("wolf_hunter"));
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J14_BehindTheBridge_Stones_GoldUpTheLadder_FarmThroughTheTunnel()
        {
            using (var s = Start())
            {
                Player.Resolve("bridge").SendMessage("SendMessageSetState", 2);
                // Step entity: one stone per step, then gone.
                s.Run("click stones");
                s.Until(() => Count(Resource.eType.STONE) == 1, 12, "the first stone");
                // After the first step only the "small" sprite is active.
                Assert.Equal("small", Shown("stones"));
                s.Run("click stones");
                s.Until(() => Count(Resource.eType.STONE) == 2, 12, "the second stone");
                Assert.False(Player.Resolve("stones").activeSelf);

                // The worker climbs the ladder to the gold, which flies to him when taken.
                s.Run("click gold");
                var gold = Get<ResourceMapEntityFlying>("gold");
                var worker = Service<WorkerManager>().GetWorkersForTaskTarget(gold).Single();
                // isOnLadder must turn true on the way, which shows the path to the gold runs over
                // the ladder.
                s.Until(() => worker.isOnLadder, 10, "climbing");
                s.Until(() => gold.isLerpState, 8, "the gold flying");
                var from = gold.transform.position;
                s.Run("wait 0.2");
                // A positive dot product between the gold's movement and the direction to the
                // worker means the gold is moving towards him.
                Assert.True(Vector2.Dot(gold.transform.position - from, worker.transform.position - from) > 0, "towards the worker");
                // One taking brings 2 gold home, and the gold object is deactivated afterwards.
                s.Until(() => Count(Resource.eType.GOLD) == 2, 15, "the gold at home");
                Assert.False(gold.gameObject.activeSelf);

                // The farm takes three workers (the villager is home by now); they cross the tunnel in one step.
                Assert.True(Service<WorkerManager>().IsHaveWorkers(WorkerEntity.eWorkerType.WORKER, 3));
                s.Run("click farm");
                var farm = Get<ProducingBuilding>("farm");
                var workers = Object.FindObjectsOfType<WorkerEntity>();
                var jump = 0f;
                // Runs steps of 0.03 s, at most 600 of them (18 s), until the farm reaches level
                // 1. jump keeps the largest distance any worker moved within a single step.
                for (int i = 0; i < 600 && farm.level == 0; i++)
                {
                    var before = workers.Select(w => w.transform.position).ToArray();
                    s.Run("wait 0.03");
                    jump = Mathf.Max(jump, workers.Select((w, k) => Vector2.Distance(w.transform.position, before[k])).Max());
                }
                Assert.Equal(1, farm.level);
                // A move of more than 3 units within one 0.03 s step is the tunnel crossing, not
                // walking.
                Assert.True(jump > 3, "through the tunnel");
                var food = Count(Resource.eType.FOOD);
                var days = s.Events("DayLeftEvent").Count();
                s.Until(() => s.Events("DayLeftEvent").Count() > days, 10, "a day");
                // One day of the built farm adds 2 food.
                Assert.Equal(food + 2, Count(Resource.eType.FOOD));
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J14_MainBuildingFlag_RoofRemoved()
        {
            using (var s = Start())
            {
                Assert.True(Player.Resolve("MainBuilding/level1/start-flag").activeSelf);
                // The tutorial's FSM_RemoveRoof on the house roof: it fades out over a second, then is hidden.
                var action = new FSM_RemoveRoof();
                action.go.Value = Player.Resolve("roof");
                action.OnEnter();
                s.Run("wait 0.5");
                // At 0.5 s the material's _CutOff lies between 0.3 and 0.7, midway through the
                // fade. By 1.1 s the roof is inactive.
                Assert.InRange(Get<SpriteRenderer>("roof").material.GetFloat("_CutOff"), 0.3f, 0.7f);
                s.Run("wait 0.6");
                Assert.False(Player.Resolve("roof").activeSelf);
            }
        }

        [Fact]
        public void Restoreable_RegrowsAfterItsRestoreTime()
        {
            using (var s = Start())
            {
                var oak = Get<ResourceRestoreable>("oak");
                s.Run("click oak");
                s.Until(() => oak.state == ResourceRestoreable.eState.RESTORE, 10, "harvested");
                s.Run("wait 0");
                Assert.Equal("stump", Shown("oak"));
                Assert.False(oak.IsWorkAvailable());
                s.Run("wait 7.8");
                // At 7.8 s the oak is still regrowing and shows the sapling. By 8.2 s it is READY
                // and shows the grown tree.
                Assert.Equal(ResourceRestoreable.eState.RESTORE, oak.state);
                Assert.Equal("sapling", Shown("oak"));
                s.Run("wait 0.4");
                Assert.Equal(ResourceRestoreable.eState.READY, oak.state);
                Assert.Equal("grown", Shown("oak"));

                // With no regrowth time it is ready again at once.
                oak.restoreTime = 0;
                var wood = Count(Resource.eType.WOOD);
                s.Run("click oak");
                s.Until(() => Count(Resource.eType.WOOD) > wood, 20, "harvested again");
                // The READY check comes right after the wood is home, with no wait for regrowth.
                Assert.Equal(ResourceRestoreable.eState.READY, oak.state);
                Assert.Equal("grown", Shown("oak"));
            }
        }

        [Fact]
        public void Repairable_StagesFromConfig_LastLeavesThePath()
        {
            using (var s = Start())
            {
                var bridge = Get<ResourceRepairable>("bridge");
                Assert.Equal("level0", Shown("bridge"));
                Assert.Equal(6, bridge.GetRequire()[0].Count);
                Assert.Equal(2, bridge.GetWorkerCount());
                // Calling OnTaskFinished directly advances one stage per call, with no task or
                // worker involved.
                bridge.OnTaskFinished();
                Assert.Equal("level1", Shown("bridge"));
                Assert.Equal(2, bridge.GetRequire()[0].Count);
                Assert.Equal(1, bridge.GetWorkerCount());
                Assert.True(bridge.IsWorkAvailable());
                // A middle stage keeps the bridge's path link; only the last stage removes it.
                Assert.DoesNotContain("event PathRemoveObjectLinkCmd target=bridge", s.Lines);
                bridge.OnTaskFinished();
                Assert.Equal("level2", Shown("bridge"));
                // At the last stage the bridge requires nothing more and offers no work.
                Assert.Empty(bridge.GetRequire());
                Assert.False(bridge.IsWorkAvailable());
                Assert.Contains("event AchievementCounterEvent ev=\"BRIDGE_BUILDED\" count=1", s.Lines);
                Assert.Contains("event PathRemoveObjectLinkCmd target=bridge", s.Lines);
            }
        }
    }
}
