using Dalvovo.Application.Core.Orchestrator;

namespace Dalvovo.Application.PS.Mvc
{
    /// <summary>
    /// The model of the PS status screen, a hook of the PS orchestrator.
    /// </summary>
    public interface IPSModel : IHook
    {
    }
}
