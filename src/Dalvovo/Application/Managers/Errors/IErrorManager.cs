using VContainer;
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Configuration.Settings.Launcher;
using Dalvovo.Application.Configuration.Settings.Simulation;
using Dalvovo.Application.Data;
using Dalvovo.Application.Exceptions;
using Dalvovo.Application.Infrastructure.Core.Shared.Types.v5.DTOv1.ErrorLog.v2;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Api;
using Dalvovo.Application.PI.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Plugins;
using Dalvovo.Infrastructure.EngineServices.ApiCommunication;
using Dalvovo.Infrastructure.EngineServices.Exceptions;
using Dalvovo.Infrastructure.EngineServices.Utilities.MessageQueue;
using Dalvovo.Infrastructure.EntityFramework;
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
