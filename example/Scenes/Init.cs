using System.Linq;
using Game.Components;
using Game.Services;
using UnityEngine;
using UnityEngine.Audio;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The first scene: the preloader, and the persistent sound manager made from its Resources prefab
    /// (Services/SoundManager: the pooled `original` source, the mixer groups, placeholder clips).
    /// </summary>
    public static class InitScene
    {
        static readonly string[] Effects = { "assign", "fish_splash", "ice_crash", "put_resource", "bonus_ready", "build_up", "impossible_task", "bonus_activate", "test" };
        static readonly string[] Music = { "music_menu", "music_map", "music_level", "music_level_calm" };

        public static void Build()
        {
            B.Add<PreloaderService>(B.Go("Preloader"), p => p.firstScene = "mainmenu");
            Object.Instantiate(SoundManagerAsset()).name = "SoundManager";
        }

        /// <summary>The Resources prefab Services/SoundManager (SoundManager.GetInstance loads it when no sound manager is up yet).</summary>
        public static Object SoundManagerAsset()
        {
            var asset = Resources.Load("Services/SoundManager");
            if (asset != null)
                return asset;
            var go = Host.Prefab("SoundManager");
            var sound = B.Go("sound", go.transform);
            sound.AddComponent<AudioSource>();
            var mixer = new AudioMixer("Mixer");
            B.Add<SoundManager>(go, s =>
            {
                s._clips = Effects.Select(n => AudioClip.CreateBlank(n, 0.5f)).Concat(Music.Select(n => AudioClip.CreateBlank(n, 20f))).ToArray();
                s.sfxMixer = new AudioMixerGroup(mixer, "sfx");
                s.musicMixer = new AudioMixerGroup(mixer, "music");
                s.testMixer = new AudioMixerGroup(mixer, "test");
                s.original = sound.AddComponent<AudioPoolable>();
            });
            Resources.Add("Services/SoundManager", go);
            return go;
        }
    }
}
