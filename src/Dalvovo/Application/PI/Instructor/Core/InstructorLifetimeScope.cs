using Dalvovo.Application.Managers.Flow;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Instructor.Core
{
    /// <summary>
    /// The scope of the instructor mode, opened from the PI start screen.
    /// </summary>
    public class InstructorLifetimeScope : FlowLifetimeScope
    {
        protected override void Configure(IContainerBuilder builder)
        {
            // Configure can run again on a scope that is already initialized; skipping keeps
            // registrations from being added twice.
            if (_initialized)
            {
                Debug.LogWarning($"[{this}] Trying to re-initialize");
                return;
            }

            base.Configure(builder);
        }
    }
}
