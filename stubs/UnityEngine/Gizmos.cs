// Stand-in for UnityEngine.Gizmos (Unity engine): the editor's scene view drawing, which draws
// nothing in a player.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
