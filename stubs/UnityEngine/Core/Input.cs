// Stand-in for the Unity engine (Input, KeyCode): mouse and keys as the host sets them for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        internal static readonly HashSet<int> pendingButtons = new HashSet<int>();
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static HashSet<int> down = new HashSet<int>();
        static HashSet<int> up = new HashSet<int>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            return down.Contains(button);
        }

        /// <summary>
        /// This reads the same set as GetMouseButtonDown, so a button counts as held only during
        /// the frame it was pressed, whereas Unity reports it on every frame until the button is
        /// released.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return down.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return keysDown.Count > 0 || down.Count > 0; }
        }

        /// <summary>At the start of a frame: what the host pressed becomes down, last frame's presses become up.</summary>
        internal static void NextFrame()
        {
            up = down;
            down = new HashSet<int>(pendingButtons);
            pendingButtons.Clear();
            keysDown = new HashSet<KeyCode>(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Reset()
        {
            pendingButtons.Clear();
            pendingKeys.Clear();
            down.Clear();
            up.Clear();
            keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
