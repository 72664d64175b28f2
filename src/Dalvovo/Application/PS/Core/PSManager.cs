/*
 * Starts the station's session-specific scope after the orchestrator has loaded. On initialization
 * it puts input into simulation mode, then creates the host or client lifetime scope at once if
 * the orchestrator is already ready, or else waits for its load-complete event. Each scope
 * creation also subscribes to the orchestrator's finalize event, and finalizing subscribes to
 * load-complete again, so every load after a finalize creates a fresh scope.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PS.Client.Core;
using Dalvovo.Application.PS.Host.Core;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Core
{
    public class PSManager : IPSManager, IInitializable
    {
        private readonly ISessionManager _sessionManager;
        private IPSOrchestrator _orchestrator;

        private HostLifetimeScope _hostLifetimeScope;
        private ClientLifetimeScope _clientLifetimeScope;
        private IInputService _inputService;
        public PSManager(ISessionManager sessionManager,
            IPSOrchestrator orchestrator,
            HostLifetimeScope hostLifetimeScope,
            ClientLifetimeScope clientLifetimeScope,
            IInputService inputService)
        {
            _sessionManager = sessionManager;
            _orchestrator = orchestrator;
            _hostLifetimeScope = hostLifetimeScope;
            _clientLifetimeScope = clientLifetimeScope;
            _inputService = inputService;
        }
        
        public void Initialize()
        {
            _inputService.SetExecutionMode(PI.Core.PIMode.SIMULATION);
            
            // Checking IsReady first covers an orchestrator that finished loading before this
            // entry point was initialized, since subscribing afterwards would miss that load.
            if (_orchestrator.IsReady)
            {
                CreateExtraLifetimeScope();
                return;
            }

            _orchestrator.OnLoadComplete += OnOrchestratorLoadComplete;
        }

        private void OnOrchestratorLoadComplete()
        {
            // Unsubscribing first makes the handler one-shot, so a later load creates a scope only
            // after FinalizeOrchestrator subscribes again.
            _orchestrator.OnLoadComplete -= OnOrchestratorLoadComplete;
            CreateExtraLifetimeScope();
        }
        
        private void MonodisplaySetup()
        {
            Debug.Log($"[{this}] Displays connected: " + Display.displays.Length);
            Display.displays[0].Activate();
        }
        
        private void CreateExtraLifetimeScope()
        {
            _orchestrator.OnFinalizeComplete  += FinalizeOrchestrator;
            // Any other simulator mode creates no scope. Only the client copy is kept across scene
            // loads.
            switch (_sessionManager.SimulatorMode)
            {
                case SimulatorMode.Host:
                    MonoBehaviour.Instantiate(_hostLifetimeScope);
                    break;
                case SimulatorMode.Client:
                    MonoBehaviour.DontDestroyOnLoad(MonoBehaviour.Instantiate(_clientLifetimeScope));
                    break;
            }
        }

        private void FinalizeOrchestrator()
        {
            _orchestrator.OnFinalizeComplete -= FinalizeOrchestrator;
            _orchestrator.OnLoadComplete += OnOrchestratorLoadComplete;
        }
    }
}
