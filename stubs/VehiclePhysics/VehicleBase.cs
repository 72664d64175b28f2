// Stand-in for Vehicle Physics Pro's VehicleBase and VehicleBehaviour (VehiclePhysics): the
// vehicle, with its data bus, its internal objects (engine...) and its local acceleration, and
// the components that run with it. The vehicle model built on VehicleBase moves its rigidbody
// and fills the data bus; each fixed step the vehicle works out its acceleration in its own
// axes from the change of its rigidbody's velocity, then runs the FixedUpdateVehicle of its
// enabled behaviours. A behaviour joins the vehicle on itself or its parents when enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VehiclePhysics
{
    public class VehicleBase : MonoBehaviour
    {
        private readonly List<VehicleBehaviour> _behaviours = new List<VehicleBehaviour>();
        private Vector3 _lastVelocity;

        /// <summary>Engine, gearbox... of the vehicle model, found by type.</summary>
        protected readonly List<object> internalObjects = new List<object>();

        public DataBus data { get; } = new DataBus();
        public Vector3 localAcceleration { get; private set; }
        public Rigidbody cachedRigidbody => GetComponent<Rigidbody>();
        public Transform cachedTransform => transform;

        public object GetInternalObject(Type type) => internalObjects.FirstOrDefault(type.IsInstanceOfType);

        internal void Add(VehicleBehaviour behaviour) => _behaviours.Add(behaviour);
        internal void Remove(VehicleBehaviour behaviour) => _behaviours.Remove(behaviour);

        protected virtual void FixedUpdate()
        {
            var velocity = cachedTransform.InverseTransformDirection(cachedRigidbody.velocity);
            localAcceleration = (velocity - _lastVelocity) / Time.fixedDeltaTime;
            _lastVelocity = velocity;
            foreach (var behaviour in _behaviours.ToList()) behaviour.FixedUpdateVehicle();
        }
    }

    public abstract class VehicleBehaviour : MonoBehaviour
    {
        public VehicleBase vehicle { get; private set; }

        protected virtual void OnEnable()
        {
            vehicle = GetComponentInParent<VehicleBase>();
            vehicle.Add(this);
            OnEnableVehicle();
        }

        protected virtual void OnDisable()
        {
            vehicle.Remove(this);
            OnDisableVehicle();
        }

        public virtual void OnEnableVehicle() { }
        public virtual void OnDisableVehicle() { }
        public virtual void FixedUpdateVehicle() { }

        protected void DebugLogWarning(string message) => Debug.LogWarning($"{GetType().Name} ({name}): {message}");
    }
}
