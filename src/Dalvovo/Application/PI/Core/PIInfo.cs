namespace Dalvovo.Application.PI.Core
{
    /// <summary>
    /// The settings of the PI station, kept by IPIManager.
    /// </summary>
    public class PIInfo
    {
    }
}
