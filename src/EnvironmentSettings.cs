/*
 * XML-bound environment choice of day phase, weather and weather intensity, the last read from an
 * element named IntensityWeather.
 */
using Dalvovo.Application.PS.Services;

public class EnvironmentSettings
{
    [System.Xml.Serialization.XmlElement("DayPhase")]
    public DayPhaseType DayPhase { get; set; }
    
    [System.Xml.Serialization.XmlElement("Weather")]
    public WeatherType Weather { get; set; }
    
    [System.Xml.Serialization.XmlElement("IntensityWeather")]
    public WeatherIntensityType IntensityWeather { get; set; }
}
