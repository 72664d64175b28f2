using System;
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Configuration.Settings.Launcher;
using Dalvovo.Application.Configuration.Settings.PS;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Api;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.SMI.Core.Services.Synchronization.Core;
using Dalvovo.Application.PI.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.SMI.Core.Services.Instructor;
using Dalvovo.Application.Utils;
using Dalvovo.Infrastructure.DataUtils;
using Dalvovo.Simulation.Engine.Trace.Logger;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Raises OnStartRecord and OnStopRecord around a recording; IsRecording tells whether one is
    /// running.
    /// </summary>
    public interface IRecordService : ISimulationService
    {
        public bool IsRecording { get; }
        public event Action OnStartRecord;
        public event Action OnStopRecord;
        void StartRecording();
        void StopRecording();

    }
}
