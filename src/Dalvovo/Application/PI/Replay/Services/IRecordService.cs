/*
 * Declares a simulation service that starts and stops recording, reports whether it is recording,
 * and raises events when recording starts or stops.
 */
using System;
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    public interface IRecordService : ISimulationService
    {
        public bool IsRecording { get; }
        public event Action OnStartRecord;
        public event Action OnStopRecord;
        void StartRecording();
        void StopRecording();

    }
}
