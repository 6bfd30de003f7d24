/*
 * Drives the profile menus through Session commands and checks both the shown UI text and
 * UserProfileManager's state, including what a second Session started on the same save folder
 * loads back. The main test fills the list until Create is refused, removes one profile, and then
 * expects the next run to show the remaining three in saved order with the first one selected. The
 * other tests call IsValid and ExistsCheck directly, remove a profile that is not selected, and
 * overwrite a saved profile.dat with junk to see how the profile reloads. Tests that reuse a
 * folder delete it themselves, because Session only deletes a folder it created.
 */
using System.IO;
using Game.Classes;
using Game.Components;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J2: creating, selecting and removing profiles, saved and loaded again.</summary>
    public class J02_ProfilesTests
    {
        /// <summary>
        /// Path of the message window's text, read by AssertMessage.
        /// </summary>
        const string Message = "message-window/window/list/Text";

        /// <summary>
        /// Fails unless the message window is active with exactly this text, then presses OK and
        /// waits, so the next step starts with the window closed.
        /// </summary>
        static void AssertMessage(Session s, string text)
        {
            Assert.Equal("show " + Message + ": active text=\"" + text + "\"", s.Show(Message));
            s.Run("press message-window/window/ok", "wait 0.3");
        }

        [Fact]
        public void J02_CreateSelectRemoveAndLoadAgain()
        {
            // One folder shared by both runs: Menu.Start is handed this folder, so Session does
            // not delete it on Dispose, the second run loads what the first saved, and the test
            // removes it at the end.
            var saveDir = Menu.NewSaveDir();
            using (var s = Menu.Start(saveDir))
            {
                // No profile exists yet, so the create window is already open; a name made only of
                // spaces must be refused with a message.
                s.Run("type name-input    ", "press profile-create-window/window/create", "wait 0.3");
                AssertMessage(s, "Please enter a name.");
                s.CreateProfile("Oscar");
                Assert.Contains("text=\"Oscar\"", s.Show("profile-display/name"));

                // "Оsсаr" with the Cyrillic О, с and а.
                s.Run("click profile-display/change", "wait 0.3", "press profile-select-window/window/create", "wait 0.3");
                // The look-alike spelling must be refused as a duplicate of Oscar.
                s.Run("type name-input \u041Es\u0441\u0430r", "press profile-create-window/window/create", "wait 0.3");
                AssertMessage(s, "A profile with this name already exists.");
                // The create window stays open after the refusal, so Bob is typed and created
                // directly instead of through CreateProfile.
                s.Run("type name-input Bob", "press profile-create-window/window/create", "wait 0.3",
                    "press mode-window/window/select", "wait 0.3", "press message-window/window/ok", "wait 0.3");
                // With Oscar, Bob, Cid and Dan there are four profiles, and the next Create is
                // refused.
                s.CreateProfile("Cid").CreateProfile("Dan");
                s.Run("press profile-display/change", "wait 0.3", "press profile-select-window/window/create", "wait 0.3");
                // After the refusal the create window must stay closed.
                AssertMessage(s, "No more profiles can be created.");
                Assert.StartsWith("show profile-create-window: inactive", s.Show("profile-create-window"));

                // Rows follow creation order, so profile1 is Bob.
                s.Run("click profile1", "press profile-select-window/window/select", "wait 0.3");
                Assert.Contains("text=\"Bob\"", s.Show("profile-display/name"));

                // Remove asks for confirmation first; Cancel must leave Bob in row 1.
                s.Run("press profile-display/change", "wait 0.3", "press profile-select-window/window/remove", "wait 0.3");
                Assert.Contains("text=\"Delete this profile?\"", s.Show("prompt-window/window/list/Text"));
                s.Run("press prompt-window/window/cancel", "wait 0.3");
                Assert.Contains("text=\"Bob\"", s.Show("profile1/Text"));
                // Confirming removes Bob, Cid moves up to row 1, and the display switches to
                // Oscar.
                s.Run("press profile-select-window/window/remove", "wait 0.3", "press prompt-window/window/ok", "wait 0.3");
                Assert.Contains("text=\"Cid\"", s.Show("profile1/Text"));
                Assert.Contains("text=\"Oscar\"", s.Show("profile-display/name"));
                Assert.Empty(Host.Errors);
            }
            // profiles.dat now exists, so the create window stays closed and the list comes back
            // without Bob.
            using (var s = Menu.Start(saveDir))
            {
                Assert.StartsWith("show profile-create-window: inactive", s.Show("profile-create-window"));
                Assert.Contains("text=\"Oscar\"", s.Show("profile-display/name"));
                Assert.Equal(new[] { "Oscar", "Cid", "Dan" }, System.Array.ConvertAll(UserProfileManager.GetInstance().profiles, p => p.name));
                Directory.Delete(saveDir, true);
            }
        }

        [Fact]
        public void NamesMustHoldMoreThanSpacesAndLookAlikeLettersCountAsTheSame()
        {
            using (var s = Menu.Start())
            {
                var window = UIProfileCreateWindow.instance;
                // IsValid refuses empty and space-only names but accepts a letter with spaces
                // around it.
                Assert.False(window.IsValid(""));
                Assert.False(window.IsValid("   "));
                Assert.True(window.IsValid(" a "));
                s.CreateProfile("Oscar");
                var manager = UserProfileManager.GetInstance();
                // ExistsCheck ignores case and treats the Cyrillic look-alikes as the same
                // letters, while changing c to k gives a new name.
                Assert.True(manager.ExistsCheck("OSCAR"));
                Assert.True(manager.ExistsCheck("\u041Es\u0441\u0430r"));
                Assert.False(manager.ExistsCheck("Oskar"));
            }
        }

        [Fact]
        public void RemovingAnotherProfileKeepsTheSelection()
        {
            using (var s = Menu.Start())
            {
                s.CreateProfile("Ann").CreateProfile("Bob");
                // Bob, the last profile created, is current; removing Ann from row 0 moves Bob up,
                // hides row 1 and keeps Bob on the display.
                s.Run("press profile-display/change", "wait 0.3", "click profile0", "press profile-select-window/window/remove", "wait 0.3", "press prompt-window/window/ok", "wait 0.3");
                Assert.Contains("text=\"Bob\"", s.Show("profile0/Text"));
                Assert.Contains("text=\"Bob\"", s.Show("profile-display/name"));
                Assert.StartsWith("show profile1: inactive", s.Show("profile1"));
            }
        }

        [Fact]
        public void TheListHighlightsTheCurrentProfileOnOpenAndAfterRemovingIt()
        {
            using (var s = Menu.Start())
            {
                s.CreateProfile("Ann").CreateProfile("Bea").Run("press profile-display/change", "wait 0.3");
                // When the list opens, it highlights the current profile, Bea, at index 1.
                Assert.Equal(1, UIProfileSelectWindow.instance.selectedIndex);
                // Removing the highlighted current profile and pressing Select must select Ann
                // without errors.
                s.Run("click profile1", "press profile-select-window/window/remove", "wait 0.3", "press prompt-window/window/ok", "wait 0.3",
                    "press profile-select-window/window/select", "wait 0.3");
                Assert.Contains("text=\"Ann\"", s.Show("profile-display/name"));
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void AnUnreadableProfileFileIsRebuiltAsAFreshProfile()
        {
            var saveDir = Menu.NewSaveDir();
            using (var s = Menu.Start(saveDir))
            {
                // Challenge mode gives the saved profile a stored value that a reload could lose.
                s.CreateProfile("Oscar", challenge: true);
                Assert.Equal(eGameMode.CHALLENGE, UserProfileManager.GetInstance().GetCurrentProfile(false).GetGameMode());
            }
            // Each profile's own file sits in a folder named by GetHash of the name; here it is
            // overwritten with text that is not a saved profile.
            File.WriteAllText(Path.Combine(UserProfileManager.GetSaveDirectory(), UserProfileManager.GetHash("Oscar"), "profile.dat"), "damaged");
            using (var s = Menu.Start(saveDir))
            {
                // The name still comes from profiles.dat, but the storage rebuilt from the damaged
                // file is empty.
                var profile = UserProfileManager.GetInstance().GetCurrentProfile(false);
                Assert.Equal("Oscar", profile.name);
                Assert.Empty(profile.storage);
                Assert.Contains("text=\"Oscar\"", s.Show("profile-display/name"));
                Directory.Delete(saveDir, true);
            }
        }
    }
}
