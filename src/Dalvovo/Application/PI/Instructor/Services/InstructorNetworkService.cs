/*
 * Runs the instructor-side network as a NetworkManager that also acts as a service. VContainer
 * injects the flow manager and telematic service through Resolve before InitializeService is
 * called. InitializeService adds a NetworkInjectorManager to this GameObject, starts discovery on
 * the sibling InstructorNetworkSync using the telematic serial number, and then marks the service
 * ready. ShutdownService stops discovery and destroys the whole GameObject.
 */
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Flow.Network;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.Services.Telematics;
using Unity.Netcode;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Instructor.Services
{
    public class InstructorNetworkService : NetworkManager, IInstructorNetworkService
    {
        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        private IFlowManager _flowManager;
        private ITelematicService _telematicService;
        
        public event Application.Services.ServiceReady OnServiceReady;
        public event Application.Services.ServiceInitializationFailed OnServiceFailed;
        
        private InstructorNetworkSync _instructorNetworkSync;
        public InstructorNetworkSync InstructorNetworkSync
        {
            get
            {
                // Caches the sibling component on first access. Unity's bool conversion is false
                // for both null and a destroyed component, so either case makes it fetch the
                // component again.
                if(!_instructorNetworkSync) _instructorNetworkSync = GetComponent<InstructorNetworkSync>();
                return _instructorNetworkSync;
            }
        }

        private NetworkInjectorManager _networkInjectorManager;

        [Inject]
        public void Resolve(IFlowManager flowManager, ITelematicService telematicService)
        {
            _flowManager = flowManager;
            _telematicService = telematicService;
        }
        
        public void InitializeService()
        {
            _networkInjectorManager = gameObject.AddComponent<NetworkInjectorManager>();
            _networkInjectorManager.Initialize(_flowManager);
            // This is the first access to the InstructorNetworkSync property, so it also fills the
            // cached field that ShutdownService later uses directly.
            InstructorNetworkSync.StartDiscovery(_telematicService.GetSerialNumber());
            StartNetwork();
        }

        private void StartNetwork()
        {
            // Readiness is set before the event is raised, so handlers that check IsServiceReady
            // see true.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void ShutdownService()
        {
            // Reads the cached field rather than the property, so InitializeService must have run
            // first.
            _instructorNetworkSync.StopDiscovery();
            Destroy(gameObject);
        }

    }
}
