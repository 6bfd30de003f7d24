/*
 * Checks the options window against the live audio mixer: a slider change is heard at once,
 * Discard puts the old value back, Apply keeps the new one, and a second Session on the same
 * folder reads the applied values. Another test follows the fullscreen toggle through Apply and a
 * restart, and the last one checks PreprocessVolume's decibel values.
 */
using System.IO;
using System.Linq;
using Game.Classes;
using Game.Services;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J4: the options window previews, discards, applies and keeps its values across a restart.</summary>
    public class J04_OptionsTests
    {
        /// <summary>
        /// Reads an exposed parameter from the mixer behind the SoundManager's sfx group;
        /// GetFloat's success flag is not checked.
        /// </summary>
        static float Mixer(string parameter)
        {
            float value;
            Object.FindObjectOfType<SoundManager>().sfxMixer.audioMixer.GetFloat(parameter, out value);
            return value;
        }

        [Fact]
        public void J04_PreviewDiscardApplyAndRestart()
        {
            var saveDir = Menu.NewSaveDir();
            using (var s = Menu.Start(saveDir))
            {
                s.CreateProfile("Oscar").Run("press menu/options", "wait 0.3");
                Assert.Contains("value=100", s.Show("music-volume"));
                s.Run("type music-volume 40");
                Assert.Equal(40, OptionsManager.MusicVolume);
                // A slider value of 40 reaches the mixer as PreprocessVolume(0.4) before anything
                // is applied.
                Assert.Equal(OptionsManager.PreprocessVolume(0.4f), Mixer("MusicVolume"), 3);
                s.Run("press options-window/window/discard", "wait 0.3");
                Assert.Equal(100, OptionsManager.MusicVolume);
                // Discard restores 100, which the mixer holds as 0 dB.
                Assert.Equal(0, Mixer("MusicVolume"), 3);

                s.Run("press menu/options", "wait 0.3");
                s.Run("type sfx-volume 30");
                // Pressing the sfx slider plays the test clip through the test group, whose volume
                // follows the slider.
                s.Run("press sfx-volume");
                Assert.Equal(OptionsManager.PreprocessVolume(0.3f), Mixer("TestVolume"), 3);
                Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "test" && a.outputAudioMixerGroup.name == "test");
                // Turning the sound option off and applying sets SFXVolume to -80, the value
                // PreprocessVolume gives for 0.
                s.Run("press sound-option", "press options-window/window/apply", "wait 0.3");
                Assert.Equal(-80, Mixer("SFXVolume"), 3);
                Assert.StartsWith("show options-window: inactive", s.Show("options-window"));
            }
            using (var s = Menu.Start(saveDir))
            {
                s.Run("press menu/options", "wait 0.3");
                // The applied sfx value and the sound toggle come back after the restart; the
                // discarded music change does not.
                Assert.Contains("value=30", s.Show("sfx-volume"));
                Assert.Contains("value=100", s.Show("music-volume"));
                Assert.Contains("on=False", s.Show("sound-option"));
                Assert.Empty(Host.Errors);
                Directory.Delete(saveDir, true);
            }
        }

        [Fact]
        public void TheFullscreenOptionReachesTheScreenWhenAppliedAndWhenLoaded()
        {
            var saveDir = Menu.NewSaveDir();
            using (var s = Menu.Start(saveDir))
            {
                s.CreateProfile("Oscar").Run("press menu/options", "wait 0.3", "press fullscreen-option", "press options-window/window/apply", "wait 0.3");
                Assert.False(Screen.fullScreen);
            }
            // Fullscreen is switched on before the restart, so a false afterwards can only come
            // from the loaded option.
            Screen.fullScreen = true;
            using (Menu.Start(saveDir))
            {
                Assert.False(Screen.fullScreen);
                Directory.Delete(saveDir, true);
            }
        }

        [Fact]
        public void VolumesBecomeMixerDecibels()
        {
            // These three points fit 20·log10(v): 1 gives 0 dB, 0.5 gives about -6.02 dB, and 0,
            // which has no logarithm, gives exactly -80.
            Assert.Equal(0, OptionsManager.PreprocessVolume(1), 3);
            Assert.Equal(-6.02, OptionsManager.PreprocessVolume(0.5f), 2);
            Assert.Equal(-80, OptionsManager.PreprocessVolume(0));
        }
    }
}
