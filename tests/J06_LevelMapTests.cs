/*
 * Saves a profile whose storage unlocks chosen levels, gives level 1 a best-stars record of 2 and
 * sets the latest level, then opens the map. The tests check the button sprites, stars and number
 * colour, the road marker's move to the next level, the selection, and which scene a click loads.
 */
using Assets.Game.Components;
using Assets.Game.Services;
using Game.Classes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J6: the level map's buttons from the profile's saved progress, selection, play and Main menu.</summary>
    public class J06_LevelMapTests
    {
        /// <summary>
        /// Writes mode-prefixed keys straight into the current profile's storage and saves before
        /// Play, so the map reads them as it loads; for example, MapWith(0, 1) unlocks level 1
        /// while the latest level is 0.
        /// </summary>
        static Session MapWith(int latestLevel, params int[] unlocked)
        {
            var s = Menu.Start().CreateProfile("Oscar");
            var profile = UserProfileManager.GetInstance().GetCurrentProfile(false);
            foreach (var level in unlocked)
                profile.storage[profile.MODE_PREFIX(UILevelMapButton.GetLevelKey(level))] = true;
            // A record of 2 for level 1 lights star2 and leaves star3 disabled.
            profile.storage[profile.MODE_PREFIX(ScoreService.GetKeyBestStarsRecord(1))] = 2;
            profile.storage[profile.MODE_PREFIX("latest_level")] = latestLevel;
            UserProfileManager.GetInstance().Save();
            return s.Run("press menu/play", "wait 0.3");
        }

        /// <summary>
        /// Reads isSelected from the map button on the named object in the current scene.
        /// </summary>
        static bool Selected(string level)
        {
            return Example.Player.Resolve(level).GetComponent<UILevelMapButton>().isSelected;
        }

        [Fact]
        public void J06_UnlockedLevelsStarsSelectionAndPlay()
        {
            using (var s = MapWith(0, 1))
            {
                Assert.Contains("image=Sprites/Map/level-enabled", s.Show("level1"));
                Assert.DoesNotContain("disabled", s.Show("level1/star2"));
                Assert.Contains("disabled", s.Show("level1/star3"));
                Assert.Contains("disabled", s.Show("level0/star1"));
                // At first the latest level, 0, is selected; after 4 s the marker is hidden, level
                // 1 is selected and the loop effect sits on it.
                Assert.True(Selected("level0"));
                Assert.StartsWith("show road-marker: active", s.Show("road-marker"));
                s.Run("wait 4");
                Assert.StartsWith("show road-marker: inactive", s.Show("road-marker"));
                Assert.True(Selected("level1"));
                Assert.Equal(Example.Player.Resolve("level1").transform.position, Example.Player.Resolve("fx-icon-loop").transform.position);

                s.Run("press mainmenu", "wait 0.3");
                Assert.Equal("mainmenu", Application.loadedLevelName);
                // Soon after the map loads, two clicks on level 0 still leave the map up; a later
                // click loads comics1, and on a reloaded map two clicks on level 1 load level1.
                s.Run("press menu/play", "wait 0.3", "click level0", "wait 1", "click level0", "wait 0.3");
                Assert.Equal("map", Application.loadedLevelName);
                s.Run("click level0", "wait 0.3");
                Assert.Equal("comics1", Application.loadedLevelName);
                s.Run("load map", "wait 0.3", "click level1", "click level1", "wait 0.3");
                Assert.Equal("level1", Application.loadedLevelName);
            }
        }

        [Fact]
        public void TheMapOpensAtTheLastLevel()
        {
            // With latest level 1, level 1 stays selected and the marker ends hidden.
            using (var s = MapWith(1, 1))
            {
                s.Run("wait 4");
                Assert.True(Selected("level1"));
                Assert.StartsWith("show road-marker: inactive", s.Show("road-marker"));
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void ALockedLevelIsGreyAndDoesNotOpen()
        {
            using (var s = MapWith(0))
            {
                // Without an unlock key, level 1 shows the disabled sprite and a grey number, and
                // clicking it loads nothing.
                Assert.Contains("image=Sprites/Map/level-disabled", s.Show("level1"));
                Assert.Equal(Color.grey, Example.Player.Resolve("level1/number").GetComponent<Text>().color);
                s.Run("click level1", "click level1", "wait 0.3");
                Assert.Equal("map", Application.loadedLevelName);
            }
        }
    }
}
