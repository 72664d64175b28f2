/*
 * Fog event asset: RunWeatherEvent copies its fogOverride onto the current weather clone.
 */
using Enviro;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [CreateAssetMenu(fileName = "Fog Event", menuName = "Environment/DataBase/Events/Fog", order = 0)]
    public class EnvironmentFogEventScriptable : EnvironmentEventScriptable
    {
        public EnviroWeatherTypeFogOverride fogOverride;
    }
}
