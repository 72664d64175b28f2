/*
 * Sets None to -1, so Low is 0, Moderate is 1 and High is 2.
 */
namespace Dalvovo.Application.PS.Services
{
    public enum WeatherIntensityType
    {
        None = -1,
        Low,
        Moderate,
        High
    }
}
