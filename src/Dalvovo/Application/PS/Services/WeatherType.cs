/*
 * Lists weather kinds Sunny (0) through Snow (4), in declaration order.
 */
namespace Dalvovo.Application.PS.Services
{
    public enum WeatherType
    {
        Sunny,
        Cloudy,
        Rain,
        Hail,
        Snow
    }
}
