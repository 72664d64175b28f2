// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): the renderer of a skinned mesh,
// the vehicle's graphic piece. Nothing is drawn.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
