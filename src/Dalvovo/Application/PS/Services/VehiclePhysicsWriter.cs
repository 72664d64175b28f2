namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Publishes the vehicle's current speed on the vehicle channel every physics step.
    /// </summary>
    public class VehiclePhysicsWriter : ComponentWriter<IVehiclePhysics, VehiclePhysicsWriter>, IDatabusComponentWriter
    {
        public void Initialize()
        {
            
        }

        public void FixedUpdate()
        {
            Write(DatabusChannel.Vehicle, DataBusKey.CurrentVehicleSpeed, _component.CurrentSpeed);
        }

        public void Dispose()
        {
            
        }
    }
}
