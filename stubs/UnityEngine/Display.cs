// Stand-in for UnityEngine.Display (Unity engine): the player has one display, the console,
// and activating it has nothing to open.
namespace UnityEngine
{
    public class Display
    {
        public static Display[] displays { get; } = { new Display() };

        public void Activate() { }
    }
}
