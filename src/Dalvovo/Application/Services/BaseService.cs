/*
 * Same lifecycle as BaseMonoService, for services that are not components.
 */
namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Base of the plain services: InitializeService runs Initialize, which ends by raising ready
    /// or failed; ShutdownService runs Shutdown.
    /// </summary>
    public abstract class BaseService : IService
    {
        /// <summary>
        /// The full type name, namespace included, unless overridden.
        /// </summary>
        public virtual string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; protected set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeService() => Initialize();

        public void ShutdownService()
        {
            Shutdown();
            // Cleared after Shutdown, so Shutdown still runs with the service marked ready.
            IsServiceReady = false;
        }

        public abstract void Initialize();
        public abstract void Shutdown();

        protected void RaiseServiceReady(IService service)
        {
            // Set before invoking, so handlers see the service as ready.
            IsServiceReady = true;
            OnServiceReady?.Invoke(service);
        }

        /// <summary>
        /// Failing does not change IsServiceReady.
        /// </summary>
        protected void RaiseServiceFailed(int groupCode, int errorCode, string reason, string stackTrace = "")
            => OnServiceFailed?.Invoke(groupCode, errorCode, reason, stackTrace);
    }
}
