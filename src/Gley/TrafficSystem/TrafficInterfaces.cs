/*
 * Declares contracts for behaviour implementations that are set up from untyped parameters, for
 * behaviour lists, and for traffic participants that report speed, heading and existing
 * collisions.
 */
using UnityEngine;

namespace Gley.TrafficSystem
{
    public interface IBehaviourImplementation
    {
        IBehaviourImplementation Initialize(params object[] parameters);
    }

    public interface IBehaviourList
    {
        VehicleBehaviour[] GetBehaviours();
    }

    public interface ITrafficParticipant
    {
        bool AlreadyCollidingWith(Collider[] allColliders);
        float GetCurrentSpeedMS();
        Vector3 GetHeading();
    }
}
