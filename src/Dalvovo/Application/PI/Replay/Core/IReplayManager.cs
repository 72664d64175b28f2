using Dalvovo.Application.Configuration.Settings.Launcher;
using VContainer.Unity;
using VContainer;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Architecture.Configuration;
using Dalvovo.Application.Data;
using Dalvovo.Infrastructure.EngineServices.Filesystem;
using UnityEngine;
using Dalvovo.Application.PI.Instructor.Services;
using Newtonsoft.Json;
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Managers.Api;
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Services.Logging;
using Dalvovo.Infrastructure.EngineServices.Utilities.MessageQueue;
using Dalvovo.Infrastructure.EngineServices.SMKTimer.Extensions;

namespace Dalvovo.Application.PI.Replay.Core
{
    /// <summary>
    /// Initialized by the container through IInitializable, so Info is only ready once that has
    /// run.
    /// </summary>
    public interface IReplayManager : IInitializable
    {
        public ReplayInfo Info { get; }


    }
}
