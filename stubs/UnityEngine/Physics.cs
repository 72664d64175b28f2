// Stand-in for UnityEngine.Physics, Ray, RaycastHit and LayerMask (Unity engine): a raycast
// tests the enabled colliders of active objects (triggers too, as Unity's default does) on the
// layers of its mask and reports the nearest. The layers are Unity's built-in ones.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>The layer's index, or -1 for a name that is not a layer.</summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(_names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider), false))
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (!collider.Intersect(ray, out float distance) || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;
                var point = ray.GetPoint(distance);
                hitInfo = new RaycastHit { collider = collider, point = point, normal = Normal(collider, point, ray), distance = distance };
                found = true;
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        /// <summary>The normal of the face the ray enters: the box face whose axis the local hit
        /// point is furthest along, or the sphere's radius.</summary>
        private static Vector3 Normal(Collider collider, Vector3 point, Ray ray)
        {
            switch (collider)
            {
                case BoxCollider box:
                    var local = collider.transform.InverseTransformPoint(point) - box.center;
                    int axis = 0;
                    for (int i = 1; i < 3; i++)
                        if (Mathf.Abs(local[i]) / box.size[i] > Mathf.Abs(local[axis]) / box.size[axis]) axis = i;
                    var face = Vector3.zero;
                    face[axis] = Mathf.Sign(local[axis]);
                    return (collider.transform.rotation * face).normalized;
                case SphereCollider sphere:
                    return (point - collider.transform.TransformPoint(sphere.center)).normalized;
                default:
                    return -ray.direction;
            }
        }
    }
}
