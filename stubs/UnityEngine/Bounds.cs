// Stand-in for UnityEngine.Bounds (Unity engine): an axis-aligned box given by its centre and
// size, grown by Encapsulate to take in another box.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min => center - size / 2f;
        public Vector3 max => center + size / 2f;

        public void Encapsulate(Bounds bounds)
        {
            var min = Vector3.Min(this.min, bounds.min);
            var max = Vector3.Max(this.max, bounds.max);
            center = (min + max) / 2f;
            size = max - min;
        }
    }
}
