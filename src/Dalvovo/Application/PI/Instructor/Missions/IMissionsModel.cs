using Dalvovo.Application.Core.Orchestrator;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    /// <summary>
    /// The missions screen's model, a hook of the instructor orchestrator.
    /// </summary>
    public interface IMissionsModel : IHook
    {
    }
}
