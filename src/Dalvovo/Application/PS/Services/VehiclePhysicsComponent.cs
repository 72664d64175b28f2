using UnityEngine;
using VContainer;
using VehiclePhysics;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The vehicle's physics part: the Vehicle Physics vehicle on its piece, whose rigidbody's
    /// speed is the vehicle's current speed, written on the databus every physics step.
    /// </summary>
    public class VehiclePhysicsComponent : BaseVehicleComponent, IVehiclePhysics
    {
        private IDatabusWriter _databusWriter;
        private VehicleBase _vehicleBase;

        public float CurrentSpeed => _vehicleBase.cachedRigidbody.velocity.magnitude;
        public Transform Transform => _vehicleBase.cachedTransform;

        [Inject]
        private void Resolve(IDatabusWriter databusWriter)
        {
            _databusWriter = databusWriter;
        }

        public override void Init()
        {
            _vehicleBase = GetVehicleComponent<VehicleBase>();
            _databusWriter.AddWriter(ComponentWriter<IVehiclePhysics, VehiclePhysicsWriter>.Create(this));
        }
    }
}
