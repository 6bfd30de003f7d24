/*
 * Follows the mode window that Create opens, switches it from the default Relax to Challenge, and
 * then restarts on the same folder to check the stored mode, the key prefix it produces and the
 * Difficulty window's toggles.
 */
using System.IO;
using Game.Classes;
using Xunit;

namespace Tests
{
    /// <summary>J3: the mode window after Create and from Difficulty stores the profile's game mode.</summary>
    public class J03_GameModeTests
    {
        [Fact]
        public void J03_ChosenModeIsSavedAndShownAgain()
        {
            var saveDir = Menu.NewSaveDir();
            using (var s = Menu.Start(saveDir))
            {
                s.Run("type name-input Oscar", "press profile-create-window/window/create", "wait 0.3");
                // Create opens the mode window right away with Relax on, and pressing Challenge
                // turns Relax off.
                Assert.Contains("active alpha=1", s.Show("mode-window"));
                Assert.Contains("on=True", s.Show("relax"));
                s.Run("press challenge");
                Assert.Contains("on=False", s.Show("relax"));
                s.Run("press mode-window/window/select", "wait 0.3");
                Assert.Contains("text=\"The game mode is changed.\"", s.Show("message-window/window/list/Text"));
                s.Run("press message-window/window/ok", "wait 0.3");
            }
            using (var s = Menu.Start(saveDir))
            {
                var profile = UserProfileManager.GetInstance().GetCurrentProfile(false);
                Assert.Equal(eGameMode.CHALLENGE, profile.GetGameMode());
                // MODE_PREFIX puts the mode name and an underscore in front of a key, so
                // "latest_level" becomes "challenge_latest_level".
                Assert.Equal("challenge_latest_level", profile.MODE_PREFIX("latest_level"));
                s.Run("press menu/difficulty", "wait 0.3");
                Assert.Contains("on=True", s.Show("challenge"));
                Assert.Contains("on=False", s.Show("relax"));
                Directory.Delete(saveDir, true);
            }
        }
    }
}
