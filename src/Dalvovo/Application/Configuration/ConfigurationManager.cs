using System;
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.Configuration
{
    /// <summary>
    /// Loads the configuration the simulation runs with when it is created; SimulationMode is the
    /// simulation type that SimulationInfoType names, NONE when it names none. A missing or
    /// malformed file leaves the defaults.
    /// </summary>
    public class ConfigurationManager : IConfiguration
    {
        private const string _PATH = "/configuration/application/ConfigurationInfo.xml";

        public ConfigurationInfo Info { get; }
        public SimulationType SimulationMode { get; }

        public ConfigurationManager()
        {
            try
            {
                Info = XMLUtils.ParseMessageFromFile<ConfigurationInfo>(UnityEngine.Application.dataPath + _PATH);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to load configuration file: " + e.Message);
                Info = new ConfigurationInfo();
            }

            Enum.TryParse(Info.SimulationInfoType, true, out SimulationType mode);
            SimulationMode = mode;
        }
    }
}
