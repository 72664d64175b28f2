// Stand-in for UnityEngine.PhysicsMaterial (Unity engine): a surface's physics material asset.
namespace UnityEngine
{
    public class PhysicsMaterial : Object
    {
    }
}
