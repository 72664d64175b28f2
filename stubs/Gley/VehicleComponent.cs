// Stand-in for Gley.TrafficSystem.VehicleComponent (Gley traffic system): a pooled traffic
// vehicle. It drives its lights component (IVehicleLightsComponent on the same object) and its
// behaviours (from an IBehaviourList on the same object), which run while it is on the road.
// The traffic manager places it, moves it and sends it back to the pool.
using Gley.TrafficSystem.Internal;
using Gley.UrbanSystem.Internal;
using UnityEngine;

namespace Gley.TrafficSystem
{
    public class VehicleComponent : MonoBehaviour
    {
        [Tooltip("Front of the vehicle; its rotation is the steering")]
        public Transform frontTrigger;
        [Tooltip("Distance kept to an obstacle when stopping (m)")]
        public float distanceToStop = 3f;
        [Tooltip("Top speed (km/h)")]
        public float maxPossibleSpeed = 100f;

        private IVehicleLightsComponent _lights;
        private VehicleBehaviour[] _behaviours = new VehicleBehaviour[0];
        private bool _mainLights;
        private float _speed;

        public MovementInfo MovementInfo { get; private set; }

        /// <summary>Speed in metres per second.</summary>
        public float GetCurrentSpeedMS() => _speed;

        public void SetMainLights(bool on)
        {
            _mainLights = on;
            _lights?.SetMainLights(on);
        }

        public void SetBlinker(BlinkType blinkType) => _lights?.SetBlinker(blinkType);

        /// <summary>Takes the vehicle off the road, back to the pool.</summary>
        public virtual void DeactivateVehicle()
        {
            foreach (var behaviour in _behaviours) behaviour.Stop();
            _speed = 0f;
            _lights?.DeactivateLights();
            gameObject.SetActive(false);
        }

        internal void Initialize(int vehicleIndex, MovementInfo movementInfo, bool lightsOn)
        {
            MovementInfo = movementInfo;
            _lights = GetComponent<IVehicleLightsComponent>();
            _lights?.Initialize();
            _behaviours = GetComponent<IBehaviourList>()?.GetBehaviours() ?? new VehicleBehaviour[0];
            foreach (var behaviour in _behaviours) behaviour.Assign(this, vehicleIndex);
            SetMainLights(lightsOn);
        }

        internal void ActivateVehicle(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
            gameObject.SetActive(true);
            SetMainLights(_mainLights);
            foreach (var behaviour in _behaviours) behaviour.Start();
        }

        /// <summary>Moves toward the point at the given speed (m/s); true once there.</summary>
        internal bool MoveTowards(Vector3 point, float speed, float deltaTime)
        {
            _lights?.SetBrakeLights(speed < _speed);
            _speed = speed;
            var position = transform.position;
            if (point != position) transform.rotation = Quaternion.LookRotation(point - position);
            transform.position = Vector3.MoveTowards(position, point, speed * deltaTime);
            _lights?.UpdateLights(Time.realtimeSinceStartup);
            return transform.position == point;
        }

        private void OnDestroy()
        {
            foreach (var behaviour in _behaviours) behaviour.OnDestroy();
        }
    }

    public static class SpeedConversions
    {
        /// <summary>Metres per second to kilometres per hour.</summary>
        public static float ToKMH(this float metresPerSecond) => metresPerSecond * 3.6f;
    }
}
