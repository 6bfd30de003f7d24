/*
 * Opens the credits from the menu, counts the rows cloned from the hidden row template, checks one
 * row's two columns, and shows that a key returns to the main menu only after three seconds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>J8: credits rows from titles.txt; a key after 3 s loads the main menu.</summary>
    public class J08_CreditsTests
    {
        [Fact]
        public void J08_RowsFromTheFileAndAKeyAfterThreeSeconds()
        {
            using (var s = Menu.Start().CreateProfile("Oscar").Run("press menu/credits", "wait 0.3"))
            {
                // Clones of the row template are named "row(Clone)", so only these are counted and
                // the template itself is left out.
                var rows = Host.Roots.Single(r => r.name == "Canvas").GetComponentsInChildren<Transform>().Where(t => t.name == "row(Clone)").ToArray();
                Assert.Equal(7, rows.Length);
                var music = rows.Single(r => r.Find("left").GetComponent<Text>().text == "Music");
                Assert.Equal("Karl Wind\nLena Brook", music.Find("right").GetComponent<Text>().text);
                Assert.StartsWith("show row: inactive", s.Show("row"));
                // Space pressed at 0.3 s leaves titles loaded.
                s.Run("key Space", "wait 0.3");
                Assert.Equal("titles", Application.loadedLevelName);
                s.Run("wait 3", "key Space", "wait 0.3");
                Assert.Equal("mainmenu", Application.loadedLevelName);
            }
        }
    }
}
