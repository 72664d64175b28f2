// Stand-in for Enviro.EnviroWeatherType (Enviro 3 sky and weather): a weather preset asset.
namespace Enviro
{
    public class EnviroWeatherType : UnityEngine.ScriptableObject
    {
    }
}
