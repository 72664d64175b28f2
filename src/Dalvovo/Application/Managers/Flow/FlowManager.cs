/*
 * Tracks live dependency-injection scopes as a stack and ties each registered orchestrator to the
 * scope that was current when it registered. Scopes push themselves through RegistryScope.
 * UpdateToPreviousScope pops the newest scope, stops and forgets its orchestrators, destroys its
 * GameObject, then reloads the orchestrators of the scope beneath. Readiness is kept per
 * orchestrator type, not per instance. The workflow state is a single value whose every change is
 * broadcast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Managers.Flow
{
    /// <summary>
    /// Keeps the stack of live scopes, the workflow state and which orchestrators are ready. The
    /// current resolver is the container of the newest scope still alive.
    /// </summary>
    public class FlowManager : IFlowManager, IFlowRegistry
    {
        private readonly List<LifetimeScope> _scopes = new List<LifetimeScope>();
        /// <summary>
        /// The value is whatever CurrentScope returned at registration, which is null when no scope
        /// is alive.
        /// </summary>
        private readonly Dictionary<object, LifetimeScope> _orchestrators = new Dictionary<object, LifetimeScope>();
        /// <summary>
        /// Keyed by type, so two instances of one orchestrator type share a flag, and popping one
        /// of them clears readiness for both.
        /// </summary>
        private readonly HashSet<Type> _readyOrchestrators = new HashSet<Type>();

        public event Action<WorkflowState> OnWorkflowStateChanged;
        public event Action<object> OnOrchestratorReload;
        public event Action<object> OnOrchestratorStop;
        public event Action<Type> OnOrchestratorReady;
        public event Action<object> OnScopeStop;
        public event Action<object> OnScopeReload;

        public WorkflowState CurrentState { get; private set; } = WorkflowState.Start;

        public IObjectResolver CurrentIObjectResolver => CurrentScope?.Container;

        private LifetimeScope CurrentScope
        {
            get
            {
                // A scope destroyed by other means leaves the stack here.
                _scopes.RemoveAll(scope => scope == null || scope.Container == null);
                // LastOrDefault gives null on an empty stack, which makes CurrentIObjectResolver
                // null too.
                return _scopes.LastOrDefault();
            }
        }

        public void RegistryScope(object scope)
        {
            // A non-LifetimeScope argument is ignored. A repeat registration does not push the
            // scope again, so the stack keeps the order of first registration.
            if (scope is LifetimeScope lifetimeScope && !_scopes.Contains(lifetimeScope))
            {
                _scopes.Add(lifetimeScope);
                Debug.Log($"[FlowManager] Scope {lifetimeScope.name} created");
            }
        }

        public void RegistryOrchestrator(object orchestrator)
        {
            // Registering the same orchestrator again moves it to whichever scope is current now.
            _orchestrators[orchestrator] = CurrentScope;
        }

        public void OrchestratorReady(object orchestrator)
        {
            // HashSet.Add ignores a type that is already ready, but the event still fires on every
            // call.
            _readyOrchestrators.Add(orchestrator.GetType());
            OnOrchestratorReady?.Invoke(orchestrator.GetType());
        }

        public bool IsOrchestratorReady(Type orchestratorType) => _readyOrchestrators.Contains(orchestratorType);

        public void SetWorkflowState(WorkflowState state)
        {
            CurrentState = state;
            OnWorkflowStateChanged?.Invoke(state);
        }

        public void UpdateToPreviousScope()
        {
            var current = CurrentScope;
            // Counted after CurrentScope has pruned dead scopes, so the last remaining scope is
            // never popped.
            if (current == null || _scopes.Count < 2)
            {
                Debug.LogWarning("[FlowManager] There is no previous scope to return to");
                return;
            }

            // Destroy only takes effect at the end of the frame, so the scope leaves the stack
            // explicitly first. Otherwise the CurrentScope read below would still return it.
            _scopes.Remove(current);
            // ToList copies the keys because the loop body removes entries from the dictionary
            // being enumerated.
            foreach (var orchestrator in _orchestrators.Where(o => o.Value == current).Select(o => o.Key).ToList())
            {
                _orchestrators.Remove(orchestrator);
                _readyOrchestrators.Remove(orchestrator.GetType());
                OnOrchestratorStop?.Invoke(orchestrator);
            }
            OnScopeStop?.Invoke(current);
            UnityEngine.Object.Destroy(current.gameObject);

            var previous = CurrentScope;
            foreach (var orchestrator in _orchestrators.Where(o => o.Value == previous).Select(o => o.Key))
                OnOrchestratorReload?.Invoke(orchestrator);
            OnScopeReload?.Invoke(previous);
        }
    }
}
