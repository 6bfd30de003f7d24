/*
 * Checks in level1 that the briefing's input frame stops the mouse from reaching map objects, and
 * that once it is closed hover, left click and right click reach them. It also checks that a
 * sign's proxy collider passes its hit to the bridge, and that the idle achievement fires after
 * about 30 s without input.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>J27: the mouse over level1's map objects; input frames; the idle achievement.</summary>
    public class J27_InputTests
    {
        [Fact]
        public void J27_FrameBlocks_HoverAndClicksReachTheObject_IdleSleeps()
        {
            using (var s = new Session("level1"))
            {
                // The briefing's input frame is open: nothing reaches the map.
                s.Run("wait 2", "hover oak", "wait 0.2", "click oak", "rclick oak");
                // No hint and no hit event get through while the briefing is open.
                Assert.Empty(s.Events("ShowHintCmd"));
                Assert.Empty(s.Events("InputHitObjectEvent"));
                // Closing the briefing and clicking the start panel opens the map to input.
                s.Run("press ui-briefing-panel/window/close", "wait 1", "click 640 360", "wait 0.5");

                s.Run("hover oak");
                Assert.StartsWith("event ShowHintCmd target=oak ", s.Events("ShowHintCmd").Single());
                s.Run("hover 640 360");
                // Hovering an empty point hides the oak's hint.
                Assert.Equal("event HideHintCmd target=oak", s.Events("HideHintCmd").Last());
                // The sign's ProxyCollider stands for the bridge.
                s.Run("click bridge-sign");
                // The hit names the bridge, not the sign that was clicked.
                Assert.Equal("event InputHitObjectEvent gameObject=bridge inputType=NORMAL", s.Events("InputHitObjectEvent").Single());
                Assert.Contains("event PushTaskCmd taskTarget=bridge", s.Lines);
                s.Run("rclick oak");
                // A right click arrives as ALTERNATE and cancels the oak's task.
                Assert.Equal("event InputHitObjectEvent gameObject=oak inputType=ALTERNATE", s.Events("InputHitObjectEvent").Last());
                Assert.Contains("event CancelTaskCmd taskTarget=oak", s.Lines);

                s.Run("wait 29.5");
                Assert.DoesNotContain(s.Events("AchievementCounterEvent"), l => l.Contains("SLEEP"));
                s.Run("wait 1");
                // The SLEEP counter fires between 29.5 and 30.5 s after the last input, and only
                // once.
                Assert.Single(s.Events("AchievementCounterEvent"), l => l.Contains("SLEEP"));
            }
        }
    }
}
