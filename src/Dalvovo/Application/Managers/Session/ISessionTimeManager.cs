using Cysharp.Threading.Tasks;
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Configuration.Settings.Launcher;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Managers.Twin;
using Dalvovo.Application.Networked.Services;
using Dalvovo.Application.PS.Simulation.Core;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.Logging;
using Dalvovo.Architecture.Configuration;
using Dalvovo.Domain.Elements.Schedule.Tasks;
using Dalvovo.Infrastructure.EngineServices.ApiCommunication.Exceptions;
using System;
using VContainer;

namespace Dalvovo.Application.Managers.Session
{
    /// <summary>
    /// Initialized by the container through IInitializable, so the events exist once that has run.
    /// </summary>
    public interface ISessionTimeManager : VContainer.Unity.IInitializable
    {
        /// <summary>
        /// Raised once the session time has run out.
        /// </summary>
        public event Action OnSessionEnded;
        /// <summary>
        /// Reports the elapsed session time each time it changes.
        /// </summary>
        public event Action<float> OnElapsedTimeChanged;
    }
}
