// Stand-in for UnityEngine.Canvas (Unity UI module): the root of a UI, shown on the display
// it targets.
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
    }
}
