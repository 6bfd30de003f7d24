// Stand-in for UnityEngine (Unity engine): Animator (parameters only, no state graph) and ParticleSystem.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly float time;

        internal AnimatorStateInfo(float time)
        {
            this.time = time;
        }

        /// <summary>Seconds in the state times the animator speed: the stand-in's states last one second.</summary>
        public float normalizedTime { get { return time; } }

        /// <summary>No state carries tags.</summary>
        public bool IsTag(string tag)
        {
            return false;
        }
    }

    /// <summary>
    /// Keeps the parameters, layer weights and the time in the requested states and reads them back.
    /// It has no controller: HasState is false.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        private Dictionary<int, float> weights = new Dictionary<int, float>();
        private Dictionary<int, float> stateTimes = new Dictionary<int, float>();
        private int m_LayerCount = 1;

        public float speed = 1f;

        // HOST-FACING setter: the number of layers a controller would have (default 1).
        public int layerCount
        {
            get { return m_LayerCount; }
            set { m_LayerCount = Mathf.Max(1, value); }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }

        public float GetFloat(string name) { return Get(name, 0f); }
        public bool GetBool(string name) { return Get(name, false); }

        private T Get<T>(string name, T fallback)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is T ? (T)value : fallback;
        }

        /// <summary>Layer 0 weighs 1 and the others 0 until set; indexes outside layerCount are ignored.</summary>
        public float GetLayerWeight(int layerIndex)
        {
            float weight;
            if (weights.TryGetValue(layerIndex, out weight))
            {
                return weight;
            }
            return layerIndex == 0 ? 1f : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex >= 0 && layerIndex < m_LayerCount)
            {
                weights[layerIndex] = weight;
            }
        }

        public bool HasState(int layerIndex, int stateID)
        {
            return false;
        }

        /// <summary>Restarts the time in the state of the layer (-1 = layer 0).</summary>
        public void CrossFade(string stateName, float transitionDuration, int layer)
        {
            stateTimes[layer < 0 ? 0 : layer] = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float time;
            stateTimes.TryGetValue(layerIndex, out time);
            return new AnimatorStateInfo(time);
        }

        private void Update()
        {
            List<int> layers = new List<int>(stateTimes.Keys);
            foreach (int layer in layers)
            {
                stateTimes[layer] += Time.deltaTime * speed;
            }
        }
    }

    /// <summary>
    /// Keeps whether it plays and emits; no particles are simulated: particleCount is 1 while playing
    /// with emission on, else 0. It does not play on its own (no play-on-awake); callers call Play.
    /// A system that does not loop stops playing `duration` seconds (game time) after Play.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;
        private bool m_Emitting = true;
        private bool m_Loop = true;
        private float m_Duration = 5f;
        private float m_Started;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.m_Duration; }
                set { system.m_Duration = value; }
            }

            public bool loop
            {
                get { return system.m_Loop; }
                set { system.m_Loop = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>Reads and writes the system itself, so a copy of the module still controls it.</summary>
            public bool enabled
            {
                get { return system.m_Emitting; }
                set { system.m_Emitting = value; }
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public bool isPlaying
        {
            get { return m_Playing && (m_Loop || Time.time - m_Started < m_Duration); }
        }

        public int particleCount
        {
            get { return isPlaying && m_Emitting ? 1 : 0; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = true;
                system.m_Started = Time.time;
            }
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
