/*
 * Extends a hook so that it also exposes a scenery bounds manager.
 */
using Dalvovo.Application.Core.Orchestrator;

namespace Dalvovo.Application.Hook.Scenery
{
    public interface ISceneryHook : IHook
    {
        SceneryBoundsManager SceneryBoundsManager { get; }
    }
}
