// Stand-in for UnityEngine.Light (Unity engine): a lamp that is switched on and off through
// Behaviour.enabled; nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
