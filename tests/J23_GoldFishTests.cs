/*
 * Plays level1's gold fish through one hidden, shown and hidden cycle, then clicks it on its
 * second showing and follows the points it sends to the spell bar. The timings come from
 * Time.time, and the outcomes are checked against the session's logged event lines, the
 * SpellService total and the bar's Image. The test ends by asserting that the host logged no
 * errors.
 */
using System.Linq;
using Example;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>J23: the gold fish (clickobjects: hidden 10-20 s, shown 5 s, 20 points).</summary>
    public class J23_GoldFishTests
    {
        static bool Shown()
        {
            // activeSelf ignores the parents, so this reads only whether the fish's open object is
            // switched on.
            return Player.Resolve("goldfish/open").activeSelf;
        }

        [Fact]
        public void J23_GoldFish_HidesShowsHides_ClickWhileShownSendsItsPointsToTheBar()
        {
            using (var s = Start())
            {
                // Its clock runs from the start panel's click (half a second ago).
                var hidden = Time.time - 0.5f;
                Assert.StartsWith("show goldfish/closed: active", s.Show("goldfish/closed"));
                s.Run("click goldfish");
                s.Until(Shown, 20, "the fish shown");
                // The upper bound 20.1 leaves a frame's slack over the 20 s longest hiding time,
                // counted from 0.5 s before the session started.
                Assert.InRange(Time.time - hidden, 10, 20.1);
                Assert.Equal(new[] { "GOLDFISH_SHOW" }, Get<PlayMakerFSM>("goldfish").SentEvents);
                var shown = Time.time;
                s.Until(() => !Shown(), 5.1f, "the fish hidden");
                Assert.InRange(Time.time - shown, 4.9, 5.1);
                // A fish that hides again without being clicked pushes no points.
                Assert.Empty(s.Events("PushPointsEvent"));

                s.Until(Shown, 20.1f, "the fish shown again");
                var points = Service<SpellService>().Points;
                s.Run("click goldfish");
                Assert.False(Shown());
                // Exactly one achievement line names the click, so a single click counts once.
                Assert.Single(s.Events("AchievementCounterEvent"), l => l.Contains("CLICK_ON_GOLDFISH"));
                s.Until(() => s.Events("PushPointsEvent").Any(), 1.5f, "the trail at the bar");
                Assert.Equal("event PushPointsEvent points=20", s.Events("PushPointsEvent").Single());
                // The 20 to 22 range allows points gained by other means while the trail was
                // flying.
                Assert.InRange(Service<SpellService>().Points - points, 20, 22);
                Assert.Equal(Service<SpellService>().Points / 100, Get<Image>("spell-bar/fill-bar").fillAmount);
                // The trail ends at the bar's fill edge, halfway up the bar.
                Assert.Contains(s.Lines, l => l.StartsWith("event PlayFXCmd fxName=\"fx-gold-fish-ui\"") && l.Contains(", 680.0, "));
                Assert.Empty(Host.Errors);
            }
        }
    }
}
