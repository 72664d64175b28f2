namespace Dalvovo.Application.PS.Core
{
    /// <summary>
    /// The manager that opens the host or client scope of the PS station.
    /// </summary>
    public interface IPSManager
    {
    }
}
