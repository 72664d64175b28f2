// Stand-in for Vehicle Physics Pro's ground effect components (VehiclePhysics): the marks
// renderer, particle emitter and rumble effect a ground material names.
using UnityEngine;

namespace VehiclePhysics
{
    public class VPGroundMarksRenderer : MonoBehaviour { }

    public class VPGroundParticleEmitter : MonoBehaviour { }

    public class VPGroundRumbleEffect : MonoBehaviour { }
}
