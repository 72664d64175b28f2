/*
 * Database entry for one weather kind, holding either one Enviro weather type or three graded by
 * intensity, plus a static table of the intensities each kind accepts.
 */
using System;
using Enviro;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [Serializable]
    public class EnvironmentBaseWeatherEntry
    {
        /// <summary>
        /// Hidden in the inspector because NotifyAddedToDatabase derives it; ChangeWeather reads it
        /// to choose between the single asset and the graded ones.
        /// </summary>
        [HideInInspector]
        public bool usesIntensity;
        public EnviroWeatherType singleWeatherType;
        public EnviroWeatherType lowWeatherType;
        public EnviroWeatherType moderateWeatherType;
        public EnviroWeatherType hightWeatherType;
        public void NotifyAddedToDatabase(WeatherType weatherType)
        {
            usesIntensity = weatherType == WeatherType.Rain || weatherType == WeatherType.Hail || weatherType == WeatherType.Snow;
        }
    }
    public static class EnvironmentData
    {
        /// <summary>
        /// Rain, Hail and Snow list Low, Moderate and High, matching usesIntensity; Sunny and
        /// Cloudy list only None, which is what ChangeWeather requires for them.
        /// </summary>
        public static System.Collections.Generic.Dictionary<WeatherType, WeatherIntensityType[]> IntensityWeatherAvailable =
    new System.Collections.Generic.Dictionary<WeatherType, WeatherIntensityType[]>()
    {
        { WeatherType.Sunny,  new[] { WeatherIntensityType.None } },
        { WeatherType.Cloudy, new[] { WeatherIntensityType.None } },
        { WeatherType.Rain,   new[] { WeatherIntensityType.Low, WeatherIntensityType.Moderate, WeatherIntensityType.High } },
        { WeatherType.Hail,   new[] { WeatherIntensityType.Low, WeatherIntensityType.Moderate, WeatherIntensityType.High } },
        { WeatherType.Snow,   new[] { WeatherIntensityType.Low, WeatherIntensityType.Moderate, WeatherIntensityType.High } }
    };
    }
}
