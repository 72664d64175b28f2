/*
 * Reports latitude, longitude, altitude and a formatted string for the last update time.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface IGeolocalization
  {
    double Latitude { get; }
    double Longitude { get; }
    double Altitude { get; }
    string FormattedLastUpdateTime { get; }
  }
}
