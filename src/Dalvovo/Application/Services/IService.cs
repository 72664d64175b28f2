/*
 * Service lifecycle contract: initialize and shut down, report name and readiness, and raise
 * events that carry either the ready service or failure codes, a reason and an optional stack
 * trace.
 */
namespace Dalvovo.Application.Services
{
    public delegate void ServiceInitializationFailed(int groupCode, int errorCode, string reason, string stackTrace = "");
    public delegate void ServiceReady(IService service);

    public interface IService
    {
        string ServiceName { get; }
        bool IsServiceReady { get; }
        event ServiceReady OnServiceReady;
        event ServiceInitializationFailed OnServiceFailed;
        void InitializeService();
        void ShutdownService();
    }
}
