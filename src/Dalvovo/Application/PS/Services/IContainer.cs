/*
 * Looks up one vehicle component, or all of them, of a requested reference type.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface IContainer
  {
    T GetVehicleComponent<T>() where T : class;

    T[] GetVehicleComponents<T>() where T : class;
  }
}
