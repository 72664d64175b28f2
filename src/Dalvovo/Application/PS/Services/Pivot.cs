/*
 * Component that only stores a camera pivot type set in the inspector.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class Pivot : MonoBehaviour
    {
        [SerializeField]
        private ICameraService.CameraPivotType pivotType;
    }
}
