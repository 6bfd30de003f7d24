// Stand-in for the Unity engine: HOST-FACING members, not Unity API. What the host program (the example, a test)
// calls to play the engine's part: scenes, frames, input, log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Where Debug.Log lines go (standard output unless the host changes it).</summary>
        public static Action<string> Log = Console.WriteLine;

        /// <summary>Errors and exceptions logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
        }

        /// <summary>Runs one frame of the given length (before the time scale).</summary>
        public static void Frame(float deltaTime)
        {
            Engine.Frame(deltaTime);
        }

        public static void SetMousePosition(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
        }

        /// <summary>The button is down during the next frame and up the frame after.</summary>
        public static void MouseDown(int button)
        {
            Input.pendingButtons.Add(button);
        }

        /// <summary>The key is down during the next frame.</summary>
        public static void KeyDown(KeyCode key)
        {
            Input.pendingKeys.Add(key);
        }

        /// <summary>A GameObject kept as an asset (a prefab): no lifecycle calls, not found in the scene, kept across loads.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        public static IEnumerable<GameObject> Roots
        {
            get { return Engine.Roots(); }
        }

        /// <summary>Destroys every object (persistent ones too, with their OnDestroy), clears time, input and errors, reseeds Random.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Random.InitState(0);
            Errors.Clear();
            QuitRequested = false;
        }
    }
}
