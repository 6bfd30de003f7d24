/*
 * Checks the feedback level1 shows the player, one behaviour per test: hint panel texts and
 * colours, hover outlines, task markers and progress bars, float labels, pooled effects, path
 * footprints with a barrier arrow, and sprite pulses. Each test drives the level through session
 * commands such as hover, click and wait, or publishes commands directly. It then reads the
 * objects on screen with Shown, which counts only active copies. Several tests also check that a
 * released pooled copy comes back as the same instance rather than a new one.
 */
using System.Linq;
using Example;
using Game;
using Game.Classes;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J24: what the player sees react in level1: hints, outlines, markers, bars, float labels, effects, arrows, footprints, pulses.</summary>
    public class J24_FeedbackTests
    {
        const Resource.eType Wood = Resource.eType.WOOD;

        /// <summary>The pooled copies on screen now (released ones and the prototypes are inactive).</summary>
        static T[] Shown<T>() where T : Object
        {
            // FindObjectsOfType skips inactive objects, so a count here drops to zero as soon as a
            // copy is released to its pool.
            return Object.FindObjectsOfType<T>();
        }

        static string TextOf(string path)
        {
            return Get<Text>(path).text;
        }

        static float Flash(string path)
        {
            // The sprite's _Flash material value is how these tests measure a pulse: 0 at rest and
            // rising while it flashes.
            return Get<SpriteRenderer>(path).material.GetFloat("_Flash");
        }

        [Fact]
        public void J24_HoverTree_HintPanelAndOutline_GoneWhenLeft()
        {
            using (var s = Start())
            {
                var oak = Get<ResourceRestoreable>("oak");
                s.Run("hover oak");
                Assert.True(Player.Resolve("hint-panel").activeInHierarchy);
                Assert.Equal(TR._("resource.tree.header"), TextOf("hint-panel/header"));
                Assert.Equal(TR._("resource.tree.description"), TextOf("hint-panel/description"));
                Assert.Equal(TR._("resource.tree.produce"), TextOf("hint-panel/produce/Text"));
                // The oak's hint offers 2 wood per harvest.
                Assert.Equal("2", TextOf("hint-panel/produce/slot0/count"));
                Assert.Equal("Icons/SimpleResources/wood", Get<Image>("hint-panel/produce/slot0/icon").sprite.name);
                // A tree needs nothing, so the require row stays hidden.
                Assert.False(Player.Resolve("hint-panel/require").activeSelf);
                var outline = Shown<OutlineHintEntity>().Single();
                Assert.Same(oak, outline.target);
                Assert.Equal(oak.GetOutlineHintPosition(), outline.transform.position);
                Assert.Equal(outline.availableSprite, outline.GetComponent<SpriteRenderer>().sprite);

                // These tests hover the point 0 5 to leave every object, and both the panel and
                // the outline go.
                s.Run("hover 0 5");
                Assert.False(Player.Resolve("hint-panel").activeInHierarchy);
                Assert.Empty(Shown<OutlineHintEntity>());
                // Released copies are fetched again: hovering once more brings back the same outline.
                s.Run("hover oak");
                // Same, not merely equal, proves that the pool handed back the released outline.
                Assert.Same(outline, Shown<OutlineHintEntity>().Single());
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J24_BridgeWithoutWood_RedHint_MissingWoodRed_ProducersPulse()
        {
            using (var s = Start())
            {
                // The oak does not flash before anything asks for wood.
                Assert.Equal(0f, Flash("oak/grown"));
                s.Run("hover bridge", "click bridge");
                var header = Get<Text>("hint-panel/header");
                Assert.Equal(TR._("game.message.noresources"), header.text);
                // Checking the channels accepts any strong red rather than one exact colour.
                Assert.True(header.color.r > 0.7f && header.color.g < 0.1f);
                Assert.False(Player.Resolve("hint-panel/description").activeSelf);
                Assert.False(Player.Resolve("hint-panel/produce").activeSelf);
                // 6 wood needed, 5 in stock: the wood is listed, in red.
                Assert.Equal("6", TextOf("hint-panel/require/slot0/count"));
                Assert.Equal(Color.red, Get<Text>("hint-panel/require/slot0/count").color);
                // The bridge needs one resource only, so the second slot stays off.
                Assert.False(Player.Resolve("hint-panel/require/slot1").activeSelf);
                // The oak yields wood: it flashes, then fades back.
                Assert.True(Flash("oak/grown") > 0.15f);
                s.Run("wait 2");
                // After 2 s the flash has faded below 0.05 from above 0.15.
                Assert.True(Flash("oak/grown") < 0.05f);
                // The refused click spends nothing, so the stock is still 5.
                Assert.Equal(5, Count(Wood));
            }
        }

        [Fact]
        public void J24_TaskMarkerWhilePending_BarWhileWorking_BothGone_WoodFloatsHome()
        {
            using (var s = Start())
            {
                var well = Get<ResourceRepairable>("well");
                // Hovering away after the click keeps the well's hint out of the counts that
                // follow.
                s.Run("click well", "hover 0 5");
                var marker = Shown<TaskMarkerEntity>().Single();
                Assert.Same(well, marker.target);
                Assert.Equal(well.GetTaskMarkerPosition(), marker.transform.position);
                // While the task is pending only the marker shows; the bar waits for the work to
                // begin.
                Assert.Empty(Shown<SimplebarEntity>());

                var task = Service<TaskService>().GetTaskForTarget(well);
                s.Until(() => task.status == Task.eTaskStatus.RUNNING, 8, "the work begun");
                // A further 0.1 s lets the marker be swapped for the bar after the status changes.
                s.Run("wait 0.1");
                Assert.Empty(Shown<TaskMarkerEntity>());
                var bar = Shown<SimplebarEntity>().Single();
                Assert.Same(well, bar.target);
                var fill = bar.fill.fillAmount;
                s.Run("wait 0.5");
                // Over 0.5 s of work the fill rises by more than 0.15.
                Assert.True(bar.fill.fillAmount > fill + 0.15f);
                s.Until(() => well.level == 1, 5, "the well built");
                Assert.Empty(Shown<TaskMarkerEntity>());
                Assert.Empty(Shown<SimplebarEntity>());

                // The oak's wood brought home rises there as a float label, then goes.
                s.Run("click oak", "hover 0 5");
                // Wood reaching 6 marks the oak's harvest as brought home.
                s.Until(() => Count(Wood) == 6, 15, "the wood home");
                var label = Shown<FloatResourceEntity>().Single();
                Assert.Equal("2", label.GetComponentInChildren<Text>().text);
                // The label starts fully opaque.
                Assert.Equal(1f, label.GetComponent<CanvasGroup>().alpha);
                var y = label.transform.position.y;
                s.Run("wait 0.5");
                // Half a second later it has risen.
                Assert.True(label.transform.position.y > y);
                s.Run("wait 1.2");
                // 1.7 s after arriving it has been released.
                Assert.Empty(Shown<FloatResourceEntity>());
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J24_BridgeRepaired_FloatTextAndRepairEffect_ThenReleased()
        {
            using (var s = Start())
            {
                var bridge = Get<ResourceRepairable>("bridge");
                // The 3 extra wood keep both repair stages from being refused for lack of wood.
                Publish(new PushResourcesCmd { resources = new[] { new Resource(Wood, 3) } });
                s.Run("click bridge", "hover 0 5");
                s.Until(() => bridge.level == 1, 15, "the first stage");
                // Reaching the first stage shows no float text; only the finished repair does.
                Assert.Empty(Shown<FloatTextEntity>());
                s.Run("click bridge", "hover 0 5");
                s.Until(() => bridge.level == 2, 15, "the bridge repaired");
                var text = Shown<FloatTextEntity>().Single();
                Assert.Equal(TR._("obstacle.bridge0.repaired"), text.GetComponentInChildren<Text>().text);
                var fx = Shown<FXEntity>().Single(f => f.name == "fx-repairs");
                // The effect is placed at the bridge's FX point.
                Assert.Equal(bridge.GetFXPosition(), fx.transform.position);
                // A burst played without a timeout is released once it stops playing.
                s.Run("wait 1.6");
                // By 1.6 s the burst has finished and has been released.
                Assert.DoesNotContain(Shown<FXEntity>(), f => f.name == "fx-repairs");
                Assert.Empty(Shown<FloatTextEntity>());
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J24_EffectTimeout_Released_StopFxReleasesOnlyThatOwner()
        {
            using (var s = Start())
            {
                var oak = Get<ResourceRestoreable>("oak");
                var well = Get<ResourceRepairable>("well");
                // Pooled effects only, and not the level's own (the gold fish's splash).
                var pool = Player.Resolve("Kernel/fx").transform;
                // Filtering by parent keeps only the pooled copies under Kernel/fx, and the name
                // filter drops the gold fish's splash.
                System.Func<FXEntity[]> played = () => Shown<FXEntity>().Where(f => f.transform.parent == pool && f.name != "fx-gold-fish").ToArray();
                Publish(new PlayFXCmd { fxName = "fx-blizzard-storm", timeout = 1 });
                Publish(new PlayFXCmd { fxName = "fx-icon-loop", owner = oak });
                Publish(new PlayFXCmd { fxName = "fx-resources-fast", owner = oak });
                Publish(new PlayFXCmd { fxName = "fx-icon-loop", owner = well });
                // The timed storm plus three owned loops: all four play at once.
                Assert.Equal(4, played().Length);
                s.Run("wait 0.8");
                // With a 1 s timeout the storm is still there at 0.8 s and gone by 1.2 s.
                Assert.Contains(played(), f => f.name == "fx-blizzard-storm");
                s.Run("wait 0.4");
                // The looping storm goes at its timeout; looping effects without one stay until stopped.
                Assert.DoesNotContain(played(), f => f.name == "fx-blizzard-storm");
                s.Run("wait 2");
                // The three loops without a timeout are still playing 3.2 s in.
                Assert.Equal(3, played().Length);

                // Stopping the oak removes both of its effects, leaving only the well's.
                Publish(new StopFxCmd { owner = oak });
                Assert.Same(well, played().Single().owner);
                Publish(new StopFxCmd { owner = well });
                Assert.Empty(played());
                // Released effects are played again from the pool, not copied anew.
                var copies = pool.childCount;
                Publish(new PlayFXCmd { fxName = "fx-icon-loop", owner = oak });
                Assert.Equal(copies, pool.childCount);
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J24_TargetBehindBlockedPath_FootprintsAndArrowOnBarrier()
        {
            using (var s = Start())
            {
                var bridge = Get<ResourceRepairable>("bridge");
                // The stones lie behind the broken bridge, so the click is refused with the
                // no-path message.
                s.Run("hover stones", "click stones");
                Assert.Equal(TR._("game.message.nopath"), TextOf("hint-panel/header"));
                var arrow = Shown<Entity>().Single(e => e.name == "arrow");
                // The arrow marks the barrier, the bridge, at its hint position.
                Assert.Equal(bridge.GetHintPosition(), arrow.transform.position);

                // Footprints along the refused path appear one after another.
                System.Func<int> visible = () => Shown<FootstepEntity>().Count(f => f.GetComponent<SpriteRenderer>().color.a > 0);
                var steps = Shown<FootstepEntity>().Length;
                // More than 5 footprints are laid out at once, but they are revealed in order.
                Assert.True(steps > 5);
                var early = visible();
                s.Run("wait 0.4");
                // After 0.4 s more are visible, but not yet all of them.
                Assert.True(visible() > early);
                Assert.True(visible() < steps);
                s.Run("wait 2");
                // The arrow is gone 2.4 s after the refusal, and the footprints by 4.4 s.
                Assert.DoesNotContain(Shown<Entity>(), e => e.name == "arrow");
                s.Run("wait 2");
                Assert.Empty(Shown<FootstepEntity>());
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J24_GoalRowHover_PulsesItsTargets()
        {
            using (var s = Start())
            {
                s.Run("hover ui-goals/goal(Clone)");
                // Hovering the goal row pulses the oak, which produces the goal's wood.
                Assert.True(Flash("oak/grown") > 0.3f);
                // While the pointer stays, the wood producer pulses again every second.
                var samples = Enumerable.Range(0, 22).Select(i => { s.Run("wait 0.1"); return Flash("oak/grown"); }).ToArray();
                // A rise of more than 0.1 between two samples in a row shows that a new pulse
                // started.
                Assert.Contains(Enumerable.Range(1, 21), i => samples[i] > samples[i - 1] + 0.1f);
                // Between pulses the flash stays at 0.2 or above while the pointer stays.
                Assert.True(samples.Min() >= 0.2f);
                s.Run("hover 0 5");
                // Moving off the row lets the flash fade.
                Assert.True(Flash("oak/grown") < 0.2f);
            }
        }

        [Fact]
        public void OneHintPerTarget_HideForAnotherTargetKeepsIt()
        {
            using (var s = Start())
            {
                var oak = Get<ResourceRestoreable>("oak");
                var well = Get<ResourceRepairable>("well");
                Publish(new ShowHintCmd { target = oak });
                Publish(new ShowHintCmd { target = well });
                // Hiding the oak's hint after the well's was shown must not close the well's.
                Publish(new HideHintCmd { target = oak });
                Assert.True(Player.Resolve("hint-panel").activeInHierarchy);
                // The panel now shows the well's header.
                Assert.Equal(well.GetHeader(), TextOf("hint-panel/header"));
                Publish(new HideHintCmd { target = well });
                Assert.False(Player.Resolve("hint-panel").activeInHierarchy);
            }
        }

        [Fact]
        public void MarkerAndOutlineShownWhenTheLevelIsLeft_Released_ReusedNextLevel()
        {
            using (var s = Start())
            {
                // Leaves a task marker on the oak and an outline on the well as the level is left.
                s.Run("click oak", "hover well");
                var marker = Shown<TaskMarkerEntity>().Single();
                Assert.Single(Shown<OutlineHintEntity>());
                // Loading the main menu releases both.
                s.Run("load mainmenu", "wait 1");
                Assert.Empty(Shown<TaskMarkerEntity>());
                Assert.Empty(Shown<OutlineHintEntity>());
                s.Run("hover 0 5", "load level1", "wait 2");
                // Replays the level's opening: closing the briefing, then clicking the start
                // panel.
                s.Run("press ui-briefing-panel/window/close", "wait 1", "click 640 360", "wait 0.5", "click oak", "hover 0 5");
                // The marker from before the reload is handed out again, so the pool lives on
                // across levels.
                Assert.Same(marker, Shown<TaskMarkerEntity>().Single());
                Assert.Empty(Host.Errors);
            }
        }
    }
}
