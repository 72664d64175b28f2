/*
 * Lists vehicle classes A1 (0) through INSTRUCTOR (8), in declaration order.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum VehicleClass
  {
    A1,
    A,
    B,
    C1,
    C,
    D1,
    D,
    F,
    INSTRUCTOR
  }
}
