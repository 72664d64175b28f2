// Stand-in for UnityEngine.Input and KeyCode (Unity engine): the keyboard's held keys; no keyboard is
// driven here, so none is ever held.
namespace UnityEngine
{
    public enum KeyCode
    {
        H = 104,
        LeftControl = 306,
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => false;

        public static bool GetKeyDown(KeyCode key) => false;
    }
}
