using Dalvovo.Application.Core.Orchestrator;

namespace Dalvovo.Application.PI.TM.Core
{
    /// <summary>
    /// The orchestrator of the exercise editor scope.
    /// </summary>
    public interface ITrainingManagerEditorOrchestrator : IBaseOrchestrator
    {
    }
}
