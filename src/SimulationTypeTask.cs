/*
 * Action that, when the session runs in client mode, copies the configured simulation type into a
 * blackboard string and sends it as an event to the agent graph.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Managers.Session;
using VContainer;


    public class SimulationTypeTask : ActionTask<GraphOwner>
    {
        [RequiredField]
        public BBParameter<string> simulationEvent;

        private IConfiguration _configurationManager;
        private ISessionManager _sessionManager;

        [Inject]
        private void Resolve(IConfiguration configurationManager, ISessionManager sessionManager)
        {
            _configurationManager = configurationManager;
            _sessionManager = sessionManager;
        }

        protected override string info =>
            $"Event [{simulationEvent}] ({simulationEvent.value})";

        protected override void OnUpdate()
        {
            if (_sessionManager.SimulatorMode ==  SimulatorMode.Client)
            {
                simulationEvent.SetValue(_configurationManager.Info.SimulationInfoType);
                // The event is named after the blackboard variable, not its value; the value
                // travels as the payload.
                agent.SendEvent(simulationEvent.name, simulationEvent.value, this);
            }
            // Runs in every mode, so the action always finishes after a single update.
            EndAction();
        }

        protected override void OnStop()
        {
        }
    }
