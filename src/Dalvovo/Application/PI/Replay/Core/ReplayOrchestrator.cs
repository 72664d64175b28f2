/*
 * Sequences the start-up of the replay services. It passes every registered IReplayService, along
 * with the type order supplied by ReplayInstaller, to BaseOrchestrator, which manages their
 * initialization together with error and flow handling.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PI.Replay.Core
{
    public class ReplayOrchestrator : BaseOrchestrator<IReplayService>, IReplayOrchestrator
    {
        public ReplayOrchestrator(IReadOnlyList<IReplayService> services,
            IReadOnlyList<Type> initializationServiceOrder, IErrorManager errorManager, IFlowRegistry flowManager) :
            base(services,initializationServiceOrder, errorManager, flowManager)
        {
        }
    }
}
