/*
 * A persistent singleton that plays sound effects and background music through pooled
 * AudioPoolable objects. Awake keeps the first instance, survives scene loads and builds a
 * PoolManager from the original prefab. GetInstance instantiates the prefab from Resources when no
 * instance exists yet. The play methods fetch a pooled source, look up a clip by name in _clips,
 * route it to a mixer group and record it in playingSounds, with an optional timeout in timeouts.
 * Update restarts music with a random entry from tracks when it stops, counts down timeouts and
 * stops expired sounds, and returns finished sounds to the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Classes;
using Game.Classes.Pool;
using Game.Components;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;

namespace Game.Services
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; any later copy destroys itself.
        /// </summary>
        private static SoundManager Instance;

        /// <summary>
        /// Names of the music clips to choose from; while it is empty, Update picks no new music.
        /// </summary>
        public string[] tracks = new string[0];

        public AudioClip[] _clips;

        public AudioMixerGroup sfxMixer;
        public AudioMixerGroup musicMixer;
        public AudioMixerGroup testMixer;

        public AudioPoolable original;
        public AudioPoolable musicTrack;

        public PoolManager<AudioPoolable> poolManager;

        public List<AudioPoolable> playingSounds = new List<AudioPoolable>();
        /// <summary>
        /// Seconds left for sounds played with a positive timeout; an entry is removed when its
        /// sound is released in Update.
        /// </summary>
        public Dictionary<AudioPoolable, float> timeouts = new Dictionary<AudioPoolable, float>();

        public void PlayTestSound(float volume)
        {
            // volume is taken on a 0–100 scale and divided to 0–1 before
            // OptionsManager.PreprocessVolume converts it for the TestVolume mixer parameter.
            float decibelVolume = OptionsManager.PreprocessVolume(volume / 100);
            testMixer.audioMixer.SetFloat("TestVolume", decibelVolume);
            AudioPoolable sound = poolManager.Fetch(original.name);
            sound.GetSource().clip = GetClipByName("test");
            sound.GetSource().outputAudioMixerGroup = testMixer;
            sound.GetSource().loop = false;
            sound.GetSource().Play();
            playingSounds.Add(sound);
        }

        public static SoundManager GetInstance()
        {
            if (Instance == null)
            {
                // Returns the component on the new clone; that clone's Awake is what records it as
                // Instance.
                return (Instantiate(Resources.Load("Services/SoundManager")) as GameObject).GetComponent<SoundManager>();
            }
            return Instance;
        }

        public void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
            // DontDestroyOnLoad on the component keeps its GameObject across scene loads.
            DontDestroyOnLoad(this);
            poolManager = new PoolManager<AudioPoolable>(PopulateFunction, DestroyFunction);
            poolManager.Create(original);
        }

        /// <summary>
        /// Only the track list is swapped here; Update starts a random track from it once the music
        /// source stops playing. The current track is stopped only when none of the new names is in
        /// the old list, so a shared track keeps playing. The first call only fetches the music
        /// source.
        /// </summary>
        public void PlayMusic(string[] tracks)
        {
            if (musicTrack == null)
            {
                musicTrack = poolManager.Fetch(original.name);
                musicTrack.GetSource().outputAudioMixerGroup = musicMixer;
            }
            else if (!tracks.Any(track => this.tracks.Contains(track)))
            {
                musicTrack.GetSource().Stop();
            }
            this.tracks = tracks;
        }

        public AudioPoolable PlaySound(Vector3 position, string name, bool isLoop = false, float timeout = -1f)
        {
            AudioPoolable sound = poolManager.Fetch(original.name);
            sound.GetSource().clip = GetClipByName(name);
            sound.GetSource().outputAudioMixerGroup = sfxMixer;
            sound.GetSource().loop = isLoop;
            sound.GetSource().Play();
            sound.transform.position = position;
            playingSounds.Add(sound);
            // Only positive timeouts are tracked; with the default of -1, the sound ends on its
            // own or when the caller stops it.
            if (timeout > 0)
                timeouts.Add(sound, timeout);
            return sound;
        }

        /// <summary>
        /// Works like the positioned overload but places the sound at the world origin.
        /// </summary>
        public AudioPoolable PlaySound(string name, bool isLoop = false, float timeout = -1f)
        {
            AudioPoolable sound = poolManager.Fetch(original.name);
            sound.GetSource().clip = GetClipByName(name);
            sound.GetSource().outputAudioMixerGroup = sfxMixer;
            sound.GetSource().loop = isLoop;
            sound.GetSource().Play();
            sound.transform.position = Vector3.zero;
            playingSounds.Add(sound);
            if (timeout > 0)
                timeouts.Add(sound, timeout);
            return sound;
        }

        /// <summary>
        /// A linear search that returns the first clip with the name; an unknown name gives null,
        /// which the callers assign as the clip.
        /// </summary>
        public AudioClip GetClipByName(string name)
        {
            for (int index = 0; index < _clips.Length; index++)
            {
                if (_clips[index].name == name) return _clips[index];
            }
            return null;
        }

        public void Update()
        {
            // PlayMusic fetches musicTrack before it sets tracks, so a non-empty list comes with a
            // music source.
            if (tracks.Length > 0 && musicTrack.GetSource().isPlaying == false)
            {
                // The int Random.Range excludes the upper bound, so 3 tracks give index 0, 1 or 2.
                musicTrack.GetSource().clip = GetClipByName(tracks[UnityEngine.Random.Range(0, tracks.Length)]);
                musicTrack.GetSource().Play();
            }

            // The keys are copied first because the loop writes to the dictionary while it goes
            // through them.
            List<AudioPoolable> timedSounds = new List<AudioPoolable>(timeouts.Keys);
            for (int i = 0; i < timedSounds.Count; i++)
            {
                timeouts[timedSounds[i]] -= Time.deltaTime;
                if (timeouts[timedSounds[i]] < 0)
                {
                    // A stopped sound stays in timeouts until the release loop below finds it not
                    // playing.
                    timedSounds[i].GetSource().Stop();
                }
            }

            // At most one finished sound is released per frame because of the break after
            // RemoveAt.
            for (int i = 0; i < playingSounds.Count; i++)
            {
                if (playingSounds[i].GetSource().isPlaying == false)
                {
                    poolManager.Release(playingSounds[i]);
                    if (timeouts.ContainsKey(playingSounds[i]))
                    {
                        timeouts.Remove(playingSounds[i]);
                    }
                    playingSounds.RemoveAt(i);
                    break;
                }
            }
        }

        private void DestroyFunction(AudioPoolable entity)
        {
            Destroy(entity.gameObject);
        }

        private AudioPoolable PopulateFunction(AudioPoolable original)
        {
            var root = Instantiate(original.gameObject);
            root.name = original.name;
            // A copy sits beside the template when the template has a parent; otherwise it goes
            // under a child of this object with the prefab's name. If that child is missing, Find
            // returns null and the copy stays at the scene root.
            root.transform.SetParent(original.transform.parent != null ? original.transform.parent : transform.Find(root.name));
            return root.GetComponent<AudioPoolable>();
        }
    }
}
