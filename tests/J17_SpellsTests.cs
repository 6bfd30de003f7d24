/*
 * Checks the spell bar and the spell effects. Points build up, slots become available at their
 * costs, and the keys Alpha1 to Alpha3 or presses on the slots start spells, with OnSpellStarted
 * and OnSpellStopped events around each run. Each effect is measured by what it changes: oak
 * progress-bar frames for work fast, Mover speed for run fast, the timer panel and day events for
 * freeze and fast resources, and the house's worker count and the aura for the bonuses. LevelBaffs
 * swaps level_1's baffs line for one test by handing an edited config to each game scene that
 * loads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Game;
using Game.Classes;
using Game.Components;
using Game.Services;
using uFrame.Kernel;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J17: level_1's spell bar (run_fast:30, work_fast:50, freeze_time:80; one point a second) and the spells' effects.</summary>
    public class J17_SpellsTests
    {
        internal static bool Sent(string name, string ev)
        {
            // Returns true once the named object's FSM has sent the event. The tests use the
            // Kernel's AVAILABLE_* events as signals that a spell is ready.
            return Get<PlayMakerFSM>(name).SentEvents.Contains(ev);
        }

        static UISpellSlot.eState State(int slot)
        {
            return Get<UISpellSlot>("slots/slot" + slot).state;
        }

        static float Fill(string path)
        {
            return Get<Image>(path).fillAmount;
        }

        /// <summary>Frames the oak's progress bar moved in the last harvest since the mark.</summary>
        static int WorkFrames(Session s, int mark)
        {
            // Skips to the first oak progress bar shown after the mark, then counts the
            // ProgressSimplebarCmd lines up to the next hide, which are the frames of one
            // harvest's work.
            return s.Since(mark).SkipWhile(l => !l.StartsWith("event ShowSimplebarCmd target=oak")).TakeWhile(l => !l.StartsWith("event HideSimplebarCmd target=oak")).Count(l => l.StartsWith("event ProgressSimplebarCmd target=oak"));
        }

        static void Harvest(Session s)
        {
            s.Until(() => Get<ResourceRestoreable>("oak").state == ResourceRestoreable.eState.READY, 10, "the oak grown");
            s.Run("click oak");
        }

        [Fact]
        public void J17_PointsFillSlots_KeyStartsWorkFast_SlotPressStartsRunFast()
        {
            using (var s = Start())
            {
                var mark = s.Mark();
                Harvest(s);
                s.Until(() => Sent("Kernel", "AVAILABLE_RUN_FAST"), 31, "run fast ready");
                // At one point a second, run fast's 30 points come a little after 30 s, so
                // readiness is checked between 32.5 and 34.5 s.
                Assert.InRange(Time.time, 32.5, 34.5);
                // A fill of 0.3 means 30 points on a bar that 100 points fill.
                Assert.Contains("fill=0.3 ", s.Show("spell-bar/fill-bar"));
                Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "bonus_ready");
                Assert.Equal(new[] { 1f, 0f }, new[] { Fill("slot0/active"), Fill("slot1/active") });
                var normal = WorkFrames(s, mark);
                // One normal harvest takes about 90 progress frames, the baseline that is halved
                // below.
                Assert.InRange(normal, 88, 92);
                s.Run("key Alpha2");
                // Work fast costs 50, so at about 30 points its key starts nothing.
                Assert.Empty(s.Events("OnSpellStartedEvent"));

                // Work fast by its key: the points drop by 50, the slot runs down for 10 s, the oak's work takes half the time.
                s.Until(() => Sent("Kernel", "AVAILABLE_WORK_FAST"), 21, "work fast ready");
                s.Run("key Alpha2");
                var started = Time.time;
                Assert.Equal("event OnSpellStartedEvent spellType=WORK_FAST", s.Events("OnSpellStartedEvent").Single());
                // Work fast spends all 50 points and empties the bar, so run fast's slot drops
                // back to UNAVAILABLE.
                Assert.Contains("fill=0 ", s.Show("spell-bar/fill-bar"));
                s.Run("wait 0.1");
                Assert.Equal(new[] { UISpellSlot.eState.UNAVAILABLE, UISpellSlot.eState.RUNNING }, new[] { State(0), State(1) });
                mark = s.Mark();
                Harvest(s);
                s.Until(() => s.Since(mark).Any(l => l.StartsWith("event HideSimplebarCmd target=oak")), 9, "the fast harvest");
                // Under work fast the harvest takes half the normal frames, within 2.
                Assert.InRange(WorkFrames(s, mark), normal / 2 - 2, normal / 2 + 2);
                Assert.InRange(Fill("slot1/active"), 0.1f, 0.9f);
                s.Until(() => s.Events("OnSpellStoppedEvent").Any(), 10, "work fast over");
                // Work fast lasts 10 s; the range of 9.9 to 10.2 allows for frame steps.
                Assert.InRange(Time.time - started, 9.9, 10.2);
                Assert.Equal(UISpellSlot.eState.UNAVAILABLE, State(1));

                // Run fast by a press on its slot: the busy worker on the way runs at 2 x 1.5.
                s.Until(() => State(0) == UISpellSlot.eState.AVAILABLE, 31, "run fast ready again");
                Harvest(s);
                s.Run("wait 0.3");
                var mover = Service<WorkerManager>().GetWorkersForTaskTarget(Get<ResourceRestoreable>("oak")).Single().GetComponent<Mover>();
                Assert.Equal(2f, mover.speed);
                s.Run("press slots/slot0");
                Assert.Equal("event OnSpellStartedEvent spellType=RUN_FAST", s.Events("OnSpellStartedEvent").Last());
                // The worker's speed of 2 becomes 3 (2 × 1.5) as soon as run fast starts.
                Assert.Equal(3f, mover.speed);
                s.Until(() => s.Events("OnSpellStoppedEvent").Count() == 2, 11, "run fast over");
                Assert.True(mover.speed <= 2f);
                Assert.Empty(Host.Errors);
            }
        }

        /// <summary>The spells level_1 does not offer, started as the debug console's `ss` command does.</summary>
        [Fact]
        public void J17_Effects_FreezeTime_FastResources_BonusWorker_BagBonus()
        {
            using (var s = LevelFlow.Open(eGameMode.CHALLENGE).Begin())
            {
                var spells = Service<SpellService>();
                spells.StartSpell(eSpellType.FREEZE_TIME);
                var clock = s.Show("level-time-panel/fill");
                s.Run("wait 9.5");
                // For 9.5 s of freeze the panel's fill is unchanged and no day passes; 2 s later
                // it has moved.
                Assert.Equal(clock, s.Show("level-time-panel/fill"));
                Assert.True(Get<Animator>("level-time-panel/freeze").GetBool("isWorking"));
                Assert.Empty(s.Events("DayLeftEvent"));
                s.Run("wait 2");
                Assert.NotEqual(clock, s.Show("level-time-panel/fill"));

                // Fast resources: the day timer runs twice as fast (the next day after 5 s, not 10).
                s.Until(() => s.Events("DayLeftEvent").Any(), 10, "a day");
                spells.StartSpell(eSpellType.FAST_RESOURCES_OUTPUT);
                Assert.Contains(s.Lines, l => l.StartsWith("event PlayFXCmd fxName=\"fx-resources-fast\"") && l.Contains("owner=farm"));
                s.Run("wait 5.2");
                Assert.Equal(2, s.Events("DayLeftEvent").Count());

                // Bonus worker: one more worker in the house while it runs. Bag bonus: the aura of a worker carrying home.
                var house = Get<LivingBuilding>("house");
                spells.StartSpell(eSpellType.BONUS_WORKER);
                // The house normally holds one worker; the bonus makes two while it runs.
                Assert.Equal(2, Object.FindObjectsOfType<WorkerEntity>().Count(w => w.home == house));
                spells.StartSpell(eSpellType.BAG_BONUS);
                s.Run("click oak", "wait 0.5");
                var worker = Service<WorkerManager>().GetWorkersForTaskTarget(Get<ResourceRestoreable>("oak")).Single();
                // The aura is off on the way out, turns on while the worker carries wood, and goes
                // off once the wood is home.
                Assert.False(worker.fx_Aura.IsEmissionEnabled());
                s.Until(() => worker.fx_Aura.IsEmissionEnabled(), 9, "the aura while carrying");
                s.Until(() => Count(Resource.eType.WOOD) == 7, 5, "the wood home");
                s.Run("wait 0.1");
                Assert.False(worker.fx_Aura.IsEmissionEnabled());
                s.Until(() => s.Events("OnSpellStoppedEvent").Any(l => l.EndsWith("BONUS_WORKER")), 15, "bonus worker over");
                s.Run("wait 0.1");
                // Once BONUS_WORKER stops, the house is back to one worker.
                Assert.Equal(1, Object.FindObjectsOfType<WorkerEntity>().Count(w => w.home == house));
                Assert.Empty(Host.Errors);
            }
        }

        /// <summary>Until disposed, the levels loaded have these baffs (their config otherwise level_1's).</summary>
        static System.IDisposable LevelBaffs(string baffs)
        {
            var path = Path.GetTempFileName();
            // In a temp copy of levelbalance.ini, every line's text from "baffs = " to the end of
            // the line is replaced. Only the level_1 section is kept, so the temp file can be
            // deleted at once.
            File.WriteAllText(path, Regex.Replace(File.ReadAllText(PathUtils.GetPath("data/config/levelbalance.ini")), "baffs = .*", "baffs = " + baffs));
            var config = IniDataAcessor.Load(path).GetSection("level_1");
            File.Delete(path);
            var settings = Service<LevelSettingsService>();
            // Each GameScene instantiated while this subscription lives gets that section as its
            // level config. The IDisposable returned is the subscription itself.
            return uFrameKernel.Instance.OnEvent<SceneLoaderEvent>().Where(e => e.State == SceneState.Instantiated && e.SceneRoot is GameScene).Subscribe(e => settings.levelConfig = config);
        }

        [Fact]
        public void SecondLevel_BaffsReplaced_NoneDisablesItsSlot_BadCostIsFree_NotReadyStartIgnored()
        {
            using (var s = Start())
            using (LevelBaffs("none,work_fast:abc,bag_bonus:20"))
            {
                var mark = s.Mark();
                // The replacement applies from this second load on; the first level started with
                // its normal config.
                s.Run("load level1", "wait 1").Begin().Run("wait 0.5");
                // "none" leaves slot 0 unannounced, "abc" as a cost gives WORK_FAST 0 points, and
                // bag bonus keeps its 20.
                Assert.Equal(new[] { "event UISpellSlotPositionChange index=1 points=0 type=WORK_FAST", "event UISpellSlotPositionChange index=2 points=20 type=BAG_BONUS" },
                    s.Since(mark).Where(l => l.StartsWith("event UISpellSlotPositionChange")));
                Assert.StartsWith("show slots/slot0: inactive", s.Show("slots/slot0"));
                Assert.Contains("image=bag_bonus_on ", s.Show("slot2/active"));
                Assert.Contains("text=\"" + TR._("ui.bonus6") + "\"", s.Show("slot2/hint/Text"));
                Assert.Equal(UISpellSlot.eState.AVAILABLE, State(1));
                // The free spell is available at once, while bag bonus waits for 20 points.
                Assert.Equal(UISpellSlot.eState.UNAVAILABLE, State(2));

                mark = s.Mark();
                s.Run("key Alpha1", "key Alpha3", "press slots/slot2");
                // Key 1 hits the disabled slot, and key 3 and the slot press ask for a spell not
                // yet affordable, so none of them starts a spell.
                Assert.DoesNotContain(s.Since(mark), l => l.StartsWith("event OnSpellStartedEvent"));
                s.Run("key Alpha2");
                Assert.Equal("event OnSpellStartedEvent spellType=WORK_FAST", s.Since(mark).Single(l => l.StartsWith("event OnSpellStartedEvent")));
                s.Until(() => State(2) == UISpellSlot.eState.AVAILABLE, 21, "bag bonus ready");
                s.Run("key Alpha3");
                Assert.Equal("event OnSpellStartedEvent spellType=BAG_BONUS", s.Events("OnSpellStartedEvent").Last());
            }
        }

        [Fact]
        public void SpellsEndingTogether_OneStopsPerFrame()
        {
            using (var s = Start())
            {
                // A gold fish catch's points fill the bar; then 1, 2 and 3 pressed together.
                Publish(new PushPointsEvent { points = 100 });
                s.Run("wait 0.1");
                // Keys 1 and 2 are pressed through the host and key 3 by the session command, so
                // the three spells start together.
                Host.KeyDown(KeyCode.Alpha1);
                Host.KeyDown(KeyCode.Alpha2);
                s.Run("key Alpha3");
                Assert.Equal(3, s.Events("OnSpellStartedEvent").Count());
                var stops = new List<int>();
                // Runs up to 330 steps of 0.03 s until three stops are seen, recording how many
                // OnSpellStoppedEvent lines each step holds.
                for (int i = 0; i < 330 && stops.Sum() < 3; i++)
                {
                    var mark = s.Mark();
                    s.Run("wait 0.03");
                    stops.Add(s.Since(mark).Count(l => l.StartsWith("event OnSpellStoppedEvent")));
                }
                // After the leading zeros there must be exactly three steps with one stop each, so
                // no step saw two spells stop.
                Assert.Equal(new[] { 1, 1, 1 }, stops.SkipWhile(n => n == 0));
            }
        }
    }
}
