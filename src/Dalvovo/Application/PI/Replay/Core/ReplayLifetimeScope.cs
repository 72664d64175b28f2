/*
 * Replay's lifetime scope, which skips the base configuration if this scope has already been
 * initialized.
 */
using Dalvovo.Application.Managers.Flow;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Core
{
    public class ReplayLifetimeScope : FlowLifetimeScope
    {
       
        protected override void Configure(IContainerBuilder builder)
        {
            // A second Configure call only logs a warning, so registrations are never added twice.
            if (_initialized)
            {
                Debug.LogWarning($"[{this}] Trying to re-initialize");
                return;
            }
            
            base.Configure(builder);
        }
    }
}
