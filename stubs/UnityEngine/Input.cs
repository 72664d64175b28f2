// Stand-in for UnityEngine.Input and KeyCode (Unity engine): the keyboard's held keys, which the
// start's `key` command holds (SimulatedKeyboard). A held key is down from the next frame the
// loop runs for the frames that cover its time, and pressed (GetKeyDown) on its first frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        H = 104,
        LeftControl = 306,
    }

    public static class Input
    {
        /// <summary>Each held key's first frame and the frame it is let go.</summary>
        internal static readonly Dictionary<KeyCode, (int first, int released)> Held = new Dictionary<KeyCode, (int, int)>();

        public static bool GetKey(KeyCode key)
            => Held.TryGetValue(key, out var frames) && Time.frameCount >= frames.first && Time.frameCount < frames.released;

        public static bool GetKeyDown(KeyCode key) => Held.TryGetValue(key, out var frames) && Time.frameCount == frames.first;
    }

    /// <summary>Stand-in only: the start's keyboard.</summary>
    public static class SimulatedKeyboard
    {
        /// <summary>Holds the keys together for the frames that cover seconds (one at least).</summary>
        public static void Hold(float seconds, params KeyCode[] keys)
        {
            int first = Time.frameCount + 1;
            foreach (var key in keys) Input.Held[key] = (first, first + Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)));
        }
    }
}
