using System.Collections.Generic;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.PI.Instructor.Core;
using Dalvovo.Application.PI.Replay.Core;
using Dalvovo.Application.PI.TM.Core;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.GUI;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Mvc
{
    /// <summary>
    /// The start screen model, also a hook, so the PI orchestrator waits for the screen. It opens
    /// the scope of each PI mode as a child of the PI scope, and shows the start screen again
    /// with the menu mode when that scope is left.
    /// </summary>
    public class PIModel : ScreenModel, IHook
    {
        private const ScreenEnum _START_SCREEN = ScreenEnum.PIStart;
        public string HookName => GetType().Name;

        public event HookReady OnReady;
        public event HookFailed OnFailed;

        private readonly IPIManager _piManager;
        private readonly IInputService _inputService;
        private readonly IFlowRegistry _flowRegistry;
        private readonly Dictionary<PIMode, LifetimeScope> _modeScopes;

        public PIModel(IPIManager piManager, IInputService inputService, IFlowRegistry flowRegistry,
            InstructorLifetimeScope instructorLifetimeScope, TrainingManagerLifetimeScope trainingManagerLifetimeScope,
            ReplayLifetimeScope replayLifetimeScope, IObjectResolver resolver, IFlowManager flowManager,
            ScreenViewDatabase screenViewDatabase) : base(resolver, flowManager, screenViewDatabase)
        {
            _piManager = piManager;
            _inputService = inputService;
            _flowRegistry = flowRegistry;
            _modeScopes = new Dictionary<PIMode, LifetimeScope>
            {
                { PIMode.INSTRUCTOR, instructorLifetimeScope },
                { PIMode.TM, trainingManagerLifetimeScope },
                { PIMode.REPLAY, replayLifetimeScope },
            };
        }

        public override void Initialize()
        {
            LoadScreen(_START_SCREEN);
            _flowRegistry.OnScopeReload += OnScopeReload;
            OnReady?.Invoke(this);
        }

        public void Shutdown()
        {
            _flowRegistry.OnScopeReload -= OnScopeReload;
        }

        public void GoToScope(PIMode mode)
        {
            _piManager.ConfigureMode(mode);
            _inputService.SetExecutionMode(mode);
            UnityEngine.Object.Instantiate(_modeScopes[mode]);
        }

        /// <summary>
        /// The recorded sessions are watched in the replay mode.
        /// </summary>
        public void OpenTelematics()
        {
            GoToScope(PIMode.REPLAY);
        }

        private void OnScopeReload(object scope)
        {
            if (!(scope is PILifetimeScope))
                return;

            _piManager.ConfigureMode(PIMode.MENU);
            _inputService.SetExecutionMode(PIMode.MENU);
            LoadScreen(_START_SCREEN);
        }
    }
}
