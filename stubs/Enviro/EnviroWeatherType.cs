// Stand-in for Enviro.EnviroWeatherType (Enviro 3 sky and weather): a weather preset asset with
// the environment values it sets (snow, wetness, wind) and its fog settings.
using System;

namespace Enviro
{
    public class EnviroWeatherType : UnityEngine.ScriptableObject
    {
        public EnviroWeatherTypeEnvironmentOverride environmentOverride = new EnviroWeatherTypeEnvironmentOverride();
        public EnviroWeatherTypeFogOverride fogOverride = new EnviroWeatherTypeFogOverride();
    }

    [Serializable]
    public class EnviroWeatherTypeEnvironmentOverride
    {
        public float snowTarget;
        public float wetnessTarget;
        public float windSpeed;
    }

    /// <summary>The fog part of a weather preset, swapped as a whole.</summary>
    [Serializable]
    public class EnviroWeatherTypeFogOverride
    {
    }
}
