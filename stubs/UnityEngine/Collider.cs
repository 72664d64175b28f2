// Stand-in for UnityEngine.Collider, BoxCollider and SphereCollider (Unity engine): the shapes
// Physics.Raycast tests, in the collider's own space (its transform's position, rotation and
// scale). Their settings are serialized fields, so prefabs and their clones keep them.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        /// <summary>Stand-in only: the distance along the ray to the shape, when the ray meets it.</summary>
        internal virtual bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        /// <summary>The slab test in the box's local space; a point along the ray maps to local
        /// space at the same parameter, so the parameter is the world distance.</summary>
        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            Vector3 min = m_Center - m_Size / 2f, max = m_Center + m_Size / 2f;
            float near = 0f, far = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / direction[axis], t2 = (max[axis] - origin[axis]) / direction[axis];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        /// <summary>The radius grows with the largest axis of the world scale, as Unity's does.</summary>
        internal override bool Intersect(Ray ray, out float distance)
        {
            var scale = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
            Vector3 toCenter = transform.TransformPoint(m_Center) - ray.origin;
            float along = Vector3.Dot(toCenter, ray.direction);
            float squared = toCenter.sqrMagnitude - along * along;
            distance = 0f;
            if (squared > r * r) return false;
            float half = Mathf.Sqrt(r * r - squared);
            distance = along - half >= 0f ? along - half : along + half;
            return distance >= 0f;
        }
    }
}
