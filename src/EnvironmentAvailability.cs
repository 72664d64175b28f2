using Dalvovo.Application.PS.Services;
using System.Collections.Generic;

/// <summary>
/// This class represent a collection of all possible options that exist for the configuration screen.
/// </summary>
public class EnvironmentAvailability
{
    /// <summary>
    /// Options offered on the configuration screen. Each list is serialised as a named XML array.
    /// </summary>
    [System.Xml.Serialization.XmlArray("DayPhases")]
    [System.Xml.Serialization.XmlArrayItem("DayPhase")]
    public List<DayPhaseType> DayPhases { get; set; } = new List<DayPhaseType>();
    
    [System.Xml.Serialization.XmlArray("Weathers")]
    [System.Xml.Serialization.XmlArrayItem("Weather")]
    public List<WeatherType> Weathers { get; set; } = new List<WeatherType>();
    
    [System.Xml.Serialization.XmlArray("EnvironmentEvents")]
    [System.Xml.Serialization.XmlArrayItem("EnvironmentEvent")]
    public List<EnvironmentEventType> EnvironmentEvents { get; set; } = new List<EnvironmentEventType>();
}
