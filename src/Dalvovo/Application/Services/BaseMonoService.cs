/*
 * Gives MonoBehaviour services the ready and failed lifecycle. IsServiceReady turns true only when
 * a subclass calls RaiseServiceReady and false again after Shutdown.
 */
using UnityEngine;

namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Base of the services that live on a GameObject; the same lifecycle as BaseService.
    /// </summary>
    public abstract class BaseMonoService : MonoBehaviour, IService
    {
        /// <summary>
        /// By default this is the full type name, namespace included.
        /// </summary>
        public virtual string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; protected set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// This does not set ready itself; the subclass's Initialize must call RaiseServiceReady or
        /// RaiseServiceFailed.
        /// </summary>
        public void InitializeService() => Initialize();

        public void ShutdownService()
        {
            Shutdown();
            // Reset after Shutdown, so the subclass's Shutdown still sees the ready state it had.
            IsServiceReady = false;
        }

        public abstract void Initialize();
        public abstract void Shutdown();

        protected void RaiseServiceReady(IService service)
        {
            // Set before the event, so handlers that check IsServiceReady already see true.
            IsServiceReady = true;
            OnServiceReady?.Invoke(service);
        }

        /// <summary>
        /// A failure leaves IsServiceReady as it was.
        /// </summary>
        protected void RaiseServiceFailed(int groupCode, int errorCode, string reason, string stackTrace = "")
            => OnServiceFailed?.Invoke(groupCode, errorCode, reason, stackTrace);

        /// <summary>
        /// Each enum overload casts its two enums to the int group and error codes. For example, a
        /// system of value 3 becomes group code 3.
        /// </summary>
        protected void RaiseServiceFailed(ErrorSystem system, ErrorType type, string reason, string stackTrace = "")
            => RaiseServiceFailed((int)system, (int)type, reason, stackTrace);

        /// <summary>
        /// With no stack trace given, the empty default of the int overload is used.
        /// </summary>
        protected void RaiseServiceFailed(ServiceFailedReason reason, ServiceFailedSeverity severity, string message)
            => RaiseServiceFailed((int)reason, (int)severity, message);

        protected void RaiseServiceFailed(ServicesError error, ServicesErrorSeverity severity, string message, string stackTrace)
            => RaiseServiceFailed((int)error, (int)severity, message, stackTrace);
    }
}
