/*
 * Scriptable asset that stores a serialized camera setup and exposes it through read-only
 * properties; new assets come from the Create menu entry.
 */
using Dalvovo.Application.Services;
using UnityEngine;
using UnityEngine.Rendering;

namespace Dalvovo.Application.PS.Services
{
    [CreateAssetMenu(fileName = "CameraSettings", menuName = "ScriptableObjects/CameraSettings", order = 1)]
    public class CameraSettings : ScenerySettings
    {
        public Vector3 Position => position;

        public Vector3 Rotation => rotation;

        [SerializeField] private CameraType type;

        public CameraType Type => type;

        [SerializeField] private Vector3 position = Vector3.zero;

        [SerializeField] private Vector3 rotation = Vector3.zero;

        /// <summary>
        /// -1 sets every bit of the layer mask, so by default the camera renders all layers.
        /// </summary>
        [SerializeField] private int cullingMask = -1;

        public int CullingMask => cullingMask;

        [SerializeField] private int antialiasing;

        public int Antialiasing => antialiasing;

        [SerializeField] private float fieldOfView = 60f;

        public float FieldOfView => fieldOfView;

        [SerializeField] private VolumeProfile cameraVolumeProfile;

        public VolumeProfile CameraVolumeProfile => cameraVolumeProfile;
    }
}
