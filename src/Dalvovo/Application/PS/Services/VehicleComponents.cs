/*
 * Lists the ids used in IUserVehicle component lists; Visual is zero, followed by seven more
 * entries.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum VehicleComponents
  {
    Visual,
    Dragon8x8,
    CitroenC4,
    ReanaultClio,
    VolkswagenAmarok,
    VolkswagenGolf,
    KiaNiro,
    CupraLeon
  }
}
