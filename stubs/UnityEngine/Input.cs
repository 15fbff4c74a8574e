// Stand-in for the engine's Input: nothing is pressed unless a caller presses it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Space = 32,
        A = 97,
        C = 99,
        D = 100,
        H = 104,
        N = 110,
        R = 114,
        RightArrow = 275,
        LeftArrow = 276,
        LeftControl = 306,
        Mouse0 = 323
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return held.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up.Contains(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            // Every axis reads 0 in this stub, whereas Unity returns the named axis's current
            // value and throws an ArgumentException for a name the project has not set up.
            return 0f;
        }

        // Down and Up hold until the end of the next frame that Player runs.
        public static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
        }
    }
}
