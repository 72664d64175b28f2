/*
 * Defines the callback signature that receives an EnvironmentConfig when the environment changes.
 */
namespace Dalvovo.Application.PS.Services
{
  public delegate void EnvironmentChanged(EnvironmentConfig environmentConfig);
}
