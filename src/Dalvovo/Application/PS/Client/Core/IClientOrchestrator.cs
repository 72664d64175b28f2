using Dalvovo.Application.Core.Orchestrator;

namespace Dalvovo.Application.PS.Client.Core
{
    /// <summary>
    /// The orchestrator of a client's simulation scope.
    /// </summary>
    public interface IClientOrchestrator : IBaseOrchestrator
    {
    }
}
