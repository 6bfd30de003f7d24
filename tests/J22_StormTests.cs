/*
 * Checks level_1's blizzard timing and what it does to the farm. Each storm first plays its FX,
 * and StartSnowStormEvent follows about 2 s later. BuildFarm marks the bridge built, waits for
 * three workers and has them build the farm to level 1, so a later storm finds a producing
 * building to freeze. While the farm is frozen its ice shows and days pass with no food. Taps
 * count tapCount down, and the third tap clears the ice. A repeated storm on a frozen farm adds no
 * taps, and reloading the level restarts the storm clock.
 */
using System.Linq;
using Example;
using Assets.Game.Services;
using Game;
using Game.Classes;
using Game.Services;
using UnityEngine;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J22: level_1's storms (the first after 20 s, 15 s long, then a pause of 40-60 s; 3 taps break the ice) over the farm.</summary>
    public class J22_StormTests
    {
        /// <summary>
        /// Counts blizzard FX lines logged after the given mark, or over the whole log when mark is
        /// 0.
        /// </summary>
        static int Storms(Session s, int mark = 0)
        {
            return s.Since(mark).Count(l => l.StartsWith("event PlayFXCmd fxName=\"fx-blizzard-storm\""));
        }

        static string Ice(Session s)
        {
            // Takes the third space-separated word of the Show line, so show farm/level1/ice:
            // active gives active.
            return s.Show("farm/level1/ice").Split(' ')[2];
        }

        /// <summary>The tutorial FSM sets the bridge built; with the villager home, three workers build the farm.</summary>
        static ProducingBuilding BuildFarm(Session s)
        {
            // Sets the bridge to built through the same message the tutorial FSM sends.
            Player.Resolve("bridge").SendMessage("SendMessageSetState", 2);
            s.Until(() => Service<WorkerManager>().IsHaveWorkers(WorkerEntity.eWorkerType.WORKER, 3), 20, "the villager home");
            s.Run("click farm");
            var farm = Get<ProducingBuilding>("farm");
            s.Until(() => farm.level == 1, 30, "the farm built");
            return farm;
        }

        [Fact]
        public void J22_Storm_StartsStopsComesBack_FreezesTheProducingFarm_TapsBreakTheIce()
        {
            using (var s = Start())
            {
                s.Until(() => Storms(s) == 1, 17, "the first storm");
                // The first storm's FX plays at about 20 s.
                Assert.InRange(Time.time, 19.9, 20.2);
                Assert.Empty(s.Events("StartSnowStormEvent"));
                s.Until(() => s.Events("StartSnowStormEvent").Any(), 2.1f, "the storm event two seconds on");
                Assert.True(J17_SpellsTests.Sent("Kernel", "STORM_STARTED"));
                // The broken farm does not produce: no ice.
                Assert.Equal("inactive", Ice(s));
                s.Until(() => s.Events("StopSnowStormEvent").Any(), 13.1f, "the storm over");
                var stopped = Time.time;
                Assert.InRange(stopped, 34.9, 35.3);
                Assert.True(J17_SpellsTests.Sent("Kernel", "STORM_STOPPED"));

                var farm = BuildFarm(s);
                // Gives at most 61 s of pause in total, less the time already spent building the
                // farm since the first storm stopped.
                s.Until(() => Storms(s) == 2, 61 - (Time.time - stopped), "the next storm");
                Assert.InRange(Time.time - stopped, 40, 60.1);
                s.Until(() => s.Events("StartSnowStormEvent").Count() == 2, 2.1f, "the second storm event");
                Assert.Equal("active", Ice(s));
                var food = Count(Resource.eType.FOOD);
                var days = s.Events("DayLeftEvent").Count();
                // Waits up to 10.1 s for the next day to pass while the farm is frozen. The food
                // count must stay unchanged.
                s.Until(() => s.Events("DayLeftEvent").Count() > days, 10.1f, "a frozen day");
                Assert.Equal(food, Count(Resource.eType.FOOD));

                s.Run("click farm", "click farm");
                // Two of the three taps leave the ice in place, with 1 tap still needed.
                Assert.Equal(new object[] { "active", 1 }, new object[] { Ice(s), farm.tapCount });
                s.Run("click farm");
                Assert.Equal("inactive", Ice(s));
                Assert.Equal(3, s.Events("PlayFXCmd").Count(l => l.Contains("fx-ice-hit")));
                s.Until(() => s.Events("DayLeftEvent").Count() > days + 1, 10.1f, "a day after the thaw");
                // The first day after the thaw adds 2 food.
                Assert.Equal(food + 2, Count(Resource.eType.FOOD));
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void Storm_OnAFrozenFarm_AddsNoTaps()
        {
            using (var s = Start())
            {
                s.Until(() => s.Events("StartSnowStormEvent").Any(), 23, "the first storm");
                var farm = BuildFarm(s);
                // What the next storms send: the first freezes, one tap, the second adds nothing.
                Publish(new StartSnowStormEvent { tapCount = 3 });
                s.Run("click farm");
                // The second storm on a farm that is already frozen keeps its 2 remaining taps
                // instead of resetting to 3.
                Publish(new StartSnowStormEvent { tapCount = 3 });
                Assert.Equal(2, farm.tapCount);
                s.Run("click farm", "click farm");
                Assert.Equal("inactive", Ice(s));
            }
        }

        [Fact]
        public void SecondLevel_StormTimersStartOver()
        {
            using (var s = Start())
            {
                s.Until(() => s.Events("StartSnowStormEvent").Any(), 23, "a storm on");
                var mark = s.Mark();
                // The load time, measured from while a storm is still on.
                var left = Time.time;
                s.Run("load level1", "wait 1").Begin();
                s.Until(() => Storms(s, mark) == 1, 21, "the first storm of the new level");
                // The new level's first storm comes 20 s after the reload, not at the old level's
                // schedule.
                Assert.InRange(Time.time - left, 19.9, 20.3);
                // The old level's storm never reports that it stopped.
                Assert.DoesNotContain(s.Since(mark), l => l.StartsWith("event StopSnowStormEvent"));
            }
        }
    }
}
