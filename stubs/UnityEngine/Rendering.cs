// Stand-in for UnityEngine (Unity engine): renderers, sprites, materials, camera, screen, gizmos, Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps shader values that are set; each renderer gets its own copy through Renderer.material.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Renderer owner;

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, float> pair in source.floats)
            {
                floats[pair.Key] = pair.Value;
            }
        }

        // HOST-FACING: a blank material (Unity makes them from a shader asset).
        public Material(string name)
        {
            this.name = name;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int sortingOrder;

        private Material m_SharedMaterial;
        private Material m_Material;

        /// <summary>The drawn art is one local unit square: centred on the transform position, lossyScale in size.</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        /// <summary>This renderer's own material, copied from the shared one on first use (also after Instantiate).</summary>
        public Material material
        {
            get
            {
                if (m_Material == null || !ReferenceEquals(m_Material.owner, this))
                {
                    Material source = m_Material ?? m_SharedMaterial;
                    m_Material = source != null ? new Material(source) : new Material("Default-Material");
                    m_Material.name = m_Material.name + " (Instance)";
                    m_Material.owner = this;
                }
                return m_Material;
            }
            set
            {
                m_SharedMaterial = value;
                m_Material = null;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        // HOST-FACING: a blank placeholder sprite (missing art) with the given name.
        public static Sprite CreateBlank(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            return sprite;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        // HOST-FACING: makes an asset (e.g. a Host.Prefab) loadable under a path.
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// An added asset of a fitting type; else a sprite path (type Sprite, or any path under Icons/)
        /// gives a blank placeholder sprite named by the path, the same one on every call; else null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset) && asset != null && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            bool spritePath = systemTypeInstance == typeof(Sprite)
                || (systemTypeInstance.IsAssignableFrom(typeof(Sprite)) && path.StartsWith("Icons/", StringComparison.Ordinal));
            if (!spritePath)
            {
                return null;
            }
            Sprite sprite;
            if (!sprites.TryGetValue(path, out sprite) || sprite == null)
            {
                sprite = Sprite.CreateBlank(path);
                sprites[path] = sprite;
            }
            return sprite;
        }
    }

    public static class Screen
    {
        // HOST-FACING setters: the host decides the window size (default 1280x720).
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;

        // Plain state (Unity's own setter): there is no window to switch.
        public static bool fullScreen { get; set; } = true;
    }

    /// <summary>Orthographic camera at the origin: a screen point is the world point of the same coordinates.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera tagged MainCamera, else the first enabled camera, else null.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    if (first == null)
                    {
                        first = camera;
                    }
                }
                return first;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public static class Gizmos
    {
        /// <summary>Editor-only drawing in Unity; the host has no scene view, so nothing is drawn.</summary>
        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }
}
