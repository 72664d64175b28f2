/*
 * Lists the light kinds used by IVehicleLight; Position is zero and Emergency is ten.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum VehicleLightType
  {
    Position,
    Dip,
    Beams,
    Brake,
    Backward,
    BlinkLeft,
    BlinkRight,
    Warning,
    FrontFog,
    BackFog,
    Emergency
  }
}
