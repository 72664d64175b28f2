// Stand-in for UnityEngine.Collider (Unity engine): the base of colliders.
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
