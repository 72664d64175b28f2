// Stand-in for VehiclePhysics.Gearbox (Vehicle Physics Pro): the automatic gear type that the
// project's gearbox component interface returns. No member is used.
namespace VehiclePhysics.Gearbox
{
    public enum AutomaticGear
    {
    }
}
