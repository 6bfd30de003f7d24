/*
 * Drives a session from the main menu, with a new profile, into comics1 and reads the page image
 * through Show after each click or wait.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J7: comics pages advance by their delays or by a click after 0.5 s, then the next scene loads.</summary>
    public class J07_ComicsTests
    {
        [Fact]
        public void J07_PagesAdvanceByDelayAndClickThenTheLevelLoads()
        {
            using (var s = Menu.Start().CreateProfile("Oscar").Run("load comics1", "wait 0.1"))
            {
                Assert.Contains("image=Comics/comics1/page1", s.Show("page"));
                // At 0.1 s into page1 this click comes before the 0.5 s gate, so the page must not
                // change.
                s.Run("click 10 10", "wait 0.1");
                Assert.Contains("image=Comics/comics1/page1", s.Show("page"));
                s.Run("wait 4");
                Assert.Contains("image=Comics/comics1/page2", s.Show("page"));
                // After 0.6 s on page2 the gate has passed, so the click advances the page ahead
                // of its delay.
                s.Run("wait 0.6", "click 10 10", "wait 0.1");
                Assert.Contains("image=Comics/comics1/page3", s.Show("page"));
                s.Run("wait 4.1");
                Assert.Equal("level0", Application.loadedLevelName);
            }
        }
    }
}
