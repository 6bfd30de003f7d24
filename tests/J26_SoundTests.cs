/*
 * Checks the SoundManager's pooled sources in the menu and in level1. Short effects are released
 * when their clip ends or their timeout passes, and the next sound reuses them. Pressing a volume
 * slider plays the test sound through its own mixer without adding sources, and the music playlist
 * repeats or switches tracks. A last test exercises PoolManager on its own, with a plain IPoolable
 * item, for reuse and clearing.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Classes;
using Game.Classes.Pool;
using Game.Components;
using Game.Services;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J26: effects from the sound manager's pool, released when done or after their timeout; the playlist; the test sound.</summary>
    public class J26_SoundTests
    {
        static float TestVolume(SoundManager sound)
        {
            float value;
            // The mixer returns the exposed TestVolume parameter through the out value; the bool
            // result is not checked.
            sound.testMixer.audioMixer.GetFloat("TestVolume", out value);
            return value;
        }

        [Fact]
        public void J26_PooledEffects_Timeout_TestSound_Playlist()
        {
            using (var s = Menu.Start())
            {
                s.CreateProfile("Ann").Run("wait 1");
                var sound = SoundManager.GetInstance();
                // After the profile is made and a second passes, no pooled sound is playing.
                Assert.Empty(sound.playingSounds);
                s.Run("press menu/options");
                // Pressing options plays exactly one pooled sound, the assign clip on the sfx
                // group, parented under the manager.
                var assign = sound.playingSounds.Single();
                Assert.Equal(new[] { "assign", "sfx" }, new[] { assign.GetSource().clip.name, assign.GetSource().outputAudioMixerGroup.name });
                Assert.Same(sound.transform, assign.transform.parent);
                // The clip lasts 0.5 s of game time; then the source goes back to the pool and serves the next sound.
                s.Run("wait 0.4");
                Assert.True(assign.GetSource().isPlaying);
                s.Run("wait 0.2");
                // By 0.6 s the clip has ended and its source has left the playing list.
                Assert.Empty(sound.playingSounds);
                s.Run("press options-window/window/discard");
                // The next button sound reuses that same source.
                Assert.Same(assign, sound.playingSounds.Single());

                // With a 1 s limit the sound still plays at 0.9 s and has been stopped and
                // released by 1.1 s.
                var loop = sound.PlaySound("build_up", true, 1f);
                s.Run("wait 0.9");
                Assert.True(loop.GetSource().isPlaying);
                s.Run("wait 0.2");
                Assert.False(loop.GetSource().isPlaying);
                Assert.DoesNotContain(loop, sound.playingSounds);

                s.Run("wait 0.5", "press menu/options", "wait 0.3");
                // A slider value of 30 is expected to reach the mixer as PreprocessVolume(0.3),
                // compared to 3 decimal places.
                Example.Player.Resolve("sfx-volume").GetComponent<UnityEngine.UI.Slider>().value = 30;
                s.Run("press sfx-volume");
                Assert.Equal(OptionsManager.PreprocessVolume(0.3f), TestVolume(sound), 3);
                // The press also plays the test clip through testMixer.
                Assert.Contains(sound.GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.clip.name == "test" && a.outputAudioMixerGroup == sound.testMixer);

                // The menu's playlist: one track, picked again when it ends.
                var music = sound.musicTrack.GetSource();
                Assert.Equal(new[] { "music_menu", "music" }, new[] { music.clip.name, music.outputAudioMixerGroup.name });
                // Waits for the rest of the clip plus 0.2 s; InvariantCulture keeps a dot in the
                // number for the wait command.
                s.Run("wait " + (music.clip.length - music.time + 0.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
                Assert.True(music.isPlaying);
                // A playback time under 0.5 s shows that the track started over.
                Assert.InRange(music.time, 0, 0.5f);
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void TheTestSoundGoesBackToThePoolWhenPlayed()
        {
            using (var s = Menu.Start())
            {
                s.CreateProfile("Ann").Run("press menu/options", "wait 1", "press sfx-volume", "wait 1");
                var sound = SoundManager.GetInstance();
                // Counting inactive sources too gives the pool's full size after one test sound.
                int sources = sound.GetComponentsInChildren<AudioSource>(true).Length;
                s.Run("press sfx-volume", "wait 1", "press music-volume", "wait 1");
                // Two more presses add no sources, so each test sound went back to the pool.
                Assert.Equal(sources, sound.GetComponentsInChildren<AudioSource>(true).Length);
                Assert.Empty(sound.playingSounds);
            }
        }

        [Fact]
        public void Playlist_PicksFromTheLevelList_KeepsTheTrackOnAnOverlappingList()
        {
            using (var s = new Session("level1").Run("wait 1"))
            {
                var levelTracks = new[] { "music_level", "music_level_calm" };
                var sound = SoundManager.GetInstance();
                var music = sound.musicTrack.GetSource();
                // Level1 starts on one of its two level tracks.
                Assert.Contains(music.clip.name, levelTracks);
                // After 20 s a level track is still playing.
                s.Run("wait 20");
                Assert.True(music.isPlaying);
                Assert.Contains(music.clip.name, levelTracks);

                var clip = music.clip;
                float time = music.time;
                // A list that shares a track with the level's keeps the current clip going, its
                // time still advancing.
                sound.PlayMusic(new[] { "music_level_calm", "music_map" });
                s.Run("wait 0.5");
                Assert.Same(clip, music.clip);
                Assert.True(music.time > time);
                // A list with nothing in common switches to its track within 0.1 s.
                sound.PlayMusic(new[] { "music_menu" });
                s.Run("wait 0.1");
                Assert.Equal("music_menu", music.clip.name);
                Assert.True(music.isPlaying);
                Assert.Empty(Host.Errors);
            }
        }

        /// <summary>
        /// A bare poolable whose pool name is "item"; its fetch and release hooks do nothing.
        /// </summary>
        class Item : IPoolable
        {
            public string GetPoolName() { return "item"; }
            public void OnPoolFetch() { }
            public void OnPoolRelease() { }
        }

        [Fact]
        public void Pool_ReusesReleasedInstances()
        {
            int made = 0;
            var destroyed = new List<Item>();
            // The factory counts each copy it makes, and the destroy callback records each item it
            // is given.
            var pool = new PoolManager<Item>(o => { made++; return new Item(); }, destroyed.Add);
            pool.Create(new Item());
            var a = pool.Fetch("item");
            // The first two fetches find nothing released, so the factory runs twice.
            var b = pool.Fetch("item");
            pool.Release(a);
            pool.Release(b);
            var again = new[] { pool.Fetch("item"), pool.Fetch("item") };
            // After both are released, the next two fetches reuse them, so the factory has still
            // run only twice.
            Assert.Equal(2, made);
            // Ordering by hash code compares the two pairs regardless of order.
            Assert.Equal(new[] { a, b }.OrderBy(i => i.GetHashCode()), again.OrderBy(i => i.GetHashCode()));

            // The earlier one back while the later one is still out: clearing destroys each once.
            pool.Release(again[0]);
            // Clear destroys both items, the released one and the one still out, each once.
            pool.Clear();
            Assert.Equal(new[] { a, b }.OrderBy(i => i.GetHashCode()), destroyed.OrderBy(i => i.GetHashCode()));
        }
    }
}
