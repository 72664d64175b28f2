using Dalvovo.Application.Core.Orchestrator;

namespace Dalvovo.Application.PI.Replay.Core
{
    /// <summary>
    /// The orchestrator of the replay scope.
    /// </summary>
    public interface IReplayOrchestrator : IBaseOrchestrator
    {
    }
}
