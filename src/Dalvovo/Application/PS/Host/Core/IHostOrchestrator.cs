using Dalvovo.Application.Core.Orchestrator;

namespace Dalvovo.Application.PS.Host.Core
{
    /// <summary>
    /// The orchestrator of the host's simulation scope.
    /// </summary>
    public interface IHostOrchestrator : IBaseOrchestrator
    {
    }
}
