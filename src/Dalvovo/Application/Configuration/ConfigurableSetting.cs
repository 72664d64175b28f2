using UnityEngine;

namespace Dalvovo.Application.Configuration
{
    /// <summary>
    /// Base of the setting assets kept by IConfigurationSettings, one per concrete type.
    /// </summary>
    public abstract class ConfigurableSetting : ScriptableObject
    {
    }
}
