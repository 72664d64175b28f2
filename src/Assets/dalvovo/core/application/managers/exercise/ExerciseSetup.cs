using System;
using Dalvovo.Application.PS.Services;

namespace Assets.dalvovo.core.application.managers.exercise
{
    /// <summary>
    /// An exercise file (.tm, JSON). Only the initial configuration is declared here: the
    /// scenery, name, weather and time of day a mission takes from the exercise.
    /// </summary>
    [Serializable]
    public class ExerciseSetup
    {
        public ExerciseInitialConfig exerciseInitialConfig = new ExerciseInitialConfig();

        [Serializable]
        public class ExerciseInitialConfig
        {
            public string exerciseName;
            public string scenery;
            public WeatherType weather;
            public WeatherIntensityType weatherIntensity;
            public DayPhaseType dayTime;
        }
    }
}
