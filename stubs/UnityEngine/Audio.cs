// Stand-in for UnityEngine (Unity engine): audio clips, sources and mixers; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float m_Length;

        private AudioClip()
        {
        }

        /// <summary>Seconds.</summary>
        public float length
        {
            get { return m_Length; }
        }

        // HOST-FACING: a silent placeholder clip with the given name and length in seconds.
        public static AudioClip CreateBlank(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Length = length;
            return clip;
        }
    }

    /// <summary>
    /// Plays its clip for clip.length seconds of the host's unscaled frame time (Unity audio ignores
    /// timeScale), then stops, or starts over when loop is set. A null clip does not play.
    /// Disabling the source stops it. No play-on-awake: callers call Play.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;

        public AudioClip clip;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        /// <summary>Seconds into the clip.</summary>
        public float time;

        public bool isPlaying
        {
            get { return m_Playing && isActiveAndEnabled; }
        }

        public void Play()
        {
            time = 0f;
            m_Playing = clip != null && isActiveAndEnabled;
        }

        public void Stop()
        {
            m_Playing = false;
            time = 0f;
        }

        private void Update()
        {
            if (!m_Playing)
            {
                return;
            }
            if (clip == null)
            {
                Stop();
                return;
            }
            time += Time.unscaledDeltaTime;
            if (time < clip.length)
            {
                return;
            }
            if (loop && clip.length > 0f)
            {
                time %= clip.length;
            }
            else
            {
                Stop();
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        // HOST-FACING: Unity loads mixers as assets.
        public AudioMixer(string name)
        {
            this.name = name;
        }

        /// <summary>Every parameter name counts as exposed.</summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        /// <summary>False when the parameter was never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        private readonly AudioMixer m_Mixer;

        // HOST-FACING: Unity loads groups as parts of a mixer asset.
        public AudioMixerGroup(AudioMixer mixer, string name)
        {
            m_Mixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer
        {
            get { return m_Mixer; }
        }
    }
}
