// Stand-in for UnityEngine.Canvas (Unity UI module): the root of a UI, shown on the display
// it targets, and the camera a world-space canvas is seen with.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private int m_TargetDisplay;

        public int targetDisplay
        {
            get => m_TargetDisplay;
            set => m_TargetDisplay = value;
        }

        public Camera worldCamera { get; set; }
    }
}
