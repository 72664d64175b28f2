// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers, converted to and
// from int.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }
}
