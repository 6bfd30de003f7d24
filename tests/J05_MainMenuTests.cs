/*
 * Presses each main menu button on a fresh profile: Achievements opens and closes, a cancelled
 * Exit prompt leaves no quit request, Play loads the map, Credits loads titles, and a confirmed
 * Exit sets Host.QuitRequested.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J5: the main menu's Play, Credits, Achievements and Exit.</summary>
    public class J05_MainMenuTests
    {
        [Fact]
        public void J05_MenuButtonsLoadOpenAndQuit()
        {
            using (var s = Menu.Start())
            {
                s.CreateProfile("Oscar").Run("press menu/achievements", "wait 0.3");
                Assert.Contains("active alpha=1", s.Show("achievements-window"));
                s.Run("press achievements-window/window/close", "wait 0.3", "press menu/exit", "wait 0.3");
                Assert.Contains("text=\"Do you really want to quit?\"", s.Show("prompt-window/window/list/Text"));
                s.Run("press prompt-window/window/cancel", "wait 0.3");
                Assert.StartsWith("show prompt-window: inactive", s.Show("prompt-window"));
                Assert.False(Host.QuitRequested);

                s.Run("press menu/play", "wait 0.3");
                Assert.Equal("map", Application.loadedLevelName);
                s.Run("press mainmenu", "wait 0.3", "press menu/credits", "wait 0.3");
                Assert.Equal("titles", Application.loadedLevelName);
                // The credits only react to a key after three seconds, so the wait comes first;
                // Space then returns to the menu, where Exit is confirmed.
                s.Run("wait 3", "key Space", "wait 0.3", "press menu/exit", "wait 0.3", "press prompt-window/window/ok");
                Assert.True(Host.QuitRequested);
                // After several scene loads there is still a single Kernel root.
                Assert.Single(Host.Roots, r => r.name == "Kernel");
                Assert.Empty(Host.Errors);
            }
        }
    }
}
