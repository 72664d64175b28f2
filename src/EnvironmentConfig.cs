using System;
using System.Collections.Generic;
using Dalvovo.Application.PS.Services;

/// <summary>
/// Represents the environment configuration both for the initial seed and the actual time of day save.
/// </summary>
[Serializable]
public class EnvironmentConfig
{
    /// <summary>
    /// Public fields so Unity serialisation keeps them. Events start empty, never null.
    /// </summary>
    public DayPhaseType dayPhase;
    public WeatherType weather;
    public WeatherIntensityType weatherIntensity;
    public List<EnvironmentEventType> events = new List<EnvironmentEventType>();
}
