/*
 * Checks the order in which ApplicationOrchestrator starts and stops hooks and global services,
 * using stub steps that append to one shared call log. Each stub reports ready at once unless
 * AutoReady is cleared; in that case the test raises ready or failure by hand. The helper clears
 * the log and builds an orchestrator with PreHook as the only pre-hook type and PostHook as the
 * only post-hook type, passing the service order through. The flow manager is then asked whether
 * the orchestrator's scope counts as ready.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;
using UnityEngine;
using Xunit;

namespace Dalvovo.Tests
{
    public class OrchestratorTests
    {
        /// <summary>
        /// The log is static and shared by every stub and every test, so each test depends on
        /// Orchestrator() clearing it before the steps run.
        /// </summary>
        private static readonly List<string> Calls = new List<string>();

        /// <summary>
        /// The stub implements both the service and the hook interface, so one class can be passed
        /// in either list. Its logged name is the runtime class name, as in "init C".
        /// </summary>
        private abstract class Step : IGlobalService, IHook
        {
            /// <summary>
            /// When false, neither InitializeService nor Initialize reports readiness, and the step
            /// stays pending until the test calls Ready() or raises Fail().
            /// </summary>
            public bool AutoReady = true;
            public string ServiceName => GetType().Name;
            public string HookName => GetType().Name;
            public bool IsServiceReady { get; private set; }
            public event ServiceReady OnServiceReady;
            public event ServiceInitializationFailed OnServiceFailed;
            public event HookReady OnReady;
            public event HookFailed OnFailed;

            public void InitializeService() { Calls.Add("init " + ServiceName); if (AutoReady) Ready(); }
            public void ShutdownService() => Calls.Add("shutdown " + ServiceName);
            public void Initialize() { Calls.Add("hook " + HookName); if (AutoReady) OnReady?.Invoke(this); }
            public void Shutdown() => Calls.Add("unhook " + HookName);

            public void Ready() { IsServiceReady = true; OnServiceReady?.Invoke(this); }
            /// <summary>
            /// Raises the failure with group 3 and code 4, which the failure test formats as "3.4
            /// broken A".
            /// </summary>
            public void Fail() => OnServiceFailed?.Invoke(3, 4, "broken " + ServiceName);
        }

        private sealed class A : Step { }
        private sealed class B : Step { }
        private sealed class C : Step { }

        /// <summary>
        /// Only the type tells these two hooks apart: the orchestrator receives one list of types
        /// to run before the services and one to run after them.
        /// </summary>
        private sealed class PreHook : Step { }
        private sealed class PostHook : Step { }

        private static ApplicationOrchestrator Orchestrator(FlowManager flow, IReadOnlyList<IHook> hooks, IReadOnlyList<IGlobalService> services, params Type[] order)
        {
            Calls.Clear();
            return new ApplicationOrchestrator(hooks, new[] { typeof(PreHook) }, new[] { typeof(PostHook) }, services, order, new ErrorManager(), flow);
        }

        [Fact]
        public void OrderListsSelectAndOrderTheStepsAndDisposeShutsThemDownInReverse()
        {
            var flow = new FlowManager();
            var orchestrator = Orchestrator(flow, new IHook[] { new PostHook(), new PreHook() },
                new IGlobalService[] { new A(), new B(), new C() }, typeof(C), typeof(A));

            orchestrator.Start();

            // B was passed in but is not in the order list, so it is never initialised. C runs
            // before A because the order says so, and PreHook runs first even though it is listed
            // after PostHook.
            Assert.Equal(new[] { "hook PreHook", "init C", "init A", "hook PostHook" }, Calls);
            Assert.True(orchestrator.IsReady);
            Assert.True(flow.IsOrchestratorReady(typeof(ApplicationOrchestrator)));

            Calls.Clear();
            bool finalized = false;
            orchestrator.OnFinalizeComplete += () => finalized = true;
            orchestrator.Dispose();
            // Dispose runs the start sequence backwards: the post-hook, the services in reverse
            // order, then the pre-hook. After that OnFinalizeComplete has fired and IsReady is
            // false.
            Assert.Equal(new[] { "unhook PostHook", "shutdown A", "shutdown C", "unhook PreHook" }, Calls);
            Assert.True(finalized);
            Assert.False(orchestrator.IsReady);
        }

        [Fact]
        public void AFailureIsReportedAndAReadyAfterItGoesOn()
        {
            using var world = new World();
            var flow = new FlowManager();
            var a = new A { AutoReady = false };
            var orchestrator = Orchestrator(flow, new IHook[0], new IGlobalService[] { a, new B() }, typeof(A), typeof(B));
            var failures = new List<string>();
            orchestrator.OnLoadFailed += (group, code, reason) => failures.Add($"{group}.{code} {reason}");

            orchestrator.Start();
            // A fails while it is still pending. The failure reaches OnLoadFailed and the error
            // log, and the orchestrator stays unready.
            a.Fail();

            Assert.Equal(new[] { "3.4 broken A" }, failures);
            Assert.True(world.Logged(LogType.Error, "broken A"));
            Assert.False(orchestrator.IsReady);

            // A Ready from A after its failure still counts: the log then holds both inits and the
            // orchestrator ends ready.
            a.Ready();
            Assert.Equal(new[] { "init A", "init B" }, Calls);
            Assert.True(orchestrator.IsReady);
        }

        [Fact]
        public void AStepThatNeverBecomesReadyKeepsTheScopeUnready()
        {
            var flow = new FlowManager();
            var orchestrator = Orchestrator(flow, new IHook[] { new PreHook { AutoReady = false } },
                new IGlobalService[] { new A() }, typeof(A));

            orchestrator.Start();

            // The pre-hook never reports ready, so A is never initialised, and neither the
            // orchestrator nor the flow manager records the scope as ready.
            Assert.Equal(new[] { "hook PreHook" }, Calls);
            Assert.False(orchestrator.IsReady);
            Assert.False(flow.IsOrchestratorReady(typeof(ApplicationOrchestrator)));
        }
    }
}
