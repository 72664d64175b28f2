using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The vehicle's graphic piece: the skinned mesh its body and lights are drawn with.
    /// </summary>
    public class VehicleGraphics : MonoBehaviour
    {
        [SerializeField] private SkinnedMeshRenderer _vehicleMeshRenderer;

        public SkinnedMeshRenderer VehicleMeshRenderer => _vehicleMeshRenderer;
    }
}
