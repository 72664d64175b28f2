using Dalvovo.Application.Core.Orchestrator;

namespace Dalvovo.Application.PS.Core
{
    /// <summary>
    /// The orchestrator of the PS scope; its load completing opens the session's scope.
    /// </summary>
    public interface IPSOrchestrator : IBaseOrchestrator
    {
    }
}
