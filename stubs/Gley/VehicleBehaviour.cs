// Stand-in for Gley.TrafficSystem.VehicleBehaviour and BehaviourResult (Gley traffic system): a
// behaviour of one traffic vehicle, started when the vehicle goes on the road and stopped when
// it leaves, and the driving request (gear, steering, speed to reach at a point) it returns.
using Gley.TrafficSystem.Internal;
using Unity.Mathematics;

namespace Gley.TrafficSystem
{
    public abstract class VehicleBehaviour
    {
        protected VehicleComponent VehicleComponent { get; private set; }
        protected int VehicleIndex { get; private set; }
        public bool IsActive { get; private set; }

        internal void Assign(VehicleComponent vehicle, int vehicleIndex)
        {
            VehicleComponent = vehicle;
            VehicleIndex = vehicleIndex;
        }

        public void Start()
        {
            if (IsActive) return;
            IsActive = true;
            OnBecomeActive();
        }

        public void Stop()
        {
            if (!IsActive) return;
            IsActive = false;
            OnBecameInactive();
        }

        protected virtual void OnBecomeActive() { }
        protected virtual void OnBecameInactive() { }

        public abstract BehaviourResult Execute(MovementInfo knownWaypointsList, float requiredBrakePower, bool stopTargetReached, float3 stopPosition, int currentGear);

        public abstract void OnDestroy();

        /// <summary>Direction 1 steers left, -1 right.</summary>
        protected void Steer(ref BehaviourResult result, int direction)
        {
            result.SteerDirection = direction;
        }

        /// <summary>
        /// Asks to drive at up to maxSpeed and to be at targetSpeed (km/h) at targetPosition,
        /// stopDistance before it, braking with brakePower scaled by brakeFactor.
        /// </summary>
        protected void PerformForwardMovement(ref BehaviourResult result, float maxSpeed, float targetSpeed, float3 targetPosition, float brakePower, float brakeFactor, float stopDistance)
        {
            result.MaxSpeed = maxSpeed;
            result.TargetSpeed = targetSpeed;
            result.TargetPosition = targetPosition;
            result.BrakePower = brakePower * brakeFactor;
            result.StopDistance = stopDistance;
        }
    }

    public class BehaviourResult
    {
        public int TargetGear = 1;
        public int SteerDirection;
        public float MaxSpeed;
        public float TargetSpeed;
        public float3 TargetPosition;
        public float BrakePower;
        public float StopDistance;
    }
}
