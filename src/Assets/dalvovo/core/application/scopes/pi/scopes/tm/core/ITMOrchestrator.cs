using Dalvovo.Application.Core.Orchestrator;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.core
{
    /// <summary>
    /// The orchestrator of the training manager scope.
    /// </summary>
    public interface ITMOrchestrator : IBaseOrchestrator
    {
    }
}
