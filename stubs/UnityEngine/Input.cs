// Stand-in for UnityEngine.Input and KeyCode (Unity engine): the keyboard's held keys; no keyboard is
// driven here, so none is ever held.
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
        internal static readonly Dictionary<KeyCode, int> DownFrames = new Dictionary<KeyCode, int>();

        public static bool GetKey(KeyCode key) => DownFrames.TryGetValue(key, out int frame) && frame <= Time.frameCount;

        public static bool GetKeyDown(KeyCode key) => DownFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
    }
}
