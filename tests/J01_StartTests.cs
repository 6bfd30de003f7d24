using System.IO;
using System.Linq;
using Game.Classes;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Starting the program and the steps of the menu the other menu tests share.</summary>
    public static class Menu
    {
        /// <summary>The program started from init, on to the main menu with its kernel.</summary>
        public static Session Start(string saveDir = null)
        {
            return new Session("init", saveDir).Run("wait 1");
        }

        /// <summary>A save folder to hand to two runs (a restart); the test deletes it.</summary>
        public static string NewSaveDir()
        {
            return Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
        }

        /// <summary>Creates a profile the way a player does (the create window, then the mode window's Select).</summary>
        public static Session CreateProfile(this Session s, string name, bool challenge = false)
        {
            if (!Example.Player.Resolve("profile-create-window").activeSelf)
                s.Run("press profile-display/change", "wait 0.3", "press profile-select-window/window/create", "wait 0.3");
            s.Run("type name-input " + name, "press profile-create-window/window/create", "wait 0.3");
            if (challenge)
                s.Run("press challenge");
            return s.Run("press mode-window/window/select", "wait 0.3", "press message-window/window/ok", "wait 0.3");
        }
    }

    public class J01_StartTests
    {
        [Fact]
        public void J01_StartReachesTheMenuWithTheCreateProfileWindowOpen()
        {
            using (var s = Menu.Start())
            {
                Assert.Equal("mainmenu", Application.loadedLevelName);
                Assert.Single(Host.Roots, r => r.name == "Kernel");
                Assert.Single(s.Events("SceneLoaderEvent"), l => l.Contains("MenuScene State=Loaded"));
                Assert.Contains("active alpha=1", s.Show("profile-create-window"));
                Assert.StartsWith("show profile-create-window/window/cancel: inactive", s.Show("profile-create-window/window/cancel"));
                Assert.Equal("show profile-display/name: active text=\"\"", s.Show("profile-display/name"));
                Assert.Contains("alpha=0", s.Show("profile-display"));
                Assert.Empty(UserProfileManager.GetInstance().profiles);
                Assert.False(File.Exists(UserProfileManager.GetSaveDirectory() + "profiles.dat"));
                Assert.True(OptionsManager.isLoaded);
                Assert.False(s.Player.Execute("quit"));
                Assert.Empty(Host.Errors);
            }
        }
    }
}
