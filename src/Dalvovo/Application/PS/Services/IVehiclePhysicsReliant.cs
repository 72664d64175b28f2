/*
 * Lets a component receive an IVehiclePhysics reference through SetVehiclePhysics.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface IVehiclePhysicsReliant
  {
    public void SetVehiclePhysics(IVehiclePhysics vehiclebase);
  }
}
