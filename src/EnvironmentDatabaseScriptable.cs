/*
 * Asset gathering environment data: day-phase and weather entries keyed by type, event assets, and
 * a fixed table of events that exclude each other. When the asset is validated in the editor, each
 * base weather entry is told the weather key it is stored under.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Utils;
using UnityEngine;
using Dalvovo.Application.PS.Services;

[CreateAssetMenu(fileName = "Environment DataBase", menuName = "Environment/DataBase/DataBase", order = 0)]
public class EnvironmentDatabaseScriptable : ScriptableObject
{
    /// <summary>
    /// Kept symmetric by hand: SlipperyRoad and Fog list each other, and Aquaplaning conflicts with
    /// nothing; readonly fixes the dictionary reference, not its contents.
    /// </summary>
    public readonly Dictionary<EnvironmentEventType, List<EnvironmentEventType>> incompatibleEvents = new Dictionary<EnvironmentEventType, List<EnvironmentEventType>>
    {
        {
            EnvironmentEventType.SlipperyRoad, new List<EnvironmentEventType>
            {
                EnvironmentEventType.Fog,
            }
        },
        {
            EnvironmentEventType.Aquaplaning, new List<EnvironmentEventType>
            {
            }
        },
        {
            EnvironmentEventType.Fog, new List<EnvironmentEventType>
            {
                EnvironmentEventType.SlipperyRoad,
            }
        }
    };
    
    public SerializableDictionary<DayPhaseType, EnvironmentDayPhasesScriptable> dayPhases = new SerializableDictionary<DayPhaseType, EnvironmentDayPhasesScriptable>();
    public SerializableDictionary<WeatherType, EnvironmentBaseWeatherEntry> baseWeather = new SerializableDictionary<WeatherType, EnvironmentBaseWeatherEntry>();
    public SerializableDictionary<EnvironmentEventType, EnvironmentEventScriptable> events;

    /// <summary>
    /// Unity calls OnValidate in the editor when the asset loads or a value changes in the
    /// inspector.
    /// </summary>
    private void OnValidate()
    {
        // Get keys since the dictionary will be modified inside of the loop
        foreach (var environmentWeatherType in baseWeather.Dictionary.Keys.ToList())
                baseWeather.Dictionary[environmentWeatherType].NotifyAddedToDatabase(environmentWeatherType);
    }
}
