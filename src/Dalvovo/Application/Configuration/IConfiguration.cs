/*
 * Declares read-only configuration: its info and a simulation mode whose zero value is NONE. It
 * also declares settings contracts keyed by setting type. One gets and sets single settings or
 * lists them all; the other writes a service's settings group, reads a setting by type or clears
 * them.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.Configuration
{
    public enum SimulationType
    {
        NONE,
        SIMULATION,
        REPLAY,
    }

    public interface IConfiguration
    {
        ConfigurationInfo Info { get; }
        SimulationType SimulationMode { get; }
    }

    public interface IConfigurationSettings
    {
        T GetSetting<T>() where T : ConfigurableSetting;
        void SetSetting<T>(T setting) where T : ConfigurableSetting;
        List<ConfigurableSetting> GetSettings();
    }

    public interface IConfigurationSettingsManager
    {
        void Write(IService service, Dictionary<Type, ConfigurableSetting> settingsGroup);
        T Read<T>() where T : ConfigurableSetting;
        void Clear();
    }
}
