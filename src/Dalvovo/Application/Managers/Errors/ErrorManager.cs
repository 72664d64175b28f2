using UnityEngine;

namespace Dalvovo.Application.Managers.Errors
{
    /// <summary>
    /// Logs every error raised by the application.
    /// </summary>
    public class ErrorManager : IErrorManager
    {
        public void RaiseError(int errGroup, int errCode, string exceptionMessage, string stackTrace = "")
        {
            Debug.LogError($"[Error {errGroup}.{errCode}] {exceptionMessage} {stackTrace}");
        }
    }
}
