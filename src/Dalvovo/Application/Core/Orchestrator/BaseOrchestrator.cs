/*
 * Services and hooks are wrapped into Step records of start, detach and shutdown delegates, so one
 * run loop drives both. Start copies Steps into _steps, registers with the flow registry, raises
 * OnLoadStart and runs step 0. Each ready callback detaches that step's handlers, reports progress
 * and runs the next step. Past the end, InitializeComplete marks the orchestrator ready and tells
 * the flow registry. _current is shared between the run loop and FinalizeOrchestrator, which uses
 * it to know how far startup got.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo.Application.Core.Orchestrator
{
    /// <summary>
    /// Starts the steps of its scope one after another, each when the previous one reports ready.
    /// The order list selects and orders the services. A failure is reported and the step is
    /// still waited for, since a service may become ready after failing. When the scope is
    /// disposed the started steps are shut down in reverse order.
    /// </summary>
    public abstract class BaseOrchestrator<TService> : IBaseOrchestrator, IStartable, IDisposable where TService : IService
    {
        /// <summary>
        /// Detach removes only the handlers Start added, so a step that is done no longer reaches
        /// the orchestrator.
        /// </summary>
        protected sealed class Step
        {
            public string Name;
            public Action<Action, HookFailed> Start;
            public Action Detach;
            public Action Shutdown;
        }

        protected readonly IErrorManager _errorManager;
        protected readonly IFlowRegistry _flowManager;
        private readonly List<Step> _steps = new List<Step>();
        /// <summary>
        /// It is -1 before Start and after finalization, the index of the running step during the
        /// run, and _steps.Count once all have run.
        /// </summary>
        private int _current = -1;

        public bool IsReady { get; private set; }

        public event LoadStart OnLoadStart;
        public event LoadProgress OnLoadProgress;
        public event LoadComplete OnLoadComplete;
        public event LoadFailed OnLoadFailed;
        public event FinalizeComplete OnFinalizeComplete;

        protected BaseOrchestrator(IReadOnlyList<TService> services, IReadOnlyList<Type> initializationServiceOrder, IErrorManager errorManager, IFlowRegistry flowManager)
        {
            _errorManager = errorManager;
            _flowManager = flowManager;
            // A service whose type is not in the order list gets no step and is never initialized.
            Services = Ordered(services, initializationServiceOrder).Select(ServiceStep).ToList();
        }

        /// <summary>The services' steps, in the order of the list.</summary>
        protected List<Step> Services { get; }

        /// <summary>The steps in the order they run; the services alone unless overridden.</summary>
        protected virtual IEnumerable<Step> Steps => Services;

        /// <summary>For each type of the order, the items of that type, each item once.</summary>
        protected static IEnumerable<T> Ordered<T>(IReadOnlyList<T> items, IReadOnlyList<Type> order)
        {
            // taken yields an item once, at the first listed type it matches. With order [IA, IB]
            // and a service implementing both, it runs under IA only. A null order yields nothing.
            var taken = new HashSet<object>();
            foreach (var type in order ?? Array.Empty<Type>())
            foreach (var item in items.Where(i => type.IsInstanceOfType(i) && taken.Add(i)))
                yield return item;
        }

        private static Step ServiceStep(TService service)
        {
            // These are filled in by Start and read by Detach, so the same delegate instances are
            // removed as were added.
            ServiceReady ready = null;
            ServiceInitializationFailed failed = null;
            return new Step
            {
                Name = service.ServiceName,
                Start = (onReady, onFailed) =>
                {
                    ready = _ => onReady();
                    // This adapts the service's failure signature to the HookFailed callback that
                    // the run loop takes.
                    failed = (group, code, reason, stack) => onFailed(group, code, reason, stack);
                    service.OnServiceReady += ready;
                    service.OnServiceFailed += failed;
                    service.InitializeService();
                },
                Detach = () =>
                {
                    service.OnServiceReady -= ready;
                    service.OnServiceFailed -= failed;
                },
                Shutdown = service.ShutdownService,
            };
        }

        protected static Step HookStep(IHook hook)
        {
            HookReady ready = null;
            HookFailed failed = null;
            return new Step
            {
                Name = hook.HookName,
                Start = (onReady, onFailed) =>
                {
                    ready = _ => onReady();
                    failed = onFailed;
                    hook.OnReady += ready;
                    hook.OnFailed += failed;
                    hook.Initialize();
                },
                Detach = () =>
                {
                    hook.OnReady -= ready;
                    hook.OnFailed -= failed;
                },
                Shutdown = hook.Shutdown,
            };
        }

        public void Start()
        {
            // Clearing first keeps a second Start from appending to earlier steps. Steps is read
            // once, here.
            _steps.Clear();
            _steps.AddRange(Steps);
            _flowManager.RegistryOrchestrator(this);
            OnLoadStart?.Invoke();
            RunStep(0);
        }

        private void RunStep(int index)
        {
            _current = index;
            if (index >= _steps.Count)
            {
                InitializeComplete();
                return;
            }

            var step = _steps[index];
            bool done = false;
            step.Start(() =>
            {
                // done ignores a second ready from the same step. The _current check ignores a
                // ready that arrives after finalization or after the run has moved on.
                if (done || _current != index) return;
                done = true;
                step.Detach();
                // With 4 steps, step index 1 reporting ready gives (1+1)/4 = 0.5.
                OnLoadProgress?.Invoke(step.Name, (index + 1f) / _steps.Count);
                RunStep(index + 1);
            }, (group, code, reason, stackTrace) =>
            {
                // The step stays attached and is not advanced, so a later ready still continues
                // the run.
                _errorManager.RaiseError(group, code, reason, stackTrace);
                OnLoadFailed?.Invoke(group, code, reason);
            });
        }

        protected virtual void InitializeComplete()
        {
            IsReady = true;
            Debug.Log($"[{GetType().Name}] Ready");
            OnLoadComplete?.Invoke();
            _flowManager.OrchestratorReady(this);
        }

        protected virtual void FinalizeOrchestrator()
        {
            // After a full run _current is Count, so last clamps to the final step. From -1
            // nothing runs. With 3 steps finished, steps 2, 1 and 0 shut down.
            int last = Math.Min(_current, _steps.Count - 1);
            // Earlier steps were detached when they reported ready, so only the last started one
            // may still hold handlers.
            if (last >= 0 && last < _steps.Count) _steps[last].Detach();
            for (int i = last; i >= 0; i--)
                _steps[i].Shutdown();
            _current = -1;
            IsReady = false;
            OnFinalizeComplete?.Invoke();
        }

        public void Dispose() => FinalizeOrchestrator();
    }
}
