// Stand-in for UnityEngine.Input (Unity engine, legacy input manager): key states the player sets with SetKey; Down/Up last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_Down = new Dictionary<KeyCode, int>(), s_Up = new Dictionary<KeyCode, int>();

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_Held.Add(key)) s_Down[key] = Time.frameCount + 1;
            else if (!pressed && s_Held.Remove(key)) s_Up[key] = Time.frameCount + 1;
        }
        internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); }
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => s_Up.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool anyKey => s_Held.Count > 0;
        public static bool anyKeyDown { get { foreach (var f in s_Down.Values) if (f == Time.frameCount) return true; return false; } }
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        /// <summary>
        /// Always empty in this stub, whereas Unity returns the characters typed during the current
        /// frame.
        /// </summary>
        public static string inputString => "";
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// Every axis name reads 0 here, whereas Unity returns the value of the axis set up in the
        /// Input Manager and throws for a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
    }
}
