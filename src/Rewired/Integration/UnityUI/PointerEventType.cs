/*
 * Tells whether a pointer event came from a mouse or from touch.
 */
namespace Rewired.Integration.UnityUI
{
    public enum PointerEventType
    {
        Mouse,
        Touch,
    }
}
