// Stand-in for UnityEngine.Physics and RaycastHit (Unity engine): a ray cast against the box
// colliders of active objects on the mask's layers, giving the nearest hit's point and the
// normal of the face it enters.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            bool hit = false;
            direction = direction.normalized;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                // The object's transform is affine, so the ray stays a line in the box's own space
                // and distances along it are still world distances.
                Vector3 start = box.transform.InverseTransformPoint(origin);
                Vector3 step = box.transform.InverseTransformPoint(origin + direction) - start;
                Vector3 min = box.center - box.size * 0.5f, max = box.center + box.size * 0.5f;
                float enter = 0f, exit = nearest;
                int axis = -1;
                bool inside = true;
                for (int i = 0; i < 3 && inside; i++)
                {
                    if (Math.Abs(step[i]) < 1e-9f)
                    {
                        inside = start[i] >= min[i] && start[i] <= max[i];
                        continue;
                    }
                    float t1 = (min[i] - start[i]) / step[i], t2 = (max[i] - start[i]) / step[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter) { enter = t1; axis = i; }
                    exit = Math.Min(exit, t2);
                    inside = enter <= exit;
                }
                if (!inside || enter > nearest) continue;
                Vector3 face = Vector3.zero;
                if (axis >= 0) face[axis] = step[axis] > 0 ? -1f : 1f;
                nearest = enter;
                hit = true;
                hitInfo = new RaycastHit { point = origin + direction * enter, normal = axis >= 0 ? box.transform.rotation * face : -direction };
            }
            return hit;
        }
    }
}
