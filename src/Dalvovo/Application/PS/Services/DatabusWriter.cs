using System.Collections.Generic;
using Dalvovo.Application.Managers.Flow;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Drives all component writers on the physics step, and only while the simulation state is
    /// active.
    /// </summary>
    public class DatabusWriter : MonoBehaviour, IDatabusWriter
    {
        private readonly List<IDatabusComponentWriter> _writers = new ();
        
        private IDatabusService _databusService;
        private IFlowManager _flowManager;
        
        [Inject]
        public void Resolve(IDatabusService databusService, IFlowManager flowManager)
        {
            _databusService = databusService;
            _flowManager = flowManager;

            // If the simulation is already running, the writers are started now; the state
            // handler is subscribed either way, so ExitSimulation disposes them.
            if (_flowManager.CurrentState == WorkflowState.Simulation)
            {
                InitializeWriters();
            }
            
            _flowManager.OnWorkflowStateChanged += OnWorkflowStateChanged;
        }
        
        private void OnWorkflowStateChanged(WorkflowState state)
        {
            switch (state)
            {
                case WorkflowState.Simulation:
                    InitializeWriters();
                    break;
                case WorkflowState.ExitSimulation:
                    DisposeWriters();
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// The writer gets the bus before being listed, so it can write on its first step. A
        /// writer added while the simulation runs is initialized at once.
        /// </summary>
        public void AddWriter(IDatabusComponentWriter writer)
        {
            if (writer != null)
            {
                writer.Inject(_databusService);
                _writers.Add(writer);
                if (_flowManager.CurrentState == WorkflowState.Simulation)
                {
                    writer.Initialize();
                }
            }
        }

        private void InitializeWriters()
        {
            for (var i = 0; i < _writers.Count; i++)
            {
                _writers[i].Initialize();
            }
        }

        /// <summary>
        /// Writers are stepped even before Initialize is called, from the moment they are added.
        /// </summary>
        private void FixedUpdate()
        {
            for (var i = 0; i < _writers.Count; i++)
            {
                _writers[i].FixedUpdate();   
            }
        }

        private void DisposeWriters()
        {
            for (var i = 0; i < _writers.Count; i++)
            {
                _writers[i].Dispose();
            }
            
            _writers.Clear();
            _flowManager.OnWorkflowStateChanged -= OnWorkflowStateChanged;
            
            // Exiting the simulation destroys this writer, so a later simulation needs a new
            // instance.
            Destroy(gameObject);
        }
    }
}
