using System;
using System.Globalization;
using Dalvovo.Application.Managers.Flow;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo.Application.Managers.Session
{
    /// <summary>
    /// Counts the session's elapsed time, in whole seconds, while the simulation runs, and ends a
    /// timed session once its minutes are up. A station joining a running session starts from the
    /// session's connection time, so every station of it shows the same time.
    /// </summary>
    public class SessionTimeManager : ISessionTimeManager, ITickable, IDisposable
    {
        private const string _TIMED = "TIMED";

        private readonly IFlowManager _flowManager;
        private readonly ISessionManager _sessionManager;

        private bool _running;
        private float _elapsedTime;
        private int _elapsedSeconds;
        private float _duration;

        public event Action OnSessionEnded;
        public event Action<float> OnElapsedTimeChanged;

        public SessionTimeManager(IFlowManager flowManager, ISessionManager sessionManager)
        {
            _flowManager = flowManager;
            _sessionManager = sessionManager;
        }

        public void Initialize()
        {
            _flowManager.OnWorkflowStateChanged += OnWorkflowStateChanged;
        }

        private void OnWorkflowStateChanged(WorkflowState state)
        {
            if (state == WorkflowState.Simulation)
                Begin();
            else if (state == WorkflowState.ExitSimulation)
                _running = false;
        }

        private void Begin()
        {
            var info = _sessionManager.SimulatorInfo;
            _elapsedTime = string.IsNullOrEmpty(info.ConnectionTime)
                ? 0f
                : (float)(DateTime.UtcNow - DateTime.Parse(info.ConnectionTime, null, DateTimeStyles.RoundtripKind)).TotalSeconds;
            _elapsedSeconds = -1;
            // The duration is given in minutes; a free session never ends by itself.
            _duration = info.DurationType == _TIMED ? int.Parse(info.Duration) * 60f : float.PositiveInfinity;
            _running = true;
        }

        public void Tick()
        {
            if (!_running)
                return;

            _elapsedTime += Time.deltaTime;
            if ((int)_elapsedTime == _elapsedSeconds)
                return;

            _elapsedSeconds = (int)_elapsedTime;
            OnElapsedTimeChanged?.Invoke(_elapsedSeconds);

            if (_elapsedSeconds >= _duration)
            {
                _running = false;
                OnSessionEnded?.Invoke();
            }
        }

        public void Dispose()
        {
            _flowManager.OnWorkflowStateChanged -= OnWorkflowStateChanged;
        }
    }
}
