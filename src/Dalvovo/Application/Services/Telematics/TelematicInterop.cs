/*
 * Base for telematics interop classes: it keeps the error manager and application info for
 * subclasses and requires each subclass to implement Shutdown.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Errors;
using UnityEngine;

namespace Dalvovo.Application.Services.Telematics
{
    public abstract class TelematicInterop
    {
        protected readonly IErrorManager _errorManager;
        protected readonly ApplicationInfo _applicationInfo;
        
        protected TelematicInterop(IErrorManager errorManager, ApplicationInfo applicationInfo)
        {
            _errorManager = errorManager;
            _applicationInfo = applicationInfo;
            
        }
        public abstract void Shutdown();
    }
}
