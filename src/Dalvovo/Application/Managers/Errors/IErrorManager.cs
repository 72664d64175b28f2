using VContainer;
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;
#if UNITY_EDITOR
using UnityEditor;
#endif


namespace Dalvovo.Application.Managers.Errors
{
    public interface IErrorManager
    {
        public void RaiseError(int errGroup, int errCode, string exceptionMessage, string stackTrace = "");
    }
}
