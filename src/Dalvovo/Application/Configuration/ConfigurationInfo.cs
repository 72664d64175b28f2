namespace Dalvovo.Application.Configuration
{
    /// <summary>
    /// The configuration the simulation runs with; SimulationInfoType names the simulation event
    /// sent to the client's flow graph.
    /// </summary>
    public class ConfigurationInfo
    {
        public string SimulationInfoType { get; set; }
    }
}
