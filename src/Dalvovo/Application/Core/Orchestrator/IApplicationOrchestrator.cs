/*
 * Marks an orchestrator type with IBaseOrchestrator's members and nothing more.
 */
namespace Dalvovo.Application.Core.Orchestrator
{
    public interface IApplicationOrchestrator : IBaseOrchestrator
    {
    }
}
