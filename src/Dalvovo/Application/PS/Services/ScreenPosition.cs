/*
 * Lists thirteen screen placements, Left (0) through Eyes (12); the first four follow CameraRole's
 * order.
 */
namespace Dalvovo.Application.PS.Services
{
    public enum ScreenPosition
    {
        Left,
        Main,
        MainRight,
        Right,
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Dashboard,
        Special,
        Eyes
    }
}
