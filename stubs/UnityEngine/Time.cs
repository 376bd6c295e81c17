// Stand-in for the game engine's Time, Input and KeyCode; not the engine itself.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Set by EngineLoop each frame: a fixed unscaled step, scaled by timeScale.</summary>
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>Keys come from EngineLoop.PressKey: down for one frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
    }

    public enum KeyCode
    {
        None,
        Return, Escape, Space,
        LeftShift, RightShift, LeftAlt, RightAlt,
        Alpha0,
        F, H, N, P, S, T, Y,
    }
}
