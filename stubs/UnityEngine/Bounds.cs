// Stand-in for UnityEngine.Bounds (Unity engine): an axis-aligned box by centre and size, as
// far as the project uses it.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 min => center - size / 2f;
        public Vector3 max => center + size / 2f;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public void Encapsulate(Vector3 point) => Encapsulate(new Bounds(point, Vector3.zero));

        public void Expand(Vector3 amount) => size += amount;

        public bool Contains(Vector3 point)
            => point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;

        public void Encapsulate(Bounds bounds)
        {
            Vector3 newMin = Vector3.Min(min, bounds.min);
            Vector3 newMax = Vector3.Max(max, bounds.max);
            center = (newMin + newMax) / 2f;
            size = newMax - newMin;
        }
    }
}
