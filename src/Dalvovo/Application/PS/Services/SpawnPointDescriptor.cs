/*
 * Marks a spawn location in the scene and settles it onto the ground. Raycast casts straight down,
 * raising the origin 10 units after each miss, until a collider on the chosen layers is hit or the
 * depth runs out. CalculateSpawnPosition then moves the point to the hit and tilts it to the
 * surface normal while keeping its yaw.
 */
using UnityEngine;
namespace Dalvovo.Application.PS.Services
{
    public struct SpawnPointData
    {
        public Vector3 Position { get; private set; }
        public Vector3 Rotation { get; private set; }

        public SpawnPointData(Vector3 position, Vector3 rotation)
        {
            Position = position;
            Rotation = rotation;
        }
    }
    public class SpawnPointDescriptor : MonoBehaviour
    {
        [SerializeField] private SpawnPointType _type;

        [SerializeField]
        private LayerMask _layers = 1;
        [Range(30, 120)][SerializeField] private float fov = 60;
        [Range(1, 10), Tooltip("Recursive iterations for searching a valid position")][SerializeField] private int _depth = 10;
        private bool _hasIntersected = false;

        public float FOV { get => fov; set => fov = value; }
        public SpawnPointType Type => _type;
        public int Depth => _depth;
        public bool HasIntersected { get => _hasIntersected; private set => _hasIntersected = value; }

        /// <summary>
        /// The parameter hides Component.transform, hence the explicit this.
        /// </summary>
        public void Initialize(Transform transform)
        {
            this.transform.position = transform.position;
            this.transform.rotation = transform.rotation;
        }

        public bool CalculateSpawnPosition()
        {
            HasIntersected = Raycast(out var hitInfo, transform.position, Depth);

            if (!HasIntersected)
            {
                // Logs an error but still moves and rotates the point, using the fallback hit from
                // Raycast.
                Debug.LogError($"[{this}] Spawn Point init error. ", gameObject);
            }

            transform.position = hitInfo.point;
            // Only yaw is kept; groundAlignment then tilts world up onto the surface normal, so a
            // point on a slope leans with it but faces the same heading.
            var yRotation = Quaternion.Euler(new Vector3(0, transform.eulerAngles.y, 0));
            var groundAlignment = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
            transform.rotation = groundAlignment * yRotation;

            return HasIntersected;
        }

        /// <summary>
        /// Each call with depth above zero makes one 100-unit downward cast. With depth 10, origins
        /// are y, y+10 up to y+90, so surfaces about 100 units below y down to 190 units above it
        /// can be found. Depth 0 returns false at once, giving a hit at the current position with
        /// the current up as normal.
        /// </summary>
        public bool Raycast(out RaycastHit raycastHit, Vector3 position, int depth)
        {
            if (depth == 0)
            {
                raycastHit = new RaycastHit
                {
                    point = transform.position,
                    normal = transform.up
                };
                return false;
            }
            else if (Physics.Raycast(position, Vector3.down, out raycastHit, 100, _layers))
            {
                return true;
            }

            return Raycast(out raycastHit, position + 10 * Vector3.up, depth - 1);
        }

        public override string ToString()
        {
            string type = _type.ToString().ToLowerInvariant();
            // Turns an enum name such as ABC into Abc for the log text.
            type = char.ToUpper(type[0]) + type.Substring(1);

            return $"{type} spawn point: " +
                   $"Position = {transform.localPosition}, " +
                   $"Rotation = {transform.rotation}";
        }
    }
}
