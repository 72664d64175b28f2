/*
 * Lists day phases in order: Sunrise (0), Day (1), Sunset (2) and Night (3).
 */
namespace Dalvovo.Application.PS.Services
{
  public enum DayPhaseType
  {
    Sunrise,
    Day,
    Sunset,
    Night,
  }
}
