// Stand-in for the Unity engine: Input fed by the host (SetAxis, PressKey), KeyCode, and a host-sized Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>Host input: GetAxis answers this value until set again.</summary>
        public static void SetAxis(string axis, float value) => axes[axis] = value;

        /// <summary>Host input: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            axes.Clear();
            pressed.Clear();
            down.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
